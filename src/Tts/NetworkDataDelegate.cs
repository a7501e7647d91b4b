/*
 * Turns a piece of text into streamed audio from a server by building a signed GET URL and running
 * a TtsHttpRequest against it. Each result from that request (error code, audio chunk, end flag)
 * is passed to the inherited receiver. The public fields and text must be set before Start,
 * because the URL is built from them there. Stop aborts the running request and drops it.
 */
using System;
using UnityEngine;
using Tts;
using Jce;

namespace Tts
{
    /// <summary>
    /// 将文字转成实时的外网音频
    /// </summary>
    class NetworkDataDelegate : DataDelegate
    {
        private const string TAG = "obralin Unity-->NetworkDataDelegate ";

        /// <summary>
        /// Http请求
        /// </summary>
        private TtsHttpRequest client;

        /// <summary>
        /// botId
        /// </summary>
        public int botId = -1;

        /// <summary>
        /// 网络类型
        /// </summary>
        public string networkType = string.Empty;

        /// <summary>
        /// uid
        /// </summary>
        public string uid = string.Empty;

        /// <summary>
        /// url
        /// </summary>
        public string serverUrl = string.Empty;

	public string text { get; set; }
        /// <summary>
        /// 发送请求,获取数据
        /// </summary>
        public override void Start()
        {
            // The URL and its signature are fixed at this point, so changing the fields later has
            // no effect on a request already started.
            var url = GenGetUrl(serverUrl, this.text, networkType, botId, uid);

            // The timeout is 5000 ms. The lambda checks receiver again on every call, because it
            // runs from the asynchronous response handler after Start has returned.
            client = new TtsHttpRequest(url, "GET", 5000, (errcode, data, isEnd) =>
            {
                if (receiver != null)
                {
                    receiver.Invoke(errcode, data, isEnd);
                }
            });
            client.Start();
        }

        public override void Stop()
        {
            if (client == null)
            {
                return;
            }
            client.Stop();
            // Clearing the reference makes a repeated Stop, or a Stop before any Start, return
            // early.
            client = null;
        }

        /// <summary>
        /// 将text转成二进制
        /// </summary>
        private byte[] GenRequestBytes(string text)
        {
            var ttsRequest = new TTSRequest
            {
                text = text,
                client_context = Md5Utils.GetMd5(text),
                uid = "YOUR_UID",
                net_type = "WIFI",
                bot_id = botId,
                model_type = 8,
            };

            return JceUtils.Encode(ttsRequest);
        }

        /// <summary>
        /// 生成get的url
        /// </summary>
        private string GenGetUrl(string url, string ttsText, string networkType, int botId, string uid)
        {
            // EscapeUriString leaves the reserved characters &, #, + and = as they are, so they
            // are escaped here by hand. Otherwise the text would split the query; for example,
            // "a&b=c" becomes "a%26b%3Dc".
            string encodedText = Uri.EscapeUriString(ttsText).Replace("&", "%26").Replace("#", "%23").Replace("+", "%2B").Replace("=", "%3D");

            // Keys are in alphabetical order, and the signature is computed over this exact
            // string, so any change to its order or format changes the sign.
            string reqParams = string.Format("botId={0}&fmt=0&netType={1}&text={2}&timestamp={3}&uid={4}", botId, networkType, encodedText, HttpUtils.GetTimeStamp(true), uid);
            // The sign is the lowercase MD5 of the parameter string alone, without the base URL,
            // and is appended as the last parameter.
            string requestUrl = string.Format("{0}?{1}&sign={2}", url, reqParams, Md5Utils.GetMd5(reqParams).ToLower());

            LogUtils.d(TAG + "requestUrl--->" + requestUrl);
            return requestUrl;
        }
    }
}
