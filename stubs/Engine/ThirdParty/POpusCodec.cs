// Stands in for POpusCodec (the Opus codec wrapper), handing on to Concentus.
using System;
using Concentus;
using Concentus.Enums;
using POpusCodec.Enums;

namespace POpusCodec.Enums
{
    public enum SamplingRate
    {
        /// <summary>
        /// Only 48 kHz is defined in this stub, while POpusCodec also offers the lower Opus rates
        /// (8, 12, 16 and 24 kHz).
        /// </summary>
        Sampling48000 = 48000,
    }

    public enum Channels
    {
        Stereo = 2,
    }

    /// <summary>Frame duration in half milliseconds.</summary>
    public enum Delay
    {
        Delay20ms = 40,
    }

    /// <summary>
    /// Empty in this stub, while POpusCodec lists the Opus library's status codes here.
    /// </summary>
    public enum OpusStatusCode
    {
    }
}

namespace POpusCodec
{
    public class OpusEncoder
    {
        readonly IOpusEncoder encoder;
        readonly SamplingRate rate;
        readonly byte[] packet = new byte[4000];

        public OpusEncoder(SamplingRate inputSamplingRateHz, Channels numChannels)
        {
            rate = inputSamplingRateHz;
            InputChannels = numChannels;
            EncoderDelay = Delay.Delay20ms;
            encoder = OpusCodecFactory.CreateEncoder((int)inputSamplingRateHz, (int)numChannels, OpusApplication.OPUS_APPLICATION_AUDIO);
        }

        public Channels InputChannels { get; private set; }
        public Delay EncoderDelay { get; set; }
        public int FrameSizePerChannel { get { return (int)rate / 1000 * (int)EncoderDelay / 2; } }

        /// <summary>Encodes one frame of interleaved samples (FrameSizePerChannel per channel).</summary>
        public byte[] Encode(float[] pcmSamples)
        {
            int n = encoder.Encode(pcmSamples, pcmSamples.Length / (int)InputChannels, packet, packet.Length);
            byte[] result = new byte[n];
            Array.Copy(packet, result, n);
            return result;
        }
    }

    public class OpusDecoder
    {
        readonly IOpusDecoder decoder;
        readonly int channels;
        readonly float[] pcm;

        public OpusDecoder(SamplingRate outputSamplingRateHz, Channels numChannels)
        {
            channels = (int)numChannels;
            decoder = OpusCodecFactory.CreateDecoder((int)outputSamplingRateHz, channels);
            pcm = new float[(int)outputSamplingRateHz * 120 / 1000 * channels];
        }

        /// <summary>Decodes one packet into interleaved samples.</summary>
        public float[] DecodePacketFloat(byte[] packetData)
        {
            int perChannel = decoder.Decode(packetData, pcm, pcm.Length / channels);
            float[] result = new float[perChannel * channels];
            Array.Copy(pcm, result, result.Length);
            return result;
        }
    }
}
