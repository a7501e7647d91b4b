/*
 * Bridges network traffic between Unity and Java. NetWorkUnityBridge is a lazily created singleton
 * proxy that Java calls back with responses, either as an object holding a byte array or as a
 * Base64 string; both paths hand bytes to NetworkManagerProxy.onResponse, keyed by request id.
 * Outgoing requests go through SendRequest, which fetches and caches the Java network object on
 * the main thread. TaskMangerUnityInterface is a second proxy that forwards Java task lifecycle
 * callbacks to SpeechActionTaskManager.
 */
using System;
using UnityEngine;

public class NetWorkUnityBridge : AndroidJavaProxy
{
    private static readonly object _syslock = new object();
    private AndroidJavaObject mAdLocusJo;

    private static NetWorkUnityBridge _instance;

    public NetWorkUnityBridge()
        : base("com.tencent.nbf.pluginframework.bridge.NetWorkUnityInterface")
    {
    }

    private AndroidJavaObject GetAndroidJavaObject()
    {
        AndroidJavaClass AD = new AndroidJavaClass("com.tencent.nbf.pluginframework.bridge.NBFNetworkForUnity");
        AndroidJavaObject instanceJO = AD.CallStatic<AndroidJavaObject>("getInstance");

        return instanceJO;
    }

    /// <summary>
    /// Double-checked lock: the unlocked test avoids locking once the instance exists, and the
    /// locked test stops two threads that both saw null from each building an instance.
    /// </summary>
    public static NetWorkUnityBridge GetInstance()
    {
        if (_instance == null)
        {
            lock (_syslock)
            {
                if (_instance == null)
                {
                    _instance = new NetWorkUnityBridge();
                }
            }
        }


        return _instance;
    }


    public void onResponeAU(int reqeustId, int errorCode, AndroidJavaObject resPonseData)
    {
        // A global reference keeps the Java object usable across the JNI calls below; it is
        // released at the end of the method.
        IntPtr jobj = AndroidJNI.NewGlobalRef(resPonseData.GetRawObject());
        IntPtr jclassobj = AndroidJNI.GetObjectClass(jobj);

        LogUtils.d("onResponeAU: " + errorCode);
        LogUtils.d("onResponeAU: resPonseData " + resPonseData.GetRawObject().ToString());

        if (errorCode == 0)
        {
            LogUtils.d("onResponeAU: 1 ");

            // Looks up the Java field bData, whose JNI signature "[B" means byte[].
            IntPtr dataFieldPtr = AndroidJNIHelper.GetFieldID(jclassobj, "bData", "[B");
            LogUtils.d("onResponeAU: dataFieldPtr " + dataFieldPtr);

            IntPtr fieldValue = AndroidJNI.GetObjectField(jobj, dataFieldPtr);
            LogUtils.d("onResponeAU: FloatBuffer " + dataFieldPtr + " " + fieldValue);
            byte[] bData = AndroidJNIHelper.ConvertFromJNIArray<byte[]>(fieldValue);


            UniNetWork.NetworkManagerProxy.onResponse(reqeustId, errorCode, bData);
        }
        else
        {
            // Any nonzero error code is forwarded with an empty array rather than null.
            UniNetWork.NetworkManagerProxy.onResponse(reqeustId, errorCode, new byte[0]);
        }

        AndroidJNI.DeleteGlobalRef(jobj);

    }


    private void onResponseByString(int reqeustId, int errorCode, String byteInBase64)
    {
        // A null or empty string is reported as error -1, whatever errorCode Java sent.
        if (string.IsNullOrEmpty(byteInBase64))
        {
            UniNetWork.NetworkManagerProxy.onResponse(reqeustId, -1, new byte[0]);
        }
        else
        {
            LogUtils.d("onResponseByString string length " + byteInBase64.Length);
            // For example, the string "AQID" decodes to the bytes 1, 2, 3.
            UniNetWork.NetworkManagerProxy.onResponse(reqeustId, errorCode, Convert.FromBase64String(byteInBase64));
        }
    }

    public void SendRequest(int requestId,byte[] data)
    {
        Loom.MakeSureRunInMainThread(() =>
        {
            // The Java instance is fetched on the first send and reused for every later one.
            if (mAdLocusJo == null)
            {
                mAdLocusJo = GetAndroidJavaObject();
            }
            
            mAdLocusJo.Call("sendRequest", requestId,data);
        });
          
    }
}

public class TaskMangerUnityInterface : AndroidJavaProxy
{
    public TaskMangerUnityInterface()
        : base("com.tencent.nbf.pluginframework.bridge.task.TaskMangerUnityInterface")
    {
    }

    private void submitTask(AndroidJavaObject o)
    {
        // Null task objects are ignored; the same check guards each of the task callbacks below.
        if (o != null)
        {
            SpeechActionTaskManager.GetInstance().SubmitTask(o);
        }
        else
        {
        }
    }

    private void onTaskStop(AndroidJavaObject o)
    {
        if (o != null)
        {
            SpeechActionTaskManager.GetInstance().OnTaskStop(o);
        }
        else
        {
        }
    }

    private void onTaskResume(AndroidJavaObject o)
    {
        if (o != null)
        {
            SpeechActionTaskManager.GetInstance().OnTaskResume(o);
        }
        else
        {
        }
    }

    private void onTaskPause(AndroidJavaObject o)
    {
        if (o != null)
        {
            SpeechActionTaskManager.GetInstance().OnTaskPause(o);
        }
        else
        {
        }
    }

    private void onTaskStart(AndroidJavaObject o)
    {
        if (o != null)
        {
            SpeechActionTaskManager.GetInstance().OnTaskStart(o);
        }
        else
        {
        }
    }

    private static Action pp;
    private void clearAllTasks()
    {
        // Clearing is marshalled to the main thread, while the other task callbacks run on
        // whichever thread Java calls them from.
        Loom.MakeSureRunInMainThread(() =>
        {
            SpeechActionTaskManager.GetInstance().ClearAllTasks();
        });
    }
}
