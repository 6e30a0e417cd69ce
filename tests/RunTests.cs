// A whole run in zone 0, from New game on the title to game over, and the pause menu.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

public class RunTests
{
	static object World(Driver d) { return Driver.Get(d.Component, "World"); }
	static string WState(Driver d) { return Driver.Get(World(d), "m_currentWorldState").ToString(); }
	static object Player(Driver d) { return Driver.Get(World(d), "ActorPlayer"); }
	static Vector2 Pos(object o) { return (Vector2)Driver.Get(o, "Position"); }
	static int Life(Driver d) { return (int)Driver.Get(Player(d), "Life"); }
	static ulong Score(Driver d) { return (ulong)Driver.Get(World(d), "m_score"); }
	static int Combo(Driver d) { return (int)Driver.Get(World(d), "m_curCombo"); }
	static object Zone(Driver d) { return Driver.Get(World(d), "m_curZone"); }
	static List<Vector2> Enemies(Driver d) { return ((IList)Driver.Get(Zone(d), "m_updatedEnemies")).Cast<object>().Where(e => (bool)Driver.Get(e, "IsAlive")).Select(Pos).ToList(); }
	static string Menu(Driver d) { return Driver.Get(Driver.Get(d.Game, "MenuManager"), "m_currentMenu").ToString(); }
	// Waits until that menu has loaded and takes input.
	internal static void WaitMenu(Driver d, string menu)
	{
		Driver.WaitFor(() => Menu(d) == menu && Driver.Get(Driver.Get(d.Game, "MenuManager"), "m_state").ToString() == (menu == "NONE" ? "NONE" : "IN_MENU"), "menu " + menu, 20);
		Thread.Sleep(300);
	}

	// Gap from the player to the nearest live walker on the ground at its left (infinite when none).
	static float WalkerGap(Driver d)
	{
		float px = Pos(Player(d)).X;
		List<float> xs = Enemies(d).Where(e => e.Y > 2850 && e.X < px + 20).Select(e => e.X).ToList();
		return xs.Count > 0 ? px - xs.Max() : float.PositiveInfinity;
	}

	// Standing, jumps when that walker is 40 to 150 px away, to land on it.
	static void JumpOnWalker(Driver d)
	{
		float gap = WalkerGap(d);
		if (Pos(Player(d)).Y > 2890 && gap < 150 && gap > 40) d.Key("space", 300);
	}

	// Presses or releases a key without waiting (d.Key always holds and pauses).
	static void Xdo(string action, string key) { using (Process p = Process.Start("xdotool", action + " " + key)) p.WaitForExit(); }

	// From the title: Enter on New game; the loading wheel turns until the world is built, then a
	// button dismisses the intro and another the tutorial.
	static void StartRun(Driver d)
	{
		d.WaitState("MAIN_MENU");
		for (int i = 0; i < 5 && d.State != "GAME"; i++) { Thread.Sleep(1500); d.Key("Return"); }
		Driver.WaitFor(() => d.State == "GAME", "game state");
		Assert.False((bool)Driver.Get(d.Component, "loaded"));
		d.WaitState("GAME", 120);
		Driver.WaitFor(() => WState(d) == "TUTORIAL" && Driver.Get(World(d), "m_tutoState").ToString() == "INTRO", "intro", 30);
		for (int i = 0; i < 20 && WState(d) == "TUTORIAL"; i++) { Thread.Sleep(2000); d.Key("Return"); }
		Driver.WaitFor(() => WState(d) == "INGAME", "play", 10);
	}

	// New game loads zone 0 (the first run, with no save), the intro and tutorial screens
	// go on a button, play starts with one of the run's tracks.
	[Fact]
	public void NewGameLoadsZoneThenPlays() { Driver.Run(nameof(NewGameLoadsZone)); }

	static void NewGameLoadsZone(Driver d)
	{
		StartRun(d);
		object player = Driver.Get(Driver.Get(typeof(DradaRa.SFMAGame), "AudioBank"), "m_musicPlayer");
		Driver.WaitFor(() => Driver.Get(player, "m_currentSong") is object song && ((string)Driver.Get(song, "Alias")).StartsWith("MUSIC_NORMAL")
			&& MediaPlayer.State == MediaState.Playing, "music", 10);
	}

