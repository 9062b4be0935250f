/*
 * Checks LanceurSetup, which carries its own DetectionClesRegistre, under Mono from an emptied
 * registry. The end-to-end tests lay the launcher in a GC folder with DualSetupLauncher one level
 * up, click its dialog through xdotool, and read the SetupStandIn log. The detection tests need no
 * static setting and show rules unlike LanceurCuve's: both IsaGCWf and IsaCEWf folders count, and
 * the main station comes from IS-GC or IS-CV keys.
 */
using System;
using System.IO;
using System.Linq;
using LanceurSetup;
using Xunit;

namespace Tests
{
	/// <summary>LanceurSetup with its own copy of the detection.</summary>
	public class LanceurSetupTests
	{
		const string GCW = @"SOFTWARE\Lanlavik\Applications\GCW";
		const string ServiceNT = @"SOFTWARE\WOW6432Node\Lanlavik\Tools\ISW\Installed\Serveur\ServiceNT\";

		[Fact]
		public void NetworkModelOnASecondaryStation_StartsIsaExploreWithAccueil()
		{
			Machine.ClearRegistry();
			string install = Machine.Folder(Machine.NewFolder(), "IsaGCWf");
			// This launcher's AutoInst.ini sits in Param.GC inside the installation, not in a
			// sibling folder.
			File.WriteAllText(Path.Combine(Machine.Folder(install, "Param.GC"), "AutoInst.ini"), "ModeleId={024AA761-48B7-414E-87B3-973CE8E3F10C}");
			Machine.SetValue(GCW + @"\InstallPaths", install, "");
			// IS-GC_Principal is neither IS-GC_Serveur nor IS-CV_Serveur, so the station is not
			// the main one and no setup may start.
			Machine.SetValue(ServiceNT + "IS-GC_Principal", "GCWName", "IS-GC_Principal");
			// As the README lays it out: the DualSetupLauncher stand-in one folder above the launcher's.
			string root = Machine.NewFolder();
			string gc = Machine.Folder(root, "GC");
			Machine.Lay(gc, "LanceurSetup.exe");
			Machine.LayStandIn(gc, "IsaExplore.exe");
			Machine.LayStandIn(root, "DualSetupLauncher.exe");

			Machine.Run(gc, "LanceurSetup.exe");

			string log = Machine.StandInLog(gc);
			Assert.Contains("Started: IsaExplore.exe", log);
			Assert.Contains("Argument: Accueil.ini", log);
		}

		/// <summary>Lays out one GC installation under a folder with spaces and the launcher as the README does,
		/// runs it and clicks Yes; returns the folder that holds DualSetupLauncher.exe.</summary>
		static string RunAndAnswerYes(bool withDualSetupLauncher, out string autoInst)
		{
			Machine.ClearRegistry();
			string install = Machine.Folder(Machine.NewFolder(), "Program Files", "IsaGCWf");
			autoInst = Path.Combine(Machine.Folder(install, "Param.GC"), "AutoInst.ini");
			File.WriteAllText(autoInst, "ModeleId={9B7CC8C7-91B7-422a-AF20-CE4BE3EB7927}");
			Machine.SetValue(GCW + @"\InstallPaths", install, "");
			string root = Machine.NewFolder();
			string gc = Machine.Folder(root, "GC");
			Machine.Lay(gc, "LanceurSetup.exe");
			if (withDualSetupLauncher)
				Machine.LayStandIn(root, "DualSetupLauncher.exe");
			using (var process = Machine.Start(gc, "LanceurSetup.exe"))
			{
				Machine.Answer("Yes");
				// After Yes the launcher must end by itself with code 0, whether or not
				// DualSetupLauncher.exe is there to start.
				Assert.True(process.WaitForExit(30000), "LanceurSetup did not end");
				Assert.Equal(0, process.ExitCode);
			}
			return root;
		}

		[Fact]
		public void OneInstallationUnderAFolderWithSpaces_YesStartsDualSetupLauncherOnItsAutoInst()
		{
			string root = RunAndAnswerYes(true, out string autoInst);
			Assert.Contains("Argument: -a" + autoInst + Environment.NewLine, Machine.StandInLog(root));
		}

		[Fact]
		public void WithoutDualSetupLauncher_YesEndsNormally()
		{
			// The asserts are inside RunAndAnswerYes: an absent DualSetupLauncher.exe must neither
			// crash nor hang the launcher.
			RunAndAnswerYes(false, out _);
		}

		[Fact]
		public void TrouverAncienSetup_KeepsExistingIsaGCWfAndIsaCEWfThenLastInstallPrograms()
		{
			Machine.ClearRegistry();
			string root = Machine.NewFolder();
			string[] kept = { Machine.Folder(root, "IsaGCWf"), Machine.Folder(root, "IsaCEWf") };
			foreach (string path in kept.Concat(new[] { Machine.Folder(root, "Autre"), Path.Combine(root, "Gone", "IsaGCWf") }))
				Machine.SetValue(GCW + @"\InstallPaths", path, "");
			// The result order is not asserted. OrderBy puts the IsaGCWf path first to match kept;
			// Autre has neither name, and Gone\IsaGCWf does not exist.
			Assert.Equal(kept, DetectionClesRegistre.TrouverAncienSetup().Select(d => d.FullName).OrderBy(p => p.Contains("IsaCEWf")));

			Machine.ClearRegistry();
			Machine.SetValue(GCW + @"\InstallPaths", Machine.Folder(root, "Autre"), "");
			Machine.SetValue(GCW, "LastInstallPrograms", root);
			// Services does not exist yet. Machine.Folder in the next line creates it before the
			// second detection runs.
			Assert.Empty(DetectionClesRegistre.TrouverAncienSetup());
			Assert.Equal(Machine.Folder(root, "Services"), DetectionClesRegistre.TrouverAncienSetup().Single().FullName);
		}

		/// <summary>
		/// The key must be exactly IS-GC_Serveur or IS-CV_Serveur, with GCWName equal to the part
		/// before _Serveur. A GCWName equal to the whole key name does not count.
		/// </summary>
		[Theory]
		[InlineData("IS-GC_Serveur", "IS-GC", true)]
		[InlineData("IS-CV_Serveur", "IS-CV", true)]
		[InlineData("IS-GC_Serveur", "IS-GC_Serveur", false)]
		[InlineData("Autre", "IS-GC", false)]
		public void VerifierPostePrincipal_WantsAnIsGcOrIsCvKeyWhoseGcwNameIsExactlyThat(string key, string gcwName, bool principal)
		{
			Machine.ClearRegistry();
			Machine.SetValue(ServiceNT + key, "GCWName", gcwName);
			Assert.Equal(principal, DetectionClesRegistre.VerifierPostePrincipalPourInstallReseau());
		}
	}
}
