/*
 * Loops audio through an Opus encoder and decoder within one component. Samples reaching
 * OnAudioFilterRead from this object's playing AudioSource are appended to a capture list and cut
 * into packages. Each package is encoded, and each non-empty packet is decoded straight away into
 * pcmBuffer. A streamed AudioClip on the object named Audio pulls from pcmBuffer in OnAudioRead,
 * so what is heard is the codec round trip. pcmBuffer is the state shared between the two audio
 * callbacks and is guarded by pcmLock, and Start must run first to create the codec objects and
 * set the package size.
 */
using UnityEngine;
using POpusCodec;
using POpusCodec.Enums;
using System.Collections.Generic;
using System.Linq;
using System;

public class OpusTest : MonoBehaviour
{

    //采样：，播放频率、声道数
    public  int samplerate = 44100;
    public float frequency = 440f;
    public int position = 0;
    //编码相关
    private OpusEncoder encoder;     //编码
    private OpusDecoder decoder;      //解码
    private Delay encodeDelay = Delay.Delay20ms;
    private Channels opusChannels = Channels.Stereo;
    private SamplingRate opusSamplingRate = SamplingRate.Sampling48000;
    private int packageSize;

    List<float> testPcmBuffer = new List<float>();   //source
    /// <summary>
    /// Decoded samples awaiting playback; they are read and written only inside pcmLock.
    /// </summary>
    List<float> pcmBuffer = new List<float>();
    private readonly object pcmLock = new object();
     private List<byte> rawData = new List<byte>();
    // Use this for initialization
    void Start()
    {

        encoder = new OpusEncoder(opusSamplingRate, opusChannels);
        encoder.EncoderDelay = Delay.Delay20ms;
        LogUtils.d("Opustest.Start: framesize: " + encoder.FrameSizePerChannel + " " + encoder.InputChannels);
		
        packageSize = encoder.FrameSizePerChannel * (int)opusChannels;
        AudioSource audioSource = GetComponent<AudioSource>();  //要播放声音所以拿到AudioSource,没播放不用拿
        audioSource.loop = true;     //设置循环播放
        audioSource.Play();
        pcmBuffer = new List<float>();
        //播放的相关
        decoder = new OpusDecoder(opusSamplingRate, opusChannels);
		// Per-channel frame length is samples per millisecond (integer division first) times the
		// Delay value's integer, halved; the result overwrites the package size taken from the
		// encoder above.
		int frameSizePerChannel = (int)((decimal)((int)opusSamplingRate / 1000) * (decimal)(int)encodeDelay / 2);
        packageSize = frameSizePerChannel * (int)opusChannels;

        // Streamed two-second clip matching the decoder output; Unity pulls samples from OnAudioRead while it plays.
        AudioClip myClip = AudioClip.Create("MySinusoid", (int)opusSamplingRate * 2, (int)opusChannels, (int)opusSamplingRate, true, OnAudioRead, OnAudioSetPosition);
        // Requires a GameObject named Audio with an AudioSource in the scene.
        AudioSource source = GameObject.Find("Audio").GetComponent<AudioSource>();
        source.clip = myClip;
        source.loop = true;
        source.Play();
    }
    // Update is called once per frame
    void Update()
    {
        

    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        testPcmBuffer.AddRange(data);
        ProcessEncodeBuffer();
        for (int i = 0; i < data.Length; ++i)
        {
            // Silences the filtered output so the original signal is not heard, only the decoded
            // stream.
            data[i] = 0f;
        }

    }
    private void ProcessEncodeBuffer()
    {
        // The test is strictly greater, so a buffer holding exactly one package waits for the next
        // callback.
        while (testPcmBuffer.Count > packageSize)
        {
            float[] data = testPcmBuffer.GetRange(0, packageSize).ToArray();
            byte[] encodedPackage = encoder.Encode(data);

            LogUtils.d("SendDataFromMic: " + encodedPackage.Length);
            if (encodedPackage.Length > 0)
            {
                OnEncodeDataReceive(encodedPackage);
            }

            testPcmBuffer.RemoveRange(0, packageSize);
        }
    }
    void OnEncodeDataReceive(byte[] encodedData)
    {
        LogUtils.d("OnEncodeDataReceive: add to decodeBuffer " + encodedData.Length);
        float[] decoded = decoder.DecodePacketFloat(encodedData);
        lock (pcmLock)
        {
            pcmBuffer.AddRange(decoded);
        }
    } 
    void OnAudioRead(float[] data){

        Debug.LogWarning("OnAudioRead: " + data.Length);
        
        lock (pcmLock)
        {
        // Copies at most what is buffered; the rest of the requested array is zero-filled below.
        int dataCnt = Mathf.Min(data.Length, pcmBuffer.Count);
        if(dataCnt > 0){
            float[] fetchArr = pcmBuffer.GetRange(0, dataCnt).ToArray();
            LogUtils.d("OnAudioReadInFact: " + fetchArr.Length);
            fetchArr.CopyTo(data, 0);
            pcmBuffer.RemoveRange(0, dataCnt);
            for(int i = dataCnt; i < data.Length; i++){
                data[i] = 0f;
            };
        }
        }
    }
    void OnAudioSetPosition(int newPosition){
     
    }
}