	// Walk both ways (D/A under a non-French layout, arrows), jump higher the longer
	// jump is held, stomp two walkers in a row: the first scores and arms the combo, the second
	// grows it; the HUD shows score, high score, combo and hearts; the combo runs out on its timer.
	[Fact]
	public void PlayerWalksJumpsStompsAndCombos() { Driver.Run(nameof(WalkJumpStompCombo)); }

	static float JumpApex(Driver d, int holdMs)
	{
		float ground = Pos(Player(d)).Y, top = ground;
		Xdo("keydown", "space");
		Stopwatch sw = Stopwatch.StartNew();
		while (sw.ElapsedMilliseconds < 2500 && (sw.ElapsedMilliseconds < 300 || Pos(Player(d)).Y < ground - 1))
		{
			if (sw.ElapsedMilliseconds >= holdMs) Xdo("keyup", "space");
			top = Math.Min(top, Pos(Player(d)).Y);
			Thread.Sleep(10);
		}
		Xdo("keyup", "space");
		return ground - top;
	}

	static void WalkJumpStompCombo(Driver d)
	{
		StartRun(d);
		float x0 = Pos(Player(d)).X;
		d.Key("d", 300);
		float x1 = Pos(Player(d)).X;
		Assert.True(x1 > x0 + 50, "D walks right: " + x0 + " -> " + x1);
		d.Key("a", 800);
		Assert.True(Pos(Player(d)).X < x1 - 200, "A walks left");
		float low = JumpApex(d, 40), high = JumpApex(d, 400);
		Assert.True(high > low + 80, "held jump " + high + " vs tapped " + low);
		Driver.WaitFor(() => Driver.Get(Player(d), "m_playerActionCur").ToString() == "IDLE", "landed", 5);

		// Wait at x 1500 for the left door's two walkers (3 s apart); jump on the first, then steer
		// onto the second while bouncing.
		Xdo("keydown", "Left");
		Driver.WaitFor(() => Pos(Player(d)).X < 1500, "x 1500", 5);
		Xdo("keyup", "Left");
		ulong score = 0;
		int kills = 0;
		bool steering = false;
		Stopwatch run = Stopwatch.StartNew();
		while (kills < 2)
		{
			Assert.True(run.Elapsed.TotalSeconds < 40 && WState(d) == "INGAME" && Life(d) > 0, "no two stomps: kills " + kills + ", life " + Life(d) + ", " + WState(d) + ", " + run.Elapsed + ", player " + Pos(Player(d)) + ", enemies " + string.Join(" ", Enemies(d)));
			if (Score(d) != score)
			{
				score = Score(d);
				kills++;
				if (kills == 1) { Assert.Equal(0, Combo(d)); Assert.Equal(10UL, score); }
			}
			float gap = WalkerGap(d);
			bool steer = kills == 1 && Pos(Player(d)).Y < 2880 && gap > 30 && !float.IsPositiveInfinity(gap);
			if (steer != steering) Xdo((steering = steer) ? "keydown" : "keyup", "Left");
			if (steer) continue;
			JumpOnWalker(d);
			Thread.Sleep(20);
		}
		if (steering) Xdo("keyup", "Left");
		Assert.Equal(2, Combo(d));
		Assert.Equal(30UL, Score(d));
		Thread.Sleep(200);
		object hud = Driver.Get(World(d), "m_hud"), hudParams = Driver.Get(World(d), "m_hudParams");
		Assert.Equal(2, (int)Driver.Get(hudParams, "Combo"));
		int life = Life(d);
		Assert.Equal(life, (int)Driver.Get(hudParams, "Life"));
		Assert.Equal(30UL, HudNumber(hud, "m_fntBicolorScore"));
		Assert.Equal(30UL, HudNumber(hud, "m_fntBicolorHiScore"));
		// Walks right, away from the left door's next walkers, while the combo runs out.
		Xdo("keydown", "Right");
		try { Driver.WaitFor(() => Combo(d) == 1 || Life(d) < life, "combo timer", 6); }
		finally { Xdo("keyup", "Right"); }
		Assert.Equal(life, Life(d));
		Assert.Equal("INGAME", WState(d));
	}

