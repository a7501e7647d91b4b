// Stands in for everything outside the Unity app that it talks to: the Android host app (its Java
// side), the backend server behind the host's network channel, and the download server. Start builds
// the served zips from the sample content, starts the loopback file server, creates the backend and
// registers the Java side with UnityEngine.AndroidHost.
using System;
using System.IO;
using UnityEngine;

namespace Services
{
    public sealed class ServicesHost : IDisposable
    {
        public Settings Settings { get; }
        public Catalogue Catalogue { get; }
        public FileServer Files { get; }
        public Backend Backend { get; }
        public AndroidSide Android { get; }

        ServicesHost(Settings settings, Action<string> log)
        {
            Settings = settings;
            settings.ContentFolder = settings.ContentFolder ?? Path.Combine(AppContext.BaseDirectory, "data");
            settings.ServeFolder = settings.ServeFolder ?? Path.Combine(Application.DataFolder, "server");
            settings.InternalFolder = settings.InternalFolder ?? Path.Combine(Application.DataFolder, "internal");
            Directory.CreateDirectory(settings.InternalFolder);
            // The host app keeps the Lua scripts in its internal folder (LuaProcessor reads <internal>/lua/).
            string lua = Path.Combine(settings.ContentFolder, "lua");
            if (Directory.Exists(lua))
            {
                Directory.CreateDirectory(Path.Combine(settings.InternalFolder, "lua"));
                foreach (string f in Directory.GetFiles(lua))
                    File.Copy(f, Path.Combine(settings.InternalFolder, "lua", Path.GetFileName(f)), true);
            }
            // The car build's StreamingAssets (data/car/<bot folder>: *.cfg and bundles) go to <streamingAssetsPath>/bin/<bot folder>:
            // a file as it is, a sub-folder as one asset bundle file of that name (a zip of the folder).
            string car = Path.Combine(settings.ContentFolder, "car");
            if (Directory.Exists(car))
                foreach (string bot in Directory.GetDirectories(car))
                {
                    string to = Path.Combine(Application.streamingAssetsPath, "bin", Path.GetFileName(bot));
                    Directory.CreateDirectory(to);
                    foreach (string f in Directory.GetFiles(bot)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
                    foreach (string b in Directory.GetDirectories(bot))
                    {
                        File.Delete(Path.Combine(to, Path.GetFileName(b)));
                        System.IO.Compression.ZipFile.CreateFromDirectory(b, Path.Combine(to, Path.GetFileName(b)));
                    }
                }

            Files = new FileServer(settings.HttpHost, settings.HttpPort, log);
            Catalogue = new Catalogue(settings.ContentFolder, settings.ServeFolder) { BaseUrl = Files.BaseUrl };
            Files.AddFiles("/res/", (path, query) => Catalogue.FileFor(path));
            TtsServer.Install(Files);
            Files.AddFiles("/img/", (path, query) => path.Contains("..") ? null : Path.Combine(settings.ContentFolder, "img", path));
            Backend = new Backend(settings, Catalogue, log);
            Android = new AndroidSide(settings, Catalogue, Backend, log);
        }

        /// <summary>Starts the services and registers the Java side (settings null = the defaults).</summary>
        public static ServicesHost Start(Settings settings = null, Action<string> log = null)
        {
            var host = new ServicesHost(settings ?? new Settings(), log);
            host.Android.Install();
            AndroidHost.RegisterName(host.Backend.HostObject);
            (log ?? (s => Debug.Log(s)))("[host] services up: " + host.Catalogue.Bots.Count + " bot(s), files at " + host.Files.BaseUrl + ", internal dir " + host.Settings.InternalFolder);
            return host;
        }

        /// <summary>The connection goes up or down (the host's network channel).</summary>
        public void SetNetwork(bool up) => Android.Transport.Up = up;

        public void Dispose()
        {
            Android.Uninstall();
            Files.Dispose();
        }
    }
}
