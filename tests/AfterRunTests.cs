// What follows a run and what lasts between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using DradaRa;
using Xunit;

public class AfterRunTests
{
	[DllImport("libc")] static extern uint getuid();

	static object World(Driver d) { return Driver.Get(d.Component, "World"); }
	static string WorldState(Driver d) { return Driver.Get(World(d), "WorldState").ToString(); }

	// The Steam stand-in's files under a home: cloud/Saves/<player id>/World.txt, scores.txt, achievements.txt.
	static string SteamFile(string home, string name) { return Path.Combine(home, ".local/share/ArkSteamWrapper", name); }
	static string WorldFile(string home) { return SteamFile(home, "cloud/Saves/" + getuid() + "/World.txt"); }

	// A home whose World.txt (written by the game's own writer, in the save layout) holds this state:
	// tiers 0..tiersDone-1 bought whole, the first mission sets done.
	internal static string HomeWith(int tokens, int tier, int tiersDone, ulong best = 0, int level = 0, int xp = 0, int deaths = 0, int rodeos = 0, bool[] curSet = null)
	{
		string home = Directory.CreateTempSubdirectory("poof-home").FullName;
		Save.SaveGameWorldData s = new Save.SaveGameWorldData(0) { m_nbSkillPoints = tokens, m_curTier = tier, m_bestScore = best, m_curLevel = level, m_curXP = xp, m_curMissionSet = tier, m_nbDeaths = deaths, m_nbTotalRodeoAttack = rodeos };
		int[] tierSizes = { 2, 3, 4, 4, 5, 5, 7, 1 }; // Content/GAME/Progression.xml
		for (int i = 0; i < tierSizes.Length; i++)
		{
			s.m_upgradesUnlocked.Add(new List<bool>(new bool[tierSizes[i]]));
			if (i < tiersDone) for (int j = 0; j < tierSizes[i]; j++) s.m_upgradesUnlocked[i][j] = true;
			s.m_missionCompleted.Add(i == tier && curSet != null ? new List<bool>(curSet) : new List<bool> { i < tier, i < tier, i < tier });
		}
		Directory.CreateDirectory(Path.GetDirectoryName(WorldFile(home)));
		using (BinaryWriter bw = new BinaryWriter(File.Create(WorldFile(home)))) Save.DoSaveGameWorldData(bw, s);
		return home;
	}

	static void NewGame(Driver d)
	{
		d.WaitState("MAIN_MENU");
		Thread.Sleep(1500);
		d.Key("Return");
		d.WaitState("GAME");
	}

	// Plays through real input until the world is in one of the states: the tutorial screens are
	// passed with Enter; in play the player jumps whenever an enemy comes near. Play ends when an
	// enemy reaches the cat statue.
	static void PlayUntil(Driver d, params string[] states)
	{
		Driver.WaitFor(() =>
		{
			string s = WorldState(d);
			if (Array.IndexOf(states, s) >= 0) return true;
			if (s == "TUTORIAL") d.Key("Return");
			if (s == "INGAME")
			{
				object w = World(d);
				float px = ((Microsoft.Xna.Framework.Vector2)Driver.Get(Driver.Get(Driver.Get(w, "m_ActorBasePlayer"), "ActorPlayer"), "Position")).X;
				foreach (object e in (System.Collections.IEnumerable)Driver.Get(Driver.Get(w, "m_curZone"), "UpdatedEnemies"))
					if (Math.Abs(((Microsoft.Xna.Framework.Vector2)Driver.Get(e, "Position")).X - px) < 170) { d.Key("space", 300); break; }
			}
			return false;
		}, "world state " + string.Join("/", states), 240);
	}

	// A rolling attack (jump, then the rodeo key in the air): 1 XP, one more rodeo in the save.
	static void Rodeo(Driver d)
	{
		PlayUntil(d, "INGAME");
		Thread.Sleep(500);
		Xdo("keydown", "space"); Thread.Sleep(120); d.Key("Down"); Xdo("keyup", "space");
	}

	static void Xdo(params string[] args)
	{
		System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("xdotool");
		foreach (string a in args) psi.ArgumentList.Add(a);
		System.Diagnostics.Process.Start(psi).WaitForExit();
	}

