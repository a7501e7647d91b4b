/*
 * Builds the UniASRVoice packets sent for recognition. Each PCM chunk is Silk-compressed and
 * tagged with the current voice id, its sequence number, its byte offset and an end flag. The
 * voice id lives in a static field, so every factory instance shares it and it stays the same for
 * all packets until UpdateVoiceId draws a new one. CreateData and WriteHeader form a side path
 * that dumps a chunk to a WAV file for debugging.
 */
using bot;
using ICSharpCode.SharpZipLib.GZip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using jce;

using UnityEngine;
using UnityEngine.Networking;

namespace ASR
{
	public class ASRVoiceStructFactory {
		private const string TAG = "ASRVoiceStructFactory";

		private readonly int DATA_FMT = 4;

		/// <summary>
		/// Static, so all factory instances read and update one shared id.
		/// </summary>
		private static string mVoiceId = string.Empty;

		private ICompression mVoiceCompression = new CompressionImpl ();

		public string UpdateVoiceId()
		{
			mVoiceId = ASRUitls.GetVoiceID ();
			return mVoiceId;
		}

		public string GetVoiceId()
		{
			return mVoiceId;
		}

		/// <summary>
		/// Writes a 44-byte PCM WAV header with 16-bit samples at the start of the stream. The RIFF
		/// chunk size comes from the stream's current length minus the 8 bytes taken by the RIFF id
		/// and size fields.
		/// </summary>
		private static void WriteHeader(FileStream stream,
			int frequency,
			int chann,
			int sam)
		{
			Int32 sampleRate = frequency;
			Int32 channels = chann;
			int sample = sam;

			stream.Seek(0, SeekOrigin.Begin);
			Byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
			stream.Write(riff, 0, 4);

			Byte[] chunkSize = BitConverter.GetBytes(stream.Length - 8);
			stream.Write(chunkSize, 0, 4);

			Byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
			stream.Write(wave, 0, 4);

			Byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
			stream.Write(fmt, 0, 4);

			Byte[] subChunk1 = BitConverter.GetBytes(16);
			stream.Write(subChunk1, 0, 4);

			UInt16 two = 2;
			UInt16 one = 1;

			Byte[] audioFormat = BitConverter.GetBytes(one);
			stream.Write(audioFormat, 0, 2);

			// channels is an Int32, so GetBytes yields four bytes and only the first two are
			// written. On little-endian platforms these are the low bytes, so 1 becomes 01 00.
			Byte[] numChannels = BitConverter.GetBytes(channels);
			stream.Write(numChannels, 0, 2);

			Byte[] sampleRates = BitConverter.GetBytes(sampleRate);
			stream.Write(sampleRates, 0, 4);

			// Bytes per second at 16 bits per sample: 16000 Hz mono gives 16000 * 1 * 2 = 32000.
			Byte[] byteRate = BitConverter.GetBytes(sampleRate * channels * 2);
			;
			stream.Write(byteRate, 0, 4);

			UInt16 blockAlign = (ushort)(channels * 2);
			stream.Write(BitConverter.GetBytes(blockAlign), 0, 2);

			UInt16 bps = 16;
			Byte[] bitsPerSample = BitConverter.GetBytes(bps);
			stream.Write(bitsPerSample, 0, 2);

			Byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
			stream.Write(datastring, 0, 4);

			Byte[] subChunk2 = BitConverter.GetBytes(sample * channels * 2);
			stream.Write(subChunk2, 0, 4);
		}

		public void CreateData(byte[] data, int seq, int offset)
		{
			TimeSpan dt = new TimeSpan(1, 3, 1, 12, 21);
			DateTime currentDt = DateTime.Now.Add(dt);
			TimeSpan tp = currentDt - DateTime.Now;
			long ticks = DateTime.Now.Add(dt).Ticks;
			LogUtils.d(TAG, "dbg--> seq===>" + seq + ", offset===>" + offset + ", data.Length===>" + data.Length);
			FileStream stream = null;
			try
			{
				// The file name uses the tick count of the current time shifted by the fixed span
				// dt, and the file is placed under UniConfig.ANDROID_ZIP_PATH. I/O errors are
				// logged and swallowed, and the finally block closes the stream either way.
				stream = new FileStream(UniConfig.ANDROID_ZIP_PATH + "/dbg" + ticks + ".wav", FileMode.Create, FileAccess.ReadWrite);
				WriteHeader(stream, ASRSTConst.SAMPLE_RATE, 1, data.Length);
				stream.Write(data, 0, data.Length);
				stream.Flush();
			}
			catch (Exception e)
			{
				LogUtils.d(TAG, "dbg error-save file--->" + e.Message);
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
		}
	
		public UniASRVoice Create (byte[] data, int seq, long offset, bool isEnd) 
		{
			UniASRVoice voice = new UniASRVoice ();
			voice.fileType = 2;
			voice.voiceId = mVoiceId;

			voice.offset = offset;
            // length records the uncompressed PCM byte count, not the size of the compressed data
            // stored below.
            voice.length = data.Length;

			byte[] compressData = mVoiceCompression.PcmCompressTo (data);
			
            voice.data = new List<byte>(compressData);

            // The flag is sent as an int: 1 for the final chunk of a session and 0 otherwise.
            voice.isEnd = isEnd ? 1 : 0;
			voice.seq = seq;
			voice.fmt = DATA_FMT;
			StringBuilder sb = new StringBuilder ();
            sb.Append("CreateAsrVoice voiceId ").Append(mVoiceId).
                Append(" voice length: ").Append(voice.length).
				Append(" voice.offset: ").Append(voice.offset).
                Append(" isEnd ").
				Append (isEnd);
			LogUtils.i(TAG,"Create Voice " + sb.ToString());
			return voice;
		}
	}
}
