/*
 * Defines a data source that reports results through a receiver callback. The cache variant
 * delivers one TTSCommonData object at once instead of producing it.
 */
using jce;
using UnityEngine;

namespace Tts
{
    public abstract class DataDelegate
    {
        public TtsPlayer.OnDataReceive receiver { get; set; }
        public abstract void Start();

        public abstract void Stop();
    }

    /// <summary>
    /// 合成结果直接在这边返回
    /// </summary>
    internal class CacheDataDelegate : DataDelegate
    {
        private readonly TTSCommonData mData;

        public CacheDataDelegate(TTSCommonData data)
        {
            mData = data;
        }

        public override void Start()
        {
            // With no receiver or no data, Start returns without calling anything.
            if (receiver != null && mData != null)
            {
                // Sends the encoded data as a non-final chunk, then a null payload with the final
                // flag set to mark the end.
                receiver(TtsPlayer.RetCode.Success, JceUtils.Encode(mData), false);
                receiver(TtsPlayer.RetCode.Success, null, true);
            }
        }

        public override void Stop()
        {
        }
    }
}
