/*
 * Compresses PCM chunks with one lazily created Silk encoder, using SAMPLE_RATE as both the bit
 * rate and the sample rate.
 */
using ASR;

public class CompressionImpl : ICompression
{
    Silk.Silk silk;
    public byte[] PcmCompressTo(byte[] data)
    {
        if(silk == null)
        {
            silk = new Silk.Silk(ASRSTConst.SAMPLE_RATE, ASRSTConst.SAMPLE_RATE);
        }
        // Reset runs before every chunk, including a null one, which is then returned as null.
        silk.Reset();
        if(data == null)
        {
            LogUtils.d("ASR_silk is null");
            return data;
        }
        return silk.Encode(data);
    }
}
