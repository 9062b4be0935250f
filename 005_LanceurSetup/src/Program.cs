/*
 * Decides, from what an earlier install left on this machine, whether to start an automatic
 * reinstall or the fallback program. Main opens a fresh trace log in the temp folder.
 * LancerInstallSetupSelonExistant then asks DetectionClesRegistre for the old setup folder, finds
 * AutoInst.ini near it, reads its ModeleId and maps that to a model file and a label. The setup
 * launcher starts only after the user answers Yes. A missing folder, ini file or ModeleId, an
 * unmapped model, or a No answer calls LancerIsaExplore instead.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Rules.Properties;

namespace LanceurSetup
{
    internal static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // The log is deleted first so that it holds only this run. AutoFlush writes each line
            // to disk at once, since the listener is never closed.
            var logFile = new FileInfo(Path.GetTempPath() + "LogDetectionSetup.txt");
            if (File.Exists(logFile.FullName))
                File.Delete(logFile.FullName);
            var listener = new TextWriterTraceListener(logFile.FullName);
            Trace.Listeners.Add(listener);
            Trace.AutoFlush = true;
            Trace.WriteLine(String.Concat("Début Détection d'un setup Existant : ", DateTime.Now));
            LancerInstallSetupSelonExistant();
        }

        private static void LancerInstallSetupSelonExistant()
        {
            var listSetupFolder = DetectionClesRegistre.TrouverAncienSetup();
            // Zero folders and several folders are both treated as not knowing which setup to
            // reuse.
            if (listSetupFolder.Count != 1)
            {
                Trace.WriteLine("Nombre d'applications détectées : " + listSetupFolder.Count);
                Trace.WriteLine("Lancement IsaExplore.exe");
                LancerIsaExplore();
            }
            else
            {
                Trace.WriteLine("1 application détectée : " + listSetupFolder[0].FullName);
                Trace.WriteLine("détection de l'autoInst.ini");
                FileInfo autoInst;
                bool isConfigDD = false;
                // Three places are tried in order: Param.GC under the folder itself, which marks
                // the disk configuration, then IsaGCWp and IsaCEWp beside the folder. The last is
                // taken without a check, so the existence test below catches the case where none
                // of the three exists.
                if (File.Exists(Path.Combine(listSetupFolder[0].FullName, @"Param.GC\AutoInst.ini")))
                {
                    isConfigDD = true;
                    autoInst = new FileInfo(Path.Combine(listSetupFolder[0].FullName, @"Param.GC\AutoInst.ini"));
                }
                else if (File.Exists(Path.Combine(listSetupFolder[0].FullName, @"..\IsaGCWp\AutoInst.ini")))
                {
                    autoInst = new FileInfo(Path.Combine(listSetupFolder[0].FullName, @"..\IsaGCWp\AutoInst.ini"));
                }
                else
                {
                    autoInst = new FileInfo(Path.Combine(listSetupFolder[0].FullName, @"..\IsaCEWp\AutoInst.ini"));
                }
                if (!File.Exists(autoInst.FullName))
                {
                    Trace.WriteLine("La détection de l'autoInst.ini a échoué : lancement d'isaExplore");
                    LancerIsaExplore();
                }
                else
                {
                    Trace.WriteLine("Lecture de l'autoInst");
                    // Lecture de la valeur de ModeleId.
                    string modeleIdLine = string.Empty;
                    // FileShare.ReadWrite lets the file be read even while another process holds
                    // it open for writing. Every line containing ModeleId overwrites the previous
                    // one, so the last such line wins.
                    using (var sr = new StreamReader(File.Open(autoInst.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            if (line.Contains("ModeleId"))
                            {
                                modeleIdLine = line;
                            }
                        }
                    }
                    // Si on n'a pas trouvé de modeleId -> lancement IsaExplore.
                    Guid modeleId = Guid.Empty;
                    if (!String.IsNullOrEmpty(modeleIdLine))
                    {
                        // Example: a line ModeleId={…} loses its prefix and its closing brace,
                        // leaving only the text between the braces for the Guid constructor to
                        // parse.
                        modeleIdLine = modeleIdLine.Replace(@"ModeleId={", "");
                        modeleIdLine = modeleIdLine.Replace(@"}", "");
                        modeleId = new Guid(modeleIdLine);
                        Trace.WriteLine("Récupération du ModeleId = " + modeleId);
                    }
                    if (modeleId == Guid.Empty)
                    {
                        Trace.WriteLine("Aucun modeleId récupéré : Lancement IsaExplore");
                        LancerIsaExplore();
                    }
                    else
                    {
                        // Each model argument is this prefix plus a file name, for example
                        // -mGC\GC\Modeles\GC.modele, and it is passed as the last launcher
                        // argument.
                        const String pathModele = "-mGC\\GC\\Modeles\\";
                        string modele = String.Empty;
                        string libelleModele = String.Empty;
                        // Guid.ToString gives the lowercase hyphenated form, so the case labels
                        // match whatever letter case the ini file used.
                        switch (modeleId.ToString())
                        {
                            // Monoposte.
                            case "9b7cc8c7-91b7-422a-af20-ce4be3eb7927":
                                modele = pathModele + "GC.modele";
                                libelleModele = Resources.Monoposte;
                                break;
                            // Séparé Décentralisé.
                            case "24b13004-dfb5-47f2-bc2d-ad314178aa2a":
                                modele = pathModele + "GC_Decentralise.modele";
                                libelleModele = Resources.SD;
                                break;
                            // Poste principal d'un GC Réseau.
                            case "024aa761-48b7-414e-87b3-973ce8e3f10c":
                                // When this check fails, modele stays empty and the test after the
                                // switch falls back to LancerIsaExplore.
                                if (DetectionClesRegistre.VerifierPostePrincipalPourInstallReseau())
                                {
                                    modele = pathModele + "GC_Reseau.modele";
                                    libelleModele = Resources.GC_ReseauPrincipal;
                                }
                                break;
                            //GC TSE.
                            case "44898438-5ab0-4797-9970-ecc569d63b79":
                                modele = pathModele + "GC_Tse.modele";
                                libelleModele = Resources.GC_Tse;
                                break;
                            // Isacuve.
                            case "919bf339-78a7-4b6c-aa1e-ef355a61c20f":
                                modele = pathModele + "Isacuve.modele";
                                libelleModele = Resources.Isacuve;
                                break;
                            default:
                                Trace.WriteLine("Aucun modeleId (" + modeleId + ") correspondant à celui de l'autoInst: Lancement IsaExplore");
                                LancerIsaExplore();
                                // Returns at once so that the empty modele test below does not
                                // launch the fallback a second time.
                                return;
                        }
                        if (String.IsNullOrEmpty(modele))
                        {
                            Trace.WriteLine("Détection de poste secondaire pour poste à poste : lancement d'isaExplore");
                            LancerIsaExplore();
                        }
                        else
                        {
                            Trace.WriteLine("Lancement installation automatique");
                            Trace.WriteLine("arguments passés au DualSetupLauncher :-a" + autoInst.FullName + " " + modele);
                            try
                            {
                                // Both branches give the parent of the detected folder F. For
                                // F\Param.GC\AutoInst.ini, Directory is F\Param.GC and two levels
                                // up is F's parent. For F\..\IsaGCWp\AutoInst.ini, FileInfo has
                                // already resolved the .. segment, so one level up is F's parent.
                                string path = isConfigDD ? autoInst.Directory.Parent.Parent.FullName : autoInst.Directory.Parent.FullName;
                                if (
                                    MessageBox.Show(
                                        Resources.MessageInstallLancement + libelleModele + Resources.MessageInstallEmplacement + path, "",
                                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    using (var p = new Process())
                                    {
                                        // The launcher is not waited on. Disposing the Process
                                        // only releases this side's handle, and this program ends
                                        // once Main returns.
                                        p.StartInfo.FileName = "..\\DualSetupLauncher.exe";
                                        // No space after -a; the ini path is quoted so that spaces
                                        // in it stay in one argument.
                                        p.StartInfo.Arguments = "-a\"" + autoInst.FullName + "\" " + modele;
                                        p.StartInfo.WorkingDirectory = GetCurrentAssemblyPath();
                                        p.StartInfo.UseShellExecute = true;
                                        p.StartInfo.CreateNoWindow = true;
                                        p.Start();
                                    }
                                }
                                else
                                {
                                    LancerIsaExplore();
                                }
                            }
                            catch (Win32Exception ex)
                            {
                                Trace.WriteLine(ex.Message);
                            }
                        }
                    }
                }
            }
        }

        private static void LancerIsaExplore()
        {
            try
            {
                using (var p = new Process())
                {
                    p.StartInfo.FileName = "IsaExplore.exe";
                    // The argument is a relative name, so it resolves against the working
                    // directory set below rather than the caller's current directory.
                    p.StartInfo.Arguments = "Accueil.ini";
                    p.StartInfo.WorkingDirectory = GetCurrentAssemblyPath();
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();
                }
            }
            catch (Win32Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Gets the path of the current executing assembly.
        /// </summary>
        /// <returns>Returns the full local path.</returns>
        public static string GetCurrentAssemblyPath()
        {
            // CodeBase is a file URI. Uri.LocalPath turns it into a local path and
            // GetDirectoryName strips the file name, so both launches run from this program's own
            // folder.
            var path = new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            return Path.GetDirectoryName(path.LocalPath);
        }
    }
}
