/*
 * Wraps an AudioTrackWrapper built from a sample rate and channel, passing playback control (play,
 * resume, pause, stop), the playing-state query and short PCM writes straight through to it.
 */
using Android;

namespace Tts
{
    internal class AudioTrack
    {
        private static readonly string TAG = "unity AudioTrack ";
        /// <summary>
        /// Owned by this instance, so each AudioTrack keeps its own wrapper, sample rate and
        /// channel.
        /// </summary>
        private AudioTrackWrapper mAudioTrack;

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

        /// <summary>
        /// Hands the buffer, start offset and length through unchanged; this method does no range
        /// checking of its own.
        /// </summary>
        public void Write(short[] data, int offset, int length)
        {
            mAudioTrack.Write(data, offset, length);
        }
    }
}
