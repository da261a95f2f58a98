/*
 * Runs a built executable under mono and gathers every output and error line into one list as the
 * lines arrive. Expect moves a shared cursor forward, so each line is matched at most once and
 * matches follow output order, while Saw searches all lines. Screen and Shows send an empty line
 * and parse the screen printed back. Disposing closes standard input, then kills the process if it
 * outlives its grace period.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using Xunit.Sdk;

// The program binds UDP port 54330, so only one runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RMPD8.Tests
{
	// A built program run under Mono: lines go in on standard input, output is read back as it comes.
	sealed class RunningProgram : IDisposable
	{
		static readonly string Root = FindRoot();
		/// <summary>
		/// The folder above the test's own output folder, so the program comes from the same build
		/// configuration as the tests.
		/// </summary>
		static readonly string Configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;

		readonly Process process;
		readonly int grace;
		readonly List<string> lines = new List<string>();
		int seen;

		RunningProgram(string folder, string name, string args, int grace)
		{
			this.grace = grace;
			string exe = Path.Combine(Root, folder, "bin", Configuration, "net48", name);
			var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
			{
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			// RmpUnit binds discovery to the address in this variable, and every process started
			// here gets the same value.
			info.EnvironmentVariables["RMPD8_DISCOVERY_ADDRESS"] = "127.0.0.2";
			process = Process.Start(info);
			process.OutputDataReceived += Received;
			process.ErrorDataReceived += Received;
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		public static RunningProgram Panel()
		{
			// The panel gets 3000 ms to exit after its input closes; RmpUnit gets 0 because, once
			// its input ends, it sleeps forever and has to be killed.
			var panel = new RunningProgram("src", "RMPD8.exe", "", 3000);
			// The first screen is printed after ViewDidLoad, so its end marker means the outlets
			// are ready.
			panel.Expect("^== end ==$");
			return panel;
		}

		// The unit stand-in, serving the units given as ADDRESS=NAME.
		public static RunningProgram Units(string units)
		{
			var unit = new RunningProgram("stubs/RmpUnit", "RmpUnit.exe", units, 0);
			// Printed after every unit listens on its control port.
			unit.Expect("^discovery on ");
			return unit;
		}

		public void Send(params string[] input)
		{
			foreach (string line in input)
				process.StandardInput.WriteLine(line);
			process.StandardInput.Flush();
		}

		// Waits for the next line, after the lines already matched, that matches pattern.
		public string Expect(string pattern, int seconds = 10)
		{
			var regex = new Regex(pattern);
			DateTime end = DateTime.Now.AddSeconds(seconds);
			lock (lines)
			{
				while (true)
				{
					// Lines passed over are consumed too, and a later Expect never sees them, so
					// expectations must follow the order of the output.
					for (; seen < lines.Count; seen++)
					{
						if (regex.IsMatch(lines[seen]))
							return lines[seen++];
					}
					TimeSpan left = end - DateTime.Now;
					if (left <= TimeSpan.Zero)
						throw new XunitException("No line matching " + pattern + " in:\n" + string.Join("\n", lines.Skip(lines.Count - 40)));
					// Releases the lock while waiting; Received pulses after each new line, and
					// the scan then resumes at the cursor.
					Monitor.Wait(lines, left);
				}
			}
		}

		public bool Saw(string pattern)
		{
			lock (lines)
				return lines.Any(l => Regex.IsMatch(l, pattern));
		}

		// Prints the screen: what each outlet shows.
		public Dictionary<string, string> Screen()
		{
			Send("");
			Expect("^== screen ==$");
			var screen = new Dictionary<string, string>();
			// An empty pattern matches any line, so each screen line is read in turn up to the end
			// marker; trimming removes the name's padding to 16 characters.
			for (string line; (line = Expect("")) != "== end ==";)
			{
				int space = line.IndexOf(' ');
				if (space > 0)
					screen[line.Substring(0, space)] = line.Substring(space).Trim();
			}
			return screen;
		}

		// Prints the screen until the outlet shows what matches pattern, and returns what it shows.
		public string Shows(string outlet, string pattern, int seconds = 10)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (true)
			{
				// Each attempt prints a fresh screen, with a 20 ms pause between attempts.
				string shown = Screen()[outlet];
				if (Regex.IsMatch(shown, pattern))
					return shown;
				if (DateTime.Now > end)
					throw new XunitException(outlet + " shows " + shown + ", not " + pattern);
				Thread.Sleep(20);
			}
		}

		public void Kill()
		{
			if (!process.HasExited)
				process.Kill();
			process.WaitForExit();
		}

		public void Dispose()
		{
			try
			{
				// Ending standard input is what ends either program; the pipe may already be
				// broken if the process has died.
				process.StandardInput.Close();
			}
			catch (IOException)
			{
			}
			if (!process.WaitForExit(grace))
				Kill();
		}

		void Received(object sender, DataReceivedEventArgs e)
		{
			if (e.Data == null)
				return;
			lock (lines)
			{
				lines.Add(e.Data);
				Monitor.PulseAll(lines);
			}
		}

		static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "src", "RMPD8.csproj")))
				dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			return dir;
		}
	}
}
