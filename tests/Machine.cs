using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Xunit;

// The tests share one registry and start programs from laid-out folders: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// This machine as the programs see it under Mono: a fresh registry folder for the run, folders laid
	/// out with the programs and the setup stand-in, and the programs started as a user starts them.
	/// </summary>
	static class Machine
	{
		static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

		static Machine()
		{
			// Read by Mono at the first use of the registry, here and in every program started.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewFolder());
			Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
		}

		/// <summary>Empties HKLM\SOFTWARE of what an earlier test wrote.</summary>
		public static void ClearRegistry()
		{
			Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
		}

		public static void SetValue(string key, string name, string value)
		{
			using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
			{
				k.SetValue(name, value);
				k.Flush();
			}
		}

		/// <summary>A new empty folder in the temp folder.</summary>
		public static string NewFolder()
		{
			return Folder(Path.GetTempPath(), Path.GetRandomFileName());
		}

		/// <summary>The folder of the combined path, made if missing.</summary>
		public static string Folder(params string[] path)
		{
			return Directory.CreateDirectory(Path.Combine(path)).FullName;
		}

		/// <summary>Copies files of the build into the folder.</summary>
		public static void Lay(string folder, params string[] files)
		{
			foreach (string file in files)
				File.Copy(Path.Combine(Bin, file), Path.Combine(folder, file), true);
		}

		/// <summary>Copies the setup stand-in into the folder under the name of the program it stands in for.</summary>
		public static void LayStandIn(string folder, string name)
		{
			File.Copy(Path.Combine(Bin, "SetupStandIn.exe"), Path.Combine(folder, name), true);
		}

		/// <summary>Starts <c>mono program args</c> from the folder.</summary>
		public static Process Start(string folder, string program, params string[] args)
		{
			var start = new ProcessStartInfo("mono", string.Join(" ", new[] { program }.Concat(args).Select(a => "\"" + a + "\"")))
			{
				WorkingDirectory = folder,
				UseShellExecute = false
			};
			return Process.Start(start);
		}

		/// <summary>Runs the program to its end.</summary>
		public static void Run(string folder, string program, params string[] args)
		{
			using (Process process = Start(folder, program, args))
				Assert.True(process.WaitForExit(60000), program + " did not end");
		}

		/// <summary>Clicks the button of the dialog once it is on the display of the test run (README: under xvfb-run).</summary>
		public static void Answer(string button)
		{
			var click = new ProcessStartInfo("xdotool", "search --sync --onlyvisible --name ^" + button + "$ mousemove --window %1 10 10 click 1")
			{
				UseShellExecute = false
			};
			using (Process xdotool = Process.Start(click))
				Assert.True(xdotool.WaitForExit(30000), "no " + button + " button on the display");
		}

		/// <summary>What the setup stand-in in the folder recorded, waiting for it up to the seconds given; null if it was not started.</summary>
		public static string StandInLog(string folder, int seconds = 30)
		{
			string log = Path.Combine(folder, "SetupStandIn.log");
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!File.Exists(log) && DateTime.Now < end)
				Thread.Sleep(200);
			if (!File.Exists(log))
				return null;
			// Lets the stand-in finish its record.
			Thread.Sleep(200);
			return File.ReadAllText(log);
		}
	}
}
