namespace ASR
{
    /// <summary>
    /// Voice-activity detection used while recording.
    /// </summary>
    public interface ISilentCheck
    {
        int Init();

        bool IsVadAvaiable();

        void Reset();

        ChangeStatus SilentCheck(byte[] audioData);
    }
}
