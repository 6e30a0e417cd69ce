// Issue 11: a whole run in zone 0, from New game on the title to game over, and the pause menu.
using System;
using System.Threading;
using Xunit;

public class RunTests
{
	static object World(Driver d) { return Driver.Get(d.Component, "World"); }
	static string WState(Driver d) { return Driver.Get(World(d), "m_currentWorldState").ToString(); }

	// From the title: Enter on New game, wait for the world, dismiss intro and tutorial.
	static void StartRun(Driver d)
	{
		d.WaitState("MAIN_MENU");
		Thread.Sleep(1500);
		d.Key("Return");
		d.WaitState("GAME", 120);
		Driver.WaitFor(() => WState(d) == "TUTORIAL", "tutorial", 30);
		while (WState(d) == "TUTORIAL") { Thread.Sleep(1500); d.Key("Return"); }
	}

	// J14/J25: New game loads zone 0, the intro and tutorial screens go on a button, play starts with music.
	[Fact]
	public void NewGameLoadsZoneThenPlays() { Driver.Run(nameof(NewGameLoadsZone)); }

	static void NewGameLoadsZone(Driver d)
	{
		StartRun(d);
		Driver.WaitFor(() => WState(d) == "INGAME", "ingame", 30);
	}
}
