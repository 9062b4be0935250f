/*
 * Chooses which installer to start from what is already on the machine. When exactly one install
 * is detected, it reads that install's AutoInst.ini, maps its ModeleId to a .modele file, asks the
 * user to confirm, and starts DualSetupLauncher.exe; otherwise it starts IsaExplore.exe. Detection
 * relies on DetectionClesRegistre, so that class's static properties, plus RepertoirePrograme and
 * EstCuverie here, must be set before LancerInstallSetupSelonExistant runs. Neither launcher is
 * waited for.
 */
using Microsoft.Win32;
using Rules.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Rules
{
    /// <summary>
    /// Détection de l'installation existante et lancement du setup adapté
    /// </summary>
    public class Moteur
    {
        /// <summary>
        /// The folder name, beside the detected install directory, where a new-layout install keeps
        /// AutoInst.ini.
        /// </summary>
        public static string RepertoirePrograme { get; set; }
        /// <summary>
        /// When true, IsaExplore is given accueilCV.ini instead of accueil.ini.
        /// </summary>
        public static bool EstCuverie { get; set; }

        /// <summary>
        /// Determine quel type de setup lancer
        /// </summary>
        public static void LancerInstallSetupSelonExistant()
        {
            //récupération du/des repertoires de(s) installation(s) existante(s).
            List<DirectoryInfo> repertoiresExistants = DetectionClesRegistre.TrouverAncienSetup();
            if (repertoiresExistants.Count != 1) //si pas d'installation ou +d'une installation, alors lancement d'IsaExplore
            {
                Trace.WriteLine("Nombre d'applications détectées : " + repertoiresExistants.Count);
                Trace.WriteLine("Lancement IsaExplore.exe");
                LancerIsaExplore();
            }
            else
            { // lancement de l'installation automatique
                Trace.WriteLine("1 application détectée : " + repertoiresExistants[0].FullName);

                Trace.WriteLine("détection de l'autoInst.ini");
                FileInfo AutoInst = null;
                // Records which layout was found, because the two layouts put AutoInst.ini at
                // different depths and the location shown before launch depends on it.
                bool EstAncienneInstall = false;
                //cas normal : application déjà installé
                Trace.WriteLine("Ancienne ou nouvelle install?");
                DirectoryInfo dir = new DirectoryInfo(repertoiresExistants[0].FullName);

                Trace.WriteLine("chemin a verifier : " + Path.Combine(dir.Parent.FullName, RepertoirePrograme + "\\AutoInst.ini"));
                // The old layout is checked first, and the new one only when the old file is
                // absent. For install C:\Apps\GC and RepertoirePrograme "Prog", the checks are
                // C:\Apps\GC\Param.GC\AutoInst.ini, then C:\Apps\Prog\AutoInst.ini.
                if (File.Exists(Path.Combine(repertoiresExistants[0].FullName, "Param.GC\\AutoInst.ini")))
                {
                    Trace.WriteLine("Ancienne install");
                    EstAncienneInstall = true;
                    AutoInst = new FileInfo(Path.Combine(repertoiresExistants[0].FullName, "Param.GC\\AutoInst.ini"));
                }
                else if (File.Exists(Path.Combine(dir.Parent.FullName, RepertoirePrograme + "\\AutoInst.ini")))
                {
                    Trace.WriteLine("Nouvelle install");

                    AutoInst = new FileInfo(Path.Combine(dir.Parent.FullName, RepertoirePrograme + "\\AutoInst.ini"));
                }

                //si l'application n'a pas l'AutoInst, je lance IsaExplore
                if (AutoInst == null || !File.Exists(AutoInst.FullName))
                {
                    Trace.WriteLine("La détection de l'autoInst.ini a échoué : lancement d'isaExplore");
                    LancerIsaExplore();
                }
                else
                {
                    Trace.WriteLine("Lecture de l'autoInst");
                    string lignemodeleId = string.Empty;
                    // The file is opened read-only with FileShare.ReadWrite, so it can be read
                    // while another process has it open for writing.
                    using (StreamReader sLecteurFichier = new StreamReader(File.Open(AutoInst.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
                    {
                        string ligneCourante;
                        while ((ligneCourante = sLecteurFichier.ReadLine()) != null)
                        {
                            // This is a case-sensitive substring match, and when several lines
                            // contain ModeleId the last one wins.
                            if (ligneCourante.Contains("ModeleId")) lignemodeleId = ligneCourante;
                        }
                    }

                    Guid modeleId = Guid.Empty;
                    if (!String.IsNullOrEmpty(lignemodeleId))
                    {
                        //récupération de l'entier modeleId dans autoInst.ini
                        //Ligne de code = "ModeleId={9B7CC8C7-91B7-422a-AF20-CE4BE3EB7927}";
                        lignemodeleId = lignemodeleId.Replace("ModeleId={", "");
                        // Removing the prefix and every closing brace leaves only the GUID text.
                        // new Guid throws FormatException if the line had any other form.
                        lignemodeleId = lignemodeleId.Replace("}", "");
                        modeleId = new Guid(lignemodeleId);
                        Trace.WriteLine("Récupération du ModeleId = " + modeleId.ToString());
                    }

                    // Without a ModeleId line the Guid stays empty, which routes to IsaExplore.
                    if (modeleId == Guid.Empty)
                    {
                        Trace.WriteLine("Aucun modeleId récupéré : Lancement IsaExplore");

                        LancerIsaExplore();
                    }
                    else
                    {
                        string modele = @"-mGCW\GC\GC\Modeles\";
                        string typeinstall = string.Empty;
                        // Guid.ToString() gives lowercase hyphenated hex without braces, which is
                        // why the case labels are written that way whatever the case in
                        // AutoInst.ini.
                        switch (modeleId.ToString())
                        {
                            //monoposte
                            case "9b7cc8c7-91b7-422a-af20-ce4be3eb7927":
                                modele += "GC.modele";
                                typeinstall = "Gestion commerciale sur poste seul";

                                break;
                            //saisie décentralisée
                            case "24b13004-dfb5-47f2-bc2d-ad314178aa2a":
                                modele += "GC_Decentralise.modele";
                                typeinstall = "Saisie décentralisée";
                                break;
                            //poste à poste principal
                            case "024aa761-48b7-414e-87b3-973ce8e3f10c":
                                // Only the peer-to-peer model needs this registry check. A
                                // secondary station returns here before anything is launched.
                                if (DetectionClesRegistre.VerifierPostePrincipalPourInstallReseau() == true)
                                {
                                    modele += "GC_Reseau.modele";
                                    typeinstall = "Poste à poste sur poste principal";
                                }
                                else
                                {
                                    Trace.WriteLine("Détection de poste secondaire pour poste à poste : lancement d'isaExplore");

                                    LancerIsaExplore();
                                    return;
                                }
                                break;
                            //TSE
                            case "44898438-5ab0-4797-9970-ecc569d63b79":
                                modele += "GC_Tse.modele";
                                typeinstall = "TSE";
                                break;
                            //isacuve
                            case "919bf339-78a7-4b6c-aa1e-ef355a61c20f":
                                modele += "Isacuve.modele";
                                typeinstall = "Isacuve sur ordinateur seul";

                                break;
                            // Unknown models return early, so the launch below never runs with an
                            // incomplete -m argument.
                            default:
                                Trace.WriteLine("Aucun modeleId (" + modeleId.ToString() + ") correspondant à celui de l'autoInst: Lancement IsaExplore");
                                LancerIsaExplore();
                                return;
                        }

                        Trace.WriteLine("Lancement installation automatique");
                        Trace.WriteLine("arguments passés au DualSetupLauncher :" + "-a" + AutoInst.FullName + " " + modele);
                        try
                        {

                            string emplacement = string.Empty;
                            if (EstAncienneInstall)
                            {
                                // Both branches show the parent of the detected install: the old
                                // layout's file sits two levels below it, the new layout's one
                                // level. With install C:\Apps\GC, either layout shows C:\Apps.
                                emplacement = AutoInst.Directory.Parent.Parent.FullName;
                            }
                            else emplacement = AutoInst.Directory.Parent.FullName;
                            // Only Yes starts DualSetupLauncher, and No falls back to IsaExplore.
                            DialogResult result = MessageBox.Show("Lancement de l'installation de type : " + typeinstall + " à l'emplacement : " + emplacement, "", MessageBoxButtons.YesNo);
                            if (result == DialogResult.Yes)
                            {
                                using (Process process = new Process())
                                {
                                    process.StartInfo.FileName = ".\\DualSetupLauncher.exe";
                                    // -a and the file path are joined with no space between them,
                                    // and the path is quoted so that spaces in it stay in one argument.
                                    process.StartInfo.Arguments = "-a\"" + AutoInst.FullName + "\" " + modele;
                                    // With the old-layout example, the arguments become
                                    // -a"C:\Apps\GC\Param.GC\AutoInst.ini"
                                    // -mGCW\GC\GC\Modeles\GC.modele.
                                    process.StartInfo.WorkingDirectory = GetCurrentAssemblyPath();

                                    process.StartInfo.UseShellExecute = true;
                                    process.StartInfo.CreateNoWindow = true;
                                    // Start returns without waiting, and disposing the Process
                                    // object at the end of the using block does not stop the
                                    // child.
                                    process.Start();
                                }
                            }
                            else LancerIsaExplore();
                        }
                        catch (Win32Exception ex)
                        {
                            // A start failure, such as a missing executable, is only traced, with
                            // no IsaExplore fallback.
                            Trace.WriteLine(ex.Message);
                        }

                    }

                }

            }


        }

        //Lancement Isaexplore.exe
        private static void LancerIsaExplore()
        {
            try
            {
                using (Process process = new Process())
                {
                    process.StartInfo.FileName = ".\\IsaExplore.exe";
                    if (EstCuverie)
                        process.StartInfo.Arguments = @"accueilCV.ini";
                    else
                        process.StartInfo.Arguments = @"accueil.ini";
                    Trace.WriteLine(GetCurrentAssemblyPath());

                    // IsaExplore runs in the GCW subfolder of this assembly's folder, with the ini
                    // name as its only argument.
                    process.StartInfo.WorkingDirectory = Path.Combine(GetCurrentAssemblyPath(), "GCW");
                    Trace.WriteLine(process.StartInfo.WorkingDirectory);
                    process.StartInfo.CreateNoWindow = true;
                    Trace.WriteLine("Lancement du process isaexplore");
                    process.Start();
                }
            }
            catch (Win32Exception ex)
            {
                // Start failures are traced and otherwise ignored, so callers cannot tell whether
                // IsaExplore started.
                Trace.WriteLine(ex.Message);
            }
        }

        public static string GetCurrentAssemblyPath()
        {
            // fichier en cours d'exécution
            string codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            Uri uriStr = new Uri(codeBase);
            // emplacement en local
            return Path.GetDirectoryName(uriStr.LocalPath);
        }

        //permet de laisser ouvert la fenêtre du lanceur d'installation pour les tests
        public static void LaisserOuvert()
        {
            // Blocks the calling thread for 3,600,000 ms, one hour.
            Thread.Sleep(3600000);
        }

        public static void TuerProcessSiDejaExistant()
        {
            // For each launcher name with more than one process running, the first two entries are
            // compared and the one with the earlier StartTime is killed. Only one process per name
            // is killed per call.
            Process[] prolancSetup = Process.GetProcessesByName("LanceurSetup");
            if (prolancSetup.Count() > 1)
            {
                if (prolancSetup[0].StartTime > prolancSetup[1].StartTime) prolancSetup[1].Kill();
                else prolancSetup[0].Kill();
            }

            Process[] prolancCuve = Process.GetProcessesByName("LanceurCuve");
            if (prolancCuve.Count() > 1)
            {
                if (prolancCuve[0].StartTime > prolancCuve[1].StartTime) prolancCuve[1].Kill();
                else prolancCuve[0].Kill();
            }
        }



    }
}
