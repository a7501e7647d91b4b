// `dotnet run --project host [data folder]`: starts the app on its first scene and reads typed
// commands from standard input, one a line, while the frame loop runs in real time.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "appdata");
            var session = new Session(data, Console.WriteLine);
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null) lines.Add(l);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            session.Start();
            float resumeAt = 0;
            EngineLoop.AfterFrame += () =>
            {
                while (Time.realtimeSinceStartup >= resumeAt && lines.TryTake(out string line))
                {
                    string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (w.Length == 2 && w[0] == "wait")
                        resumeAt = Time.realtimeSinceStartup + float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture);
                    else if (!session.Execute(line))
                        EngineLoop.StopRequested = true;
                }
                if (lines.IsCompleted && lines.Count == 0 && Time.realtimeSinceStartup >= resumeAt)
                    EngineLoop.StopRequested = true;
            };
            EngineLoop.Run();
            // The app's worker threads end with the process, as they do when Android ends the app.
            Environment.Exit(0);
            return 0;
        }
    }
}
