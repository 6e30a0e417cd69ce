using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using DradaRa.PCONLY;
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The title and the menus it opens. The test display is 1280x800: the game's
// 1280x720 picture fills its width with 40-pixel bands above and below, so a game point (x, y)
// is the window point (x, y + 40). Title entries are 30 apart from y 360: 0 Mission mode,
// 1 How to play, 2 Leaderboards, 3 Protips, 4 Credits, 5 Exit game.
public class ScreensTests
{
	// Arrows move with wrap-around both ways, the mouse hovers, Enter validates.
	[Fact]
	public void TitleMenuMovesWithWrapAndValidates() { Driver.Run(nameof(TitleMoves)); }

	// Each help screen opens on a click and its back key (Enter, the fixed
	// GPAD_MENU_BACK key) returns to the title, which takes input again; a screen unloaded on the
	// way back opens again.
	[Fact]
	public void HelpScreensOpenAndReturnToTitle() { Driver.Run(nameof(HelpScreens)); }

	// The scores the Steam stand-in holds, 6 a page, best first, the player's row marked.
	[Fact]
	public void LeaderboardsShowStoredScoresByPage() { Driver.Run(nameof(LeaderboardPages)); }

	// Paging limits: with exactly one full page neither arrow moves the page.
	[Fact]
	public void LeaderboardOnePageDoesNotPage() { Driver.Run(nameof(LeaderboardOnePage)); }

	// Exit game ends the program by itself.
	[Fact]
	public void ExitGameClosesProgram() { Driver.Run(nameof(ExitGame)); }

	static void TitleMoves(Driver d)
	{
		Title(d);
		Press(d, "Up");
		Assert.Equal(5, Index(d));
		Press(d, "Down");
		Assert.Equal(0, Index(d));
		Press(d, "Down");
		Assert.Equal(1, Index(d));
		Move(d, 880, 360 + 30 * 4);
		Assert.Equal(4, Index(d));
		Press(d, "Return");
		WaitMenu(d, "CREDITS");
	}

	static void HelpScreens(Driver d)
	{
		Title(d);
		foreach (var (row, menu) in new[] { (1, "HOW_TO_PLAY"), (3, "PROTIPS"), (4, "CREDITS"), (1, "HOW_TO_PLAY") })
		{
			Click(d, 880, 360 + 30 * row);
			WaitMenu(d, menu);
			Press(d, "Return");
			WaitMenu(d, "NONE");
			Assert.Equal("MAIN_MENU", d.State);
		}
		Move(d, 100, 100);
		Press(d, "Down");
		Assert.Equal(2, Index(d));
	}

	static void LeaderboardPages(Driver d)
	{
		Scores(7);
		int rank = 0;
		SteamWrapper.ArkSendScore(4500, ref rank);
		Title(d);
		Click(d, 880, 360 + 30 * 2);
		WaitMenu(d, "LEADERBOARDS");
		string me = Environment.UserName;
		Driver.WaitFor(() => Rows(d) == "1 P7 7000|2 P6 6000|3 P5 5000|4 " + me + " 4500|5 P4 4000|6 P3 3000", "first page", 20);
		Assert.Equal(1.2f, (float)Driver.Get(Fnt(d, "m_fntRank", 3), "m_fntScaleX"));
		Press(d, "Down");
		Driver.WaitFor(() => Rows(d) == "7 P2 2000|8 P1 1000", "second page", 20);
		Press(d, "Escape");
		WaitMenu(d, "NONE");
		Assert.Equal("MAIN_MENU", d.State);
	}

	static void LeaderboardOnePage(Driver d)
	{
		Scores(6);
		Title(d);
		Click(d, 880, 360 + 30 * 2);
		WaitMenu(d, "LEADERBOARDS");
		string page = "1 P6 6000|2 P5 5000|3 P4 4000|4 P3 3000|5 P2 2000|6 P1 1000";
		Driver.WaitFor(() => Rows(d) == page, "the page", 20);
		foreach (string key in new[] { "Down", "Up" })
		{
			Press(d, key);
			Assert.Equal(0, (int)Driver.Get(typeof(RalteRel.CLASS_GAMERSERVICES), "m_currentPageOffset"));
			Assert.Equal(page, Rows(d));
		}
	}

	static void ExitGame(Driver d)
	{
		bool exiting = false;
		d.Game.Exiting += (s, e) => exiting = true;
		Title(d);
		Press(d, "Up");
		Assert.Equal(5, Index(d));
		Press(d, "Return");
		Driver.WaitFor(() => exiting, "the program to end", 20);
	}

