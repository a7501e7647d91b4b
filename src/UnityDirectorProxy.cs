/*
 * Java-facing entry point for scene-level requests: it forwards model loading to UnityDirector,
 * hands out model proxies and sends gate state to EffectManager. UnityDirector.Start creates it on
 * Android and iOS and passes it to C2JavaBridge.
 */
using System;
using UnityEngine;

public class UnityDirectorProxy : AndroidJavaProxy
{
    private UnityDirector director;

    internal UnityDirectorProxy(UnityDirector sd)
        : base("com.tencent.aimda.unity.bridge.UnityDirectorProxy")
    {
        this.director = sd;
    }

    internal int GetId()
    {
        // The id is the director's hash code.
        return director.GetHashCode();
    }

    internal void LoadModelFromFile(string path, string bundleName, string prefab)
    {
        director.LoadModelFromFile(path, bundleName, prefab);
    }

    internal void LoadModelInternal(string prefab)
    {
        director.LoadModelInternal(prefab);
    }

    internal void GetModelProxy(AndroidJavaObject client, string modelId)
    {
        // The fixed model id selects the manager's proxy, which fans calls out to every
        // controller; any other id selects one sub-controller's own proxy.
        if (UnityDirector.TAG_MODEL.Equals(modelId))
        {
            if (client != null)
                client.Call("SetModelProxy", modelId, director.GetModelControllerManager().GetProxy());
        }
        else
        {
            // The lookup uses the manager's dictionary indexer, so modelId must be a registered
            // tag.
            ModelController mc = director.GetModelControllerManager().GetSubModelController(modelId);
            if (LogUtils.EnableLog)
            {
                LogUtils.d("GetModel modelTag is " + modelId);
                LogUtils.d("GetModel modelTag is " + (mc != null ? "valid" : "null"));
                if(mc != null)
                {
                    LogUtils.d("GetModel Proxy modelTag is " + (mc.GetProxy() != null ? "valid" : "null"));
                }
            }
            // The call is skipped when either side is null, so Java then gets no SetModelProxy
            // call.
            if (mc != null && client != null)
                client.Call("SetModelProxy", modelId, mc.GetProxy());
        }
    }

    internal void SetGateState(int state) 
    {
        EffectManager.GetInstance().PlayGateEffect(state);
    }
}
