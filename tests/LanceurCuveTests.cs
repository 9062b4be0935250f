using System.IO;
using System.Linq;
using Rules;
using Xunit;

namespace Tests
{
	/// <summary>LanceurCuve with the rules of 002_Rules that it sets for Isacuve.</summary>
	public class LanceurCuveTests
	{
		const string Applications = @"SOFTWARE\Lanlavik\Applications\";

		/// <summary>Lays the launcher out as the README does and runs it until IsaExplore records its start.</summary>
		static string RunUntilIsaExplore()
		{
			string app = Machine.NewFolder();
			string gcw = Machine.Folder(app, "GCW");
			Machine.Lay(app, "LanceurCuve.exe", "Rules.dll");
			Machine.LayStandIn(app, "DualSetupLauncher.exe");
			// Mono looks for .\IsaExplore.exe from the current folder, then opens it from its working folder GCW.
			Machine.LayStandIn(app, "IsaExplore.exe");
			Machine.LayStandIn(gcw, "IsaExplore.exe");
			using (var process = Machine.Start(app, "LanceurCuve.exe"))
			{
				// The launcher stays open for an hour once its work is done.
				string log = Machine.StandInLog(gcw);
				process.Kill();
				Assert.Contains("Working folder: " + gcw, log);
				return log;
			}
		}

		[Fact]
		public void NoInstallation_StartsIsaExploreWithAccueilCV()
		{
			Machine.ClearRegistry();
			string log = RunUntilIsaExplore();
			Assert.Contains("Started: IsaExplore.exe", log);
			Assert.Contains("Arguments: accueilCV.ini", log);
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
			if (autoInst != null)
				File.WriteAllText(Path.Combine(Machine.Folder(install, "..", "IsaCEWp"), "AutoInst.ini"), autoInst);
			Assert.Contains("Arguments: accueilCV.ini", RunUntilIsaExplore());
		}

		static string[] Found()
		{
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
			Assert.Equal(new[] { kept }, Found());
		}

		[Fact]
		public void TrouverAncienSetup_FallsBackToTheServicesOfLastInstallPrograms()
		{
			Machine.ClearRegistry();
			string programs = Machine.NewFolder();
			Machine.SetValue(Applications + @"GCW\InstallPaths", Machine.Folder(programs, "Autre"), "");
			Machine.SetValue(Applications + "GCW", "LastInstallPrograms", programs);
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
			Machine.SetValue(Applications + @"GCW\InstallPaths", gcw, "");
			Assert.Equal(new[] { gcw }, Found());
		}

		[Theory]
		[InlineData("IS-CV", true)]
		[InlineData("IS-CV2", false)]
		public void VerifierPostePrincipal_WantsGcwNameEqualToNomService(string gcwName, bool principal)
		{
			Machine.ClearRegistry();
			DetectionClesRegistre.NomService = "IS-CV";
			Machine.SetValue(@"SOFTWARE\WOW6432Node\Lanlavik\Tools\ISW\Installed\Serveur\ServiceNT\IS-CV_Serveur", "GCWName", gcwName);
			Assert.Equal(principal, DetectionClesRegistre.VerifierPostePrincipalPourInstallReseau());
		}
	}
}
