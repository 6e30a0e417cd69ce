using System.Diagnostics;
using System.IO;
using Xunit;

public class StartTests
{
	// The logo is shown, then hands over to the title.
	[Fact]
	public void StartShowsLogoThenTitle() { Driver.Run(nameof(LogoThenTitle)); }

	static void LogoThenTitle(Driver d)
	{
		d.WaitState("LOGO");
		// Once loaded, the logo itself is shown (state FENDEVIA) before it fades out.
		Driver.WaitFor(() => d.Component?.GetType().Name != "LogoMain" || (int)Driver.Get(d.Component, "m_state") == 3, "the logo shown", 30);
		Assert.Equal("LogoMain", d.Component?.GetType().Name);
		d.WaitState("MAIN_MENU");
	}

	// Without the store's licence the program ends at the gate, before a window opens.
	[Fact]
	public void StartWithoutLicenceEndsAtGate()
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "POOF.dll") { WorkingDirectory = Driver.GameDir, RedirectStandardError = true, RedirectStandardOutput = true };
		psi.Environment["HOME"] = Directory.CreateTempSubdirectory("poof-home").FullName;
		using (Process p = Process.Start(psi))
		{
			string err = p.StandardError.ReadToEnd();
			Assert.True(p.WaitForExit(60000));
			Assert.Contains("not paid", err);
			Assert.DoesNotContain("Exception", err);
		}
	}
}
