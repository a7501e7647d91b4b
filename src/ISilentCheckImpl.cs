/*
 * Silence detection backed by the native Vad library, used unless UniConfig.IsCar is set. In that
 * mode Init returns -1, IsVadAvaiable returns false, Reset does nothing and SilentCheck returns
 * ERROR.
 */
using UnityEngine;

using ASR;

public class ISilentCheckImpl : ISilentCheck
{
	public static bool EnableLog = true;

	/// <summary>
	/// On Android, copies a Java debug switch into EnableLog. The copy runs through Loom on the
	/// main thread, so EnableLog keeps its default of true until then.
	/// </summary>
	static ISilentCheckImpl()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			Loom.MakeSureRunInMainThread(() =>
			{
				AndroidJavaClass jc = new AndroidJavaClass("com.tencent.nbf.basecore.GlobalDebug");
				bool enableLog = jc.GetStatic<bool>("ENV_SWITCH_ENBLE");
				EnableLog = enableLog;
			});
		}
	}

    public int Init()
    {
        if (!UniConfig.IsCar)
        {
            return Vad.init(ASRSTConst.SAMPLE_RATE, ASRSTConst.SOUNT_NOISE_RATION, ASRSTConst.SILENT_TIME);
        }
        else
        {
            return -1;
        }
    }

    public bool IsVadAvaiable()
    {
        if (!UniConfig.IsCar)
        {
            return Vad.isVadAvaiable();
        }
        else
        {
            return false;
        }
    }

    public void Reset()
    {
        if (!UniConfig.IsCar)
        {
            Vad.reset();
        }
        else
        {
        }
    }

    public ChangeStatus SilentCheck(byte[] audioData)
    {
        if (!UniConfig.IsCar)
        {
            int result = Vad.vadStart(audioData, audioData.Length);
            // Only a native result of 2 counts as silence; every other value, including errors,
            // reports voice.
            return result == 2 ? ChangeStatus.SILENT : ChangeStatus.HAS_VOICE;
        }
        else
        {
            return ChangeStatus.ERROR;
        }
    }
}