	// A hit breaks the combo at once, before its timer runs out: the player stomps the first
	// walker of a pair, lands, and walks into the second.
	[Fact]
	public void HitResetsCombo() { Driver.Run(nameof(HitCombo)); }

	static bool ComboArmed(Driver d) { return !(bool)Driver.Get(World(d), "m_firstComboEnemy"); }

	static void HitCombo(Driver d)
	{
		StartRun(d);
		Xdo("keydown", "Left");
		Driver.WaitFor(() => Pos(Player(d)).X < 1500, "x 1500", 5);
		Xdo("keyup", "Left");
		Driver.WaitFor(() => { JumpOnWalker(d); return Score(d) > 0; }, "a stomp", 40);
		Stopwatch sinceStomp = Stopwatch.StartNew();
		Assert.True(ComboArmed(d));
		int life = Life(d);
		Driver.WaitFor(() => Pos(Player(d)).Y > 2890, "landed", 3);
		bool armed = true;
		Xdo("keydown", "Left");
		try { Driver.WaitFor(() => { if (Life(d) < life) return true; armed = ComboArmed(d); return false; }, "a hit", 3); }
		finally { Xdo("keyup", "Left"); }
		Assert.True(armed, "the combo ran out before the hit, " + sinceStomp.Elapsed + " after the stomp");
		Assert.False(ComboArmed(d));
		Assert.Equal(1, Combo(d));
	}

	static ulong HudNumber(object hud, string font)
	{
		object f = Driver.Get(hud, font);
		string s = new string((char[])Driver.Get(f, "m_charPartOne")) + new string((char[])Driver.Get(f, "m_charPartTwo"));
		return ulong.Parse(s.Replace("\0", ""));
	}

	// Walkers come out of both doors (900 and 3250) and walk their paths to the cat
	// statue; the first one to reach it ends the run: the statue dies, the player dies, game over.
	[Fact]
	public void EnemiesFromDoorsReachStatueGameOver() { Driver.Run(nameof(EnemiesReachStatue)); }

	static void EnemiesReachStatue(Driver d)
	{
		StartRun(d);
		// Walkers leave from the doors and walk their paths. The player goes out of every path, left
		// of the left door, jumping over (or onto) the first walkers on the way.
		bool atDoor = false;
		Xdo("keydown", "Left");
		Driver.WaitFor(() =>
		{
			atDoor |= Enemies(d).Any(e => e.Y > 2850 && Math.Abs(e.X - 900) < 60);
			JumpOnWalker(d);
			return Pos(Player(d)).X < 820;
		}, "left of the left door", 20);
		Xdo("keyup", "Left");
		Driver.WaitFor(() => atDoor |= Enemies(d).Any(e => e.Y > 2850 && (Math.Abs(e.X - 900) < 60 || Math.Abs(e.X - 3250) < 60)), "walker at a door", 60);
		Driver.WaitFor(() => Enemies(d).Any(e => e.Y > 2850 && Math.Abs(e.X - 2563) < 400), "walker near the statue", 60);
		Driver.WaitFor(() => WState(d) == "GAMEOVER_STATUE", "statue reached", 60);
		Assert.Equal("DEATH", Driver.Get(Driver.Get(Zone(d), "ZoneStatue"), "StatueState").ToString());
		Assert.Equal("DIE", Driver.Get(Player(d), "m_playerActionCur").ToString());
		Driver.WaitFor(() => WState(d) == "GAMEOVER", "game over", 20);
	}

	// The doors' patterns follow the difficulty: past tier 4 it rises after 20 s of play, and
	// the patterns the doors start then have a walker more (2 at difficulty 0, 3 at 1).
	[Fact]
	public void MoreEnemiesAsDifficultyRises() { Driver.Run(nameof(DifficultyRises), AfterRunTests.HomeWith(0, 5, 5)); }

	// The most walkers among the patterns the doors are running.
	static int Started(Driver d)
	{
		return ((IList)Driver.Get(Zone(d), "m_zoneDoors")).Cast<object>().Select(door => Driver.Get(door, "CurrentPattern")).Max(p => p == null ? 0 : (int)Driver.Get(p, "m_nbEnemies"));
	}