	// Moves the pointer onto a point of the game's 1280x720 logical screen, and clicks. Relative
	// moves from where the game sees the pointer (absolute xdotool moves don't reach the game here).
	static void MouseAt(Driver d, float lx, float ly, bool click = true)
	{
		d.Key("shift"); // focuses the window
		int x = (int)(lx * GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferWidth / 1280), y = (int)(ly * GameLibrary.LowLevel.PC_GFX_PARAMS.m_gameBufferHeight / 720) + GameLibrary.LowLevel.PC_GFX_PARAMS.m_screenBufferY;
		for (int i = 0; i < 4; i++)
		{
			Microsoft.Xna.Framework.Input.MouseState m = Microsoft.Xna.Framework.Input.Mouse.GetState();
			if (m.X == x && m.Y == y) break;
			Xdo("mousemove_relative", "--", (x - m.X).ToString(), (y - m.Y).ToString());
			Thread.Sleep(300);
		}
		if (!click) return;
		Xdo("mousedown", "1"); Thread.Sleep(150); Xdo("mouseup", "1"); Thread.Sleep(150);
	}

	static void ClickOn(Driver d, object sprOrFnt)
	{
		Microsoft.Xna.Framework.Rectangle r = (Microsoft.Xna.Framework.Rectangle)sprOrFnt.GetType().GetMethod("GetRectangle").Invoke(sprOrFnt, null);
		MouseAt(d, r.Center.X, r.Center.Y);
	}

	static string Text(object fnt) { return (Driver.Get(fnt, "m_fntText") ?? "").ToString(); }
	internal static Type GameMainType { get { return typeof(SFMAGame).Assembly.GetType("DradaRa.GAME.GameMain"); } }
	static object Tree { get { return Driver.Get(Driver.Get(GameMainType, "ProgressionTree"), "m_hud"); } }
	static string TreeState { get { return Driver.Get(Tree, "m_state").ToString(); } }

	// After game over the XP screen adds the run's XP by source; the gauge fills, and a full
	// gauge raises the rank and pops its cosmetic reward; confirmed, the run goes on to the retry
	// prompt (no token, mission set not done).
	[Fact]
	public void GameOverShowsXpThenRetryPrompt() { Driver.Run(nameof(XpScreen), HomeWith(0, 2, 2, 0, 0, 199)); }

	static void XpScreen(Driver d)
	{
		NewGame(d);
		Rodeo(d);
		object ach = Driver.Get(World(d).GetType(), "AchievementsManager");
		int[] items = (int[])Driver.Get(ach, "m_curNbItemsPerSource");
		Driver.WaitFor(() => items[(int)Poof.GAME.Progression.XP_SOURCE.ROLLING_ATTACK] == 1, "rolling attack XP");
		PlayUntil(d, "ACHIEVEMENTS");
		Driver.WaitFor(() => SFMAGame.WorldSave.m_curLevel == 1, "rank 1");
		Assert.Equal("REWARD", Driver.Get(ach, "m_achUpdateState").ToString());
		Assert.Equal(0, SFMAGame.WorldSave.m_curXP);
		Driver.WaitFor(() => (float)Driver.Get(Driver.Get(ach, "m_sprPopupCongrats"), "m_sprScaleX") > 0.5f, "reward pop-up");
		Assert.True((float)Driver.Get(ach, "m_currentXPPercentage") >= 1f);
		Driver.WaitFor(() => { d.Key("space"); return WorldState(d) != "ACHIEVEMENTS"; }, "the reward confirmed", 30);
		WaitWorld(d, "ASK_RETRY");
	}

	// "FAST RETRY" starts a new run from zero; "GO TO PROGRESSION TREE" opens the tree.
	[Fact]
	public void RetryStartsNewRunAndTreeButtonOpensTree() { Driver.Run(nameof(Retry)); }

	static void Retry(Driver d)
	{
		NewGame(d);
		PlayUntil(d, "ASK_RETRY");
		object ask = Driver.Get(World(d), "m_askForRetry");
		Thread.Sleep(1500);
		ClickOn(d, Driver.Get(ask, "m_fntFastRetry"));
		WaitWorld(d, "INGAME");
		object w = World(d);
		Assert.Equal(0UL, (ulong)Driver.Get(w, "m_score"));
		Assert.Equal(1, (int)Driver.Get(w, "m_curCombo")); // ResetCombo's value
		Assert.Equal(3, (int)Driver.Get(Driver.Get(Driver.Get(w, "m_ActorBasePlayer"), "ActorPlayer"), "m_life"));
		PlayUntil(d, "ASK_RETRY");
		Thread.Sleep(1500);
		ClickOn(d, Driver.Get(ask, "m_fntGoToProgressionTree"));
		WaitWorld(d, "PROGRESSION");
	}

