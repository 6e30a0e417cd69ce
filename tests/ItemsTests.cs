// Items, turrets and powers during a run: pick-ups, carried items, turrets, speed, egg, rooms.
// Upgrades come from a save written into the scenario's HOME before the game reads it at the title.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using DradaRa;
using Microsoft.Xna.Framework;
using Xunit;

public class ItemsTests
{
	// A HOME whose save owns the named upgrades (Progression.xml types), at tier 3 (no tutorial).
	internal static string Home(params string[] upgrades)
	{
		string home = Directory.CreateTempSubdirectory("poof-home").FullName;
		Save.SaveGameWorldData data = new Save.SaveGameWorldData(0);
		data.m_curTier = 3;
		data.m_curMissionSet = -1;
		XDocument doc = XDocument.Load(Path.Combine(Driver.GameDir, "Content/GAME/Progression.xml"));
		foreach (XElement tier in doc.Descendants("TierData"))
			data.m_upgradesUnlocked.Add(tier.Descendants("Type").Select(t => upgrades.Contains(t.Value)).ToList());
		foreach (XElement set in XDocument.Load(Path.Combine(Driver.GameDir, "Content/GAME/Missions.xml")).Descendants("MissionSetData"))
			data.m_missionCompleted.Add(set.Descendants("MissionData").Select(m => false).ToList());
		string dir = Path.Combine(home, ".local/share/ArkSteamWrapper/cloud/Saves", Save.GetFolderName(PlayerIndex.One));
		Directory.CreateDirectory(dir);
		using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "World.txt"))))
			Save.DoSaveGameWorldData(w, data);
		return home;
	}

	// --- scenario helpers ---
	static object World(Driver d) { return Driver.Get(d.Component, "World"); }
	static object Player(Driver d) { return Driver.Get(World(d), "ActorPlayer"); }
	static object Zone(Driver d) { return Driver.Get(World(d), "CurrentZone"); }
	static float X(object actor) { return ((Vector2)Driver.Get(actor, "Position")).X; }
	static int Carried(Driver d) { return ((ICollection)Driver.Get(Player(d), "m_bonusStack")).Count; }
	static string Top(Driver d) { return Driver.Get(Player(d), "CurrentBonus").ToString(); }
	static IList Enemies(Driver d) { return (IList)Driver.Get(Zone(d), "UpdatedEnemies"); }
	static object Log() { return Driver.Get(Driver.Get(typeof(SFMAGame).Assembly.GetType("DradaRa.GAME.GameMain"), "MissionManager"), "Log"); }
	static int Kills() { return ((int[])Driver.Get(Log(), "NbEnemiesKilledBySpeed")).Sum(); }
	static int Life(Driver d) { return (int)Driver.Get(Player(d), "Life"); }
	static void Use(Driver d) { d.Click(640, 400, 1); }
	// Waits for a live walker on the ground within dx to the left of the player (the way it faces).
	static void EnemyNear(Driver d, float dx)
	{
		Driver.WaitFor(() => Enemies(d).Cast<object>().Any(e => (bool)Driver.Get(e, "IsAlive") && ((Vector2)Driver.Get(e, "Position")).Y > 2850 && X(Player(d)) - X(e) < dx && X(Player(d)) - X(e) > 0), "an enemy near", 60);
	}

	// Prints a failure at once: leaving the game mid-load can end the process before the driver reports it.
	static void Report(Action body)
	{
		try { body(); }
		catch (Exception e) { Console.Error.WriteLine(e); Console.Error.Flush(); throw; }
	}

	// New game from the title, until play starts.
	internal static void Play(Driver d)
	{
		d.WaitState("MAIN_MENU");
		Thread.Sleep(1000);
		d.Key("Return");
		Driver.WaitFor(() => d.State == "GAME" && d.Component != null && World(d) != null && Driver.Get(World(d), "WorldState").ToString() == "INGAME", "play", 150);
		Thread.Sleep(2500);	// the pick-ups' initial delay
	}

	static void Xdo(params string[] args)
	{
		ProcessStartInfo psi = new ProcessStartInfo("xdotool");
		foreach (string a in args) psi.ArgumentList.Add(a);
		using (Process p = Process.Start(psi)) p.WaitForExit();
	}

	// Walks (arrow keys) until the player is past x.
	internal static void WalkTo(Driver d, float x, Action during = null, double seconds = 30)
	{
		string key = X(Player(d)) > x ? "Left" : "Right";
		typeof(Driver).GetMethod("Focus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, null);
		Xdo("keydown", key);
		try { Driver.WaitFor(() => { during?.Invoke(); return key == "Left" ? X(Player(d)) <= x : X(Player(d)) >= x; }, "walk to " + x, seconds); }
		catch (TimeoutException) { throw new TimeoutException("walk to " + x + ": at " + X(Player(d)) + ", life " + Life(d) + ", " + Driver.Get(World(d), "WorldState") + ", " + Kills() + " kills"); }
		finally { Xdo("keyup", key); }
	}

	// Walks to a pick-up and waits until it is carried.
	static void PickUp(Driver d, float x, string reward)
	{
		int n = Carried(d);
		WalkTo(d, x);
		Driver.WaitFor(() => Carried(d) > n, "pick-up " + reward, 10);
		Assert.Equal(reward, Top(d));
	}

	// A pick-up within reach is carried, trails behind the player and shows on the HUD.
	[Fact]
	public void PickUpTrailsAndShowsOnHud() { Driver.Run(nameof(PickUpScenario), Home("UPGRADE_FREEZE_1")); }

	static void PickUpScenario(Driver d) { Report(() =>
	{
		Play(d);
		// Still walking left past the ice pick-up: the item follows some steps behind (to the right).
		Vector2 at = Vector2.Zero;
		float player = 0;
		WalkTo(d, 1900, () => { if (Carried(d) == 1 && player == 0) { Thread.Sleep(300); player = X(Player(d)); at = (Vector2)Driver.Get(((IEnumerable)Driver.Get(Player(d), "m_bonusStack")).Cast<object>().First(), "m_position"); } });
		Assert.Equal("ICE", Top(d));
		Assert.InRange(at.X, player + 1, player + 200);
		Assert.Equal(3, (int)Driver.Get(Driver.Get(World(d), "m_hudParams"), "Bonus"));
	});}

	// Freeze: a carried ice item, used, stops the enemies a second later.
	[Fact]
	public void FreezeStopsEnemies() { Driver.Run(nameof(FreezeScenario), Home("UPGRADE_FREEZE_1")); }

	static void FreezeScenario(Driver d) { Report(() =>
	{
		Play(d);
		PickUp(d, 2130, "ICE");
		EnemyNear(d, 1500);
		Use(d);
		Driver.WaitFor(() => Enemies(d).Cast<object>().Any(e => (bool)Driver.Get(e, "Frozen")), "a frozen enemy", 5);
		Assert.Equal(0, Carried(d));
	});}

	// The sword is thrown ahead and kills the enemy it meets.
	[Fact]
	public void SwordThrownKills() { Driver.Run(nameof(SwordScenario), Home("UPGRADE_SWORD_1")); }

	static void SwordScenario(Driver d) { Report(() =>
	{
		Play(d);
		PickUp(d, 1600, "FIRE");
		EnemyNear(d, 400);
		int kills = Kills();
		Use(d);
		Driver.WaitFor(() => Kills() > kills, "a sword kill", 5);
		Assert.True((int)Driver.Get(Log(), "NbEnemiesKilledWithSwords") > 0);
	});}

	// The bomb explodes where the player stands and kills the enemies around.
	[Fact]
	public void BombExplodes() { Driver.Run(nameof(BombScenario), Home("UPGRADE_TNT")); }

	static void BombScenario(Driver d) { Report(() =>
	{
		Play(d);
		PickUp(d, 1400, "BOMB");
		EnemyNear(d, 250);
		int kills = Kills();
		Use(d);
		Driver.WaitFor(() => Kills() > kills, "a bomb kill", 5);
		Assert.Equal(0, Carried(d));
	});}

	// Heal gives back the heart an enemy took.
	[Fact]
	public void HealGivesHeartBack() { Driver.Run(nameof(HealScenario), Home()); }

	static void HealScenario(Driver d) { Report(() =>
	{
		Play(d);
		int full = Life(d);
		PickUp(d, 1050, "LIFE");
		Driver.WaitFor(() => Life(d) < full, "a hit", 40);
		int hurt = Life(d);
		Use(d);
		Driver.WaitFor(() => Life(d) > hurt, "the heart back", 5);
		Assert.Equal(0, Carried(d));
	});}

	// With the poo upgrade, poo discards the top item without using it.
	[Fact]
	public void PooDiscardsTopItem() { Driver.Run(nameof(PooScenario), Home("UPGRADE_POO")); }

	static void PooScenario(Driver d) { Report(() =>
	{
		Play(d);
		PickUp(d, 1050, "LIFE");
		d.Click(640, 400, 3);
		Driver.WaitFor(() => Carried(d) == 0, "the item dropped", 5);
		Assert.Equal(1, SFMAGame.WorldSave.m_nbUseItems[(int)HELLYEAH_Shared.COLLECTIBLE_REWARD_TYPE.SHIT]);
		Assert.Equal(0, SFMAGame.WorldSave.m_nbUseItems[(int)HELLYEAH_Shared.COLLECTIBLE_REWARD_TYPE.LIFE]);
	});}

	// A turret item used near a free slot builds a turret that shoots enemies in range.
	[Fact]
	public void TurretBuiltOnSlotShoots() { Driver.Run(nameof(TurretScenario), Home("UPGRADE_LIGHTNING_1")); }

	static void TurretScenario(Driver d) { Report(() =>
	{
		Play(d);
		PickUp(d, 2870, "STOP_TIME");
		WalkTo(d, 2050);
		Use(d);
		IList traps = (IList)Driver.Get(Zone(d), "UpdatedTraps");
		Driver.WaitFor(() => traps.Count == 1, "a turret", 5);
		Console.WriteLine("trap at " + Driver.Get(traps[0], "Position"));
		int kills = ((int[])Driver.Get(Log(), "NbEnemiesKilledByItem"))[4];
		Driver.WaitFor(() => { foreach (object e in Enemies(d)) Console.WriteLine("enemy " + Driver.Get(e, "Position")); Thread.Sleep(1000); return ((int[])Driver.Get(Log(), "NbEnemiesKilledByItem"))[4] > kills; }, "a turret kill", 40);
	});}

	// Jumps when an enemy comes within reach of the player on the ground, to land on it.
	internal static void Stomp(Driver d)
	{
		float px = X(Player(d));
		if (Enemies(d).Cast<object>().Any(e => (bool)Driver.Get(e, "IsAlive") && ((Vector2)Driver.Get(e, "Position")).Y > 2700 && Math.Abs(X(e) - px) < 110))
			d.Key("space", 60);
	}

	// Holds zone 0 through its first half-minute: stomps the left door's two walkers at x 1200,
	// the right door's two right of the statue, then walks back under the pipe (x 1750), stomping
	// the next ones on the way.
	internal static void HoldZone(Driver d)
	{
		WalkTo(d, 1200);
		Driver.WaitFor(() => { Stomp(d); return Kills() >= 2; }, "the left walkers", 25);
		WalkTo(d, 2800);
		Driver.WaitFor(() => { Stomp(d); return Kills() >= 4; }, "the right walkers", 25);
		WalkTo(d, 1750, () => Stomp(d));
	}

	// The pipe fills, the statue drops the egg, and touching it wipes the enemies on screen.
	[Fact]
	public void EggWipesEnemies() { Driver.Run(nameof(EggScenario), Home(), 240); }

	static void EggScenario(Driver d) { Report(() =>
	{
		Play(d);
		HoldZone(d);
		Driver.WaitFor(() => { Stomp(d); return (int)Driver.Get(Log(), "NbEggs") > 0; }, "the egg touched", 25);
		Assert.DoesNotContain(Enemies(d).Cast<object>(), e => (bool)Driver.Get(e, "IsAlive"));
	});}

	static void Wheel(Driver d, bool up) { d.Click(640, 400, up ? 4 : 5); }

	// The speed steps and slow motion, with their upgrades: 1-second lock-out between changes;
	// the slow-motion gauge drains, brings the speed back when empty, then refills.
	[Fact]
	public void SpeedStepsAndSlowMotion() { Driver.Run(nameof(SpeedScenario), Home("UPGRADE_SLOWMO", "UPGRADE_SPEED_X2", "UPGRADE_SPEED_X3")); }

	static void SpeedScenario(Driver d) { Report(() =>
	{
		Play(d);
		Assert.Equal(1, SFMAGame.SpeedFactorIndex);
		Wheel(d, true);
		Assert.Equal(2, SFMAGame.SpeedFactorIndex);
		Wheel(d, true);
		Assert.Equal(2, SFMAGame.SpeedFactorIndex);		// locked out for a second
		Thread.Sleep(1000);
		Wheel(d, true);
		Assert.Equal(3, SFMAGame.SpeedFactorIndex);
		Thread.Sleep(1100);
		Wheel(d, false);
		Thread.Sleep(1100);
		Wheel(d, false);
		Thread.Sleep(1100);
		Wheel(d, false);
		Assert.Equal(0, SFMAGame.SpeedFactorIndex);		// slow motion, gauge full
		Thread.Sleep(1000);
		Assert.InRange(SFMAGame.SlowMoTimer, 3.5f, 4.5f);
		Driver.WaitFor(() => SFMAGame.SpeedFactorIndex == 1, "the gauge to run out", 6);
		float empty = SFMAGame.SlowMoTimer;
		Thread.Sleep(1000);
		Assert.InRange(SFMAGame.SlowMoTimer - empty, 1f, 1.5f);	// refills 1.25 times as fast
	});}

	// Without their upgrades neither faster steps nor slow motion are reached.
	[Fact]
	public void SpeedNeedsUpgrades() { Driver.Run(nameof(NoSpeedScenario), Home()); }

	static void NoSpeedScenario(Driver d) { Report(() =>
	{
		Play(d);
		Wheel(d, true);
		Thread.Sleep(1100);
		Wheel(d, false);
		Assert.Equal(1, SFMAGame.SpeedFactorIndex);
	});}

	// A room upgrade opens its wall (the player walks through) and zooms the camera out.
	[Fact]
	public void RoomOpensWallAndZoomsOut() { Driver.Run(nameof(RoomScenario), Home("UPGRADE_ROOM_1")); }

	static void RoomScenario(Driver d) { Report(() =>
	{
		Play(d);
		Assert.Equal(0.45f, SFMAGame.Camera.FactScale, 3);
		WalkTo(d, 700);
	});}

	// Without it the wall stays and the camera keeps its zoom.
	[Fact]
	public void NoRoomKeepsWall() { Driver.Run(nameof(NoRoomScenario), Home()); }

	static void NoRoomScenario(Driver d) { Report(() =>
	{
		Play(d);
		Assert.Equal(0.5f, SFMAGame.Camera.FactScale, 3);
		Assert.Throws<TimeoutException>(() => WalkTo(d, 700, null, 12));
	});}
}
