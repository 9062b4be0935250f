/*
 * Reads the local machine registry to find folders left by an earlier install, and to tell whether
 * this machine holds the main station of a network install. TrouverAncienSetup opens the
 * Applications key and prefers the GCW subkey over GC. It collects marked folders from
 * InstallPaths, and only when none is found does it fall back to the Services folder under
 * LastInstallPrograms. VerifierPostePrincipalPourInstallReseau walks the Tools key and stops at
 * the first matching server entry. Neither method writes to the registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace LanceurSetup
{
    public static class DetectionClesRegistre
    {
        // Clés de registre.
        // ReSharper disable MemberCanBePrivate.Global
        internal const string LanlavikApplicationsKey = @"SOFTWARE\Lanlavik\Applications\";
        internal const string LanlavikApplicationsKey64 = @"SOFTWARE\WOW6432Node\Lanlavik\Applications\";
        /// <summary>
        /// Only the WOW6432Node form of this key is ever opened, so on a machine without that node
        /// the network check returns false.
        /// </summary>
        internal const string LanlavikToolKey64 = @"SOFTWARE\WOW6432Node\Lanlavik\Tools\ISW\Installed\";
        internal const string LanlavikApplicationInstallPathsKey = "InstallPaths";
        // ReSharper restore MemberCanBePrivate.Global

        public static List<DirectoryInfo> TrouverAncienSetup()
        {
            // Every folder added exists on disk at the time of the check. The caller treats any
            // count other than one as no usable setup, so returning several folders is as
            // inconclusive as returning none.
            var listDirectories = new List<DirectoryInfo>();
            try
            {
                // Configuration disque dur : avec param.GC ou IsaGCWp ou IsaCEWp.
                // Application installée : InstallPaths
                bool hasConfigurationDisqueDur = false;
                // The 64-bit view path is opened only when the plain path returns null, so if both
                // exist only the first is read.
                var appKey = Registry.LocalMachine.OpenSubKey(LanlavikApplicationsKey) ?? Registry.LocalMachine.OpenSubKey(LanlavikApplicationsKey64);
                if (appKey != null)
                {
                    var applicationKey = appKey.OpenSubKey("GCW") ?? appKey.OpenSubKey("GC");
                    if (applicationKey != null)
                    {
                        var installPathsKey = applicationKey.OpenSubKey(LanlavikApplicationInstallPathsKey);
                        // Cela signifie que GC est installé.
                        // Notre dll est dans Services.
                        // ReSharper disable once UseNullPropagation
                        if (installPathsKey != null)
                        {
                            // The paths are stored as value names, not value data, so each name is
                            // tested as a directory. A name such as C:\App\IsaGCWf passes both
                            // tests and is added, and several such names yield several folders.
                            foreach (string s in installPathsKey.GetValueNames())
                            {
                                if (!Directory.Exists(s))
                                    continue;

                                if (s.Contains("IsaGCWf") || s.Contains("IsaCEWf"))
                                {
                                    hasConfigurationDisqueDur = true;
                                    listDirectories.Add(new DirectoryInfo(s));
                                }
                            }
                        }
                        // Runs only when InstallPaths gave no marked folder, either because the
                        // key is missing or because no name matched.
                        if (!hasConfigurationDisqueDur)
                        {
                            var lastinstallprograms = applicationKey.GetValue("LastInstallPrograms") as string;
                            if (!string.IsNullOrEmpty(lastinstallprograms))
                            {
                                // Example: LastInstallPrograms C:\App gives C:\App\Services, which
                                // is kept only if that folder exists.
                                lastinstallprograms = Path.Combine(lastinstallprograms, "Services");
                                if (Directory.Exists(lastinstallprograms))
                                    listDirectories.Add(new DirectoryInfo(lastinstallprograms));
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                // Only FileNotFoundException is caught here. The folders already collected are
                // still returned, and other exceptions reach the caller.
                Trace.WriteLine(ex.Message);
            }
            return listDirectories;
        }

        public static bool VerifierPostePrincipalPourInstallReseau()
        {
            // Lors d'une installation réseau, la clé applications est copiée en arrière poste mais pas le poste principal donc on fait la detection avec la clé "Tools".
            var key = Registry.LocalMachine.OpenSubKey(LanlavikToolKey64);
            if (key == null)
                return false;
            string[] subkeyName = key.GetSubKeyNames();
            foreach (var s in subkeyName)
            {
                RegistryKey serverKey = key.OpenSubKey(s).OpenSubKey("ServiceNT");
                if (serverKey == null)
                    continue;
                string[] serverSubKeyName = serverKey.GetSubKeyNames();
                foreach (var ss in serverSubKeyName)
                {
                    // On a forcément un des 2 noms.
                    if (!(ss.ToUpper().Contains("IS-GC") || ss.ToUpper().Contains("IS-CV")))
                        continue;
                    var gcwKey = serverKey.OpenSubKey(ss);
                    object gcwName = gcwKey.GetValue("GCWName");
                    if (gcwName == null)
                        continue;
                    // The subkey name only needs to contain the text, in any case, but GCWName must equal it
                    // exactly.
                    if (!String.Equals(gcwName.ToString(), "IS-GC", StringComparison.CurrentCulture) && !String.Equals(gcwName.ToString(), "IS-CV", StringComparison.CurrentCulture))
                        continue;
                    // The first matching subkey ends the search. Subkeys without ServiceNT or
                    // without GCWName are skipped rather than ending it.
                    return true;
                }
            }
            return false;
        }
    }
}
