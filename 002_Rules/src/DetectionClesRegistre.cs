/*
 * Finds where an earlier install of the application lives, and checks whether this machine is the
 * main station for a network install, by reading HKEY_LOCAL_MACHINE. Both methods read the static
 * properties RepertoireFichier and NomService, so callers must set them first. Moteur counts the
 * directories returned by TrouverAncienSetup to choose its setup path.
 * VerifierPostePrincipalPourInstallReseau returns true on the first matching service entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Rules.Properties;

namespace Rules
{
    public static class DetectionClesRegistre
    {

        /// <summary>
        /// The non-redirected path is tried first, and the WOW6432Node path only when the first
        /// does not open. The tools key below is read only under WOW6432Node.
        /// </summary>
        internal const string LanlavikApplicationsKey = @"SOFTWARE\Lanlavik\Applications\";
        internal const string LanlavikApplicationsKey64 = @"SOFTWARE\WOW6432Node\Lanlavik\Applications\";
        internal const string LanlavikToolKey64 = @"SOFTWARE\WOW6432Node\Lanlavik\Tools\ISW\Installed\";
        internal const string LanlavikApplicationInstallPathsKey = @"InstallPaths";

        /// <summary>
        /// Must be non-null before VerifierPostePrincipalPourInstallReseau runs, because it is
        /// upper-cased there.
        /// </summary>
        public static string NomService { get; set; }
        /// <summary>
        /// A case-sensitive substring that a registered install path must contain. It must be
        /// non-null before TrouverAncienSetup runs.
        /// </summary>
        public static string RepertoireFichier { get; set; }


        /// <summary>
        /// Cherche le répertoire d'Installation de l'ancien setup
        /// </summary>
        /// <returns></returns>
        public static List<DirectoryInfo> TrouverAncienSetup()
        {
            List<DirectoryInfo> dirInstall = new List<DirectoryInfo>();
            try
            {
                bool trouve = false;
                RegistryKey mainKey = Registry.LocalMachine.OpenSubKey(LanlavikApplicationsKey) ?? Registry.LocalMachine.OpenSubKey(LanlavikApplicationsKey64);
                if (mainKey != null)
                {
                    // The GCW application key is preferred, and GC is read only when GCW is
                    // absent.
                    RegistryKey applicationKey = mainKey.OpenSubKey("GCW") ?? mainKey.OpenSubKey("GC");
                    if (applicationKey != null)
                    {
                        RegistryKey installPathKey = applicationKey.OpenSubKey(LanlavikApplicationInstallPathsKey);
                        if (installPathKey != null)
                        {
                            // The paths are the value names, not the value data. A value named
                            // C:\Apps\GCW\Services is kept when that folder exists and
                            // RepertoireFichier is "GCW", and every match is returned.
                            var InstallPaths = installPathKey.GetValueNames();

                            foreach (var path in InstallPaths)
                            {
                                if (Directory.Exists(path) && path.Contains(RepertoireFichier))
                                {
                                    trouve = true;
                                    dirInstall.Add(new DirectoryInfo(path));
                                }
                            }
                        }

                        //si clé InstallPaths vide, je vérifie la clé LastInstallPrograms
                        if (!trouve)
                        {
                            string val = applicationKey.GetValue("LastInstallPrograms") as string;
                            if (!string.IsNullOrEmpty(val))
                            {
                                // This runs only when no install path matched. A
                                // LastInstallPrograms value of D:\Apps\GC gives
                                // D:\Apps\GC\Services, which is added only if that folder exists.
                                val = Path.Combine(val, "Services");
                                if (Directory.Exists(val))
                                {
                                    dirInstall.Add(new DirectoryInfo(val));
                                }


                            }
                        }
                    }
                }
            }

            catch (FileNotFoundException fnfe)
            {
                // The list built so far is still returned, and an empty list means no install was
                // found.
                Trace.WriteLine(fnfe.Message);
            }


            return dirInstall;
        }


        public static bool VerifierPostePrincipalPourInstallReseau()
        {
            RegistryKey mainKey = Registry.LocalMachine.OpenSubKey(LanlavikToolKey64);
            if (mainKey == null)
                return false;
            var subKeys = mainKey.GetSubKeyNames();

            foreach (var s in subKeys)
            {
                RegistryKey key = mainKey.OpenSubKey(s);
                RegistryKey NTKey = key.OpenSubKey("ServiceNT");
                if (NTKey != null)
                {
                    var subKeyNT = NTKey.GetSubKeyNames();
                    foreach (var subnt in subKeyNT)
                    {
                        // The subkey name is only a containment pre-filter, whatever its case since
                        // key names ignore case; the exact match on GCWName decides the result.
                        if (subnt.ToUpper().Contains(NomService.ToUpper()))
                        {
                            // A subkey with no GCWName value is skipped. The comparison is
                            // case-sensitive under the current culture.
                            var val = NTKey.OpenSubKey(subnt).GetValue("GCWName");
                            if (val != null && string.Equals(val.ToString(), NomService, StringComparison.CurrentCulture))
                                return true;
                        }

                    }
                }
            }
            return false;
        }



    }
}
