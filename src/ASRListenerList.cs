/*
 * Fans every ASR and TTS callback out in two ways. It first publishes a named event through
 * EventDispatcher, then calls each registered listener that is still alive. Listeners are held
 * through WeakReference wrappers, so registering one does not keep it from being
 * garbage-collected; entries whose target was collected stay in the list and are skipped at
 * dispatch. Because the class implements ASRListener itself, the list can stand wherever a single
 * listener is expected.
 */
using System;
using System.Collections.Generic;
using jce;
using ASR;

public class ASRListenerList : ASRListener
{
    List<ASRListenerWrapper> listeners = new List<ASRListenerWrapper>();

    public ASRListenerList()
    {
        
    }

    /// <summary>
    /// Uses the caller's list as is, so later changes made through either side are seen by both. A
    /// null list makes add, remove and dispatch throw, though ClearListeners tolerates it.
    /// </summary>
    public ASRListenerList(List<ASRListenerWrapper> listeners)
    {
        this.listeners = listeners;
    }

    /// <summary>
    /// Compares targets by reference, so adding the same listener twice keeps one entry.
    /// </summary>
    public void AddASRListener(ASRListener listener)
    {
        bool exist = false;
        foreach (var item in listeners)
        {
            if (item.WeakReference != null && item.WeakReference.Target == listener)
            {
                exist = true;
                break;
            }
        }
        if (!exist)
        {
            listeners.Add(new ASRListenerWrapper(listener));
        }
    }

    public void RemoveASRListener(ASRListener listener) {
        foreach (var item in listeners)
        {
            if (item.WeakReference != null && item.WeakReference.Target == listener)
            {
                // The break right after Remove is required, because continuing a foreach over a
                // list changed during enumeration throws InvalidOperationException. Only the first
                // matching entry is removed.
                listeners.Remove(item);
                break;
            }
        }
    }

    public void ClearListeners()
    {
        if(listeners != null)
            listeners.Clear();
    }

    public void HandleASRFailed(string requestId, int errorCode)
    {
        EventDispatcher.Instance.Dispatch("on_asr_fail", requestId, errorCode);
        foreach (var item in listeners)
        {
            if (item.WeakReference != null && item.WeakReference.IsAlive)
            {
                (item.WeakReference.Target as ASRListener).HandleASRFailed(requestId, errorCode);
            }
        }
    }

    public void HandleASRSilentTimeOut()
    {
        EventDispatcher.Instance.Dispatch("on_asr_silent_timeout");
        foreach (var item in listeners)
        {
            if (item.WeakReference != null && item.WeakReference.IsAlive)
            {
                (item.WeakReference.Target as ASRListener).HandleASRSilentTimeOut();
            }
        }
    }

    public void HandleASRTotalTimeOut()
    {
        EventDispatcher.Instance.Dispatch("on_asr_total_timeout");
        foreach (var item in listeners)
        {
            if (item.WeakReference != null && item.WeakReference.IsAlive)
            {
                (item.WeakReference.Target as ASRListener).HandleASRTotalTimeOut();
            }
        }
    }

    public void HandleASRStopRecord()
    {
        EventDispatcher.Instance.Dispatch("on_asr_stop_record");
        foreach (var item in listeners)
        {
            if (item.WeakReference != null && item.WeakReference.IsAlive)
            {
                (item.WeakReference.Target as ASRListener).HandleASRStopRecord();
            }
        }
    }

    public void HandleASRSuccessed(string requestId, bool isFinish, string msgText, string rspMsg, UniSendMsgResponse response)
    {
        // response.wantAskMore is read for the event, so a null response throws before any
        // listener is called.
        EventDispatcher.Instance.Dispatch("on_asr_success", requestId, isFinish, msgText, response.wantAskMore);
        foreach (var item in listeners) {
            if (item.WeakReference != null && item.WeakReference.IsAlive)
            {
                (item.WeakReference.Target as ASRListener).HandleASRSuccessed(requestId, isFinish, msgText, rspMsg, response);
            }
        }
    }

    public void HandleTTSFinished(bool isSuccessed, UniSendMsgResponse response)
    {
        // TTS completion goes out under the event name "on_asr_finish".
        EventDispatcher.Instance.Dispatch("on_asr_finish", isSuccessed);
        foreach (var item in listeners)
        {
            if (item.WeakReference != null && item.WeakReference.IsAlive)
            {
                (item.WeakReference.Target as ASRListener).HandleTTSFinished(isSuccessed, response);
            }
        }
    }
}

public class ASRListenerWrapper {
    public WeakReference WeakReference;
    public ASRListenerWrapper(ASRListener listener)
    {
        WeakReference = new WeakReference(listener);
    }
}
