using System;
using System.Diagnostics;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the host program as a player would, types the lines into it and returns what it printed.
    /// Each instance owns a fresh data folder (profile, prefs, patches), kept across runs of the same instance.
    /// </summary>
    public sealed class HostProcess : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public HostProcess()
        {
            Directory.CreateDirectory(DataDir);
        }

        /// <summary>Marks the first-launch guide as seen, so Start leads to the main menu.</summary>
        public HostProcess PastTheGuide()
        {
            File.WriteAllText(Path.Combine(DataDir, "PlayerPrefs.txt"), "guide_index=1\n");
            return this;
        }

        /// <summary>Runs the host to the main menu (start screen, Start), then the typed lines.</summary>
        public string RunFromMenu(params string[] lines)
        {
            string[] all = new string[lines.Length + 3];
            all[0] = "wait 5";
            all[1] = "click UI Root/GameStartWindow/StartParent/btn_start";
            all[2] = "wait 5";
            lines.CopyTo(all, 3);
            return Run(all);
        }

        /// <summary>Runs the host with the typed lines (a final quit is added) and returns its output.</summary>
        public string Run(params string[] lines)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.Environment["GAME_DATA"] = DataDir;
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException("host did not quit");
                }
                return output + error.Result;
            }
        }

        public void Dispose()
        {
            Directory.Delete(DataDir, true);
        }
    }
}