	// The save is written at game over through the save device, and the title reads it back on
	// the next start.
	[Fact]
	public void SaveWrittenAtGameOverIsReadAtNextStart()
	{
		string home = Driver.Run(nameof(PlayOnce));
		Assert.True(File.Exists(WorldFile(home)));
		Driver.Run(nameof(TitleReadsSave), home);
	}

	static void PlayOnce(Driver d)
	{
		NewGame(d);
		PlayUntil(d, "ASK_RETRY");
	}

	static void TitleReadsSave(Driver d)
	{
		d.WaitState("MAIN_MENU");
		Save.SaveGameWorldData s = SFMAGame.WorldSave;
		Assert.True(s.DataLoaded);
		Assert.Equal(1, s.m_nbDeaths);
		Assert.Equal(8, s.m_upgradesUnlocked.Count);
	}

	static void WaitWorld(Driver d, string state, double seconds = 30)
	{
		try { Driver.WaitFor(() => WorldState(d) == state, state, seconds); }
		catch (TimeoutException) { throw new TimeoutException("waited for " + state + ", world is " + WorldState(d)); }
	}

	static object TierHud(int tier) { return ((System.Collections.IList)Driver.Get(Tree, "m_tierUpgradesHud"))[tier]; }

	// Hovers an upgrade's icon in the tree and clicks it.
	static void ClickUpgrade(Driver d, int tier, int item)
	{
		object spr = ((System.Collections.IList)Driver.Get(TierHud(tier), "Choices"))[item];
		MouseAt(d, (float)Driver.Get(spr, "m_sprX"), (float)Driver.Get(spr, "m_sprY"));
	}

	// With a token, game over leads to the tree; an upgrade bought with the mouse costs the
	// token, shows its unlock screen (closed with Enter), is saved, and back in play the game has the
	// flag Upgrade.Unlock sets for it.
	[Fact]
	public void TreeBuysUpgradeThatChangesTheGame()
	{
		string home = HomeWith(1, 0, 0);
		Driver.Run(nameof(BuySlowmo), home);
		using (BinaryReader br = new BinaryReader(File.OpenRead(WorldFile(home))))
		{
			Save.SaveGameWorldData s = Save.LoadSaveGameWorldData(br, new Save.SaveGameWorldData(0));
			Assert.True(s.m_upgradesUnlocked[0][0]);
			Assert.Equal(0, s.m_nbSkillPoints);
		}
	}

	static void BuySlowmo(Driver d)
	{
		NewGame(d);
		PlayUntil(d, "PROGRESSION");
		Driver.WaitFor(() => TreeState == "SELECT_SKILLS", "the skills", 60);
		Thread.Sleep(1500);
		ClickUpgrade(d, 0, 0);
		Driver.WaitFor(() => TreeState == "SHOW_SCREEN", "the unlock screen");
		Assert.Equal(0, SFMAGame.WorldSave.m_nbSkillPoints);
		Thread.Sleep(2500);
		d.Key("Return");
		Driver.WaitFor(() => TreeState == "SELECT_SKILLS", "the skills again");
		Thread.Sleep(2000);
		object play = Driver.Get(Tree, "m_sprCartouchePlay");
		MouseAt(d, (float)Driver.Get(play, "m_sprX") + (float)Driver.Get(play, "m_gphDecX"), (float)Driver.Get(play, "m_sprY"));
		WaitWorld(d, "INGAME");
		Assert.True((bool)Driver.Get(Driver.Get(GameMainType, "ProgressionUpgradesData"), "m_upgradeSlowmo"));
		Thread.Sleep(1500);
		d.Click(640, 400, 5);	// wheel down: slow motion
		Driver.WaitFor(() => SFMAGame.SpeedFactorIndex == 0, "slow motion", 5);
	}

	// The icons stand at 2/3 of their size one under the other; the pointer on the top of the
	// second icon selects that one, not the one above it.
	[Fact]
	public void TreeSelectsTheIconUnderThePointer() { Driver.Run(nameof(HoverSecondIcon), HomeWith(1, 0, 0)); }

