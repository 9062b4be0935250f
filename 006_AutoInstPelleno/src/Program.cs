/*
 * Fills the two placeholders of a template settings file with the two arguments, writes the result
 * as autoInst.ini in the program folder given first, runs the pre-setup from there and deletes the
 * file once it exits; nothing happens unless both installers and the template exist.
 */
using System.Diagnostics;
using System.IO;

namespace AutoInstPelleno {
   class Program {
      static void Main(string[] args) {
         if (File.Exists(args[0] + @"\Promize\Presetup_Pelleno-IsaETA.exe") &&
            File.Exists(args[0] + @"\Promize\setupPromize_IsaETA-Pelleno.exe") &&
            File.Exists(@"..\\Pelleno\\autoInstPatron.ini")) {

            // The template path is relative to the current working directory, not to args[0].
            string[] lines = File.ReadAllLines(@"..\\Pelleno\\autoInstPatron.ini", System.Text.Encoding.Default);
            for (int i = 0; i < lines.Length; i++) {
               lines[i] = lines[i].Replace("CheminInstallProgrammes", args[0]);
               lines[i] = lines[i].Replace("CheminInstallDossiers", args[1]);
            }
            File.WriteAllLines(args[0] + @"\\autoInst.ini", lines, System.Text.Encoding.Default);
            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
               FileName = args[0] + @"\Promize\" + "Presetup_Pelleno-IsaETA.exe",
               WorkingDirectory = args[0]
            };
            var process = Process.Start(startInfo);
            // Waits for the pre-setup to end before deleting the settings file it reads.
            process.WaitForExit();

            File.Delete(args[0] + @"\\autoInst.ini");
         }
      }
   }
}
