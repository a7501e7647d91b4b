using jce;

namespace ASR
{
    /// <summary>
    /// Receives the stages of one voice recognition round and of the answer's speech.
    /// </summary>
    public interface ASRListener
    {
        void HandleASRSuccessed(string requestId, bool isFinish, string msgText, string rspMsg, UniSendMsgResponse response);

        void HandleASRFailed(string requestId, int errorCode);

        void HandleASRSilentTimeOut();

        void HandleASRTotalTimeOut();

        void HandleASRStopRecord();

        void HandleTTSFinished(bool isSuccessed, UniSendMsgResponse response);
    }
}
