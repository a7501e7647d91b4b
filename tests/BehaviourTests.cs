using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The avatar's behaviour from the program's start: activation, long idle, the task scheduler,
    /// host tasks, touch and the host's animation calls. Screen points: the head collider is at (540, 1154),
    /// the left hand at (706, 794), the waist at (540, 849) (MainCamera 3 m in front of the Robot).</summary>
    public class BehaviourTests
    {
        const string Head = "touch 540 1154", Hand = "touch 706 794", Waist = "touch 540 849";

        static int At(string log, string line, int from = 0)
        {
            int i = log.IndexOf(line, from, System.StringComparison.Ordinal);
            Assert.True(i >= 0, "missing \"" + line + "\" after " + from + " in:\n" + log);
            return i;
        }

        static string FirstStart(string data) => HostRun.Run(data, "wait 7");

        [Fact]
        public void FirstActivationPlaysTheWelcomeClipSavesTheBotThenTheScorePanelAndTheNextStartIdles()
        {
            string data = HostRun.NewDataFolder();

            string first = FirstStart(data);

            int start = At(first, "isActive---->False");
            // The task's start saves the bot as active; the clip goes into its slot on the next main-thread turn.
            At(first, "INSERT INTO activebot(botId,uId) VALUES(14004,", start);
            int clip = At(first, "Robot 11change From list01 to scene_welcome", start);
            // The task ends on the clip's end event, then the first login's points show on the coin panel.
            int stop = At(first, "Stop and Show scene ui", clip);
            At(first, "loadResouceLocal gameObject = Coin_panel(Clone)", stop);
            Assert.DoesNotContain("on_guide", first.Substring(stop));

            string next = HostRun.Run(data, "wait 3");

            int idle = At(next, "isActive---->True");
            At(next, "Robot 11change From list01 to scene_sit01_loop", idle);
            Assert.DoesNotContain("ActiveActionTask", next);
        }

        [Fact]
        public void AfterTheActivationTheLuaLongIdleTaskStartsTheLongIdleAfterItsWaitTime()
        {
            string data = HostRun.NewDataFolder();

            string log = HostRun.Run(data, "wait 5\nscreen\nwait 12");

            int stop = At(log, "onTaskStop ActiveActionTask");
            // The long-idle line's waitTimeSec (8) goes to LongIdleTask.Start in Lua.
            int wait = At(log, "msg.waitTime = 8", stop);
            int submit = At(log, "SubmitTask = IdleActionTask", wait);
            int lead = At(log, "Robot 11change From list01 to scene_sit01_start", submit);
            At(log, "Robot 11change From list02 to scene_sit01_loop", lead);
            // Nothing idles in the meantime: the screen printed 5 s in comes before the submission.
            Assert.True(log.IndexOf("\nUICanvas", stop) < submit, log);
        }

        [Fact]
        public void AHigherPriorityTaskPausesTheRunningOneWhichResumesWhenItStopsAndClearAllDropsEverything()
        {
            string data = HostRun.NewDataFolder();
            FirstStart(data);

            string log = HostRun.Run(data, "wait 3\n" + Head + "\nwait 1\n"
                + "java TaskMangerUnityInterface submitTask talk1:4:pause\nwait 0.5\n"
                + "java TaskMangerUnityInterface submitTask call1:3:2=3\nwait 0.5\n"
                + "java TaskMangerUnityInterface submitTask idle1:6\nwait 0.5\n"
                // A late stop of the dropped task leaves the paused one waiting for the running one.
                + "java TaskMangerUnityInterface onTaskStop idle1\nwait 0.5\n"
                + "java TaskMangerUnityInterface onTaskStop call1\nwait 0.5\n"
                + "java TaskMangerUnityInterface clearAllTasks\nwait 0.5\n"
                + "java TaskMangerUnityInterface submitTask idle2:6\nwait 0.5");

            int talk = At(log, "[host] task talk1 (type 4, id");
            int paused = At(log, "): Pause", talk);
            int call = At(log, "[host] task call1 (type 3, id", paused);
            // Long idle (70) is below the call (90): dropped.
            At(log, "[host] task idle1 (type 6, id 0): Abandon", call);
            int resumed = At(log, "[host] task talk1 (type 4, id", At(log, "resume a new Task", call));
            Assert.Contains("): Resume", log.Substring(resumed, 80));
            int clear = At(log, "clear all Task", resumed);
            // With nothing left running, the next task starts.
            At(log, "[host] task idle2 (type 6, id", clear);
        }

        [Fact]
        public void AHostTaskStartsWithTheSpeechAndActionTheRulesChoseAndOnTaskStopEndsIt()
        {
            string data = HostRun.NewDataFolder();
            FirstStart(data);

            string log = HostRun.Run(data, "wait 3\n" + Head + "\nwait 1\n"
                + "java TaskMangerUnityInterface submitTask chat:4:2=1\nwait 0.5\n"
                + "java TaskMangerUnityInterface onTaskStop chat\nwait 0.5\n"
                + "java TaskMangerUnityInterface submitTask chat2:4:2=5\nwait 0.5");

            // Part 1 has its own line (weight type x part) and wins over the generic talk line (part 0).
            int start = At(log, "[host] task chat (type 4, id");
            Assert.Contains("Start(speech \"今天过得怎么样\", action \"scene_talk01_start\"", log.Substring(start, 120));
            At(log, "onTaskStop JavaTask chat should stop", start);
            // A part without a line of its own falls back to the generic one.
            int other = At(log, "[host] task chat2 (type 4, id", start);
            Assert.Matches("Start\\(speech \"(嗯嗯，我在听|你说的对)\"", log.Substring(other, 120));
        }

        [Fact]
        public void TouchOnTheBodyReportsAndReactsADragTurnsTheModelBackAndDuringIdleATouchOnlyStopsIt()
        {
            string data = HostRun.NewDataFolder();
            FirstStart(data);

            // The loop clip (2 s) ends and its end clip (1 s) plays before the model idles again.
            string log = HostRun.Run(data, "wait 3\n" + Head + "\nwait 3.5\n" + Head + "\nwait 2\n" + Hand + "\nwait 2\n"
                + Waist + "\nwait 2\ndrag 300 1000 800 1000\nwait 2");

            // The next start idles (long idle loop): the first touch only ends it.
            int idleStop = At(log, "long idle task is running, going to stop it");
            int end = At(log, "33change From list02 to scene_sit01_end", idleStop);
            int firstReport = At(log, "[server] cmd 5108", idleStop);
            Assert.True(firstReport > At(log, "OnTouchEvent = bounding_head", end), log);
            int head = At(log, "Robot 11change From list01 to touch_head01", firstReport);
            int hand = At(log, "[server] cmd 5108 ReportTaskActionRequest type=18", head);
            At(log, "Robot 11change From list01 to touch_hand01", hand);
            int waist = At(log, "OnTouchEvent = bounding_waist", hand);
            At(log, "Robot 11change From list01 to touch_waist01", waist);
            Assert.Equal(3, Regex.Matches(log, @"\[server\] cmd 5108").Count);
            // The drag turns the model (and reports it), then it turns back with the turn clip.
            int drag = At(log, "reportActionUnity(300101, 301501, , 01, 006", waist);
            int back = At(log, "abc debug unity 1 step = 15 y = ", drag);
            Assert.DoesNotMatch(@"^0\b", log.Substring(back + "abc debug unity 1 step = 15 y = ".Length, 3));
            At(log, "Robot 11change From list01 to touch_turn01", back);
        }

        [Fact]
        public void TheHostSetsAnAnimationAndResetsToIdle()
        {
            string data = HostRun.NewDataFolder();
            FirstStart(data);

            string log = HostRun.Run(data, "wait 3\n" + Head + "\nwait 1.5\n"
                + "java ModelAnimatorProxy setAnimation scene_hello01\nwait 0.5\n" + Head + "\nwait 0.3\n"
                + "java ModelAnimatorProxy resetToIdle\nwait 0.3\n" + Head + "\nwait 0.5");

            int set = At(log, "Robot 11change From list01 to scene_hello01");
            // While the host's clip plays the model is not idle: the touch is taken before the body.
            int busy = At(log, "tag: Robot idle: False", set);
            int reset = At(log, "] ResetToIdle", busy);
            Assert.DoesNotContain("[server] cmd 5108", log.Substring(set, reset - set));
            int idle = At(log, "tag: Robot idle: True", reset);
            At(log, "[server] cmd 5108 ReportTaskActionRequest type=19", idle);
        }
    }
}
