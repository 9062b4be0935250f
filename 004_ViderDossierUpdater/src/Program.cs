/*
 * Reads an install folder from the HKLM registry and recursively deletes its Param.GC\LastSetup
 * subfolder, swallowing any error.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ViderDossierUpdater
{
    public class Program
    {
        static void Main(string[] args)
        {
            LancerProgram();
        }
        public static void LancerProgram()
        {
            try
            {
                string CurrentDir = Application.StartupPath;

                // ToUpper makes this match case-insensitive, so nothing is deleted when the
                // program runs from any path containing a LASTSETUP folder.
                if (!CurrentDir.ToUpper().Contains(Path.DirectorySeparatorChar + "LASTSETUP"))
                {

                    // The Wow6432Node key is tried first; the plain key is read only when that
                    // lookup returns empty.
                    string sBasePath = GetLastInstallPath(@"SOFTWARE\Wow6432Node\Lanlavik\Applications\GCW");
                    if (string.IsNullOrEmpty(sBasePath))
                        sBasePath = GetLastInstallPath(@"SOFTWARE\Lanlavik\Applications\GCW");

                    // If both lookups are empty, this becomes the rooted path \Param.GC\LastSetup
                    // on the current drive.
                    string sPathParam = sBasePath + @"\Param.GC\LastSetup";
                    if (Directory.Exists(sPathParam)) Directory.Delete(sPathParam, true);
                }
            }
            catch (Exception) { }
        }
        private static string GetLastInstallPath(string keyName)
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(keyName, false);
            object location = null;
            if (rk != null)
            {
                // A missing key or value yields an empty string.
                location = rk.GetValue("LastInstallFolders");
                if (location != null) return location.ToString();
            }
            return string.Empty;
        }

    }
}
