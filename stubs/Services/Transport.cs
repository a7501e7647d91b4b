// Stands in for the Android host's network channel NBFNetworkForUnity: sendRequest(int requestId,
// byte[] data) hands the encoded envelope to the backend and, a short while later, gives the answer
// back through the NetWorkUnityInterface proxy C# registered (onResponeAU with a Java object holding
// byte[] bData, error code 0). When the connection is down the answer is the error code instead
// (onResponeAU with a non-zero code), which NetworkManager turns into OnFailed.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Services
{
    public class Transport
    {
        readonly Settings settings;
        readonly Backend backend;
        readonly Action<string> say;
        readonly List<(float at, Action answer)> pending = new List<(float, Action)>();

        /// <summary>The connection to the backend; `net off` takes it down.</summary>
        public volatile bool Up = true;

        public Transport(Settings settings, Backend backend, Action<string> say)
        {
            this.settings = settings;
            this.backend = backend;
            this.say = say;
        }

        bool Connected => Up && Application.internetReachability != NetworkReachability.NotReachable;

        /// <summary>Java: NBFNetworkForUnity.sendRequest(int, byte[]).</summary>
        public void sendRequest(int requestId, byte[] data, AndroidJavaProxy bridge)
        {
            if (bridge == null) bridge = AndroidHost.FindProxy("NetWorkUnityInterface");
            if (!Connected)
            {
                say("sendRequest " + requestId + " (" + (data?.Length ?? 0) + " bytes): no connection -> error " + settings.TransportErrorCode);
                Answer(() => Deliver(bridge, requestId, settings.TransportErrorCode, null));
                return;
            }
            byte[] answer;
            try { answer = backend.Handle(data); }
            catch (Exception e)
            {
                say("sendRequest " + requestId + ": the server failed: " + e.Message);
                Answer(() => Deliver(bridge, requestId, 500, null));
                return;
            }
            Answer(() =>
            {
                // A connection that went down meanwhile loses the answer as an error.
                if (Connected) Deliver(bridge, requestId, 0, answer);
                else Deliver(bridge, requestId, settings.TransportErrorCode, null);
            });
        }

        static void Deliver(AndroidJavaProxy bridge, int requestId, int errorCode, byte[] data)
        {
            if (bridge == null) { Debug.LogWarning("[host] no NetWorkUnityInterface to answer request " + requestId); return; }
            bridge.Invoke("onResponeAU", new object[] { requestId, errorCode, AndroidHost.Wrap(new JavaBytes(data ?? new byte[0]), "NBFResponse") });
        }

        void Answer(Action answer)
        {
            lock (pending) pending.Add((Time.time + settings.AnswerDelaySeconds, answer));
        }

        /// <summary>Runs after each frame: hands over the answers that are due (on a worker thread if so set).</summary>
        public void Pump()
        {
            List<Action> due = new List<Action>();
            lock (pending)
                for (int i = 0; i < pending.Count; i++)
                    if (pending[i].at <= Time.time) { due.Add(pending[i].answer); pending.RemoveAt(i--); }
            foreach (Action a in due)
            {
                if (settings.AnswerOnWorkerThread) ThreadPool.QueueUserWorkItem(_ => Run(a));
                else Run(a);
            }
        }

        static void Run(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
