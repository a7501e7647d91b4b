/*
 * Plays local AudioClips from a list, one at a time, on the AudioSource attached to the same
 * GameObject. Prev and Next wrap around the list, and Update uses the hasStart and isPause flags
 * to notice when a clip has finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MusicPlayer : MonoBehaviour {

    //数据播放， 音乐是写在音乐列表 music playing list
    public List<AudioClip> musicPlayList; 
    //当前播放音乐的下标 music播放索引
    public int currentIndex; // music 本地测试 

    private AudioSource audioSource;

    private bool hasStart=false;  
    private bool isPause=false;   //是否暂停

    void Awake()
    {  
        // Cached once; every playback method below dereferences it.
        audioSource = GetComponent<AudioSource>();  
    }  

    // Update is called once per frame
    void Update () {  
        //Judge the music is complete or not.
        if (audioSource != null && !audioSource.isPlaying && hasStart && !isPause)  
        {
            // A started clip that is no longer playing and not paused counts as finished. Clearing
            // hasStart makes this log run once per clip.
            Debug.Log("musicComplete");
            hasStart = false;
        }  
    }  

    /// <summary>
    /// 设置音乐播放器数据  set music play list
    /// </summary>
    /// <param name="list"></param>
    public void SetMusicList(List<AudioClip> list)
    {
        // Replacing the list does not start playback; only the index is reset.
        musicPlayList= list;  
        currentIndex = 0;  
    }  
    // 播放
    public void PlayMusic( int index)  
    {
        // Stop runs first and clears hasStart, so an out-of-range index leaves the player silent.
        // When the slot holds a null clip, hasStart is still set and Update clears it on the next
        // frame.
        Stop();        
        if (index >= 0 &&  musicPlayList !=null && index< musicPlayList.Count)  
        {  
            AudioClip clip = musicPlayList[index];  
            if (clip != null)  
            {  
                audioSource.PlayOneShot(clip);  
            }  
            hasStart = true;  
        }  
        isPause = false;   
    } 

    //继续播放
    public void Resume()
    {
        isPause = false;
        audioSource.UnPause();
    }

    public void Pause()
    {
        // isPause keeps Update from treating the paused, non-playing source as finished.
        isPause = true;
        audioSource.Pause();
    }

    public void Stop()
    {
        hasStart = false;
        audioSource.Stop();
    }

    //重置
    public void Reset()
    {
        // Only the index is reset; any clip already playing continues.
        currentIndex = 0;
    }
    /// 前一曲
    public void Prev()
    {
        if(musicPlayList!=null && musicPlayList.Count>0 )
        {
            // Adding Count before the modulo keeps the index non-negative: with 3 clips at index 0
            // this gives (0-1+3)%3 = 2, the last clip.
            currentIndex = (currentIndex - 1 + musicPlayList.Count) % musicPlayList.Count;
            PlayMusic(currentIndex);
        }
           
    }

    /// 后一曲
    public void Next()
    {

        if (musicPlayList != null && musicPlayList.Count > 0)
        {
            // With 3 clips at index 2 this gives (2+1)%3 = 0, wrapping to the first clip.
            currentIndex = (currentIndex + 1) % musicPlayList.Count;
            PlayMusic(currentIndex);
        }
    }
}
