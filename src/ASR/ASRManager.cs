/*
 * Records speech in Unity, sends it to a recognition engine and turns the engine's answers into
 * listener callbacks and a spoken or played action task. StartAsr calls Reset, opens a looping
 * microphone clip and starts a coroutine that calls ReadData every frame. ReadData converts new
 * samples to 16-bit PCM and runs voice activity detection on them. Speech goes to
 * ProcessVoiceData, which cuts it into 3200-byte pieces, and FillDataPool sends those through
 * mEngineManager. Replies arrive in OnASREngineSucceed or OnASREngineFailed, and every forwarded
 * callback passes a gate that needs the static mCurrentVoiceId to be non-empty and equal to the
 * factory's voice ID. Final replies set shared UniConfig flags by intent, and ProcessIntent then
 * builds and submits a speech action task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using MiniJSON;
using Tts;
using System.Linq;
using jce;

namespace ASR
{
    /// <summary>
    /// ASRManager为语音识别使用管理类 使用时新建对象传递合适参数即可
    /// </summary>
    public class ASRManager : ASREngineManager.IASREngineCallback
    {

        /// <summary>
        /// 外部监听接口
        /// </summary>
        private ASRListenerList mASRListenerList = new ASRListenerList();
        /// <summary>
        /// Request ID given to listeners for failures that happen before any request exists, such
        /// as a start that CheckRecord refuses.
        /// </summary>
        private const string INVALID_REQUEST_ID = "-1";
        public const int ERROR_CANNOT_START_RECORD = -1;//当前无法开始播放
        public const int ERROR_SEND_REQUEST_FAILED = -2;//发送请求失败
        public const int ERROR_SEND_REQUEST_RESPONSE_IS_NULL = -3;//语义服务器返回空

        private const string TAG = "ASRManager";

        /// <summary>
        /// 公用类变量
        /// </summary>
        private readonly MonoBehaviour mParentObject;           //gameobject对象

        /// <summary>
        /// Builds the request structures and owns the voice ID; UpdateVoiceId there begins a new
        /// ID, which is also copied into mCurrentVoiceId for the callback gate.
        /// </summary>
        private ASRVoiceStructFactory mAsrVoiceStructFactory = new ASRVoiceStructFactory();

        /// <summary>
        /// Taken from the parent object's components; the microphone clip is assigned to it and
        /// samples are read back from that clip.
        /// </summary>
        private AudioSource mAudioSource;                       //音频源实例
        private bool mIsMicConnected = false;                   //录音设备是否连接
        /// <summary>
        /// Sample rate in Hz. At 16-bit mono this is 32 bytes per millisecond, the factor
        /// InitVadParams uses, so 3200 bytes hold 100 ms of audio.
        /// </summary>
        private const int MIC_SAMPLE_FRQ = 16000;               //音频采样数
        private static string[] mMicDevices;
        /// <summary>
        /// Length in seconds of the looping microphone clip; once the clip is full, its write
        /// position wraps back to the start.
        /// </summary>
        private const int RECORD_TIME = 20;
        /// <summary>
        /// Sample position in the clip up to which data has already been read; ReadData reads only
        /// while the microphone position is ahead of it.
        /// </summary>
        private int mLastOffset = 0;                            //上一帧的偏移量
        /// <summary>
        /// Grows by the number of float samples read since Reset and is compared against
        /// mVadPrecusorBlocks and mMaxBlocks.
        /// </summary>
        private int mTotalBytesCount = 0;
        /// <summary>
        /// Set once VAD first reports speech; it decides whether a silent chunk means the utterance
        /// has ended or that speech has not begun yet.
        /// </summary>
        private bool mIsExistSpeak = false;
        /// <summary>
        /// Static, so all instances share it. A session start sets it from the factory and StopAsr
        /// clears it, after which the Handle methods forward nothing.
        /// </summary>
        private static string mCurrentVoiceId = string.Empty;
        /// <summary>
        /// True between a start and any stop call; it blocks a second start and tells the read
        /// coroutine to work.
        /// </summary>
        private bool mIsRecord = false;
        /// <summary>
        /// Set when StartAsr or StartWakeUp pauses audio that is playing.
        /// </summary>
        private bool m_resumeFlag = false;

        /// <summary>
        /// Created in Init or in Reset; calls back into OnASREngineSucceed and OnASREngineFailed.
        /// </summary>
        private ASREngineManager mEngineManager;                //语义服务管理器

        private Tts.TtsPlayer mTtsPlayer;                       //TTS对象

        private bool mHasErrored = false;

        /// <summary>
        /// Sequence number of the latest reply seen in OnASREngineSucceed, kept for logging.
        /// </summary>
        private int mResponsedSeqId = -1;

        /// <summary>
        /// VAD 相关检测参数
        /// </summary>
        private bool mIsVadParamsInited = false;
        /// <summary>
        /// Largest number of pre-speech chunks kept in mVadBufferQueue.
        /// </summary>
        private int mVadDelayBlocks;
        /// <summary>
        /// Sample count of silence allowed before any speech; reaching it raises the silent
        /// timeout.
        /// </summary>
        private int mVadPrecusorBlocks;
        /// <summary>
        /// Sample count after which speech is cut off: that chunk is sent with the end flag and
        /// recording stops.
        /// </summary>
        private int mMaxBlocks;

        /// <summary>
        /// Returns a ChangeStatus for each PCM chunk; Reset clears its state between sessions.
        /// </summary>
        private ISilentCheck mVadChecker = new ISilentCheckImpl();

        /// <summary>
        /// 语音数据切片与缓存
        /// </summary>
        private readonly int VAD_DATA_SIZE = 3200;              //Vad送检数据片段大小
        /// <summary>
        /// Collects 3200-byte pieces and hands out a packet with a sequence number and offset once
        /// IsCanSend says it is ready.
        /// </summary>
        private VoicePool mVoiceDataPool = new VoicePool();             //语音数据池对象
        private List<byte> mVoiceDataBuffer = new List<byte>();         //vad触发数据大小为3200但传输为19200大小临时存储片
        private List<byte[]> mVadBufferQueue = new List<byte[]>();      //如果vad尚未触发，需要缓存一帧vad3200数据，并保存最后n帧

        /// <summary>
        /// Copies the pool's current data into a zero-filled 3200-byte array and sends it as an
        /// end-flagged request.
        /// </summary>
        public void SendTest()
        {
            VoicePool.VoicePoolData vpd = mVoiceDataPool.GetVoicePoolData();
            byte[] newData = new byte[VAD_DATA_SIZE];
            Array.Copy(vpd.Data, 0, newData, 0, vpd.Data.Length);
            LogUtils.d(TAG, "isEnd true---->vpd.Data.Length----->" + vpd.Data.Length);
            vpd.Data = newData;

            long seqId = mEngineManager.SendRequest(
                    mAsrVoiceStructFactory.Create(vpd.Data, vpd.Seq, vpd.Offset, true));
        }



        /// <summary>
        /// Hidden so that every instance gets a parent object and runs Init.
        /// </summary>
        private ASRManager()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public ASRManager(MonoBehaviour gameObject, TtsPlayer ttsMTtsPlayer)
        {
            // Must be set before Init, because Init reads the AudioSource from this object.
            mParentObject = gameObject;
            mTtsPlayer = ttsMTtsPlayer;
            Init(ttsMTtsPlayer);
        }

        /// <summary>
        /// 开始录音
        /// </summary>
        public void StartASRForIOS()
        {
            // Unlike StartAsr, this path dispatches no events, leaves playing audio alone and does
            // not catch a failing Microphone.Start. It also starts RecordSimulate rather than
            // ReadRecordedData, so no samples are read into the VAD path.
            Loom.MakeSureRunInMainThread(() =>
            {
                if (!mIsRecord)
                {
                    bool isCanRecord = CheckRecord();
                    if (isCanRecord)
                    {
                        LogUtils.d(TAG, "StartASRForIOS");
                        //停止tts
                        Tts.TtsPlayer.GetInstance().Stop();

                        //打开ASR
                        Reset();

                        mIsRecord = true;
                        mAudioSource.clip = Microphone.Start(null, true, RECORD_TIME, MIC_SAMPLE_FRQ);

                        //启动录音-协成开启
                        mParentObject.StartCoroutine(RecordSimulate());
                    }
                    else
                    {
                        mASRListenerList.HandleASRFailed(INVALID_REQUEST_ID, ERROR_CANNOT_START_RECORD);
                    }

                }
                else
                {
                    LogUtils.d(TAG, "ASR is already starting!!!");
                }
            });
        }

        /// <summary>
        /// 模拟录音
        /// </summary>
        /// <returns></returns>
        IEnumerator RecordSimulate()
        {
            // Runs once per frame until StopAllCoroutines on the parent object ends it.
            while (true)
            {
                if (mIsRecord && Microphone.IsRecording(null))
                {
                }

                yield return null;
            }
        }

        /// <summary>
        /// 点击按钮开启录音
        /// </summary>
        public void StartAsr()
        {

            // unity需要在主线程执行UI操作
            Loom.MakeSureRunInMainThread(() =>
            {
                //停止tts
                EventDispatcher.Instance.Dispatch("on_click_record_btn");
                // These events are sent on every call, even when recording is already running or
                // cannot start.
                EventDispatcher.Instance.Dispatch("on_stop_tts");
                EventDispatcher.Instance.Dispatch("on_start_asr");

                // Cleared first so that it shows only whether this call paused the audio.
                m_resumeFlag = false;
                //如果正在播放音乐则暂停
                if (PelneTroBridge.GetInstance().IsPlayingAudio())
                {
                    m_resumeFlag = true;
                    LogUtils.i(TAG, " PauseM4AAudio when tts start to record------ ");
                    PelneTroBridge.GetInstance().PauseM4AAudio();
                }

                if (!mIsRecord)
                {
                    // Fails without a parent object, without an AudioSource (the case when Init
                    // found no microphone) or without a network connection; listeners then get
                    // ERROR_CANNOT_START_RECORD.
                    bool isCanRecord = CheckRecord();
                    if (isCanRecord)
                    {
                        LogUtils.i(TAG, "StartRecord");

                        PelneTroBridge.GetInstance().reportAction(UniConfig.LAST_PAGE, "301501", string.Empty, "02", string.Empty, string.Empty, 200);
                        //打开ASR
                        Tts.TtsPlayer.GetInstance().Stop();
                        // Reset runs before the microphone opens, so the new voice ID, empty
                        // buffers and zeroed counters are in place when the first frame is read.
                        Reset();

                        // Set before Microphone.Start so the coroutine will read. If Start throws,
                        // it goes back to false, and the coroutine started below stays idle
                        // because it reads only while this is true.
                        mIsRecord = true;
                        try
                        {
                            // A null device selects the default microphone; the clip loops every
                            // RECORD_TIME seconds at 16 kHz.
                            mAudioSource.clip = Microphone.Start(null, true, RECORD_TIME, MIC_SAMPLE_FRQ);
                        }
                        catch (Exception exml)
                        {
                            LogUtils.i(TAG, "error when start recording......" + exml.Message);
                            mIsRecord = false;
                        }

                        //启动录音-协成开启
                        mParentObject.StartCoroutine(ReadRecordedData());
                    }
                    else
                    {
                        mASRListenerList.HandleASRFailed(INVALID_REQUEST_ID, ERROR_CANNOT_START_RECORD);
                    }

                }
                else
                {
                    LogUtils.i(TAG, "ASR is already starting!!!");
                }
            });
        }

        public void StartWakeUp()
        {
            // unity需要在主线程执行UI操作
            Loom.MakeSureRunInMainThread(() =>
            {
                //停止tts
                EventDispatcher.Instance.Dispatch("on_click_record_btn");

                // Only announces the button press and pauses playing audio; no microphone is
                // opened and nothing is sent.
                m_resumeFlag = false;
                //如果正在播放音乐则暂停
                if (PelneTroBridge.GetInstance().IsPlayingAudio())
                {
                    m_resumeFlag = true;
                    LogUtils.i(TAG, " PauseM4AAudio when tts start to StartWakeUp()------ ");
                    PelneTroBridge.GetInstance().PauseM4AAudio();
                }

            });
        }


        public void StartRecognize(string text)
        {

            // A fresh voice ID makes the gate pass again after StopAsr cleared it, so the engine's
            // reply to this text can reach listeners.
            mCurrentVoiceId = mAsrVoiceStructFactory.UpdateVoiceId();
            long seqId = mEngineManager.SendRequest(text);
            LogUtils.i(TAG, "StartRecognize-->SendRequest seqId->" + seqId + "--text-->" + text);
        }

        public void StopAll(bool quitFlag = false)
        {
            Loom.QueueOnMainThread(() =>
            {
                LogUtils.d(TAG, "StopAll--mIsRecord-" + mIsRecord);
                // Unlike StopAsr and StopRecord, this stops whether or not recording is running,
                // and tells no listener.
                Microphone.End(null);
                if (mParentObject != null)
                {
                    // Stops every coroutine on the parent object, not only the read loop started
                    // by this class.
                    mParentObject.StopAllCoroutines();
                }
                mIsRecord = false;
                // With quitFlag, session state is cleared as in Reset, except that the AudioSource
                // is not fetched again and the static last offset and sequence keep their values.
                if (quitFlag)
                {
                    LogUtils.d(TAG, "clear data111");
                    mVoiceDataBuffer.Clear();
                    mVoiceDataPool.Reset();
                    mCurrentVoiceId = mAsrVoiceStructFactory.UpdateVoiceId();
                    mTotalBytesCount = 0;
                    mIsExistSpeak = false;
                    mLastOffset = 0;
                    mHasErrored = false;
                    mLastAsrLength = 0;
                    mIsAsrFinished = false;

                    if (mEngineManager != null)
                    {
                        LogUtils.d(TAG, "engine reset-------");
                        mEngineManager.Reset();
                    }
                    mVadChecker.Reset();
                    mVadBufferQueue.Clear();
                }
            });

        }

        /// <summary>
        /// 停止录音
        /// </summary>
        public void StopAsr()
        {

            // unity需要在主线程执行UI操作
            Loom.MakeSureRunInMainThread(() =>
            {
                LogUtils.i(TAG, "StopAsr--mIsRecord-" + mIsRecord);
                // Listeners hear of the stop only if recording was running, but the voice ID is
                // cleared either way, so engine results that arrive afterwards are not forwarded.
                if (mIsRecord)
                {
                    LogUtils.i(TAG, "StopRecord--mIsRecord-" + mIsRecord);
                    Microphone.End(null);
                    if (mParentObject != null)
                    {
                        mParentObject.StopAllCoroutines();
                    }

                    if (mASRListenerList != null)
                        mASRListenerList.HandleASRStopRecord();

                    mIsRecord = false;
                }
                else
                {
                    LogUtils.d(TAG, "ASR is not running");
                }

                mCurrentVoiceId = string.Empty;
            });

        }


        /// <summary>
        /// 停止录音
        /// </summary>
        public void StopRecord(bool flag = false)
        {

            // unity需要在主线程执行UI操作
            Loom.MakeSureRunInMainThread(() =>
            {

                // Keeps mCurrentVoiceId, so the recognition result of the utterance just sent can
                // still reach listeners. flag decides whether listeners get HandleASRStopRecord:
                // ReadData passes true when speech ends and false on a timeout or an error.
                if (mIsRecord)
                {
                    LogUtils.i(TAG, "StopRecord===>" + flag);
                    Microphone.End(null);
                    if (mParentObject != null)
                    {
                        mParentObject.StopAllCoroutines();
                    }

                    if (flag)
                        mASRListenerList.HandleASRStopRecord();

                    mIsRecord = false;
                }
                else
                {
                    LogUtils.i(TAG, "ASR is not running");
                }
            });
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="player">Player.</param>
        private void Init(TtsPlayer player)
        {

            //1 麦克风初始化
            mMicDevices = Microphone.devices;
            // With no microphone, Init returns here. mAudioSource and mEngineManager stay null,
            // and no listener or TTS event is registered, so CheckRecord refuses every later
            // start.
            if (mMicDevices == null || mMicDevices.Length <= 0)
            {
                LogUtils.e(TAG, "None mic Device");
                mIsMicConnected = false;
                return;
            }
            mIsMicConnected = true;
            mAudioSource = mParentObject.GetComponent<AudioSource>();
            if (mAudioSource == null)
            {
                LogUtils.e(TAG, "audiosource is null!");
            }


            //2.vad检测初始化
            int res = mVadChecker.Init();
            LogUtils.d(TAG, "Init Vad Ret:" + res);
            // An unavailable VAD is only logged; recording can still start.
            if (mVadChecker.IsVadAvaiable())
            {
                LogUtils.d(TAG, "vad is valid");
            }
            else
            {
                LogUtils.e(TAG, "vad is invalid");
            }

            //3.初始化相应对象
            LogUtils.i(TAG, "ASR init clean Listeners");
            // Cleared before UnityAsrListener is added, so that listener is the only one right
            // after construction.
            mASRListenerList.ClearListeners();
            LogUtils.i(TAG, "ASR init new ASREngineManager");
            mEngineManager = new ASREngineManager();

            LogUtils.i(TAG, "ASR init SetASREngineCallback");
            // Engine replies come back to this object through OnASREngineSucceed and
            // OnASREngineFailed.
            mEngineManager.SetASREngineCallback(this);
            LogUtils.i(TAG, "ASR init SetProxy");
            PelneTroBridge.GetInstance().SetAsrManager(this);

            LogUtils.i(TAG, "ASR init SetListenerProxy");
            AddASRListener(UnityAsrListener.GetInstance());

            LogUtils.i(TAG, "ASR init successed");

            // Each TTS completion event reaches listeners through the voice-ID gate in
            // HandleTTSFinished.
            EventDispatcher.Instance.AddListener("on_tts_complete", OnTTSFinish);
        }

        private void OnTTSFinish()
        {
            // The event carries no response object, so listeners receive null.
            HandleTTSFinished(true, null);
        }

        /// <summary>
        /// 重置
        /// </summary>
        private void Reset()
        {
            LogUtils.d(TAG, "reset data222");
            mVoiceDataBuffer.Clear();
            mVoiceDataPool.Reset();
            mCurrentVoiceId = mAsrVoiceStructFactory.UpdateVoiceId();
            mTotalBytesCount = 0;
            mIsExistSpeak = false;
            mLastOffset = 0;
            mHasErrored = false;
            mLastAsrLength = 0;
            mIsAsrFinished = false;
            // The engine is created here when Init returned early; an existing engine is reset,
            // not replaced.
            if (mEngineManager == null)
            {
                mEngineManager = new ASREngineManager();
                mEngineManager.SetASREngineCallback(this);
            }
            else
            {
                mEngineManager.Reset();
            }

            // Fetched again on every reset, so an AudioSource added after construction is picked
            // up.
            mAudioSource = mParentObject.GetComponent<AudioSource>();
            if (mAudioSource == null)
            {
                LogUtils.e(TAG, "AudioSource is null!!!!!!!!");
            }

            // ForceSendEnd builds on these static values, so after zeroing them a forced end goes
            // out with sequence 1 at offset 3200.
            m_lastOffset = 0;
            m_lastSeq = 0;
            //vad check reset
            mVadChecker.Reset();
            mVadBufferQueue.Clear();
            LogUtils.i(TAG, "reset and voiceID:" + mAsrVoiceStructFactory.GetVoiceId());
        }

        /// <summary>
        /// 检测
        /// </summary>
        /// <returns><c>true</c>, if record was checked, <c>false</c> otherwise.</returns>
        private bool CheckRecord()
        {
            if (mParentObject == null || mAudioSource == null)
            {
                LogUtils.i(TAG, "GameObj is null");
                return false;

            }

            if (!ASRUitls.CheckNetworkIsConnect())
            {
                LogUtils.i(TAG, "CheckNetworkIsConnect is false");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 转换格式
        /// </summary>
        /// <returns>The float to byte.</returns>
        /// <param name="data">Data.</param>
        private byte[] TransformFloatToByte(float[] data)
        {
            // Null or empty input gives an empty array instead of throwing.
            if (data == null || data.Length == 0)
            {
                return new byte[0];
            }

            // Two bytes per sample. Each float is scaled by 32767 and cast to short, so 0.5
            // becomes 16383 and -1.0 becomes -32767; the two bytes are written in the platform's
            // byte order.
            byte[] byteArray = new byte[data.Length * 2];
            //原PCM位宽32768
            int rescalefactor = 32767;    //转换位宽16bit
            int len = data.Length;
            for (int i = 0; i < len; i++)
            {
                short tmpValue = (short)(data[i] * rescalefactor);
                byte[] byteArr = BitConverter.GetBytes(tmpValue);
                byteArray[i * 2] = byteArr[0];
                byteArray[i * 2 + 1] = byteArr[1];
            }
            return byteArray;
        }



        /// <summary>
        /// 采集声音
        /// </summary>
        /// <returns>The data.</returns>
        IEnumerator ReadRecordedData()
        {
            // Each frame, while recording, this pulls whatever the microphone has written since
            // the last read.
            while (true)
            {
                LogUtils.d(TAG, "ReadRecordedData--mIsRecord-" + mIsRecord);
                if (mIsRecord)
                {
                    try
                    {
                        if (Microphone.IsRecording(null))
                        {
                            ReadData(mIsRecord);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtils.i(TAG, "==error when recording====" + ex.Message);
                        // An exception here stops recording without notifying listeners.
                        StopRecord(false);
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Length of the longest partial transcript forwarded so far; shorter partials are dropped.
        /// </summary>
        private int mLastAsrLength = 0;
        /// <summary>
        /// Set when the final result arrives, after which partial results are ignored.
        /// </summary>
        private bool mIsAsrFinished = false;

        /// <summary>
        /// Intent names that OnASREngineSucceed and ProcessIntent compare against response.intent.
        /// </summary>
        private const string INTENT_CHAT = "chat";
        private const string INTENT_MUSIC = "music";
        private const string INTENT_NEWS = "news";
        private const string INTENT_JOKE = "joke";
        private const string INTENT_WEATHER = "weather";

        /// <summary>
        /// 读取数据
        /// </summary>
        private void ReadData(bool isEnd)
        {
            // If GetPosition throws, offset stays 0, nothing is read and recording is stopped.
            int offset = 0;
            try
            {
                offset = Microphone.GetPosition(null);
            }
            catch (Exception exml)
            {
                LogUtils.i(TAG, "==error when ReadData====" + exml.Message);
                StopRecord(false);
            }

            // Reads only when the write position is ahead of the last read point; after the
            // looping clip wraps, the position falls behind mLastOffset and this branch is
            // skipped. Example: last 4800, now 6400 gives 1600 new samples, or 100 ms at 16 kHz.
            if (offset - mLastOffset > 0)
            {
                LogUtils.i(TAG, "offset:" + offset + " LastOffset:" + mLastOffset);
                //当前录制的数据长度
                float[] inData = new float[offset - mLastOffset];
                // GetData fills inData from the clip starting at sample mLastOffset.
                mAudioSource.clip.GetData(inData, mLastOffset);
                mLastOffset = offset;

                //计算定义占用的数据字节数
                InitVadParams(1.0);


                // Adds the sample count, which is half the number of PCM bytes produced below.
                mTotalBytesCount += inData.Length;

                //转换为byte
                byte[] byteArray = TransformFloatToByte(inData);

                //vad check
                ChangeStatus vadRes = mVadChecker.SilentCheck(byteArray);
                LogUtils.i(TAG, "vad status:" + vadRes);
                LogUtils.i(TAG, "vad mTotalBytesCount " + mTotalBytesCount);
                // On the first speech detection, the pre-speech chunks held in the queue go out in
                // arrival order, so the start of the utterance is kept, and the current chunk
                // follows them.
                if (vadRes == ChangeStatus.SPEAK)
                {
                    LogUtils.i(TAG, "vad check pass do voice process");
                    if (!mIsExistSpeak)
                    {
                        int vadBufferCount = mVadBufferQueue.Count;
                        LogUtils.i(TAG, "vad speak start send VadBuffer: Count " + vadBufferCount);
                        for (int i = 0; i < vadBufferCount; i++)
                        {
                            ProcessVoiceData(mVadBufferQueue[i], false);
                        }
                    }
                    mIsExistSpeak = true;
                    // Past mMaxBlocks samples, the chunk is sent with the end flag and
                    // StopRecord(true) notifies listeners, which caps how long one utterance can
                    // be.
                    if (mTotalBytesCount > mMaxBlocks)
                    {
                        LogUtils.w(TAG, "vad mTotalBytesCount > mMaxBlocks " + mTotalBytesCount + ">" + mMaxBlocks);
                        ProcessVoiceData(byteArray, true);
                        StopRecord(true);
                    }
                    else
                    {
                        // Below the cap the chunk goes out without the end flag and recording
                        // continues.
                        ProcessVoiceData(byteArray, false);
                    }
                }
                else
                {
                    LogUtils.i(TAG, "isExistSpeak:" + mIsExistSpeak + " totalCount:" + mTotalBytesCount + " PRECURSOR_BLOCKS" + mVadPrecusorBlocks);
                    // Silence before any speech: once the sample count reaches mVadPrecusorBlocks,
                    // listeners get a silent timeout and recording stops without a stop-record
                    // notice. The return means this chunk is not queued.
                    if (!mIsExistSpeak && mTotalBytesCount >= mVadPrecusorBlocks)
                    {
                        //Send Stop Remid
                        LogUtils.w(TAG, "Vad Check Timeout");
                        mASRListenerList.HandleASRSilentTimeOut();
                        StopRecord(false);

                        return;
                    }

                    if (!mIsExistSpeak)
                    {
                        LogUtils.i(TAG, "Vad Check is true and Add VadData");
                        // Keeps at most mVadDelayBlocks chunks by dropping the oldest before
                        // adding. With a limit of 3 and 3 held, the first is removed and the new
                        // one brings the count back to 3. With a limit of 0, one chunk is still
                        // kept.
                        if (mVadBufferQueue.Count >= mVadDelayBlocks && mVadBufferQueue.Count != 0)
                        {
                            mVadBufferQueue.RemoveAt(0);
                        }
                        mVadBufferQueue.Add(byteArray);
                    }
                    else
                    {
                        LogUtils.w(TAG, "Vad Check Finish Status is End");
                        // Silence after speech ends the utterance: the chunk is sent with the end
                        // flag and listeners are told recording stopped.
                        ProcessVoiceData(byteArray, true);
                        StopRecord(true);
                    }
                }
            }
        }

        /// <summary>
        /// 参考Vad文档Demo
        /// </summary>
        /// <param name="blockSize">Block size.</param>
        private void InitVadParams(double blockSize)
        {

            // Runs once per instance; later calls return at once, so the blockSize of the first
            // call fixes all three limits.
            if (mIsVadParamsInited)
            {
                return;
            }

            mIsVadParamsInited = true;
            // Each limit is its time constant times 32, divided by blockSize and rounded. With
            // blockSize 1.0, a constant of 500 gives 16000, while mMaxBlocks halves the product,
            // so the same constant there gives 8000.
            mVadDelayBlocks = (int)Math.Round((Convert.ToDouble(ASRSTConst.VAD_DELAY_TIME * 32)) / blockSize, 0);
            mVadPrecusorBlocks = (int)Math.Round((Convert.ToDouble(ASRSTConst.PRECURSOR_TIME * 32)) / blockSize, 0);
            mMaxBlocks = (int)Math.Round((Convert.ToDouble(ASRSTConst.ASR_TOTAL_TIME * 32 / 2)) / blockSize, 0);
            LogUtils.i(TAG, "InitVadParams 一块的时间|REMOVE_BLOCKS|DELAY_BLOCKS|PRECURSOR_BLOCKS|TOTLA_BLOCKS: " + blockSize / 32f + "ms|" + mVadDelayBlocks + "|" + mVadPrecusorBlocks + "|" + mMaxBlocks);
        }
        /// <summary>
        /// Processes the voice data.
        /// </summary>
        /// <param name="data">Data.</param>
        /// 
        private void ProcessVoiceData(byte[] data, bool isEnd)
        {
            LogUtils.i(TAG, "ProcessVoiceData: dataLength:" + data.Length + " mVoiceDataBuffer Length: " + mVoiceDataBuffer.Count + " isEnd " + isEnd);
            // Input is appended to a carry-over buffer and cut into 3200-byte pieces; a shorter
            // tail waits for the next call unless this call ends the utterance.
            mVoiceDataBuffer.AddRange(data);
            while (mVoiceDataBuffer.Count >= VAD_DATA_SIZE)
            {
                LogUtils.i(TAG, "ProcessVoiceData: VAD_DATA_SIZE " + VAD_DATA_SIZE);
                byte[] dataBuff = mVoiceDataBuffer.GetRange(0, VAD_DATA_SIZE).ToArray();
                mVoiceDataBuffer.RemoveRange(0, VAD_DATA_SIZE);

                // Only the piece that empties the buffer on an end call carries the end flag.
                // Example: 7000 bytes with isEnd give two 3200-byte pieces without the flag, and
                // the 600-byte tail is sent flagged below; exactly 6400 bytes flag the second
                // piece here.
                if (mVoiceDataBuffer.Count == 0 && isEnd)
                {
                    LogUtils.i(TAG, "ProcessVoiceData: mVoiceDataBuffer == 0 isEnd true ");
                    FillDataPool(dataBuff, true);
                }
                else
                {
                    LogUtils.i(TAG, "ProcessVoiceData: dataBuff "+ VAD_DATA_SIZE + " mVoiceDataBuffer " + mVoiceDataBuffer.Count + " isEnd false ");
                    FillDataPool(dataBuff, false);
                }
            }

            // On an end call, a final piece shorter than 3200 bytes goes out with the end flag.
            if (isEnd && mVoiceDataBuffer.Count > 0 && mVoiceDataBuffer.Count < VAD_DATA_SIZE)
            {
                LogUtils.d(TAG, "ProcessVoiceData: dataBuff " + mVoiceDataBuffer.Count + " isEnd true ");
                byte[] dataBuff = mVoiceDataBuffer.GetRange(0, mVoiceDataBuffer.Count).ToArray();
                FillDataPool(dataBuff, true);
            }
        }

        /// <summary>
        /// Static and shared across instances; they hold the offset and sequence of the last packet
        /// sent, and ForceSendEnd counts on from them.
        /// </summary>
        private static long m_lastOffset = 0;
        private static int m_lastSeq = 0;

        private void FillDataPool(byte[] data, bool isEnd)
        {
            LogUtils.i(TAG, "FillDataPool isEnd " + isEnd);
            // When the pool is ready, its packet is sent with this call's end flag; otherwise an
            // end call sends what the pool holds anyway, so an end call always sends a packet.
            mVoiceDataPool.AddData(data);
            if (mVoiceDataPool.IsCanSend())
            {
                VoicePool.VoicePoolData vpd = mVoiceDataPool.GetVoicePoolData();
                m_lastOffset = vpd.Offset;
                m_lastSeq = vpd.Seq;
                LogUtils.d(TAG, "m_lastOffset---" + m_lastOffset + ", m_lastSeq--->" + m_lastSeq);
                long seqId = mEngineManager.SendRequest(
                    mAsrVoiceStructFactory.Create(vpd.Data, vpd.Seq, vpd.Offset, isEnd));

                LogUtils.i(TAG, "SendRequest seqId" + seqId + " FillDataPool and send: isEnd " + isEnd + " Length " + vpd.Data.Length + " voiceSeq:" + vpd.Seq + " offset:" + vpd.Offset);
            }
            else if (isEnd)
            {
                //fill into data pool
                VoicePool.VoicePoolData vpd = mVoiceDataPool.GetVoicePoolData();
                // Copies the pool data into a zeroed 3200-byte array, so any bytes past the
                // collected data stay zero.
                byte[] newData = new byte[VAD_DATA_SIZE];
                Array.Copy(vpd.Data, 0, newData, 0, vpd.Data.Length);
                vpd.Data = newData;

                m_lastOffset = vpd.Offset;
                m_lastSeq = vpd.Seq;
                LogUtils.d(TAG, "isEnd true---->m_lastOffset---" + m_lastOffset + ", m_lastSeq--->" + m_lastSeq);
                long seqId = mEngineManager.SendRequest(
                    mAsrVoiceStructFactory.Create(vpd.Data, vpd.Seq, vpd.Offset, true));

                LogUtils.i(TAG, "SendRequest seqId" + seqId + " FillDataPool and send: isEnd " + (isEnd ? "[EndFlag]true" : "false") + " Length " + vpd.Data.Length + " seq:" + vpd.Seq + " offset:" + vpd.Offset);
            }
        }

        public void ForceSendEnd()
        {
            Loom.MakeSureRunInMainThread(() =>
            {
                VoicePool.VoicePoolData vpd = mVoiceDataPool.GetVoicePoolData();
                // Advances one 3200-byte step past the last packet sent. For example, offset 9600
                // with sequence 3 becomes 12800 with sequence 4, and the pool's current data is
                // sent with the end flag.
                m_lastOffset += 3200;
                m_lastSeq++;
                LogUtils.i(TAG, "ForceSendEnd--->m_lastOffset--->" + m_lastOffset + ", m_lastSeq--->" + m_lastSeq);
                long seqId = mEngineManager.SendRequest(
                    mAsrVoiceStructFactory.Create(vpd.Data, m_lastSeq, m_lastOffset, true));
            });
        }

        /// <summary>
        /// 添加监听
        /// </summary>
        /// <param name="listener">Listener.</param>
        public void AddASRListener(ASRListener listener)
        {
            mASRListenerList.AddASRListener(listener);
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        /// <param name="listener">Listener.</param>
        public void RemoveASRListener(ASRListener listener)
        {
            mASRListenerList.RemoveASRListener(listener);
        }

        /// <summary>
        /// 处理ASR语音识别成功
        /// </summary>
        /// <param name="response">Response.</param>
        public void HandleASRSuccessed(string requestId, bool isFinish, string asrText, string rspMsg, UniSendMsgResponse response)
        {
            LogUtils.i(TAG, "HandleASRSuccessed mCurrentVoiceId " + mCurrentVoiceId + " FactoryVoiceId " + mAsrVoiceStructFactory.GetVoiceId());
            // Forwards only while mCurrentVoiceId is non-empty and equals the factory's current
            // ID; after StopAsr empties it, results are dropped. The same gate guards each Handle
            // method below.
            if (string.IsNullOrEmpty(mCurrentVoiceId)
                || string.IsNullOrEmpty(mAsrVoiceStructFactory.GetVoiceId())
                || !mCurrentVoiceId.Equals(mAsrVoiceStructFactory.GetVoiceId()))
            {
                return;
            }

            Loom.MakeSureRunInMainThread(() =>
            {
                LogUtils.i(TAG, "HandleASRSuccessed requestId " + requestId + " isFinish " + isFinish + " asrText " + asrText + " rspMsg " + rspMsg);
                mASRListenerList.HandleASRSuccessed(requestId, isFinish, asrText, rspMsg, response);
            });
        }

        /// <summary>
        /// 处理ASR语音失败的回调
        /// </summary>
        public void HandleASRFailed(string requestId, int errorCode)
        {
            LogUtils.e(TAG, "HandleASRSuccessed requestId " + requestId + " errorCode " + errorCode + " mCurrentVoiceId " + mCurrentVoiceId + " FactoryVoiceId " + mAsrVoiceStructFactory.GetVoiceId());
            if (string.IsNullOrEmpty(mCurrentVoiceId)
                || string.IsNullOrEmpty(mAsrVoiceStructFactory.GetVoiceId())
                || !mCurrentVoiceId.Equals(mAsrVoiceStructFactory.GetVoiceId()))
            {
                return;
            }

            Loom.MakeSureRunInMainThread(() =>
            {

                mASRListenerList.HandleASRFailed(requestId, errorCode);
            });
        }

        /// <summary>
        /// ReadData notifies the listener list directly; this public entry applies the voice-ID
        /// gate first.
        /// </summary>
        public void HandleASRSilentTimeOut()
        {
            LogUtils.w(TAG, "HandleASRSilentTimeOut mCurrentVoiceId " + mCurrentVoiceId + " FactoryVoiceId " + mAsrVoiceStructFactory.GetVoiceId());
            if (string.IsNullOrEmpty(mCurrentVoiceId)
                || string.IsNullOrEmpty(mAsrVoiceStructFactory.GetVoiceId())
                || !mCurrentVoiceId.Equals(mAsrVoiceStructFactory.GetVoiceId()))
            {
                return;
            }

            Loom.MakeSureRunInMainThread(() =>
            {
                mASRListenerList.HandleASRSilentTimeOut();
            });
        }

        public void HandleASRTotalTimeOut()
        {
            LogUtils.w(TAG, "HandleASRTotalTimeOut mCurrentVoiceId " + mCurrentVoiceId + " FactoryVoiceId " + mAsrVoiceStructFactory.GetVoiceId());
            if (string.IsNullOrEmpty(mCurrentVoiceId)
                || string.IsNullOrEmpty(mAsrVoiceStructFactory.GetVoiceId())
                || !mCurrentVoiceId.Equals(mAsrVoiceStructFactory.GetVoiceId()))
            {
                return;
            }
            Loom.MakeSureRunInMainThread(() =>
            {

                mASRListenerList.HandleASRTotalTimeOut();
            });
        }

        /// <summary>
        /// 处理ASR语音识别停止的回调
        /// </summary>
        public void HandleASRStopRecord()
        {
            LogUtils.i(TAG, "HandleASRStopRecord mCurrentVoiceId " + mCurrentVoiceId + " FactoryVoiceId " + mAsrVoiceStructFactory.GetVoiceId());
            if (string.IsNullOrEmpty(mCurrentVoiceId)
                || string.IsNullOrEmpty(mAsrVoiceStructFactory.GetVoiceId())
                || !mCurrentVoiceId.Equals(mAsrVoiceStructFactory.GetVoiceId()))
            {
                return;
            }
            Loom.MakeSureRunInMainThread(() =>
            {
                mASRListenerList.HandleASRStopRecord();
            });
        }

        public void HandleTTSFinished(bool isSuccessed, UniSendMsgResponse response)
        {
            LogUtils.i(TAG, "HandleTTSFinished isSuccessed " + isSuccessed + " mCurrentVoiceId " + mCurrentVoiceId + " FactoryVoiceId " + mAsrVoiceStructFactory.GetVoiceId());
            if (string.IsNullOrEmpty(mCurrentVoiceId)
                || string.IsNullOrEmpty(mAsrVoiceStructFactory.GetVoiceId())
                || !mCurrentVoiceId.Equals(mAsrVoiceStructFactory.GetVoiceId()))
            {
                return;
            }

            Loom.MakeSureRunInMainThread(() =>
            {
                mASRListenerList.HandleTTSFinished(isSuccessed, response);
            });
        }

        /// <summary>
        /// Ons the ASR engine succeed.
        /// </summary>
        /// <param name="response">Response.</param>
        public void OnASREngineSucceed(string requestId, int seqId, bool isFinish, string asrText, string rspMsg, UniSendMsgResponse response)
        {
            // The whole reply is handled on the main thread, and partial and final results take
            // separate paths.
            Loom.MakeSureRunInMainThread(() =>
            {
                LogUtils.i(TAG, "OnASREngineSucceed requestId " + requestId + " seqId " + seqId + " isFinish " + isFinish + " asrText " + asrText + " rspMsg " + rspMsg);
                LogUtils.d(TAG, "OnASREngineSucceed curResponseId is " + mResponsedSeqId + " callback seqId is " + seqId);
                mResponsedSeqId = seqId;

                LogUtils.i(TAG, "OnASREngineSucceed requestId " + requestId + " isFinish " + (isFinish ? "[EndFlag]true" : "false") + " Ttsplayer is " + (mTtsPlayer != null ? "not null" : "null"));
                if (!isFinish)
                {
                    // A partial result passes only before the final one, only when non-empty, and
                    // only if it is not shorter than the last one forwarded. After 5 characters, a
                    // 4-character partial is dropped and a 6-character one is forwarded.
                    if (!mIsAsrFinished && (!string.IsNullOrEmpty(asrText)) && mLastAsrLength <= asrText.Length)
                    {
                        LogUtils.d(TAG, "OnASREngineSucceed mLastAsrLenght is " + mLastAsrLength + " new length is " + asrText.Length);
                        mLastAsrLength = asrText.Length;
                        HandleASRSuccessed(requestId, isFinish, asrText, rspMsg, response);

                    }
                }
                else
                {
                    // The final result checks the gate here, so the intent handling below runs
                    // only while the gate would pass.
                    if (string.IsNullOrEmpty(mCurrentVoiceId)
                        || string.IsNullOrEmpty(mAsrVoiceStructFactory.GetVoiceId())
                        || !mCurrentVoiceId.Equals(mAsrVoiceStructFactory.GetVoiceId()))
                    {
                        LogUtils.d(TAG, "OnASREngineSucceed mCurrentVoiceId " + mCurrentVoiceId + " factoryVoiceId " + mAsrVoiceStructFactory.GetVoiceId());
                        return;
                    }

                    // Set before forwarding, so any partial that arrives later is ignored.
                    mIsAsrFinished = true;
                    HandleASRSuccessed(requestId, isFinish, asrText, rspMsg, response);


                    LogUtils.i(TAG, "OnASREngineSucceed try to find and playTts");
                    VoiceCardInfo vci = new VoiceCardInfo();

                    string intent = response.intent;
                    string showInfo = response.showInfo;
                    vci.intent = response.intent;
                    vci.showInfo = response.showInfo;
                    LogUtils.d(TAG, "-intent-->" + vci.intent + "-showInfo-->" + vci.showInfo);
                    // sys_stop and bot_dance mark playback as stopped by the user. The media
                    // intents clear that mark and stop the current audio, except sys_resume, which
                    // only clears it; any other intent leaves the flag as it was.
                    if (string.Equals(intent, "sys_stop") || string.Equals(intent, "bot_dance"))
                    {
                        UniConfig.isStopByMySelf = true;
                    }
                    else if (string.Equals(intent, "fm") || string.Equals(intent, "music") || string.Equals(intent, "news") || string.Equals(intent, "joke") || string.Equals(intent, "sys_resume"))
                    {
                        UniConfig.isStopByMySelf = false;
                        if (!string.Equals(intent, "sys_resume"))
                        {
                            PelneTroBridge.GetInstance().StopM4AAudio();
                        }
                    }
                    if (string.Equals(vci.intent, "fm") || string.Equals(vci.intent, INTENT_MUSIC) || string.Equals(vci.intent, INTENT_NEWS) || string.Equals(vci.intent, INTENT_JOKE))
                    {
                        UniConfig.isStopByMySelf = false;
                        PelneTroBridge.GetInstance().StopM4AAudio();
                    }

                    // isCanNext is turned on for fm, music and news and off for sys_stop; every
                    // other intent, joke included, keeps its current value.
                    if (string.Equals(intent, "fm") || string.Equals(intent, "music") || string.Equals(intent, "news"))
                    {
                        UniConfig.isCanNext = true;
                    }
                    else if (string.Equals(intent, "sys_stop"))
                    {
                        UniConfig.isCanNext = false;
                    }

                    // Reports task 16 whenever the reply has an intent or a showInfo; a reply with
                    // neither reports nothing.
                    if (string.IsNullOrEmpty(intent) && string.IsNullOrEmpty(showInfo))
                    {
                    }
                    else
                    {
                        ReportTaskActionManager.GetInstance().SendRequest(16);
                    }

                    // The game-mode intent jumps to another screen and returns, so neither
                    // on_intent nor ProcessIntent runs for it.
                    if (string.Equals(intent, "sys_gamemode_turnon")) // 切换红白机模式<直接跳转>
                    {
                        Loom.QueueOnMainThread(() =>
                        {
                            LogUtils.d(TAG, "clear showinfo in intent-->" + vci.intent);
                            vci.showInfo = string.Empty;
                            PelneTroBridge.GetInstance().jumpToActivity(UniConfig.JUMP_GAME);
                        });

                        return;
                    }

                    // on_intent is dispatched before ProcessIntent submits the task.
                    EventDispatcher.Instance.Dispatch("on_intent", response.intent);
                    ProcessIntent(response);
                }
            });
        }

        /// <summary>
        /// Ons the ASR engine failed.
        /// </summary>
        /// <param name="requestId">Request identifier.</param>
        /// <param name="errCode">Error code.</param>
        public void OnASREngineFailed(string requestId, int errCode)
        {
            // HandleASRFailed checks the voice ID before StopAsr clears it, so this order lets the
            // failure reach listeners.
            HandleASRFailed(requestId, errCode);
            StopAsr();
            EventDispatcher.Instance.Dispatch("on_back_to_idle");
        }

        private void ProcessIntent(UniSendMsgResponse response)
        {
            // A null response ends processing without submitting any task.
            if (response == null)
                return;

            // vci collects the voice URLs decoded below and reaches the task in paramsMap under
            // the key VoiceCardInfo.
            VoiceCardInfo vci = new VoiceCardInfo { intent = response.intent, showInfo = response.showInfo };

            //response 转换为 VoiceCardInfo 并传入下一个页面
            //VoiceCardInfo
            string resIntent = response.intent;
            string resShowInfo = response.showInfo;
            ActionTaskEx at = response.actionTask;
            //Voice
            if (response.contents != null && response.contents.Count > 0)
            {
                foreach (ChatMsgContent cmc in response.contents)
                {
                    if (cmc != null)
                    {
                        LogUtils.i(TAG, "---ChatMsgType---->" + cmc.type);
                    }
                    // Only voice-play contents are decoded, each adding one VoiceUrl entry with
                    // its TTS, music and effect voices.
                    if (cmc != null && cmc.type == (int)ChatMsgType.CHAT_MSG_TYPE_VOICE_PLAY)
                    {
                        VoicePlayItem vpi = JceUtils.Decode<VoicePlayItem>(cmc.data, 0);
                        LogUtils.i(TAG, "find voice object in response");
                        // For these intents, the TTS voice is replaced by a new Voice object.
                        if (string.Equals(vci.intent, "sys_stop") || string.Equals(vci.intent, "sys_resume")
                            || string.Equals(vci.intent, "navigation"))
                        {
                            vpi.voiceTTS = new Voice();
                        }

                        UInfo mUInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
                        int botId = mUInfo.GetBotId();
                        // For bot_dance the TTS is replaced as well, but only for the two bot IDs
                        // checked here.
                        if (string.Equals(vci.intent, "bot_dance"))
                        {
                            if (botId == UniConfig.NVPU_DAJI || botId == UniConfig.TAIKONG_DAJI)
                            {
                                vpi.voiceTTS = new Voice();
                            }
                        }

                        VoiceCardInfo.VoiceUrl vurl = new VoiceCardInfo.VoiceUrl
                        {
                            tts = vpi.voiceTTS,
                            music = vpi.voiceMusic,
                            effect = vpi.voiceEffect
                        };

                        vci.voiceUrlList.Add(vurl);
                        // The log reads url from all three voices, so each of them must be
                        // non-null here.
                        LogUtils.i(TAG, "ttsURL-->" + vurl.tts.url + ", musicURL-->" + vurl.music.url + ", effectURL-->" + vurl.effect.url);
                    }
                }

                // The long-idle flag is set only when the reply had contents: true for sys_stop
                // and false for any other intent.
                if (string.Equals(vci.intent, "sys_stop"))
                {
                    UniConfig.CanGoToLongIdle(true, "ASRManagerINTENT_MEDIA_STOP111");
                }
                else
                {
                    UniConfig.CanGoToLongIdle(false, "ASRManagerINTENT_MEDIA_STOP222");
                }
            }

            // The intent branches below may fill these two; an intent that matches no branch falls
            // back to a plain TALK task without a condition.
            SACondition tmpSaCondition = null;
            ISpeechActionTask tmpSpeechActionTask = null;
            //根据intent决定tts设置和播放策略
            if (string.Equals(resIntent, INTENT_WEATHER))
            {
                if (string.IsNullOrEmpty(resShowInfo))
                {
                    LogUtils.e(TAG, "weather(showInfo) json data is null");
                    return;
                }
                // Parses showInfo as JSON and reads the first element of its data list; a
                // temperature that fails to parse counts as 0.
                Dictionary<string, object> dictDataRoot = Json.Deserialize(resShowInfo) as Dictionary<string, object>;
                List<System.Object> ll = dictDataRoot.GetObjectValue("data") as List<System.Object>;
                if (ll.Count == 0)
                {
                    LogUtils.e(TAG, "weather(showInfo) json data ll.Count = 0");
                    return;
                }
                Dictionary<string, object> dictDataAt = ll[0] as Dictionary<string, object>;
                string weatherStr = dictDataAt.GetStringValue("weather");
                float highTemp;
                float.TryParse(dictDataAt.GetStringValue("highTemperature"), out highTemp);
                float lowTemp;
                float.TryParse(dictDataAt.GetStringValue("lowTemperature"), out lowTemp);
                float averageTemp = 0.5f * (highTemp + lowTemp);
                LogUtils.d(TAG, "weatherStr---" + weatherStr + ", average---" + averageTemp);
                // The checks run in order and later ones win. A string with both marker characters
                // gets 2, and an average of 33 or more gets 3 whatever the weather: a high of 36
                // and a low of 30 average 33 and give 3.
                int isBadWeather = 0;
                if (weatherStr.IndexOf("晴", StringComparison.Ordinal) >= 0)
                {
                    isBadWeather = 1;
                }
                if (weatherStr.IndexOf("雨", StringComparison.Ordinal) >= 0)
                {
                    isBadWeather = 2;
                }
                if (averageTemp >= 33f)
                {
                    isBadWeather = 3;
                }
                tmpSpeechActionTask = new WeatherActionTask();
                tmpSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.WEATHER);
                tmpSaCondition = new SACondition();
                // Fixed condition keys are handed to the task; key 2 carries the computed weather
                // level.
                tmpSaCondition.condMap.Add(1, 1);
                tmpSaCondition.condMap.Add(2, isBadWeather);
                tmpSaCondition.condMap.Add(4, 3);
                tmpSaCondition.condMap.Add(5, 0);
                tmpSaCondition.condMap.Add(6, 0);
            }
            else if (string.Equals(resIntent, INTENT_CHAT))
            {
                // An emotion below 5 moves up by one, so 3 becomes 4, while 5 and above stay as
                // sent.
                int chatEmot = at.chatEmotion;
                if (chatEmot < 5)
                {
                    chatEmot++;
                }

                LogUtils.i(TAG, "before chat-->" + chatEmot);
                List<int> danceChatTypeList = new List<int>()
                {
                    (int) UniConfig.CHAT_TYPE.DANCE_1_CHAT,
                    (int) UniConfig.CHAT_TYPE.DANCE_2_CHAT,
                    (int) UniConfig.CHAT_TYPE.DANCE_3_CHAT,
                    (int) UniConfig.CHAT_TYPE.DANCE_4_CHAT,
                    (int) UniConfig.CHAT_TYPE.DANCE_5_CHAT,
                    (int) UniConfig.CHAT_TYPE.DANCE_6_CHAT,
                    (int) UniConfig.CHAT_TYPE.DANCE_7_CHAT,
                    (int) UniConfig.CHAT_TYPE.DANCE_8_CHAT,
                    (int) UniConfig.CHAT_TYPE.DANCE_9_CHAT,
                    (int) UniConfig.CHAT_TYPE.DANCE_10_CHAT
                };
                UInfo mUInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
                int botId = mUInfo.GetBotId();
                // Takes the first decoded voice entry, so a chat reply must contain at least one
                // voice-play content.
                VoiceCardInfo.VoiceUrl newVoiceUrl = vci.voiceUrlList[0];
                Voice newTTSVoice = new Voice();
                newTTSVoice.tts = "你好";
                bool isHasDance = UInfoUtils.HasDance();
                // For a dance chat the user cannot dance yet, this dispatches on_dance, falls back
                // to UNI_CHAT and sets a bot-specific apology as the TTS URL. Bots that match none
                // of the three checks get no URL.
                if (danceChatTypeList.Contains(chatEmot) && !isHasDance)
                {
                    EventDispatcher.Instance.Dispatch("on_dance");
                    chatEmot = (int)UniConfig.CHAT_TYPE.UNI_CHAT;
                    if (botId == UniConfig.TAIKONG_DAJI || botId == UniConfig.NVPU_DAJI)
                    {
                        newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，主人，妲己还没学会这个技能");
                    }
                    else if (botId == UniConfig.BOTID_UKYO)
                    {
                        newTTSVoice.url = TtsPlayer.GenerateTTSUrl("是在抱歉，在下还未掌握这个技能");
                    }
                    else if (botId == UniConfig.BOTID_NAKORURU)
                    {
                        newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，娜可还没学会这个技能");
                    }
                    newVoiceUrl.tts = newTTSVoice;
                }
                // chatDic must hold every chatEmot value that reaches this line, because a missing
                // key makes the indexer throw KeyNotFoundException. A positive item ID means the
                // chat needs that item, and without it the same fallback applies.
                int itemId = UniConfig.chatDic[(UniConfig.CHAT_TYPE)chatEmot];
                UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
                if (itemId > 0)
                {
                    bool hasItem = uInfo.HasItem(itemId);
                    if (!hasItem)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.UNI_CHAT;
                        if (botId == UniConfig.TAIKONG_DAJI || botId == UniConfig.NVPU_DAJI)
                        {
                            newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，主人，妲己还没学会这个技能");
                        }
                        else if (botId == UniConfig.BOTID_UKYO)
                        {
                            newTTSVoice.url = TtsPlayer.GenerateTTSUrl("是在抱歉，在下还未掌握这个技能");
                        }
                        else if (botId == UniConfig.BOTID_NAKORURU)
                        {
                            newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，娜可还没学会这个技能");
                        }
                        newVoiceUrl.tts = newTTSVoice;
                    }
                }
                // For the first and sixth dance chats, a random owned dance item (dance shoes are
                // skipped) chooses the dance through GetDanceChatEmotionByBotId; with no such item
                // the fallback applies.
                if (chatEmot == (int)UniConfig.CHAT_TYPE.DANCE_1_CHAT || chatEmot == (int)UniConfig.CHAT_TYPE.DANCE_6_CHAT)
                {
                    Dictionary<int, BagItemInfo> bagDanceDict = uInfo.GetBagItemInfoByType(UniConfig.ITEM_TYPE.DANCE);
                    List<int> itemList = new List<int>();
                    foreach (KeyValuePair<int, BagItemInfo> keyValuePair in bagDanceDict)
                    {
                        if (UInfoUtils.IsDanceShoe(keyValuePair.Key))
                        {
                            continue;
                        }
                        itemList.Add(keyValuePair.Key);
                    }
                    if (itemList.Count == 0)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.UNI_CHAT;
                        if (botId == UniConfig.TAIKONG_DAJI || botId == UniConfig.NVPU_DAJI)
                        {
                            newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，主人，妲己还没学会这个技能");
                        }
                        else if (botId == UniConfig.BOTID_UKYO)
                        {
                            newTTSVoice.url = TtsPlayer.GenerateTTSUrl("是在抱歉，在下还未掌握这个技能");
                        }
                        else if (botId == UniConfig.BOTID_NAKORURU)
                        {
                            newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，娜可还没学会这个技能");
                        }
                        newVoiceUrl.tts = newTTSVoice;
                    }
                    else
                    {
                        System.Random random = new System.Random();
                        // The chosen item maps to a dance chat type, or to 0 for a bot or item the
                        // mapping does not cover.
                        itemId = itemList[random.Next(itemList.Count)];
                        LogUtils.d(TAG, "chat itemId-->" + itemId);
                        chatEmot = GetDanceChatEmotionByBotId(botId, itemId);
                    }
                }
                // These four chat items also dispatch a wallpaper-change event.
                if (chatEmot == (int)UniConfig.CHAT_TYPE.CHAT_ITEM_19 || chatEmot == (int)UniConfig.CHAT_TYPE.CHAT_ITEM_33 
                    || chatEmot == (int)UniConfig.CHAT_TYPE.CHAT_ITEM_36 || chatEmot == (int)UniConfig.CHAT_TYPE.CHAT_ITEM_39)
                {
                    EventDispatcher.Instance.Dispatch("on_set_wall_paper");
                }
                LogUtils.i(TAG, "after chat-->" + chatEmot);
                tmpSpeechActionTask = new TalkActionTask();
                tmpSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.TALK);
                tmpSaCondition = new SACondition();
                // Key 2 carries the final chat type; keys 4, 5 and 6 take the same values as in
                // the weather branch.
                tmpSaCondition.condMap.Add(1, 4);
                tmpSaCondition.condMap.Add(2, chatEmot);
                tmpSaCondition.condMap.Add(4, 3);
                tmpSaCondition.condMap.Add(5, 0);
                tmpSaCondition.condMap.Add(6, 0);
            }
            else if (string.Equals(resIntent, "fm") || string.Equals(resIntent, INTENT_MUSIC) || string.Equals(resIntent, INTENT_NEWS) || string.Equals(resIntent, INTENT_JOKE))
            {
                LogUtils.i(TAG, "-=======FM,NEWS,MUSIC,JOKE====================");
                // Media intents get a continuous-play task that is told which intent it serves.
                tmpSpeechActionTask = new ContinuousPlayActionTask(resIntent);
                tmpSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.PLAY_CONTENT);
                tmpSaCondition = new SACondition();
                tmpSaCondition.condMap.Add(1, 9);
                tmpSaCondition.condMap.Add(2, 1);
            }
            else if (string.Equals(resIntent, "sound") || string.Equals(resIntent, "ancient_poem"))
            {

                LogUtils.i(TAG, "-======SOUND,POEM====================");
                tmpSpeechActionTask = new PlayContentActionTask();
                tmpSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.PLAY_CONTENT);
                tmpSaCondition = new SACondition();
                tmpSaCondition.condMap.Add(1, 9);
                tmpSaCondition.condMap.Add(2, 1);
            }
            else if (string.Equals(resIntent, "bot_dance"))
            {
                // In car mode, a made-up sys_stop reply with request ID 1 goes to listeners, and a
                // dance task is submitted with only condition key 1.
                if (UniConfig.IsCar)
                {
                    UniSendMsgResponse tmpResp = new UniSendMsgResponse();
                    tmpResp.intent = "sys_stop";
                    tmpResp.showInfo = "music stop";
                    Loom.MakeSureRunInMainThread(() =>
                    {
                        mASRListenerList.HandleASRSuccessed("1", true, string.Empty, string.Empty, tmpResp);
                    });

                    tmpSpeechActionTask = new DanceActionTask();
                    tmpSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.DANCE);
                    tmpSaCondition = new SACondition();
                    tmpSaCondition.condMap.Add(1, 7);
                }
                else
                {
                    // Outside car mode, bot_dance follows the same steps as chat, except the
                    // wallpaper check.
                    int chatEmot = at.chatEmotion;
                    if (chatEmot < 5)
                    {
                        chatEmot++;
                    }
                    List<int> danceChatTypeList = new List<int>()
                    {
                        (int) UniConfig.CHAT_TYPE.DANCE_1_CHAT,
                        (int) UniConfig.CHAT_TYPE.DANCE_2_CHAT,
                        (int) UniConfig.CHAT_TYPE.DANCE_3_CHAT,
                        (int) UniConfig.CHAT_TYPE.DANCE_4_CHAT,
                        (int) UniConfig.CHAT_TYPE.DANCE_5_CHAT,
                        (int) UniConfig.CHAT_TYPE.DANCE_6_CHAT,
                        (int) UniConfig.CHAT_TYPE.DANCE_7_CHAT,
                        (int) UniConfig.CHAT_TYPE.DANCE_8_CHAT,
                        (int) UniConfig.CHAT_TYPE.DANCE_9_CHAT,
                        (int) UniConfig.CHAT_TYPE.DANCE_10_CHAT
                    };
                    UInfo mUInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
                    int botId = mUInfo.GetBotId();
                    VoiceCardInfo.VoiceUrl newVoiceUrl = vci.voiceUrlList[0];
                    Voice newTTSVoice = new Voice();
                    newTTSVoice.tts = "你好";
                    bool isHasDance = UInfoUtils.HasDance();
                    if (danceChatTypeList.Contains(chatEmot) && !isHasDance)
                    {
                        EventDispatcher.Instance.Dispatch("on_dance");
                        chatEmot = (int)UniConfig.CHAT_TYPE.UNI_CHAT;
                        if (botId == UniConfig.TAIKONG_DAJI || botId == UniConfig.NVPU_DAJI)
                        {
                            newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，主人，妲己还没学会这个技能");
                        }
                        else if (botId == UniConfig.BOTID_UKYO)
                        {
                            newTTSVoice.url = TtsPlayer.GenerateTTSUrl("是在抱歉，在下还未掌握这个技能");
                        }
                        else if (botId == UniConfig.BOTID_NAKORURU)
                        {
                            newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，娜可还没学会这个技能");
                        }
                        newVoiceUrl.tts = newTTSVoice;
                    }
                    int itemId = UniConfig.chatDic[(UniConfig.CHAT_TYPE)chatEmot];
                    UInfo uInfo = UASceneManager.self.GePelnetroDataCenter().GetUInfo();
                    if (itemId > 0)
                    {
                        bool hasItem = uInfo.HasItem(itemId);
                        if (!hasItem)
                        {
                            chatEmot = (int)UniConfig.CHAT_TYPE.UNI_CHAT;
                            if (botId == UniConfig.TAIKONG_DAJI || botId == UniConfig.NVPU_DAJI)
                            {
                                newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，主人，妲己还没学会这个技能");
                            }
                            else if (botId == UniConfig.BOTID_UKYO)
                            {
                                newTTSVoice.url = TtsPlayer.GenerateTTSUrl("是在抱歉，在下还未掌握这个技能");
                            }
                            else if (botId == UniConfig.BOTID_NAKORURU)
                            {
                                newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，娜可还没学会这个技能");
                            }
                            newVoiceUrl.tts = newTTSVoice;
                        }
                    }
                    if (chatEmot == (int)UniConfig.CHAT_TYPE.DANCE_1_CHAT || chatEmot == (int)UniConfig.CHAT_TYPE.DANCE_6_CHAT)
                    {
                        Dictionary<int, BagItemInfo> bagDanceDict = uInfo.GetBagItemInfoByType(UniConfig.ITEM_TYPE.DANCE);
                        List<int> itemList = new List<int>();
                        foreach (KeyValuePair<int, BagItemInfo> keyValuePair in bagDanceDict)
                        {
                            if (UInfoUtils.IsDanceShoe(keyValuePair.Key))
                            {
                                continue;
                            }
                            itemList.Add(keyValuePair.Key);
                        }
                        if (itemList.Count == 0)
                        {
                            chatEmot = (int)UniConfig.CHAT_TYPE.UNI_CHAT;
                            if (botId == UniConfig.TAIKONG_DAJI || botId == UniConfig.NVPU_DAJI)
                            {
                                newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，主人，妲己还没学会这个技能");
                            }
                            else if (botId == UniConfig.BOTID_UKYO)
                            {
                                newTTSVoice.url = TtsPlayer.GenerateTTSUrl("是在抱歉，在下还未掌握这个技能");
                            }
                            else if (botId == UniConfig.BOTID_NAKORURU)
                            {
                                newTTSVoice.url = TtsPlayer.GenerateTTSUrl("很抱歉，娜可还没学会这个技能");
                            }
                            newVoiceUrl.tts = newTTSVoice;
                        }
                        else
                        {
                            System.Random random = new System.Random();
                            itemId = itemList[random.Next(itemList.Count)];
                            LogUtils.d(TAG, "chat itemId-->" + itemId);
                            chatEmot = GetDanceChatEmotionByBotId(botId, itemId);
                        }
                    }
                    LogUtils.i(TAG, "dance chat-->" + chatEmot);
                    tmpSpeechActionTask = new TalkActionTask();
                    tmpSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.TALK);
                    tmpSaCondition = new SACondition();
                    tmpSaCondition.condMap.Add(1, 4);
                    tmpSaCondition.condMap.Add(2, chatEmot);
                    tmpSaCondition.condMap.Add(4, 3);
                    tmpSaCondition.condMap.Add(5, 0);
                    tmpSaCondition.condMap.Add(6, 0);
                }
            }
            else if ("holiday;geography;astro;science;cityinfo;almanac;stock;htwhys;chengyu;finance;".IndexOf(resIntent, StringComparison.Ordinal) != -1)
            {
                // Matched by substring search in a semicolon-separated list, so any intent that
                // appears inside it takes this branch, an empty string included; a null intent
                // makes IndexOf throw.
                LogUtils.i(TAG, "other intent--->" + resIntent);
                tmpSpeechActionTask = new TalkActionTask();
                tmpSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.TALK);
                tmpSaCondition = new SACondition();
                tmpSaCondition.condMap.Add(1, 4);
                tmpSaCondition.condMap.Add(2, 1);
            }

            // Fallback for intents no branch handled: a plain TALK task without a condition map.
            if (tmpSpeechActionTask == null)
            {
                tmpSpeechActionTask = new SpeechActionTask();
                tmpSpeechActionTask.setTTSSpeechType(UniConfig.SPEECH_ACTION_TYPE.TALK);
            }

            if (tmpSaCondition != null)
            {
                tmpSpeechActionTask.saCondtion = tmpSaCondition;
            }

            if (vci != null)
            {
                tmpSpeechActionTask.paramsMap.Add("VoiceCardInfo", vci);
            }

            // intent and showInfo are also passed as they came, next to the card info, for the
            // task to read.
            tmpSpeechActionTask.paramsMap.Add("intent", resIntent);
            tmpSpeechActionTask.paramsMap.Add("showInfo", resShowInfo);
            //transferData 如果之前有状态将会被过滤掉
            SpeechActionTaskManager.GetInstance().SubmitTask(tmpSpeechActionTask);
        }

        private int GetDanceChatEmotionByBotId(int botId, int itemId)
        {
            // Stays 0 for any bot ID other than the two cases, and for any item other than the
            // four listed. Each bot maps the same four items to its own dance chats; for example,
            // ITEM_ID_20103 gives DANCE_3_CHAT in the first case and DANCE_8_CHAT in the second.
            int chatEmot = 0;
            switch (botId)
            {
                case 14004:
                    if (itemId == UniConfig.ITEM_ID_20102)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.DANCE_2_CHAT;
                    }
                    if (itemId == UniConfig.ITEM_ID_20103)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.DANCE_3_CHAT;
                    }
                    if (itemId == UniConfig.ITEM_ID_20104)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.DANCE_4_CHAT;
                    }
                    if (itemId == UniConfig.ITEM_ID_20105)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.DANCE_5_CHAT;
                    }
                    break;
                case 14005:
                    if (itemId == UniConfig.ITEM_ID_20102)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.DANCE_7_CHAT;
                    }
                    if (itemId == UniConfig.ITEM_ID_20103)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.DANCE_8_CHAT;
                    }
                    if (itemId == UniConfig.ITEM_ID_20104)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.DANCE_9_CHAT;
                    }
                    if (itemId == UniConfig.ITEM_ID_20105)
                    {
                        chatEmot = (int)UniConfig.CHAT_TYPE.DANCE_10_CHAT;
                    }
                    break;
            }
            return chatEmot;
        }
    }
}