	// --- helpers ---

	static void Title(Driver d)
	{
		d.WaitState("MAIN_MENU");
		Driver.WaitFor(() => (int)Driver.Get(d.Component, "m_state") == 1, "title menu", 20);
	}

	static int Index(Driver d) { return (int)Driver.Get(d.Component, "m_mainIndexCur"); }

	static string Menu(Driver d) { return Driver.Get(d.Game.MenuManager, "m_currentMenu").ToString(); }

	// Waits for that menu to take input (NONE: the manager is idle and the title has the input).
	static void WaitMenu(Driver d, string menu)
	{
		Driver.WaitFor(() => Menu(d) == menu && Driver.Get(d.Game.MenuManager, "m_state").ToString() == (menu == "NONE" ? "NONE" : "IN_MENU"), "menu " + menu, 60);
		Thread.Sleep(300);
	}

	// Each player i of n scores i*1000 under the name Pi (ids that are not this user's).
	static void Scores(int n)
	{
		string dir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".local/share/ArkSteamWrapper");
		Directory.CreateDirectory(dir);
		StringBuilder s = new StringBuilder();
		for (int i = 1; i <= n; i++) s.Append(100000 + i).Append(' ').Append(i * 1000).Append(" P").Append(i).Append('\n');
		File.WriteAllText(Path.Combine(dir, "scores.txt"), s.ToString());
	}

	static object Fnt(Driver d, string array, int i)
	{
		return ((object[])Driver.Get(((IDictionary)Driver.Get(d.Game.MenuManager, "m_menus"))[3], array))[i];
	}

	// The rows shown: "rank name score" each, scores without their leading zeros.
	static string Rows(Driver d)
	{
		int n = (int)Driver.Get(((IDictionary)Driver.Get(d.Game.MenuManager, "m_menus"))[3], "m_pageCount");
		string[] rows = new string[n];
		for (int i = 0; i < n; i++)
			rows[i] = Driver.Get(Fnt(d, "m_fntRank", i), "m_fntText") + " " + Driver.Get(Fnt(d, "m_fntGamertag", i), "m_fntText") + " " + Driver.Get(Fnt(d, "m_fntScore", i), "m_fntText").ToString().TrimStart('0');
		return string.Join("|", rows);
	}

	// Input waits until the game's own input state has seen each press and release, so a
	// press is neither lost nor doubled on a loaded machine.
	static void Press(Driver d, string key)
	{
		Keys k = key == "Return" ? Keys.Enter : Enum.Parse<Keys>(key);
		if (d.Window == null) d.Key("shift");
		Xdo("keydown", key);
		Driver.WaitFor(() => CLASS_GAMEPAD.IsKeyDown(k), key + " down", 20);
		Xdo("keyup", key);
		Driver.WaitFor(() => !CLASS_GAMEPAD.IsKeyDown(k), key + " up", 20);
	}

	static MouseState Mouse() { return (MouseState)Driver.Get(typeof(CLASS_GAMEPAD), "m_mouseState"); }

	// MonoGame reads SDL's global pointer position, which SDL on X11 re-reads only after a raw
	// pointer event; Xvfb's XTEST motion brings none, so a middle click (unused by these screens)
	// makes the game see where the pointer went.
	static void Move(Driver d, int x, int y)
	{
		if (d.Window == null) d.Key("shift");
		Xdo("mousemove", "--window", d.Window, x.ToString(), (y + 40).ToString());
		Xdo("click", "2");
		Driver.WaitFor(() => Mouse().X == x && Mouse().Y == y + 40, "pointer seen", 20);
	}

	static void Click(Driver d, int x, int y)
	{
		if (d.Window == null) d.Key("shift");
		Xdo("mousemove", "--window", d.Window, x.ToString(), (y + 40).ToString());
		Xdo("mousedown", "1");
		Driver.WaitFor(() => Mouse().LeftButton == ButtonState.Pressed, "button down", 20);
		Xdo("mouseup", "1");
		Driver.WaitFor(() => Mouse().LeftButton == ButtonState.Released, "button up", 20);
	}

	static void Xdo(params string[] args)
	{
		ProcessStartInfo psi = new ProcessStartInfo("xdotool");
		foreach (string a in args) psi.ArgumentList.Add(a);
		using (Process p = Process.Start(psi)) p.WaitForExit();
	}
}