	static void DifficultyRises(Driver d)
	{
		ItemsTests.Play(d);
		Type gameMain = AfterRunTests.GameMainType;
		Driver.WaitFor(() => Started(d) > 0, "the left door's first walkers", 10);
		Assert.Equal(2, Started(d));
		Assert.Equal(0, (int)Driver.Get(gameMain, "Difficulty"));
		ItemsTests.WalkTo(d, 2800);   // right of the statue, where the right door's walkers come first
		Driver.WaitFor(() => { ItemsTests.Stomp(d); return (int)Driver.Get(gameMain, "Difficulty") == 1; }, "difficulty 1", 30);
		Driver.WaitFor(() => { ItemsTests.Stomp(d); return Started(d) == 3; }, "three walkers", 20);
	}

	// Walkers that touch the player take one heart each (none while the player blinks after a
	// hit); the last heart plays the death and ends the run.
	[Fact]
	public void LosingLastHeartEndsRun() { Driver.Run(nameof(LastHeart)); }

	static void LastHeart(Driver d)
	{
		StartRun(d);
		d.Key("Left", 1000);
		Driver.WaitFor(() => Life(d) == 2, "first hit", 40);
		Assert.Equal("INGAME", WState(d));
		Assert.Equal(2, Life(d));
		Driver.WaitFor(() => Life(d) == 0, "last heart", 60);
		Driver.WaitFor(() => Driver.Get(Player(d), "m_playerActionCur").ToString() == "DIE", "death animation", 5);
		Assert.Equal("INGAME", WState(d));
		Driver.WaitFor(() => WState(d) == "GAMEOVER", "game over", 20);
	}

	// From the pause menu: Escape stops the world; Resume; Help & options opens How to
	// play, Protips and Credits (each closed by its back button, Enter); Leaderboards (closed by
	// Escape); Exit to main menu reaches the title; a new run then ends the program by Exit game.
	[Fact]
	public void PauseMenuEntriesDoWhatTheySay() { Driver.Run(nameof(PauseMenu), null, 420); }

	// Holds each key a little longer than d.Key: a loaded machine draws few frames a second.
	internal static void Choose(Driver d, int downs) { for (int i = 0; i < downs; i++) d.Key("Down", 300); d.Key("Return", 300); Thread.Sleep(1500); }

	static void PauseMenu(Driver d)
	{
		StartRun(d);
		Driver.WaitFor(() => Enemies(d).Count > 0, "an enemy", 20);
		d.Key("Escape");
		WaitMenu(d, "PAUSE");
		Thread.Sleep(500);
		Vector2 e = Enemies(d)[0];
		Thread.Sleep(1500);
		Assert.Equal(e, Enemies(d)[0]);
		Choose(d, 0);
		Assert.Equal("NONE", Menu(d));
		Driver.WaitFor(() => Enemies(d)[0] != e, "world runs again", 5);

		d.Key("Escape");
		WaitMenu(d, "PAUSE");
		string[] help = { "HOW_TO_PLAY", "PROTIPS", "CREDITS" };
		for (int i = 0; i < help.Length; i++)
		{
			Choose(d, 1);
			Choose(d, i);
			WaitMenu(d, help[i]);
			d.Key("Return");
			WaitMenu(d, "PAUSE");
			// Back in the pause menu, it is set up again: the song is lowered as on opening.
			Assert.Equal(0.1f, (float)Driver.Get(Driver.Get(Driver.Get(typeof(DradaRa.SFMAGame), "AudioBank"), "m_musicPlayer"), "m_destVolume"));
			Thread.Sleep(1000);
			d.Key("Escape");   // from the help list back to the main list
			Thread.Sleep(1000);
		}
		Assert.Equal("PAUSE", Menu(d));
		Choose(d, 2);
		WaitMenu(d, "LEADERBOARDS");
		Thread.Sleep(1000);
		d.Key("Escape");
		WaitMenu(d, "PAUSE");
		// Back from the leaderboards the pause menu opens again on Resume: three down is Exit to main menu.
		Choose(d, 3);
		d.WaitState("MAIN_MENU");

		StartRun(d);
		d.Key("Escape");
		WaitMenu(d, "PAUSE");
		Choose(d, 4);
		Thread.Sleep(20000);
		throw new Exception("Exit game left the program running");
	}
}
