// Items, turrets and powers during a run (issue 12): pick-ups, carried items, turrets, speed, egg, rooms.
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
	static string Home(params string[] upgrades)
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

	// Prints a failure at once: leaving the game mid-load can end the process before the driver reports it.
	static void Report(Action body)
	{
		try { body(); }
		catch (Exception e) { Console.Error.WriteLine(e); Console.Error.Flush(); throw; }
	}

	// New game from the title, until play starts.
	static void Play(Driver d)
	{
		d.WaitState("MAIN_MENU");
		Thread.Sleep(1000);
		d.Key("Return");
		Driver.WaitFor(() => d.State == "GAME" && d.Component != null && World(d) != null && Driver.Get(World(d), "WorldState").ToString() == "INGAME", "play", 150);
	}

	static void Xdo(params string[] args)
	{
		ProcessStartInfo psi = new ProcessStartInfo("xdotool");
		foreach (string a in args) psi.ArgumentList.Add(a);
		using (Process p = Process.Start(psi)) p.WaitForExit();
	}

	// Walks (arrow keys) until the player is past x.
	static void WalkTo(Driver d, float x, Action during = null)
	{
		string key = X(Player(d)) > x ? "Left" : "Right";
		typeof(Driver).GetMethod("Focus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, null);
		Xdo("keydown", key);
		try { Driver.WaitFor(() => { during?.Invoke(); return key == "Left" ? X(Player(d)) <= x : X(Player(d)) >= x; }, "walk to " + x, 30); }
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

	// J30: a pick-up within reach is carried, trails behind the player and shows on the HUD.
	[Fact]
	public void PickUpTrailsAndShowsOnHud() { Driver.Run(nameof(PickUpScenario), Home("UPGRADE_FREEZE_1")); }

	static void PickUpScenario(Driver d) { Report(() =>
	{
		Play(d);
		Thread.Sleep(2500);
		// Still walking left past the ice pick-up: the item follows some steps behind (to the right).
		Vector2 at = Vector2.Zero;
		float player = 0;
		WalkTo(d, 1900, () => { if (Carried(d) == 1 && player == 0) { Thread.Sleep(300); player = X(Player(d)); at = (Vector2)Driver.Get(((IEnumerable)Driver.Get(Player(d), "m_bonusStack")).Cast<object>().First(), "m_position"); } });
		Assert.Equal("ICE", Top(d));
		Assert.InRange(at.X, player + 1, player + 200);
		Assert.Equal(3, (int)Driver.Get(Driver.Get(World(d), "m_hudParams"), "Bonus"));
	});}
}