	static void HoverSecondIcon(Driver d)
	{
		NewGame(d);
		PlayUntil(d, "PROGRESSION");
		Driver.WaitFor(() => TreeState == "SELECT_SKILLS", "the skills", 60);
		Thread.Sleep(1500);
		object spr = ((System.Collections.IList)Driver.Get(TierHud(0), "Choices"))[1];
		MouseAt(d, (float)Driver.Get(spr, "m_sprX"), (float)Driver.Get(spr, "m_sprY") - 32, false);
		Driver.WaitFor(() => (int)Driver.Get(Tree, "m_selectionItemPosition") == 1, "the second icon selected", 5);
	}

	// Buying the last tier's upgrade completes the game: the end screen waits for Enter, saves,
	// and the program ends.
	[Fact]
	public void LastTierEndsTheGame()
	{
		string home = HomeWith(1, 7, 7);
		Driver.Run(nameof(CompleteGame), home);
		using (BinaryReader br = new BinaryReader(File.OpenRead(WorldFile(home))))
			Assert.True(Save.LoadSaveGameWorldData(br, new Save.SaveGameWorldData(0)).m_upgradesUnlocked[7][0]);
	}

	static void CompleteGame(Driver d)
	{
		NewGame(d);
		PlayUntil(d, "PROGRESSION");
		Driver.WaitFor(() => TreeState == "SELECT_SKILLS", "the skills", 60);
		Thread.Sleep(1500);
		ClickUpgrade(d, 7, 0);
		Driver.WaitFor(() => TreeState == "COMPLETE_GAME", "the end of the game");
		Driver.WaitFor(() => Driver.Get(Tree, "m_gameCompleteState").ToString() == "GET_INPUT" && !GameLibrary.LowLevel.CLASS_MOD_TRANSITION.m_fadeIsFading, "the end screen");
		d.Key("Return");
		// The game ends its own run here; a scenario still running after this has not ended it.
		Thread.Sleep(60000);
		throw new Exception("the game did not end: " + Driver.Get(Tree, "m_gameCompleteState"));
	}

	// With the 25 % upgrade, game over shows the score frame, the tomb or the new record (saved best 0), the
	// world rank from the leaderboard (two better players, so third), and "go to leaderboards" (Space) opens the leaderboards, where
	// the score sent at game over shows among the others.
	[Fact]
	public void KingOfTheScoreShowsRankThenLeaderboards()
	{
		string home = HomeWith(0, 7, 8);
		File.WriteAllText(SteamFile(home, "scores.txt"), "1 5000 alice\n2 3000 bob\n");
		Driver.Run(nameof(KingOfTheScore), home, 300);
	}

	static void KingOfTheScore(Driver d)
	{
		NewGame(d);
		PlayUntil(d, "END_SCORE");
		object end = Driver.Get(World(d), "m_endScoreManager");
		Driver.WaitFor(() => Driver.Get(end, "m_state").ToString() == "SCALE_RANK", "the world rank", 30);
		ulong score = (ulong)Driver.Get(World(d), "m_score");
		Assert.Same(Driver.Get(end, score > 0 ? "m_sprNewRecordToken" : "m_sprTombToken"), Driver.Get(end, "m_sprCurToken")); // saved best is 0
		Assert.Equal("#3", Text(Driver.Get(end, "m_fntWorldRank")));
		d.Key("space");
		RunTests.WaitMenu(d, "LEADERBOARDS");
		object menus = SFMAGame.s_singleton.MenuManager;
		object board = ((System.Collections.IDictionary)Driver.Get(menus, "m_menus"))[(int)DradaRa.MENUS.MENU_NAME.LEADERBOARDS];
		object[] tags = (object[])Driver.Get(board, "m_fntGamertag");
		Driver.WaitFor(() => Text(tags[0]) == "alice" && Text(tags[1]) == "bob" && Text(tags[2]) != "", "the rows", 30);
		Assert.Equal(score, ulong.Parse(Text(((object[])Driver.Get(board, "m_fntScore"))[2])));
	}

	// The set's last mission done in a run (survive 30 seconds) completes the set: the box
	// offers to skip to the upgrades (Start), the run ends with a token, saved, and the tree opens.
	[Fact]
	public void CompleteMissionSetGivesToken()
	{
		string home = HomeWith(0, 0, 0, curSet: new[] { true, true, false });
		Driver.Run(nameof(CompleteSet), home, 300);
		using (BinaryReader br = new BinaryReader(File.OpenRead(WorldFile(home))))
			Assert.Equal(1, Save.LoadSaveGameWorldData(br, new Save.SaveGameWorldData(0)).m_nbSkillPoints);
	}

