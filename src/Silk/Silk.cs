/*
 * Managed wrapper over a native Silk codec instance addressed by the handle mPtr, where zero means
 * none. Encode and Decode run the native call into a fixed 10 KiB scratch buffer, then copy the
 * reported number of bytes into a new array, so callers get their own result. A missing handle or
 * a non-positive native length yields an empty array. The scratch buffers belong to the instance,
 * so concurrent calls on one instance would share them.
 */
using System;

namespace Silk
{
    public class Silk
    {
        const int MAX_FRAME_SIZE = 1024;
        long mPtr;

        byte[] encodeBuff = new byte[10 * 1024];
        byte[] decodeBuff = new byte[10 * 1024];

        public Silk(int nBitRate = 16000, int nSampleRate = 16000)
        {
            Init(nBitRate, nSampleRate);
        }

        /// <summary>
        /// Releases any earlier handle first, so initialising again does not leave the old native
        /// instance alive.
        /// </summary>
        private void Init(int nBitRate, int nSampleRate)
        {
            Release();
            mPtr = SilkNative.CreateIntance(nBitRate, nSampleRate);
        }

        public byte[] Encode(byte[] inputData)
        {
            return Encode(inputData, 0, inputData.Length);
        }

        byte[] Encode(byte[] inputData, int offset, int inputLength)
        {
            if (mPtr == 0)
            {
                LogUtils.d("silk is not inited");
                return new byte[0];
            }
            // The native call is given the scratch buffer's capacity and returns a length; zero or
            // below is treated as failure.
            int encodeLen = SilkNative.Encode(mPtr, inputData, inputData.Length, encodeBuff, encodeBuff.Length);
            if (encodeLen <= 0)
            {
                LogUtils.d("silk encode failed " + encodeLen);
                return new byte[0];
            }
            byte[] encodeData = new byte[encodeLen];
            Buffer.BlockCopy(encodeBuff, 0, encodeData, 0, encodeLen);
            return encodeData;
        }

        public byte[] Decode(byte[] inputData)
        {
            if (mPtr == 0)
            {
                LogUtils.d("silk is not inited");
                return new byte[0];
            }
            int decodeLen = SilkNative.Decode(mPtr, inputData, inputData.Length, decodeBuff, decodeBuff.Length);
            if (decodeLen <= 0)
            {
                LogUtils.d("silk decode failed " + decodeLen);
                return new byte[0];
            }
            byte[] decodeData = new byte[decodeLen];
            Buffer.BlockCopy(decodeBuff, 0, decodeData, 0, decodeLen);
            return decodeData;
        }

        private void Release()
        {
            // Zeroing the handle makes a second Release or Dispose do nothing.
            if (mPtr != 0)
            {
                SilkNative.DeleteInstance(mPtr);
                mPtr = 0;
            }
        }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        public void Reset()
        {
            SilkNative.Reset(mPtr);
        }
    }
}
