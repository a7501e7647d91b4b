// Stands in for the Android host's speech-action tasks: the Java task objects the host hands to
// TaskMangerUnityInterface (submitTask, onTaskStart/Pause/Resume/Stop). SpeechActionTaskManager calls
// them by Java name (getCondMap, Start, Pause, Resume, Stop, Abandon, GetSATaskState,
// GetTTSSpeechType, IsNeedPause, IsSingleInstance, the field taskId), and walks the condition map as
// a java.util.Map<Integer, Integer> (entrySet().iterator(), hasNext, next, getKey, getValue, intValue).
// Like the host's own tasks, a task tells Unity of its state changes through TaskMangerUnityInterface.
//
// A typed `java TaskMangerUnityInterface <method> <word>` names the task: the word `name:type[:options]`
// creates a task of that speech-action type (its condition: 1 -> type, 2 -> subtype 0) and keeps it under its name;
// options, comma-separated, are more condition entries `key=value`, `pause` (the task may be paused)
// and `single` (single instance). The plain `name` is the task kept before. For example:
//     java TaskMangerUnityInterface submitTask talk1:4:pause
//     java TaskMangerUnityInterface onTaskStop talk1
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Services
{
    public static class JavaTasks
    {
        static readonly Dictionary<string, AndroidJavaObject> tasks = new Dictionary<string, AndroidJavaObject>();

        /// <summary>Lets typed words name host tasks (called by the Java side's install).</summary>
        public static void Install()
        {
            lock (tasks) tasks.Clear();
            AndroidHost.RegisterName(Resolve);
        }

        /// <summary>The Java object for a typed word: a kept task, or a new one from `name:type[:options]`.</summary>
        static AndroidJavaObject Resolve(string word)
        {
            string[] parts = word.Split(':');
            lock (tasks)
            {
                if (parts.Length == 1)
                    return tasks.TryGetValue(word, out AndroidJavaObject kept) ? kept : null;
                if (!int.TryParse(parts[1], out int type)) return null;
                var task = new JavaTask(parts[0], type);
                foreach (string option in parts.Skip(2).SelectMany(p => p.Split(',')))
                {
                    string[] kv = option.Split('=');
                    if (option == "pause") task.needPause = true;
                    else if (option == "single") task.singleInstance = true;
                    else if (kv.Length == 2 && int.TryParse(kv[0], out int key) && int.TryParse(kv[1], out int value)) task.condMap[key] = value;
                }
                AndroidJavaObject o = AndroidHost.Wrap(task, JavaTask.ClassName);
                task.self = o;
                tasks[task.name] = o;
                return o;
            }
        }
    }

    /// <summary>One host task. States as GetSATaskState reports them: 0 stop, 1 paused, 2 running, 3 start, 4 resume.</summary>
    public class JavaTask
    {
        public const string ClassName = "SpeechActionTask";
        const int STOP = 0, PAUSED = 1, START = 3, RESUME = 4;

        /// <summary>Set by SpeechActionTaskManager on every start.</summary>
        public int taskId;
        public readonly string name;
        public readonly int type;
        public readonly Dictionary<int, int> condMap = new Dictionary<int, int>();
        public bool needPause, singleInstance;
        public int state = STOP;
        /// <summary>What the last Start asked the task to say and do.</summary>
        public string speechText, actionName;
        internal AndroidJavaObject self;

        public JavaTask(string name, int type)
        {
            this.name = name;
            this.type = type;
            condMap[1] = type;
            condMap[2] = 0;
        }

        public JavaMap getCondMap() => new JavaMap(condMap);
        public int GetSATaskState() => state;
        public int GetTTSSpeechType() => type;
        public bool IsNeedPause() => needPause;
        public bool IsSingleInstance() => singleInstance;

        public void Start(string speechText, string actionName, string iconUrl, string cardText)
        {
            this.speechText = speechText;
            this.actionName = actionName;
            Say("Start(speech \"" + speechText + "\", action \"" + actionName + "\", icon \"" + iconUrl + "\", card \"" + cardText + "\")");
            Report(START, "onTaskStart");
        }

        public void Pause(string res) { Say("Pause"); Report(PAUSED, "onTaskPause"); }
        public void Resume(string res) { Say("Resume"); Report(RESUME, "onTaskResume"); }
        public void Stop(string res) { Say("Stop"); Report(STOP, "onTaskStop"); }

        /// <summary>Dropped without a report, as the app's own tasks are.</summary>
        public void Abandon(string res)
        {
            state = STOP;
            Say("Abandon");
        }

        void Report(int newState, string method)
        {
            state = newState;
            if (AndroidHost.FindProxy("TaskMangerUnityInterface") != null)
                AndroidHost.CallProxy("TaskMangerUnityInterface", method, self);
        }

        void Say(string what) => Debug.Log("[host] task " + name + " (type " + type + ", id " + taskId + "): " + what);

        public override string ToString() => "JavaTask " + name;
    }

    /// <summary>java.util.Map&lt;Integer, Integer&gt; as the task manager walks it.</summary>
    public class JavaMap
    {
        readonly List<KeyValuePair<int, int>> entries;
        public JavaMap(IDictionary<int, int> map) { entries = map.ToList(); }
        public JavaMap entrySet() => this;
        public JavaIterator iterator() => new JavaIterator(entries.Select(e => (object)new JavaMapEntry(e.Key, e.Value)));
    }

    /// <summary>java.util.Iterator: hasNext(), next().</summary>
    public class JavaIterator
    {
        readonly Queue<object> rest;
        public JavaIterator(IEnumerable<object> items) { rest = new Queue<object>(items); }
        public bool hasNext() => rest.Count > 0;
        public object next() => rest.Dequeue();
    }

    /// <summary>java.util.Map.Entry&lt;Integer, Integer&gt;.</summary>
    public class JavaMapEntry
    {
        readonly int key, value;
        public JavaMapEntry(int key, int value) { this.key = key; this.value = value; }
        public JavaInteger getKey() => new JavaInteger(key);
        public JavaInteger getValue() => new JavaInteger(value);
    }
}
