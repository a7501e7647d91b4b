/*
 * Names four voice encoding codes, 1 to 4, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum UniASRVoiceEncodeType
{
    ASR_VOICE_ENCODE_TYPE_PCM = 1,
    ASR_VOICE_ENCODE_TYPE_SPX = 2,
    ASR_VOICE_ENCODE_TYPE_AMR = 3,
    ASR_VOICE_ENCODE_TYPE_SILK = 4,
};

}
