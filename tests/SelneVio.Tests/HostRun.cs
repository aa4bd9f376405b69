using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Bitmap = Android.Graphics.Bitmap;

namespace SelneVio.Tests
{
    /// <summary>Runs the app through its start (stubs/Host) as a user does: typed commands in, the printed screens out.</summary>
    class HostRun
    {
        public string Data { get; } = Path.Combine(Path.GetTempPath(), "selnevio-host-" + Guid.NewGuid().ToString("N"));
        public bool Tablet { get; set; }
        public Dictionary<string, string> Environment { get; } = new Dictionary<string, string>
        {
            ["BLE_DONGLES"] = "00000000-0000-0000-0000-000000000000=NMEA2000 EASY CONNECT;00000000-0000-0000-0000-a0b1c2d3e4f5=NMEA2000 EASY CONNECT",
        };

        /// <summary>The app's resources (SelneVio/Resources), found above the tests' folder.</summary>
        public static string Resources { get; } = FindResources();

        static string FindResources()
        {
            var root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "SelneVio", "Resources")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            return Path.Combine(root, "SelneVio", "Resources");
        }

        /// <summary>First use: past the disclaimer, a vessel with that name, the dongle of that list row and the given entries, then Done.</summary>
        public static string[] FirstVessel(string name, int dongleRow, params string[] entries) =>
            new[] { "tap ok_disclaimer_btn", $"type edit_boat_name {name}", "tap bleWrapper", $"row easyconnectdevicelist {dongleRow}" }
                .Concat(entries).Append("menu menu_add_vessel_done").ToArray();

        /// <summary>The given run, on a copy of this run's data.</summary>
        public HostRun Copy(HostRun run)
        {
            foreach (var file in Directory.GetFiles(Data, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(run.Data, Path.GetRelativePath(Data, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return run;
        }

        /// <summary>A PNG picture beside the data folder, for the system picker to answer with.</summary>
        public string Photo()
        {
            var path = Data + "-photo.png";
            using (var file = File.Create(path))
            {
                Bitmap.CreateBitmap(64, 36, Bitmap.Config.Argb8888).Compress(Bitmap.CompressFormat.Png, 100, file);
            }
            return path;
        }

        public int ExitCode { get; private set; }
        public string Output { get; private set; }

        /// <summary>Runs one session with the given commands (a final quit is added) and returns its output.</summary>
        public string Run(params string[] commands)
        {
            var host = Path.Combine(AppContext.BaseDirectory, "SelneVio.Host.dll");
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.ArgumentList.Add(host);
            start.ArgumentList.Add("--data");
            start.ArgumentList.Add(Data);
            if (Tablet)
            {
                start.ArgumentList.Add("--tablet");
            }
            foreach (var variable in Environment)
            {
                start.Environment[variable.Key] = variable.Value;
            }
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                foreach (var command in commands)
                {
                    process.StandardInput.WriteLine(command);
                }
                process.StandardInput.WriteLine("quit");
                process.StandardInput.Close();
                Output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                ExitCode = process.ExitCode;
                Output += error.Result;
            }
            return Output;
        }

        /// <summary>The screen printed after the given command (the text from its "> command" line to the next one).</summary>
        public string ScreenAfter(string command, int occurrence = 1)
        {
            int at = -1;
            for (int i = 0; i < occurrence; i++)
            {
                at = Output.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
                if (at < 0)
                {
                    throw new InvalidOperationException($"no screen after '{command}' in:\n{Output}");
                }
            }
            int end = Output.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
            return end < 0 ? Output.Substring(at) : Output.Substring(at, end - at);
        }
    }
}
