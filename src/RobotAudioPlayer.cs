/*
 * Plays AudioClips passed in by callers on this object's AudioSource, caches them by name and
 * invokes a callback after the clip's length. Stopping does not halt the source: it swaps in a
 * silent streamed clip whose sample reader also queues a blend-shape reset on the Robot-tagged
 * object. OnDestroy unloads and destroys every cached clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RobotAudioPlayer : MonoBehaviour
{
    public delegate void OnAudioComplete(AudioClip audioClip);

    private const string TAG = "dev1 unity-->RobotAudioPlayer [TtsPlayer]";

    //保存audioclip，下次使用，不用再读取文件
    private Dictionary<string, AudioClip> mAudioClipDic = new Dictionary<string, AudioClip>();

    private AudioSource mAudioSource;
    /// <summary>
    /// Silent clip swapped in by Stop; it is not in the cache, so OnDestroy leaves it alone.
    /// </summary>
    private AudioClip mAudioClipForShutUp;

    public RobotAudioPlayer()
    {
        
    }

    private void Awake()
    {
        mAudioSource = GetComponent<AudioSource>();
        if (mAudioSource == null)
        {
            LogUtils.d("dev1 unity-->RobotAudioPlayer [TtsPlayer]mAudioSource == null");
            mAudioSource = gameObject.AddComponent<AudioSource>();
        }

        // 32000 samples, mono at 16000 Hz, streamed: two seconds of audio whose samples come from
        // OnPcmReadForShutUp.
        mAudioClipForShutUp = AudioClip.Create("ShutupForRobotAudioPlayer", 2 * 16000, 1, 16000, true, this.OnPcmReadForShutUp);
    }

    /// <summary>
    /// Zeroes each requested buffer so the clip is silence, and queues a reset of the Robot's blend
    /// shapes onto the main thread through Loom.
    /// </summary>
    void OnPcmReadForShutUp(float[] audioBufferData)
    {
        for (int i = 0; i < audioBufferData.Length; i++)
        {
            audioBufferData[i] = 0;
        }

        LogUtils.d(TAG, "OnPcmReadForShutUp");
        Loom.QueueOnMainThread(() =>
        {
            GameObject robot = GameObject.FindGameObjectWithTag("Robot");
            if (robot != null)
            {
                ModelAnimation.ModelAnimator animator = robot.GetComponent<ModelAnimation.ModelAnimator>();
                animator.ResetBlendShape();
            }
        });
    }
    
    public void PlayAudio(AudioClip ac, OnAudioComplete callback)
    {
        LogUtils.w("dev1 unity-->RobotAudioPlayer [TtsPlayer]PlayAudio audio clip name--->" + ac.name + ", instanceId: " +GetInstanceID());
        mAudioSource.mute = false;
        mAudioSource.volume = 0.7f;
        mAudioSource.loop = false;
        AudioClip audioClip;
        // Clips are cached by name. A later clip with an already cached name replaces the
        // cached clip and is the one played.
        if (!mAudioClipDic.TryGetValue(ac.name, out audioClip) || audioClip != ac)
        {
            audioClip = ac;
            mAudioClipDic[ac.name] = audioClip;
        }
        
        StartCoroutine(StartPlay(audioClip, callback));
    }
    
    /// <summary>
    /// This overload only logs the path and plays nothing.
    /// </summary>
    public void PlayAudio(string path, OnAudioComplete callback)
    {
        LogUtils.w("dev1 unity-->RobotAudioPlayer [TtsPlayer]PlayAudio path--->" + path);
    }
    
    IEnumerator StartPlay(AudioClip clip, OnAudioComplete callback)
    {
        // Loads the sample data before the clip is assigned and played.
        clip.LoadAudioData();
        mAudioSource.clip = clip;
        mAudioSource.loop = false;
        mAudioSource.Play();
        LogUtils.d(TAG, "StartPlay Play Finish");
        // Waits exactly the clip length. The callback fires then even if Stop swapped the clip in
        // the meantime.
        yield return AssetItemCoroutineUtils.GetWaitForSeconds(clip.length);

        if (callback != null)
            callback(clip);
    }

    public void Stop(string audioClipName)
    {
        // Returns early when a different clip is current, so only the clip with this name, or an
        // empty source, gets past this point.
        if (mAudioSource && mAudioSource.clip && mAudioSource.clip.name != audioClipName)
            return;
        LogUtils.d(TAG, "Stop audioClipName " + audioClipName);
        AudioClip ac;
        if (mAudioClipDic.TryGetValue(audioClipName, out ac))
        {
            // && binds tighter than ||: the silent clip is swapped in when there is no clip, or
            // when the current clip is neither "TtsTrack" nor already the silent clip.
            if (mAudioSource.clip == null || !"TtsTrack".Equals(mAudioSource.clip.name) && mAudioSource.clip != mAudioClipForShutUp)
            {
                mAudioSource.clip = mAudioClipForShutUp;
                if (!mAudioSource.isPlaying)
                {
                    mAudioSource.Play();
                }

            }
        }
    }

    /// <summary>
    /// Only the cached name that matches the current clip gets past Stop's first check. If the
    /// silent clip is current, every call returns early.
    /// </summary>
    public void StopAll()
    {
        foreach (var item in mAudioClipDic)
        {
            if (item.Value != null)
                Stop(item.Value.name);
        }
    }

    public bool IsPlaying(string name)
    {
        // True only if the named clip is current and the source is playing.
        return mAudioSource && mAudioSource.clip && mAudioSource.clip.name == name && mAudioSource.isPlaying;
    }

    /// <summary>
    /// Unloads and destroys every cached clip, including clips that callers passed in.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var item in mAudioClipDic)
        {
            if (item.Value != null)
            {
                item.Value.UnloadAudioData();
                Destroy(item.Value);
            }
        }
        mAudioClipDic.Clear();
    }
}
