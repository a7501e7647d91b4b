/*
 * At Start, loops an AudioClip loaded from Resources on this object's AudioSource.
 * LoadMusicFromUrl can instead download a clip, decode it as non-streamed WAV and play it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestPlay : MonoBehaviour
{
    AudioSource mAudioSource;

    private string url;

    void Start()
    {
        mAudioSource = GetComponent<AudioSource>();
        url = "http://stream.example/track.m4a?fromtag=36&guid=<GUID>&vkey=<VKEY>";
        mAudioSource.clip = Resources.Load("R196001S5Cox1JsWHn") as AudioClip;
        mAudioSource.loop = true;
        mAudioSource.Play();
    }

    IEnumerator LoadMusicFromUrl(string path)
    {
        mAudioSource.Stop();
        WWW www = new WWW(path);
        yield return www;
        // An error is only logged; decoding and playback still run afterwards.
        if (www.error != null)
        {
            UnityEngine.Debug.Log("===error===" + www.error);
        }

        UnityEngine.Debug.Log(www.bytes.Length);
        AudioClip ac = www.GetAudioClip(false, false, AudioType.WAV);
        mAudioSource.clip = ac;
        mAudioSource.Play();
    }
}
