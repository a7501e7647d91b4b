// Stands in for the backend server the Android host forwards requests to. It decodes the request
// envelope (NGGRequest -> NGGRequestBody -> one NGGSingleCmdRequest per command), answers each command
// from a small in-memory state (users, bots, the resource catalogue) and packs the answer envelope
// (NGGResponse -> NGGResponseBody -> NGGSingleCmdResponse). Commands are methods marked [Command(id)]
// taking the decoded jce.XRequest; other files add theirs to this partial class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using jce;
using Wup.Jce;

namespace Services
{
    /// <summary>Marks a Backend method that answers one command id; its one parameter is the request struct.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
        public readonly int CmdId;
        public CommandAttribute(JceCmd cmd) { CmdId = (int)cmd; }
    }

    public partial class Backend
    {
        sealed class Command { public Type RequestType; public MethodInfo Method; }

        readonly Dictionary<int, Command> commands = new Dictionary<int, Command>();
        readonly object gate = new object();
        readonly Settings settings;
        readonly Action<string> log;

        public Catalogue Catalogue { get; }
        /// <summary>Every user the server knows, by uid.</summary>
        public Dictionary<string, UserState> Users { get; } = new Dictionary<string, UserState>();

        public Backend(Settings settings, Catalogue catalogue, Action<string> log = null)
        {
            this.settings = settings;
            Catalogue = catalogue;
            this.log = log ?? (s => UnityEngine.Debug.Log(s));
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var a = m.GetCustomAttribute<CommandAttribute>();
                if (a == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != 1 || !typeof(JceStruct).IsAssignableFrom(ps[0].ParameterType) || !typeof(JceStruct).IsAssignableFrom(m.ReturnType))
                    throw new InvalidOperationException("Backend." + m.Name + ": a command takes one request struct and returns a response struct");
                commands[a.CmdId] = new Command { RequestType = ps[0].ParameterType, Method = m };
            }
        }

        void Log(string s) => log("[server] " + s);

        /// <summary>Answers one encoded request envelope with an encoded response envelope.</summary>
        public byte[] Handle(byte[] envelope)
        {
            NGGRequest request = JceUtils.Decode<NGGRequest>(envelope, 0);
            NGGRequestBody body = request.body == null ? new NGGRequestBody() : JceUtils.Decode<NGGRequestBody>(request.body, 0);
            var answers = new List<NGGSingleCmdResponse>();
            foreach (NGGSingleCmdRequest cmd in body.multiCmds ?? new List<NGGSingleCmdRequest>())
            {
                var single = new NGGSingleCmdResponse { cmdId = cmd.cmdId, cmdRequestId = cmd.cmdRequestId, body = new List<byte>() };
                if (!commands.TryGetValue(cmd.cmdId, out Command c))
                {
                    single.ret = -1;
                    Log("cmd " + cmd.cmdId + " (no such command) -> ret -1");
                }
                else
                {
                    var req = (JceStruct)Activator.CreateInstance(c.RequestType);
                    req.ReadFrom(new JceInputStream(cmd.body.ToArray(), 0));
                    JceStruct resp;
                    lock (gate)
                    {
                        try { resp = (JceStruct)c.Method.Invoke(this, new object[] { req }); }
                        catch (TargetInvocationException e) { throw e.InnerException ?? e; }
                    }
                    Log("cmd " + cmd.cmdId + " " + c.RequestType.Name + " " + Describe(req) + " -> " + Describe(resp));
                    if (resp != null) single.body = new List<byte>(JceUtils.Encode(resp));
                }
                answers.Add(single);
            }
            byte[] responseBody = JceUtils.Encode(new NGGResponseBody { multiCmds = answers });
            var response = new NGGResponse
            {
                header = new NGGResponseHeader
                {
                    requestId = request.header.requestId,
                    ret = 0,
                    decompressSize = responseBody.Length,
                    svrTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                },
                body = new List<byte>(responseBody),
            };
            return JceUtils.Encode(response);
        }

        /// <summary>A one-line summary of a struct's public scalar properties for the log.</summary>
        static string Describe(JceStruct s)
        {
            if (s == null) return "null";
            var parts = new List<string>();
            foreach (PropertyInfo p in s.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (p.GetIndexParameters().Length > 0) continue;
                object v = p.GetValue(s);
                if (v == null) continue;
                if (v is string || v.GetType().IsPrimitive) parts.Add(p.Name + "=" + v);
                else if (v is System.Collections.ICollection col) parts.Add(p.Name + "[" + col.Count + "]");
                else if (v is JceStruct js) parts.Add(p.Name + "{" + Describe(js) + "}");
            }
            return string.Join(" ", parts);
        }

        // ----- state -----

        /// <summary>The user with this uid, created on first sight with the start settings.</summary>
        public UserState User(string uid)
        {
            uid = uid ?? "";
            if (!Users.TryGetValue(uid, out UserState u))
            {
                int bot = settings.DefaultBotId != 0 ? settings.DefaultBotId
                    : settings.BoundBots.Count > 0 ? settings.BoundBots[0]
                    : Catalogue.Bots.Keys.DefaultIfEmpty(0).First();
                u = new UserState { Uid = uid, Score = settings.NewUserScore, Intimacy = settings.NewUserIntimacy, LastUsedBotId = bot };
                Users[uid] = u;
            }
            return u;
        }

        /// <summary>The user's account as the app reads it (propList is always sent: the app requires it).</summary>
        public AvataUserInfo UserInfo(UserState u)
        {
            u.Looks.TryGetValue(u.LastUsedBotId, out var look);
            return new AvataUserInfo
            {
                uid = u.Uid,
                leftScore = u.Score,
                intimacy = u.Intimacy,
                propList = u.Props.Where(p => p.Value > 0).Select(p => PropItem(p.Key, p.Value)).ToList(),
                lastUsedBotId = u.LastUsedBotId,
                lastCarBotId = u.LastCarBotId,
                lastUsedSceneId = look.scene ?? Catalogue.DefaultSceneId(u.LastUsedBotId) ?? "",
                lastUsedEffectId = look.effect ?? "",
                welfare = new AvataWelfare { fudaiGotInWeek = u.FudaiGotInWeek, fudaiTotalWeek = u.FudaiTotalWeek },
            };
        }

        /// <summary>A prop as the server describes it: id, name and price from the catalogue, the count given.</summary>
        public AvataPropItem PropItem(int propId, long count)
        {
            Catalogue.Prop prop = Catalogue.FindProp(propId);
            return new AvataPropItem
            {
                propId = propId,
                probName = prop?.Name ?? "",
                probValue = prop?.Score ?? 0,
                count = count,
                adaptBotIds = prop?.BotIds ?? new List<int>(),
            };
        }
    }

    /// <summary>What the server keeps of one user.</summary>
    public class UserState
    {
        public string Uid;
        public long Score;
        public long Intimacy;
        /// <summary>Owned props: prop id -> count.</summary>
        public Dictionary<int, long> Props = new Dictionary<int, long>();
        public int LastUsedBotId;
        public int LastCarBotId = 20004;
        /// <summary>Scene and effect chosen per bot (null = not chosen).</summary>
        public Dictionary<int, (string scene, string effect)> Looks = new Dictionary<int, (string, string)>();
        public int Logins;
        public int FudaiGotInWeek;
        public int FudaiTotalWeek;
    }
}
