using System;

namespace Silk
{
    /// <summary>
    /// The voice codec behind Silk: an instance handle (0 = none) and encode/decode into a
    /// caller's buffer, returning the bytes written (0 or less on failure). Belongs to a later
    /// issue.
    /// </summary>
    public static class SilkNative
    {
        public static long CreateIntance(int bitRate, int sampleRate)
        {
            throw new NotImplementedException();
        }

        public static int Encode(long handle, byte[] input, int inputLength, byte[] output, int outputCapacity)
        {
            throw new NotImplementedException();
        }

        public static int Decode(long handle, byte[] input, int inputLength, byte[] output, int outputCapacity)
        {
            throw new NotImplementedException();
        }

        public static void DeleteInstance(long handle)
        {
            throw new NotImplementedException();
        }

        public static void Reset(long handle)
        {
            throw new NotImplementedException();
        }
    }
}
