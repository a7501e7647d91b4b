using System;
using System.Diagnostics;
using System.IO;

// Each test runs the real-time program in a child process: one at a time, so that timing holds on a
// small machine.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the program as `dotnet run --project host` does, on a new data folder, types the
    /// commands into it and gives back what it printed.</summary>
    public static class HostRun
    {
        public static string NewDataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "avatar-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Run(string dataFolder, string commands, int timeoutSeconds = 120)
        {
            string bin = AppContext.BaseDirectory;
            var psi = new ProcessStartInfo("dotnet")
            {
                WorkingDirectory = bin,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.ArgumentList.Add(Path.Combine(bin, "Host.dll"));
            psi.ArgumentList.Add(dataFolder);
            using Process p = Process.Start(psi);
            var output = p.StandardOutput.ReadToEndAsync();
            var errors = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
            p.StandardInput.Close();
            if (!p.WaitForExit(timeoutSeconds * 1000))
            {
                p.Kill(true);
                throw new TimeoutException("the program did not end: " + output.Result);
            }
            return output.Result + errors.Result;
        }
    }
}
