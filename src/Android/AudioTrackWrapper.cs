using System;

namespace Android
{
    /// <summary>
    /// The host's PCM audio track (16-bit samples at the given rate and channel count). Belongs to
    /// a later issue.
    /// </summary>
    public class AudioTrackWrapper
    {
        public AudioTrackWrapper(int sampleFreq, int channel)
        {
            throw new NotImplementedException();
        }

        public void Play()
        {
            throw new NotImplementedException();
        }

        public void Resume()
        {
            throw new NotImplementedException();
        }

        public void Pause()
        {
            throw new NotImplementedException();
        }

        public void Stop()
        {
            throw new NotImplementedException();
        }

        public bool IsPlaying()
        {
            throw new NotImplementedException();
        }

        public void Write(short[] data, int offset, int length)
        {
            throw new NotImplementedException();
        }
    }
}
