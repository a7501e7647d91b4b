namespace ASR
{
    /// <summary>
    /// Result of a voice-activity check on one block of recorded audio. HAS_VOICE (what
    /// ISilentCheckImpl reports) is the same value as SPEAK (what ASRManager waits for before it
    /// sends audio).
    /// </summary>
    public enum ChangeStatus
    {
        SPEAK,
        SILENT,
        ERROR,
        HAS_VOICE = SPEAK
    }
}
