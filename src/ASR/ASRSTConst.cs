/*
 * Shared ASR settings, held as mutable static fields rather than constants, so any code can change
 * them at runtime. ISilentCheckImpl passes SAMPLE_RATE, SOUNT_NOISE_RATION and SILENT_TIME to the
 * native VAD, and CompressionImpl passes SAMPLE_RATE to the Silk encoder.
 */
namespace ASR
{
    public class ASRSTConst
    {
        public static bool IS_DEBUG = true;

        public static int TYPE_TEXT = 0;

        public static int TYPE_VOICE = 2;

        public static int SAMPLE_RATE = 16000;

        /**
	     * 无声超时时间 单位:毫秒
	     */
        public static int SILENT_TIME = 1000;
		
        /**
	     * 声音大小和噪音大小比值
	     */
        public static float SOUNT_NOISE_RATION = 2.25f;

        public static int VAD_DELAY_TIME = 350;

        /// <summary>
        /// 前导静音检测的超时时间 单位：毫秒
        /// </summary>
        public static int PRECURSOR_TIME = 5 * 1000;

        /// <summary>
        /// 语音转发总超时时间 单位：毫秒
        /// </summary>
        public static int ASR_TOTAL_TIME = 15 * 1000;


        public static int RET_OK = 0;

        public static int RET_ERROR = -1;
    }
}
