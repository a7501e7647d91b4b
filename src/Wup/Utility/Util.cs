using System.Collections.Generic;
using System.Text;

namespace Wup.Utility
{
    /// <summary>
    /// Wup 工具类。
    /// </summary>
    class Util
    {
        /// <summary>
        /// 随机数生成器。
        /// </summary>
        static System.Random rand = new System.Random();

        /// <summary>
        /// 返回一个随机数。
        /// </summary>
        public static int Random()
        {
            return rand.Next();
        }

        /// <summary>
        /// char[] 转 bytes[]。
        /// </summary>
        public static byte[] CharArray2Bytes(char[] chars)
        {
            // Output is always as long as the input, one slot per char.
            byte[] bytes = new byte[chars.Length];
            for (int i = 0; i < chars.Length; ++i)
            {
                char c = chars[i];                
                bytes[i] = (byte)c;                
                // A char above 0xFF writes its high byte into the next slot, if there is one, and the
                // next char is skipped. For example, 0x4E2D gives 0x2D, 0x4E.
                c >>= 8;
                if (c > '\0' && i + 1 < chars.Length)
                {
                    ++i;
                    bytes[i] = (byte)c;
                }
            }
            return bytes;
        }

        /// <summary>
        /// byte[] 转 string。
        /// JAVA 服务器传过来的汉字编码为 utf8，解析方式为 ISO-8859-1。
        /// 其它语言实现需确认其编解码的方式是否与此解码方式兼容。
        /// </summary>
        public static string Bytes2String(byte[] bytes)
        {
            string ret = string.Empty;

            // 找到所有汉字的位置。
            List<int> indexes = new List<int>();
            // Records each position where this byte and the next both have the high bit set. For
            // 0xE4 0xB8 0xAD, positions 0 and 1 are recorded. Empty input records nothing and
            // returns an empty string.
            for (int i = 0; i < bytes.Length - 1; ++i)
            {
                if (((bytes[i] & 0x80) != 0) && ((bytes[i + 1] & 0x80) != 0))
                {
                    indexes.Add(i);
                }
            }

            // 将非汉字的部分转换为原始的 char。
            if (indexes.Count > 0)
            {
                if (indexes[0] > 0)
                {
                    ret += System.Text.Encoding.UTF8.GetString(bytes, 0, indexes[0]);
                }
                // Each recorded byte becomes one char of the same value (0 to 255) and is not
                // decoded as UTF-8.
                ret += ((char)bytes[indexes[0]]).ToString();
            }

            for (int i = 1; i < indexes.Count; ++i)
            {
                // Bytes between two recorded positions are decoded as UTF-8.
                int interval = indexes[i] - indexes[i - 1] - 1;
                if (interval > 0)
                {
                    ret += System.Text.Encoding.UTF8.GetString(bytes, indexes[i - 1] + 1, interval);
                }
                ret += ((char)bytes[indexes[i]]).ToString();
            }

            // Decodes the bytes after the last recorded position as UTF-8, or the whole array when
            // nothing was recorded.
            int lastIndex = 0;
            if (indexes.Count > 0)
            {
                lastIndex = indexes[indexes.Count - 1] + 1;
            }
            if (lastIndex < bytes.Length)
            {
                ret += System.Text.Encoding.UTF8.GetString(bytes, lastIndex, bytes.Length - lastIndex);
            }

            return ret;
        }

        /// <summary>
        /// byte[] 转 string。
        /// </summary>
        public static string Hex2String(byte[] buffer)
        {
            string ret = string.Empty;
            // Null gives an empty string. Each byte gives two lowercase hex digits, so {0x0A,
            // 0xFF} gives "0aff".
            if (buffer != null)
            {
                for (int i = 0; i < buffer.Length; ++i)
                {
                    byte b = buffer[i];
                    ret += b.ToString("x2");
                }
            }
            return ret;
        }
    }
}
