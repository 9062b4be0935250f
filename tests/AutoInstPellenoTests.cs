/*
 * Runs AutoInstPelleno.exe under Mono in a laid-out temp tree and reads the SetupStandIn log to
 * see what it started. Lay writes the autoInstPatron.ini template and puts a recording copy named
 * Presetup_Pelleno-IsaETA.exe in Installation\Promize. It adds setupPromize_IsaETA-Pelleno.exe
 * only when asked, so the two tests differ only in that file. Each test passes the installation
 * and data folders as the two arguments.
 */
using System.IO;
using Xunit;

namespace Tests
{
	public class AutoInstPellenoTests
	{
		/// <summary>Lays out the template and an installation's Promize folder; returns the folder the writer runs from.</summary>
		static string Lay(string root, bool withSetupPromize)
		{
			File.WriteAllLines(Path.Combine(Machine.Folder(root, "Pelleno"), "autoInstPatron.ini"),
				new[] { "[Pelleno]", "Programmes=CheminInstallProgrammes", "Dossiers=CheminInstallDossiers" });
			string promize = Machine.Folder(root, "Installation", "Promize");
			Machine.LayStandIn(promize, "Presetup_Pelleno-IsaETA.exe");
			if (withSetupPromize)
				File.WriteAllText(Path.Combine(promize, "setupPromize_IsaETA-Pelleno.exe"), "");
			string run = Machine.Folder(root, "AutoInstPelleno");
			Machine.Lay(run, "AutoInstPelleno.exe");
			return run;
		}

		[Fact]
		public void StartsThePreSetupOnAutoInstWithBothFoldersThenDeletesIt()
		{
			string root = Machine.NewFolder();
			string install = Path.Combine(root, "Installation");
			string data = Path.Combine(root, "Donnees");

			Machine.Run(Lay(root, true), "AutoInstPelleno.exe", install, data);

			// A zero wait is enough because Run has already waited for AutoInstPelleno to end. A
			// null log here means the pre-setup was not started.
			string log = Machine.StandInLog(Path.Combine(install, "Promize"), 0);
			Assert.Contains("Working folder: " + install, log);
			// The template's Programmes= and Dossiers= lines are expected to carry the two
			// arguments in the autoInst.ini that the pre-setup reads from its working folder.
			Assert.Contains("autoInst.ini: Programmes=" + install, log);
			Assert.Contains("autoInst.ini: Dossiers=" + data, log);
			Assert.False(File.Exists(Path.Combine(install, "autoInst.ini")));
		}

		[Fact]
		public void WithoutTheSetupToInstall_WritesAndStartsNothing()
		{
			string root = Machine.NewFolder();
			string install = Path.Combine(root, "Installation");

			Machine.Run(Lay(root, false), "AutoInstPelleno.exe", install, Path.Combine(root, "Donnees"));

			Assert.Null(Machine.StandInLog(Path.Combine(install, "Promize"), 0));
			Assert.False(File.Exists(Path.Combine(install, "autoInst.ini")));
		}
	}
}
