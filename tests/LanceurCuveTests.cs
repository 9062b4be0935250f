/*
 * Checks LanceurCuve and the registry detection in Rules.dll under Mono, each test starting from
 * an emptied HKLM\SOFTWARE. The end-to-end tests write InstallPaths values and AutoInst.ini files,
 * run the launcher through RunUntilStarted, and read the SetupStandIn log to tell whether
 * IsaExplore or DualSetupLauncher started. The other tests call DetectionClesRegistre directly
 * after setting its static fields, which keep their values between tests.
 */
using System;
using System.IO;
using System.Linq;
using Rules;
using Xunit;

namespace Tests
{
	/// <summary>LanceurCuve with the rules of 002_Rules that it sets for Isacuve.</summary>
	public class LanceurCuveTests
	{
		/// <summary>
		/// Under this prefix, each InstallPaths value is named by the folder path itself and has an
		/// empty string as data.
		/// </summary>
		const string Applications = @"SOFTWARE\Lanlavik\Applications\";

		/// <summary>Lays the launcher out as the README does, runs it, clicks the button given on its dialog and returns
		/// what the stand-in of the program started recorded: IsaExplore, which runs in GCW, or DualSetupLauncher.</summary>
		static string RunUntilStarted(string program = "IsaExplore.exe", string button = null)
		{
			string app = Machine.NewFolder();
			string gcw = Machine.Folder(app, "GCW");
			// IsaExplore is expected to run with GCW as its working folder, so its log lands
			// there. DualSetupLauncher's log lands in the launcher's folder.
			string folder = program == "IsaExplore.exe" ? gcw : app;
			Machine.Lay(app, "LanceurCuve.exe", "Rules.dll");
			Machine.LayStandIn(app, "DualSetupLauncher.exe");
			// Mono looks for .\IsaExplore.exe from the current folder, then opens it from its working folder GCW.
			Machine.LayStandIn(app, "IsaExplore.exe");
			Machine.LayStandIn(gcw, "IsaExplore.exe");
			using (var process = Machine.Start(app, "LanceurCuve.exe"))
			{
				if (button != null)
					Machine.Answer(button);
				// The launcher stays open for an hour once its work is done.
				string log = Machine.StandInLog(folder);
				// Killed before the asserts so that a failing assert does not leave the launcher
				// running for its hour.
				process.Kill();
				Assert.Contains("Started: " + program, log);
				Assert.Contains("Working folder: " + folder, log);
				return log;
			}
		}

		[Fact]
		public void NoInstallation_StartsIsaExploreWithAccueilCV()
		{
			Machine.ClearRegistry();
			Assert.Contains("Argument: accueilCV.ini", RunUntilStarted());
		}

		[Theory]
		[InlineData(null)]
		[InlineData("[Setup]")]
		[InlineData("ModeleId={12345678-1234-1234-1234-123456789012}")]
		// The network model, on a station that is not the network's main one.
		[InlineData("ModeleId={024AA761-48B7-414E-87B3-973CE8E3F10C}")]
		public void OneInstallationWithoutAModelToInstall_StartsIsaExplore(string autoInst)
		{
			Machine.ClearRegistry();
			string install = Machine.Folder(Machine.NewFolder(), "IsaCEWf");
			Machine.SetValue(Applications + @"GCW\InstallPaths", install, "");
			// With null, no AutoInst.ini is written. Every other case writes one in the sibling
			// IsaCEWp folder, and none of them may lead to DualSetupLauncher.
			if (autoInst != null)
				File.WriteAllText(Path.Combine(Machine.Folder(install, "..", "IsaCEWp"), "AutoInst.ini"), autoInst);
			Assert.Contains("Argument: accueilCV.ini", RunUntilStarted());
		}

		[Fact]
		public void OneIsacuveInstallationUnderAFolderWithSpaces_YesStartsDualSetupLauncherOnItsAutoInst()
		{
			Machine.ClearRegistry();
			string install = Machine.Folder(Machine.NewFolder(), "Program Files", "IsaCEWf");
			string autoInst = Path.Combine(Machine.Folder(install, "..", "IsaCEWp"), "AutoInst.ini");
			File.WriteAllText(autoInst, "ModeleId={919BF339-78A7-4B6C-AA1E-EF355A61C20F}");
			Machine.SetValue(Applications + @"GCW\InstallPaths", install, "");
			// The trailing NewLine proves the whole path, spaces included, arrived as one argument
			// right after -a.
			Assert.Contains("Argument: -a" + autoInst + Environment.NewLine, RunUntilStarted("DualSetupLauncher.exe", "Yes"));
		}

		static string[] Found()
		{
			// Set on each call so that the folder-name filter does not depend on what an earlier
			// test left.
			DetectionClesRegistre.RepertoireFichier = "IsaCEWf";
			return DetectionClesRegistre.TrouverAncienSetup().Select(d => d.FullName).ToArray();
		}

		[Fact]
		public void TrouverAncienSetup_KeepsInstallPathsThatExistAndHoldRepertoireFichier()
		{
			Machine.ClearRegistry();
			string root = Machine.NewFolder();
			string kept = Machine.Folder(root, "IsaCEWf");
			foreach (string path in new[] { kept, Machine.Folder(root, "IsaGCWf"), Path.Combine(root, "Gone", "IsaCEWf") })
				Machine.SetValue(Applications + @"GCW\InstallPaths", path, "");
			// Only kept both exists and ends in IsaCEWf: IsaGCWf has the wrong name, and
			// Gone\IsaCEWf was never created.
			Assert.Equal(new[] { kept }, Found());
		}

		[Fact]
		public void TrouverAncienSetup_FallsBackToTheServicesOfLastInstallPrograms()
		{
			Machine.ClearRegistry();
			string programs = Machine.NewFolder();
			Machine.SetValue(Applications + @"GCW\InstallPaths", Machine.Folder(programs, "Autre"), "");
			Machine.SetValue(Applications + "GCW", "LastInstallPrograms", programs);
			// The first call is empty because Autre does not match and Services does not exist
			// yet. The Machine.Folder call in the next line's expected value creates Services
			// before Found runs again.
			Assert.Empty(Found());
			Assert.Equal(new[] { Machine.Folder(programs, "Services") }, Found());
		}

		[Fact]
		public void TrouverAncienSetup_ReadsGcwBeforeGc()
		{
			Machine.ClearRegistry();
			string root = Machine.NewFolder();
			string gc = Machine.Folder(root, "GC", "IsaCEWf");
			string gcw = Machine.Folder(root, "GCW", "IsaCEWf");
			Machine.SetValue(Applications + @"GC\InstallPaths", gc, "");
			Assert.Equal(new[] { gc }, Found());
			// Once a GCW entry exists, it replaces the GC one rather than adding to it.
			Machine.SetValue(Applications + @"GCW\InstallPaths", gcw, "");
			Assert.Equal(new[] { gcw }, Found());
		}

		[Theory]
		[InlineData("IS-CV", true)]
		[InlineData("IS-CV2", false)]
		public void VerifierPostePrincipal_WantsGcwNameEqualToNomService(string gcwName, bool principal)
		{
			Machine.ClearRegistry();
			// With the key NomService_Serveur, only a GCWName equal to NomService itself marks the
			// main station.
			DetectionClesRegistre.NomService = "IS-CV";
			Machine.SetValue(@"SOFTWARE\WOW6432Node\Lanlavik\Tools\ISW\Installed\Serveur\ServiceNT\IS-CV_Serveur", "GCWName", gcwName);
			Assert.Equal(principal, DetectionClesRegistre.VerifierPostePrincipalPourInstallReseau());
		}
	}
}
