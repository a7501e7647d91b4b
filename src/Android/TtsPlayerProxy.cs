/*
 * Exposes the Unity TTS player to Java through an AndroidJavaProxy. Java calls methods named like
 * those of the Java TtsPlayer interface, and each one forwards to the shared TtsPlayer instance;
 * some of these calls are marshalled onto the main thread. State changes travel the other way:
 * from the player's TtsState event, through TtsStateChange, to the Java listener given to
 * setListener.
 */
using System;
using Android;
using Tts;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Android
{
    internal class TtsPlayerProxy : AndroidJavaProxy
    {
        private const string TAG = "dev-->TtsPlayerProxy ";
        private TtsPlayer mPlayer;
        private AndroidJavaObject mCallback;
        /// <summary>
        /// Java calls reach this proxy by method name, so the lowercase method names below must
        /// match the methods of this Java interface.
        /// </summary>
        public TtsPlayerProxy() : base("com.tencent.nbf.pluginframework.bridge.tts.TtsPlayer")
        {
			mPlayer = TtsPlayer.GetInstance();  
            // Because this subscription happens in the constructor, every proxy that is
            // constructed adds its own handler to the shared player's event.
            mPlayer.TtsState += TtsStateChange;
        }

        public int playUrl(string url)
        {
            int retVal = -1;
            Loom.MakeSureRunInMainThread(() =>{
                retVal = mPlayer.PlayUrl(url);
            });
            // This holds the player's result only if the lambda has already run when
            // MakeSureRunInMainThread returns; otherwise the initial -1 is returned.
            return retVal;
        }

        public int play(string text)
        {
            int retVal = 0;
            Loom.MakeSureRunInMainThread(() => {
                retVal = mPlayer.Play(text);
                LogUtils.d("TTSPlayer", "real retVal = " + retVal);
            });
           
            // As in playUrl, the initial 0 is returned if the player call has not yet run when
            // MakeSureRunInMainThread returns.
            return retVal;
        }

        public void resume()
        {
            mPlayer.Resume();
        }

        public void pause()
        {
            mPlayer.Pause();
        }

        public void stop()
        {
            Loom.MakeSureRunInMainThread(() =>
            {
                mPlayer.Stop();
            });
        }

        public bool isPlaying()
        {
            return mPlayer.IsPlaying();
        }

        public void setBotId(int botId)
        {
            mPlayer.SetBotId(botId);
        }

        public void setListener(AndroidJavaObject ajo)
        {
            LogUtils.d(TAG,"setListener ");
            // Replaces any earlier listener. State changes that arrive before the first call are
            // only logged.
            mCallback = ajo;
        }

        public void TtsStateChange(int sessionId,int state)
        {
            LogUtils.d(TAG, "TtsStateChange " + sessionId +" state " + state);
            if (mCallback != null)
            {
                mCallback.Call("onTtsStateChange",sessionId,state);
            }
        }

        /// <summary>
        /// 播放状态发生变化时候的回调接口 //1->播放开始;  2->播放暂停;  3->播放完成; 4->播放中止; 
        ///  5 -> 播放失败 （正常从服务端返回的）; -1001（烟感失败）; -1002 （当前播放内容过长，超过了 TTS 的处理上限）; -1003 （当前 TTS 播放的负载过高）; -1004 （播放的文字包含非法关键字）; 6->准备播放;
        /// </summary>
        /// <param name="state"></param>
        public void onTtsStateChangeForUnity(int state)
        {
            LogUtils.d(TAG, "onTtsStateChangeForUnity---->");
            /*TTS添加一个新字段：不支持打断，TTS播放结束后切后台播放，回到机器人界面时继续播放音乐和有声。 */
            if (state == 2)
            {
                EventDispatcher.Instance.Dispatch("on_continue_music_or_others");
            }
        }
    }
}
