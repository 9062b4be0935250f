/*
 * Prepares a fresh temp trace log, sets the directory names, service name and cuverie flag on
 * Moteur and DetectionClesRegistre, then runs Moteur's setup launch and closes the log before
 * calling LaisserOuvert.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using Rules;

namespace LanceurCuve
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Moteur.TuerProcessSiDejaExistant();

            FileInfo finfoLogGenerique = new FileInfo(Path.GetTempPath() + "LogDetectionSetup.txt");
            // Deleting the old file makes the log hold only this run.
            if (File.Exists(finfoLogGenerique.FullName))
                File.Delete(finfoLogGenerique.FullName);

            TextWriterTraceListener textWriterTraceListener = new TextWriterTraceListener(finfoLogGenerique.FullName);
            Trace.Listeners.Add(textWriterTraceListener);
            // Flushing each write keeps the file current even if the launch fails.
            Trace.AutoFlush = true;
            Trace.WriteLine("Début Détection d'un setup Existant : " + DateTime.Now);


            Moteur.RepertoirePrograme = "IsaCEWp";//Impératif

            Moteur.EstCuverie = true;
            DetectionClesRegistre.NomService = "IS-CV";
            DetectionClesRegistre.RepertoireFichier = "IsaCEWf";//Impératif


            // Every setting above must already be assigned when this runs.
            Moteur.LancerInstallSetupSelonExistant();
            textWriterTraceListener.Close();
            Trace.Close();



            Moteur.LaisserOuvert();
        }
    }
}
