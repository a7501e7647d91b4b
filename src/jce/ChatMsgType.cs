namespace jce
{
    /// <summary>
    /// Kind of a ChatMsgContent: text, an encoded voice chunk, or (4, what MusicJceManager checks
    /// for) a VoicePlayItem to play.
    /// </summary>
    public enum ChatMsgType
    {
        CHAT_MSG_TYPE_TEXT = 1,
        CHAT_MSG_TYPE_VOICE = 2,
        CHAT_MSG_TYPE_VOICE_PLAY = 4,
    };
}
