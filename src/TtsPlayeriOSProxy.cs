/*
 * Connects native iOS code to the TtsPlayer singleton. Creating the single instance hands native
 * code three static callbacks, which it later calls to play a URL, speak text or stop playback.
 * Each callback fetches the instance and forwards the call, and native code receives the int
 * returned by Play or PlayUrl. GetInstance must run once on the C# side before native code can
 * call in.
 */
using System.Runtime.InteropServices;
using AOT;
using Tts;

/**
 * 播报工具
 * 调用playTtsUrl进行TTS播放
 * 调用playTts进行文本播放
 */

public class TtsPlayeriOSProxy
{
    public delegate int FunctionPlayer(string urlorText);
    [DllImport("__Internal")]
    private static extern void setTtsFucntion(FunctionPlayer urlPlayer, FunctionPlayer textPlayer);

    [DllImport("__Internal")]
    private static extern void setStopFunction(VoidFunc stopFunc);

    public delegate void VoidFunc();

    private TtsPlayer mPlayer = TtsPlayer.GetInstance();
    private TtsPlayeriOSProxy()
    {
        setTtsFucntion(playTtsUrl, playTts);
        setStopFunction(stopTts);
    }
    
    /// <summary>
    /// MonoPInvokeCallback marks these static methods so AOT builds can pass them to native code as
    /// function pointers.
    /// </summary>
    [MonoPInvokeCallback(typeof(FunctionPlayer))]
    public static int playTts(string text)
    {
        return GetInstance().mPlayer.Play(text);
    }

    [MonoPInvokeCallback(typeof(FunctionPlayer))]
    public static int playTtsUrl(string url)
    {
        return GetInstance().mPlayer.PlayUrl(url);
    }

    [MonoPInvokeCallback(typeof(VoidFunc))]
    public static void stopTts()
    {
        LogUtils.d("dev---unity---TtsPlayeriOSProxy ", "stop from ios-------");
        GetInstance().mPlayer.Stop();
    }

    private static readonly object locker = new object();
    private static TtsPlayeriOSProxy uniqueInstance;
    
    /**
     * 单件方法返回此唯一实例
     */
    public static TtsPlayeriOSProxy GetInstance()
    {
        // Every call takes the lock, and the instance is created inside it, so native registration
        // in the constructor happens only once.
        lock (locker)
        {
            if (uniqueInstance == null)
                uniqueInstance = new TtsPlayeriOSProxy();
        }
        return uniqueInstance;
    }
}
