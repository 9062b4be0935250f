/*
 * Runs ViderDossierUpdater.exe and checks that it deletes the LastSetup folder under Param.GC of
 * the folder named by LastInstallFolders. That value is read from either the plain or the
 * Wow6432Node GCW key.
 */
using System.IO;
using Xunit;

namespace Tests
{
	public class ViderDossierUpdaterTests
	{
		/// <summary>An installation whose Param.GC\LastSetup holds a setup, named by the registry key given.</summary>
		static string LastSetup(string key)
		{
			Machine.ClearRegistry();
			string install = Machine.NewFolder();
			Machine.SetValue(key, "LastInstallFolders", install);
			string lastSetup = Machine.Folder(install, "Param.GC", "LastSetup");
			// A nested file makes the test prove a recursive delete, not only the removal of an
			// empty folder.
			File.WriteAllText(Path.Combine(Machine.Folder(lastSetup, "Setup"), "setup.ini"), "");
			return lastSetup;
		}

		[Theory]
		[InlineData(@"SOFTWARE\Wow6432Node\Lanlavik\Applications\GCW")]
		[InlineData(@"SOFTWARE\Lanlavik\Applications\GCW")]
		public void DeletesLastSetupWithAllItHolds(string key)
		{
			string lastSetup = LastSetup(key);
			string app = Machine.NewFolder();
			Machine.Lay(app, "ViderDossierUpdater.exe");

			Machine.Run(app, "ViderDossierUpdater.exe");

			Assert.False(Directory.Exists(lastSetup));
			// Param.GC itself must survive.
			Assert.True(Directory.Exists(Path.GetDirectoryName(lastSetup)));
		}

		[Fact]
		public void RunFromInsideLastSetup_DeletesNothing()
		{
			string lastSetup = LastSetup(@"SOFTWARE\Wow6432Node\Lanlavik\Applications\GCW");
			Machine.Lay(lastSetup, "ViderDossierUpdater.exe");

			// The program's own folder is LastSetup here, so LastSetup and its content must stay
			// in place.
			Machine.Run(lastSetup, "ViderDossierUpdater.exe");

			Assert.True(File.Exists(Path.Combine(lastSetup, "Setup", "setup.ini")));
		}
	}
}
