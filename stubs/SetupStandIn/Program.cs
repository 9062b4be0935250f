// Stand-in for the product's own setup programs DualSetupLauncher.exe, IsaExplore.exe and
// Presetup_Pelleno-IsaETA.exe, which can't be had here. Copied under one of those names, it only
// records that it was started: its file name, its working folder, each of its arguments and the lines of an
// autoInst.ini in its working folder. It prints the record and appends it to SetupStandIn.log beside itself.
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace SetupStandIn
{
	static class Program
	{
		static void Main(string[] args)
		{
			string self = Assembly.GetEntryAssembly().Location;
			var record = new StringBuilder();
			record.AppendLine("Started: " + Path.GetFileName(self));
			record.AppendLine("Working folder: " + Environment.CurrentDirectory);
			foreach (string arg in args)
				record.AppendLine("Argument: " + arg);
			if (File.Exists("autoInst.ini"))
			{
				foreach (string line in File.ReadAllLines("autoInst.ini"))
					record.AppendLine("autoInst.ini: " + line);
			}
			Console.Write(record);
			File.AppendAllText(Path.Combine(Path.GetDirectoryName(self), "SetupStandIn.log"), record.ToString());
		}
	}
}
