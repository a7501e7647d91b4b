/*
 * Keeps codec instances in a locked table under handles counted up from 1, so a real handle is
 * never 0. Encode cuts PCM into frames of sampleRate/50 samples, encodes each frame padded to full
 * size, and puts the real sample count and packet length in front of it. Decode walks those
 * headers, decodes each packet and writes back only the counted samples. Both lock the instance
 * around the coder, so calls on one handle run one at a time. After DeleteInstance, calls on that
 * handle return -1.
 */
using System;
using System.Collections.Generic;
using Concentus;
using Concentus.Enums;

namespace Silk
{
    /// <summary>
    /// The voice codec behind Silk: an instance handle (0 = none) and encode/decode into a
    /// caller's buffer, returning the bytes written (0 or less on failure). The codec itself is
    /// Opus (Concentus) in its voice mode, at the instance's sample rate and bit rate, mono.
    /// An encoded piece is a run of frames of 20 ms, each written as
    /// [samples: uint16 LE][bytes: uint16 LE][Opus packet]; the last frame of a piece may be
    /// shorter (it is padded with silence for the codec and cut back to its samples on decode).
    /// </summary>
    public static class SilkNative
    {
        /// <summary>
        /// On -2 or -3, frames already copied stay in the caller's buffer, but the count of written
        /// bytes is not returned.
        /// </summary>
        private const int ERR_NO_INSTANCE = -1;
        private const int ERR_OUTPUT_TOO_SMALL = -2;
        private const int ERR_BAD_DATA = -3;
        /// <summary>
        /// 1275 bytes is the largest packet the Opus format allows, so one frame always fits in
        /// this scratch buffer and its length fits the uint16 header field.
        /// </summary>
        private const int MAX_PACKET = 1275;

        private class Instance
        {
            public int sampleRate;
            public int frameSamples;
            public IOpusEncoder encoder;
            public IOpusDecoder decoder;
        }

        private static readonly object s_lock = new object();
        private static readonly Dictionary<long, Instance> s_instances = new Dictionary<long, Instance>();
        private static long s_nextHandle = 0;

        public static long CreateIntance(int bitRate, int sampleRate)
        {
            try
            {
                // sampleRate / 50 is 20 ms: 16000 Hz gives 320 samples (640 PCM bytes) per frame.
                // An exception while building the coders or setting the bit rate is caught below
                // and gives handle 0.
                var instance = new Instance
                {
                    sampleRate = sampleRate,
                    frameSamples = sampleRate / 50,
                    encoder = OpusCodecFactory.CreateEncoder(sampleRate, 1, OpusApplication.OPUS_APPLICATION_VOIP),
                    decoder = OpusCodecFactory.CreateDecoder(sampleRate, 1),
                };
                instance.encoder.Bitrate = bitRate;
                lock (s_lock)
                {
                    // The handle is counted and stored under the same lock, so two threads
                    // creating at once never get the same handle.
                    long handle = ++s_nextHandle;
                    s_instances[handle] = instance;
                    return handle;
                }
            }
            catch (Exception e)
            {
                LogUtils.e("SilkNative", "create failed " + e.Message);
                return 0;
            }
        }

        private static Instance Find(long handle)
        {
            lock (s_lock)
            {
                Instance instance;
                return s_instances.TryGetValue(handle, out instance) ? instance : null;
            }
        }

