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
