// Stands in for the backend's resource catalogue and its content store: it reads the sample content
// (one folder per bot under stubs/Services/data) and builds the zips the app downloads.
//
// Layout of a bot folder data/<botId>/:
//   server.json              what the server keeps about the bot: avcVersion, priorityMax, lastUpdate,
//                            condWeights {"condId": weight}, speechActionCfgJsonStr [..], defaultSceneId
//   bot/ scene/ ui/ props/   one package each (resource types 1, 2, 3, 4). A file in the folder goes
//                            into the package zip as it is (bot.cfg, scene.cfg, ui.cfg, prop.cfg,
//                            images); a sub-folder becomes one asset bundle file of that name inside
//                            the package (a zip of the sub-folder, as the engine's AssetBundle reads).
//   scenes/<Name>.json       a scene view; each becomes the bundle file <Name> in the scene package,
//                            holding scenes/<Name>.json (the app loads the scene bundle by scene name).
// Zips are written with fixed entry times in name order, so the same content gives the same digest
// on every start.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Services
{
    public class Catalogue
    {
        public sealed class Package
        {
            public int BotId;
            public int Type;
            public string Kind;
            public int ResourceVersion;
            public string FileName;
            public string FilePath;
            public long Size;
            public string Md5;
        }

        public sealed class Prop
        {
            public int Id;
            public string Name;
            public long Score;
            public long Intimacy;
            public List<int> BotIds = new List<int>();
            /// <summary>The prop as one JSON object with its id under "probId" (BotAvaConf.propsJsonStr).</summary>
            public string Json;
        }

        public sealed class Bot
        {
            public int BotId;
            public int AvcVersion = 1;
            public int PriorityMax;
            public int LastUpdate;
            public string DefaultSceneId;
            /// <summary>Shown in the host's role list (robotRolesInfo).</summary>
            public string NickName;
            public string ResName;
            public Dictionary<int, float> CondWeights = new Dictionary<int, float>();
            public List<string> SpeechActionCfgJson = new List<string>();
            public List<Package> Packages = new List<Package>();
            public List<Prop> Props = new List<Prop>();
        }

        static readonly (string folder, int type)[] Kinds = { ("bot", 1), ("scene", 2), ("ui", 3), ("props", 4) };
        static readonly DateTimeOffset EntryTime = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public SortedDictionary<int, Bot> Bots { get; } = new SortedDictionary<int, Bot>();
        public string ServeFolder { get; }
        /// <summary>Where the file server is reached, e.g. http://127.0.0.1:8123 (set once it listens).</summary>
        public string BaseUrl { get; set; } = "http://127.0.0.1";

        public Catalogue(string contentFolder, string serveFolder)
        {
            ServeFolder = serveFolder;
            Directory.CreateDirectory(serveFolder);
            if (!Directory.Exists(contentFolder)) return;
            foreach (string dir in Directory.GetDirectories(contentFolder).OrderBy(d => d, StringComparer.Ordinal))
                if (int.TryParse(Path.GetFileName(dir), out int botId) && File.Exists(Path.Combine(dir, "server.json")))
                    Bots[botId] = ReadBot(botId, dir);
        }

        public string UrlOf(Package p) => BaseUrl.TrimEnd('/') + "/res/" + p.BotId + "/" + p.FileName;

        /// <summary>The served file for a path below /res/, or null.</summary>
        public string FileFor(string relative)
        {
            string[] parts = relative.Split('/');
            if (parts.Length != 2 || !int.TryParse(parts[0], out int botId) || !Bots.TryGetValue(botId, out Bot bot)) return null;
            return bot.Packages.FirstOrDefault(p => p.FileName == parts[1])?.FilePath;
        }

        public Prop FindProp(int propId) => Bots.Values.SelectMany(b => b.Props).FirstOrDefault(p => p.Id == propId);

        public string DefaultSceneId(int botId) => Bots.TryGetValue(botId, out Bot b) ? b.DefaultSceneId : null;

        Bot ReadBot(int botId, string dir)
        {
            var bot = new Bot { BotId = botId };
            string serverJson = Path.Combine(dir, "server.json");
            if (File.Exists(serverJson))
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(serverJson));
                JsonElement r = doc.RootElement;
                if (r.TryGetProperty("avcVersion", out JsonElement v)) bot.AvcVersion = v.GetInt32();
                if (r.TryGetProperty("priorityMax", out v)) bot.PriorityMax = v.GetInt32();
                if (r.TryGetProperty("lastUpdate", out v)) bot.LastUpdate = v.GetInt32();
                if (r.TryGetProperty("defaultSceneId", out v)) bot.DefaultSceneId = v.GetString();
                if (r.TryGetProperty("nickName", out v)) bot.NickName = v.GetString();
                if (r.TryGetProperty("resName", out v)) bot.ResName = v.GetString();
                if (r.TryGetProperty("condWeights", out v))
                    foreach (JsonProperty p in v.EnumerateObject()) bot.CondWeights[int.Parse(p.Name)] = (float)p.Value.GetDouble();
                if (r.TryGetProperty("speechActionCfgJsonStr", out v))
                    foreach (JsonElement e in v.EnumerateArray()) bot.SpeechActionCfgJson.Add(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText());
            }

            foreach ((string folder, int type) in Kinds)
            {
                string pkgDir = Path.Combine(dir, folder);
                if (!Directory.Exists(pkgDir)) continue;
                string fileName = botId + "_" + folder + "_" + bot.AvcVersion + ".zip";
                string zipPath = Path.Combine(ServeFolder, botId.ToString(), fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
                var entries = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
                foreach (string f in Directory.GetFiles(pkgDir)) entries[Path.GetFileName(f)] = File.ReadAllBytes(f);
                foreach (string sub in Directory.GetDirectories(pkgDir)) entries[Path.GetFileName(sub)] = ZipFolder(sub);
                if (type == 2 && Directory.Exists(Path.Combine(dir, "scenes")))
                    foreach (string view in Directory.GetFiles(Path.Combine(dir, "scenes"), "*.json"))
                    {
                        string name = Path.GetFileNameWithoutExtension(view);
                        entries[name] = Zip(new SortedDictionary<string, byte[]>(StringComparer.Ordinal) { ["scenes/" + name + ".json"] = File.ReadAllBytes(view) });
                    }
                byte[] zip = Zip(entries);
                File.WriteAllBytes(zipPath, zip);
                bot.Packages.Add(new Package
                {
                    BotId = botId, Type = type, Kind = folder, ResourceVersion = bot.AvcVersion,
                    FileName = fileName, FilePath = zipPath, Size = zip.Length, Md5 = Md5Hex(zip),
                });
                if (type == 4 && File.Exists(Path.Combine(pkgDir, "prop.cfg")))
                    bot.Props.AddRange(ReadProps(botId, File.ReadAllText(Path.Combine(pkgDir, "prop.cfg"))));
            }
            return bot;
        }

        /// <summary>prop.cfg is {"<propId>": {"type", "name", "score", "adaptBotIds", ...}}.</summary>
        static IEnumerable<Prop> ReadProps(int botId, string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                var prop = new Prop { Id = int.Parse(p.Name) };
                JsonElement o = p.Value;
                prop.Name = o.TryGetProperty("name", out JsonElement v) ? v.ToString() : "";
                prop.Score = o.TryGetProperty("score", out v) ? long.Parse(v.ToString()) : 0;
                prop.Intimacy = o.TryGetProperty("intimacy", out v) ? long.Parse(v.ToString()) : 0;
                string bots = o.TryGetProperty("adaptBotIds", out v) ? v.ToString() : "";
                prop.BotIds = bots.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s.Trim())).ToList();
                if (prop.BotIds.Count == 0) prop.BotIds.Add(botId);
                var sb = new StringBuilder("{\"probId\":" + prop.Id);
                foreach (JsonProperty f in o.EnumerateObject()) sb.Append(",").Append(JsonSerializer.Serialize(f.Name)).Append(":").Append(f.Value.GetRawText());
                prop.Json = sb.Append("}").ToString();
                yield return prop;
            }
        }

        static byte[] ZipFolder(string dir)
        {
            var entries = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
            foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                entries[Path.GetRelativePath(dir, f).Replace('\\', '/')] = File.ReadAllBytes(f);
            return Zip(entries);
        }

        static byte[] Zip(SortedDictionary<string, byte[]> entries)
        {
            using var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var e in entries)
                {
                    ZipArchiveEntry entry = zip.CreateEntry(e.Key, CompressionLevel.Optimal);
                    entry.LastWriteTime = EntryTime;
                    using Stream s = entry.Open();
                    s.Write(e.Value, 0, e.Value.Length);
                }
            return ms.ToArray();
        }

        public static string Md5Hex(byte[] data)
        {
            byte[] hash = MD5.HashData(data);
            var sb = new StringBuilder(32);
            foreach (byte b in hash) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }
}
