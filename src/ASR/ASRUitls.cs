/*
 * Static helpers for the ASR pipeline: joining byte arrays, reading epoch-millisecond time,
 * checking network reachability and producing ids. A voice id hashes the user id together with the
 * current time, so each call made in a new millisecond gives a fresh session id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace ASR
{
    public class ASRUitls
    {
        /// <summary>
        /// Returns a new array holding arr followed by other. Neither input is changed, and a null
        /// for either one throws.
        /// </summary>
        public static byte[] AddBytes(byte[] arr, byte[] other)
        {
            byte[] newArr = new byte[arr.Length + other.Length];
            arr.CopyTo(newArr, 0);
            other.CopyTo(newArr, arr.Length);
            return newArr;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, rounded by Convert.ToInt64 to the nearest
        /// whole millisecond.
        /// </summary>
        public static long GetCurrentTime()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long time = Convert.ToInt64(ts.TotalMilliseconds);
            return time;
        }

        //数据类型是从浮点验数组到16bit有符号整型数组
        //float数据范围是[-1, 1]，据此重新调整。数据类型的理论范围是[-32768, 32767]
        private static byte[] ConvertAudioClipDataToInt16ByteArray(float[] data)
        {
            MemoryStream dataStream = new MemoryStream();

            int bytesPerSample = 2;
            Int16 maxValue = 32767;

            for (int i = 0; i < data.Length; i++)
            {
                // Scales the sample into the 16-bit range and rounds it. For example, 0.5 gives
                // 16383.5, which rounds to 16384. A value far enough outside [-1, 1], such as
                // 1.0001 giving about 32770, exceeds Int16, and Convert.ToInt16 then throws.
                var intData = Convert.ToInt16(data[i] * maxValue);
                // Each sample becomes two bytes in the platform's byte order.
                dataStream.Write(BitConverter.GetBytes(intData), 0, bytesPerSample);
            }
            byte[] bytes = dataStream.ToArray();
            dataStream.Dispose();
            return bytes;
        }

        public static bool CheckNetworkIsConnect()
        {
            NetworkReachability networkReachable = Application.internetReachability;
            // Only NotReachable reports offline; both reachable states and any other value report
            // online.
            switch (networkReachable)
            {
                case NetworkReachability.NotReachable:
                    return false;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return true;
            }
            return true;
        }

        public static string GetVoiceID()
        {
            // Hashes the uid immediately followed by the millisecond timestamp, so two calls for
            // one user within the same millisecond give the same id.
            return GetMd5Str1(GetUID() + string.Empty + GetCurrentTime());
        }

        public static string GetUID()
        {
            return UInfoUtils.GetUid();
        }

        public static int GetBotID()
        {
            return (int)UInfoUtils.GetBotId();
        }

        public static int GetSence()
        {
            return 0;
        }

        public static string GetMd5Str1(string ConvertString)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // ComputeHash returns 16 bytes, and only bytes 4 through 11 are formatted. They come
            // out as uppercase hex pairs joined by dashes, which are removed on the next line to
            // leave 16 hex characters.
            string t2 = BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(ConvertString)), 4, 8);
            t2 = t2.Replace("-", "");
            return t2;
        }
    }
}
