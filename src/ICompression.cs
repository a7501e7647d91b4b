/// <summary>
/// Compresses recorded 16-bit PCM before it is sent for recognition.
/// </summary>
public interface ICompression
{
    byte[] PcmCompressTo(byte[] data);
}
