using System;
using System.IO;
using System.Threading;
using DradaRa;
using GameLibrary.LowLevel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RalteRel.Helper;
using Xunit;

// Config.ini: read at start, written back, Alt+Enter recorded. Under the test display the
// only display mode is the screen's own, so it is the only size the config can ask for.
public class ConfigTests
{
	// No Config.ini: the defaults (desktop size, fullscreen, keys) are in force and written.
	[Fact]
	public void NoConfigStartsWithDefaultsAndWritesThem() { Driver.Run(nameof(DefaultsWritten)); }

	static void DefaultsWritten(Driver d)
	{
		d.WaitState("MAIN_MENU");
		AssertWindow(d, 1280, 800, true);
		string ini = Ini();
		Assert.Contains("FULLSCREEN = True", ini);
		Assert.Contains("SCREEN_WIDTH = 1280", ini);
		Assert.Contains("JUMP_KEY = " + (int)Keys.Z, ini);
	}

	// A windowed size, KEYBOARD=1 and a rebound jump key are read and drive the game.
	[Fact]
	public void ConfigIsReadAndItsKeysDriveThePlayer()
	{
		Driver.Run(nameof(ConfigRead), HomeWith("[SETTINGS]\nKEYBOARD = 1\n[GRAPHICS]\nSCREEN_WIDTH = 1280\nSCREEN_HEIGHT = 800\nFULLSCREEN = False\n[CONTROLS]\nJUMP_KEY = " + (int)Keys.K + "\n"));
	}

	static void ConfigRead(Driver d)
	{
		d.WaitState("MAIN_MENU");
		AssertWindow(d, 1280, 800, false);
		Assert.True(Drives(d, Keys.K, GAMEPAD_BUTTONS.GPAD_PC_A), "rebound jump key");
		// KEYBOARD=1 swaps the default Q (left) to A, before the layout translation.
		Assert.True(Drives(d, LocalizedKeyboardState.FRFrenchToLocal(Keys.A), GAMEPAD_BUTTONS.GPAD_LEFT_STICK_LEFT), "swapped left key");
	}

	// Alt+Enter goes to a window and back, and each change is written to Config.ini.
	[Fact]
	public void AltEnterTogglesFullscreenAndSavesIt() { Driver.Run(nameof(AltEnter)); }

	static void AltEnter(Driver d)
	{
		d.WaitState("MAIN_MENU");
		foreach (bool fullscreen in new[] { false, true })
		{
			d.Key("alt+Return", 400);
			Driver.WaitFor(() => d.Game.GetGraphicsPC().IsFullScreen == fullscreen, "fullscreen " + fullscreen, 20);
			Driver.WaitFor(() => Ini().Contains("FULLSCREEN = " + fullscreen), "Config.ini FULLSCREEN " + fullscreen, 20);
			Thread.Sleep(1000); // the window settles (focus, size) before the next press
		}
	}

	// Rules of LoadConfigPC: a size the code does not accept (1440 is excluded, and no such display
	// mode exists) falls back to the desktop size in fullscreen; a bad KEYBOARD value and a missing
	// [CONTROLS] leave the default keys.
	[Fact]
	public void UnusableConfigFallsBackToDefaults()
	{
		Driver.Run(nameof(Fallback), HomeWith("[SETTINGS]\nKEYBOARD = x\n[GRAPHICS]\nSCREEN_WIDTH = 1440\nSCREEN_HEIGHT = 900\n"));
	}

	static void Fallback(Driver d)
	{
		d.WaitState("MAIN_MENU");
		AssertWindow(d, 1280, 800, true);
		Assert.Contains("SCREEN_WIDTH = 1280", Ini());
		Assert.True(Drives(d, LocalizedKeyboardState.FRFrenchToLocal(Keys.Z), GAMEPAD_BUTTONS.GPAD_PC_A), "default jump key");
	}

	// --- helpers ---

	// Where the Storage stand-in keeps Config.ini: the container of the game's player folder.
	static string IniPath(string home = null)
	{
		return Path.Combine(home ?? Environment.GetEnvironmentVariable("HOME"), ".local", "share", "XnaStorage",
			typeof(Driver).Assembly.GetName().Name, PlayerIndex.One.ToString(), Save.GetFolderName(PlayerIndex.One), "Config.ini");
	}

	static string HomeWith(string ini)
	{
		string home = Directory.CreateTempSubdirectory("poof-home").FullName;
		Directory.CreateDirectory(Path.GetDirectoryName(IniPath(home)));
		File.WriteAllText(IniPath(home), ini);
		return home;
	}

	// The game rewrites the file (delete, then create): read it once it is there.
	static string Ini()
	{
		string text = "";
		Driver.WaitFor(() => { try { text = File.ReadAllText(IniPath()); return text.Contains("[CONTROLS]"); } catch (IOException) { return false; } }, "Config.ini", 20);
		return text;
	}

	static void AssertWindow(Driver d, int width, int height, bool fullscreen)
	{
		Assert.Equal(fullscreen, d.Game.GetGraphicsPC().IsFullScreen);
		Assert.Equal(new Point(width, height), d.Game.Window.ClientBounds.Size);
	}

	// Holds a real key (long enough for a frame on a busy machine) and reports whether the virtual button the game reads went down meanwhile.
	static bool Drives(Driver d, Keys key, GAMEPAD_BUTTONS button)
	{
		bool seen = false;
		Thread press = new Thread(() => d.Key(key.ToString().ToLowerInvariant(), 400));
		press.Start();
		while (press.IsAlive)
		{
			seen |= (CLASS_GAMEPAD.m_gpad.m_gpadButtons[(int)button] & GAMEPAD_STATE.DOWN) != 0;
			Thread.Sleep(5);
		}
		return seen;
	}
}