	static void CompleteSet(Driver d)
	{
		NewGame(d);
		PlayUntil(d, "INGAME");
		ItemsTests.HoldZone(d);
		object missions = Driver.Get(GameMainType, "MissionManager");
		Driver.WaitFor(() => { ItemsTests.Stomp(d); return ((DradaRa.GAME.Progression.MissionSet)Driver.Get(missions, "CurrentMissionSet")).IsComplete(); }, "the set done", 30);
		WaitWorld(d, "MISSIONS_COMPLETE");
		Driver.WaitFor(() => { d.Key("Return"); return WorldState(d) != "MISSIONS_COMPLETE"; }, "skip to upgrades");	// Start (Enter); the box's first second takes no input
		PlayUntil(d, "PROGRESSION");
		Assert.Equal(1, SFMAGame.WorldSave.m_nbSkillPoints);
	}

	// The score upgrades bought (25 % and twice 3 %) give the same multiplier at each entry
	// into the game.
	[Fact]
	public void ScoreMultiplierSameOnReentry() { Driver.Run(nameof(Reentry), ItemsTests.Home("UPGRADE_25_PERCENT", "UPGRADE_3_PERCENT")); }

	static void Reentry(Driver d)
	{
		ItemsTests.Play(d);
		Assert.Equal(1.31f, DradaRa.GAME.Progression.Upgrade.PercentUpgrade, 3);
		d.Key("Escape");
		RunTests.WaitMenu(d, "PAUSE");
		RunTests.Choose(d, 3);	// Exit to main menu
		ItemsTests.Play(d);
		Assert.Equal(1.31f, DradaRa.GAME.Progression.Upgrade.PercentUpgrade, 3);
	}

	// Past their thresholds, achievements reach the Steam stand-in: "games on" at a new game,
	// the 16th death, the 16th rolling attack.
	[Fact]
	public void AchievementsReachSteamPastThresholds()
	{
		string home = HomeWith(0, 2, 2, deaths: 15, rodeos: 15);
		Driver.Run(nameof(DeathAndRodeo), home);
		string[] ids = File.ReadAllLines(SteamFile(home, "achievements.txt"));
		// Slots in POOFGamerServices.STEAM_ACHIEVEMENTS: GAMES_ON 0, DEATH_1 1, DEATH_2 2, USE_RODEO_1 29.
		foreach (string a in new[] { "0", "1", "29" }) Assert.Contains(a, ids);
		Assert.DoesNotContain("2", ids);
	}

	static void DeathAndRodeo(Driver d)
	{
		NewGame(d);
		Rodeo(d);
		PlayUntil(d, "GAMEOVER");
	}

	// The current set's three missions show in the HUD cartouche and in the pause menu (Escape),
	// the one done ticked.
	[Fact]
	public void MissionsShowInHudAndPauseMenu() { Driver.Run(nameof(Missions), HomeWith(0, 0, 0, curSet: new[] { false, true, false })); }

	static void Missions(Driver d)
	{
		NewGame(d);
		PlayUntil(d, "INGAME");
		object hud = Driver.Get(World(d), "m_hudParams");
		Driver.WaitFor(() => (bool)Driver.Get(hud, "MissionsAvailable"), "the mission cartouche");
		Assert.Equal(new[] { false, true, false }, new[] { (bool)Driver.Get(hud, "Mission1Complete"), (bool)Driver.Get(hud, "Mission2Complete"), (bool)Driver.Get(hud, "Mission3Complete") });
		d.Key("Escape");
		RunTests.WaitMenu(d, "PAUSE");
		object menus = SFMAGame.s_singleton.MenuManager;
		object pause = ((System.Collections.IDictionary)Driver.Get(menus, "m_menus"))[(int)DradaRa.MENUS.MENU_NAME.PAUSE];
		object[] recap = (object[])Driver.Get(pause, "m_fntMissionRecap");
		Driver.WaitFor(() => Text(recap[2]) == "Survive 30 seconds", "the mission texts");
		Assert.Equal("Score 1000 points", Text(recap[0]));
		Assert.Equal("Kill 5 enemies", Text(recap[1]));
	}
}
