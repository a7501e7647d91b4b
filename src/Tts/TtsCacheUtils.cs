/*
 * Requests speech for a text over the network and saves the assembled result to a cache file. A
 * lazily created singleton fills a request with fixed bot, network and user settings. DoDache then
 * attaches a receiver that decodes each chunk as TTSCommonData, appends later chunks' voice data
 * to the first chunk, and writes the merged object once a chunk is marked last.
 */
using Wup.Jce;
using jce;
namespace Tts
{
    public class TtsCacheUtils
    {
        private static object _syslock = new object();
        private static TtsCacheUtils instance = null;
        public const string URL = "https://qdtts.3g.qq.com/ttscommon";

        protected int botId = 14001;
        protected string networkType = "WIFI";
        protected string uid = "YOUR_UID";

        protected string serverUrl = URL;
        private TtsCacheUtils()
        {
        }

        /// <summary>
        /// The instance is checked twice so the lock is only taken while no instance exists, and a
        /// caller that waited on the lock reuses the one built meanwhile.
        /// </summary>
        public static TtsCacheUtils getInstance()
        {
            if (instance == null)
            {
                lock (_syslock)
                {
                    if (instance == null)
                    {
                        instance = new TtsCacheUtils();
                    }
                }
            }
            return instance;
        }

        public int Cache(string text, string fileName)
        {
            NetworkDataDelegate req = new NetworkDataDelegate();
            req.botId = botId;
            req.networkType = networkType;
            req.serverUrl = serverUrl;
            req.uid = uid;
            req.text = text;

            return DoDache(req, fileName);
        }


        /// <summary>
        /// Returns -1 for a null delegate and 0 once started; the caching itself happens later in
        /// the receiver.
        /// </summary>
        public int DoDache(DataDelegate dd, string fileName)
        {
            if (dd == null)
            {
                return -1;
            }

            TTSCommonData resultForSave = null;
            dd.receiver = (errcode, data, isEnd) =>
            {
                if (errcode != 0) return;
                if (isEnd)
                {
                    LogUtils.d("receive Complete");
                    return;
                }
                TTSCommonData ret = JceUtils.Decode<TTSCommonData>(data, 0);
                if (resultForSave == null)
                {
                    resultForSave = ret;
                }
                else
                {
                    // Later chunks contribute only voiceData; every other field stays as it came
                    // in the first chunk.
                    var lst = ret.voiceData;
                    if (lst != null)
                    {
                        resultForSave.voiceData.AddRange(lst);
                    }
                }
                if (ret.isLast)
                {
                    resultForSave.isLast = true;
                    JceCache.writeJce2Cache(fileName, resultForSave);
                }
            };
            dd.Start();
            return 0;
        }
    }
}
