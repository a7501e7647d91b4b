/*
 * Result codes: zero means success, negatives mean empty request or decode failure.
 */
namespace UniNetWork
{
    public class NetworkResultCode
    {
        public static int CODE_NO_ERROR = 0;
        public static int CODE_ERROR_REQUEST_EMPTY = -1001;
        public static int CODE_ERROR_DECODE_FAIL = -1002;
    }
}
