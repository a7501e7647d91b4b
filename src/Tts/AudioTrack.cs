using Android;

namespace Tts
{
    internal class AudioTrack
    {
        private static readonly string TAG = "unity AudioTrack ";
        /// <summary>
        /// Static, so each new AudioTrack replaces the wrapper that every instance uses, and the
        /// last sample rate and channel apply to all.
        /// </summary>
        private static AudioTrackWrapper mAudioTrack;

        public AudioTrack(int sampleFreq, int channel)
        {
            mAudioTrack = new AudioTrackWrapper(sampleFreq, channel);
        }

        public void Play()
        {
            mAudioTrack.Play();
        }

        public void Resume()
        {
            mAudioTrack.Resume();
        }

        public void Pause()
        {
            mAudioTrack.Pause();
        }

        public void Stop()
        {
            mAudioTrack.Stop();
        }

        public bool IsPlaying()
        {
            return mAudioTrack.IsPlaying();
        }

        public void Write(short[] data, int offset, int length)
        {
            mAudioTrack.Write(data, offset, length);
        }
    }
}