        /// <summary>
        /// input is 16-bit little-endian mono PCM; a trailing odd byte is ignored.
        /// </summary>
        public static int Encode(long handle, byte[] input, int inputLength, byte[] output, int outputCapacity)
        {
            Instance instance = Find(handle);
            if (instance == null)
            {
                return ERR_NO_INSTANCE;
            }
            // Bytes become samples: inputLength 1001 gives 500 samples. With 320-sample frames the
            // loop writes a frame of 320 samples and then one of 180.
            int samples = Math.Min(inputLength, input.Length) / 2;
            short[] frame = new short[instance.frameSamples];
            byte[] packet = new byte[MAX_PACKET];
            int written = 0;
            lock (instance)
            {
                for (int start = 0; start < samples; start += instance.frameSamples)
                {
                    int count = Math.Min(instance.frameSamples, samples - start);
                    // The frame array is reused, so without this clear a short last frame would be
                    // padded with samples from the frame before it rather than with silence.
                    Array.Clear(frame, 0, frame.Length);
                    for (int i = 0; i < count; i++)
                    {
                        int p = (start + i) * 2;
                        frame[i] = (short)(input[p] | (input[p + 1] << 8));
                    }
                    // The encoder is always given a full frame, because Opus only codes frames of
                    // fixed durations. The real count goes in the header instead.
                    int len = instance.encoder.Encode(frame, instance.frameSamples, packet, packet.Length);
                    if (len <= 0)
                    {
                        return ERR_BAD_DATA;
                    }
                    // The check covers the 4-byte header plus the packet before anything is
                    // written, so output never goes past outputCapacity.
                    if (written + 4 + len > outputCapacity)
                    {
                        return ERR_OUTPUT_TOO_SMALL;
                    }
                    WriteUInt16(output, written, count);
                    WriteUInt16(output, written + 2, len);
                    Buffer.BlockCopy(packet, 0, output, written + 4, len);
                    written += 4 + len;
                }
            }
            return written;
        }

        /// <summary>
        /// Writes 16-bit little-endian mono PCM.
        /// </summary>
        public static int Decode(long handle, byte[] input, int inputLength, byte[] output, int outputCapacity)
        {
            Instance instance = Find(handle);
            if (instance == null)
            {
                return ERR_NO_INSTANCE;
            }
            int end = Math.Min(inputLength, input.Length);
            short[] frame = new short[instance.frameSamples];
            int pos = 0;
            int written = 0;
            lock (instance)
            {
                while (pos + 4 <= end)
                {
                    int count = ReadUInt16(input, pos);
                    int len = ReadUInt16(input, pos + 2);
                    pos += 4;
                    // A count of 0 passes if the packet is not empty; that frame is decoded but
                    // adds no samples.
                    if (count > instance.frameSamples || len <= 0 || pos + len > end)
                    {
                        return ERR_BAD_DATA;
                    }
                    // The decoder carries state from one packet to the next, so frames must be
                    // decoded in the order they were encoded. Reset clears that state between
                    // separate pieces.
                    int decoded = instance.decoder.Decode(new ReadOnlySpan<byte>(input, pos, len), frame, instance.frameSamples, false);
                    pos += len;
                    // The decoder should return a full frame, so getting back fewer samples than
                    // the header claims means the stream is damaged.
                    if (decoded < count)
                    {
                        return ERR_BAD_DATA;
                    }
                    if (written + count * 2 > outputCapacity)
                    {
                        return ERR_OUTPUT_TOO_SMALL;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        output[written++] = (byte)(frame[i] & 0xFF);
                        output[written++] = (byte)((frame[i] >> 8) & 0xFF);
                    }
                }
            }
            // One to three bytes left over after the last frame are too few for a header. They
            // make the whole call -3, even though the PCM for the earlier frames is already in
            // output.
            return pos == end ? written : ERR_BAD_DATA;
        }

        public static void DeleteInstance(long handle)
        {
            lock (s_lock)
            {
                s_instances.Remove(handle);
            }
        }

        /// <summary>
        /// Clears the coder states, so the next piece is coded on its own. Handle 0 does nothing.
        /// </summary>
        public static void Reset(long handle)
        {
            Instance instance = Find(handle);
            if (instance == null)
            {
                return;
            }
            lock (instance)
            {
                instance.encoder.ResetState();
                instance.decoder.ResetState();
            }
        }

        /// <summary>
        /// Writes the low byte first (little-endian) and keeps only 16 bits. The callers pass
        /// sample counts and packet lengths, which both stay below 65536.
        /// </summary>
        private static void WriteUInt16(byte[] buffer, int at, int value)
        {
            buffer[at] = (byte)(value & 0xFF);
            buffer[at + 1] = (byte)((value >> 8) & 0xFF);
        }

        private static int ReadUInt16(byte[] buffer, int at)
        {
            return buffer[at] | (buffer[at + 1] << 8);
        }
    }
}
