using System;
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    /// <summary>
    /// A PCM audio track (16-bit samples at the given rate and channel count): written samples are
    /// queued and played in order on an AudioSource of its own, as a streamed clip that pulls them.
    /// IsPlaying is true while the track plays and queued samples are left; Stop drops them.
    /// </summary>
    public class AudioTrackWrapper
    {
        private readonly int mSampleFreq;
        private readonly int mChannel;
        private readonly Queue<float> mPending = new Queue<float>();
        private readonly GameObject mHolder;
        private readonly AudioSource mSource;
        private readonly AudioClip mClip;
        private bool mPlaying;
        private bool mPaused;

        public AudioTrackWrapper(int sampleFreq, int channel)
        {
            mSampleFreq = sampleFreq;
            mChannel = Math.Max(1, channel);
            mHolder = new GameObject("AudioTrack");
            UnityEngine.Object.DontDestroyOnLoad(mHolder);
            mSource = mHolder.AddComponent<AudioSource>();
            mSource.loop = true;
            // One second of clip, looped: it only carries what the reader hands it.
            mClip = AudioClip.Create("AudioTrack", mSampleFreq, mChannel, mSampleFreq, true, OnRead);
            mSource.clip = mClip;
        }

        private void OnRead(float[] data)
        {
            lock (mPending)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = mPending.Count > 0 ? mPending.Dequeue() : 0f;
                }
            }
        }

        public void Play()
        {
            mPlaying = true;
            mPaused = false;
            mSource.Play();
        }

        public void Resume()
        {
            if (!mPlaying)
            {
                return;
            }
            mPaused = false;
            mSource.UnPause();
        }

        public void Pause()
        {
            if (!mPlaying)
            {
                return;
            }
            mPaused = true;
            mSource.Pause();
        }

        public void Stop()
        {
            mPlaying = false;
            mPaused = false;
            mSource.Stop();
            lock (mPending)
            {
                mPending.Clear();
            }
        }

        public bool IsPlaying()
        {
            lock (mPending)
            {
                return mPlaying && !mPaused && mPending.Count > 0;
            }
        }

        public void Write(short[] data, int offset, int length)
        {
            lock (mPending)
            {
                for (int i = offset; i < offset + length && i < data.Length; i++)
                {
                    mPending.Enqueue(data[i] / 32768f);
                }
            }
        }
    }
}
