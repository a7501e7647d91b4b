using System.Collections;
using UnityEngine;

/// <summary>
/// On the "NetworkError" prefab: plays the clip of the prefab's AudioSource once and reports when
/// it has finished (at once when there is no clip).
/// </summary>
public class NetworkErrorAudio : MonoBehaviour
{
    public delegate void OnAudioComplete(AudioClip audioClip);

    public void Play(OnAudioComplete callback)
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (audioSource == null || audioSource.clip == null)
        {
            if (callback != null)
            {
                callback(null);
            }
            return;
        }
        StartCoroutine(PlayClip(audioSource, callback));
    }

    private IEnumerator PlayClip(AudioSource audioSource, OnAudioComplete callback)
    {
        AudioClip clip = audioSource.clip;
        audioSource.loop = false;
        audioSource.Play();
        yield return new WaitForSeconds(clip.length);
        if (callback != null)
        {
            callback(clip);
        }
    }
}
