/*
 * Wraps a single HttpWebRequest that reports through one callback. The constructor fixes the URL,
 * method, timeout and callback, and the optional setters (POST data, proxy, content type) must be
 * called before Start. Start sets up the request, writes any POST body, and begins an asynchronous
 * response. OnResponse then sends each block of the body to the callback with isEnd false,
 * followed by a final null block with isEnd true, or reports ERR_EXCEPTION. Stop aborts the
 * request, which makes a pending OnResponse take its error path.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.IO;

namespace Tts {
    public class TtsHttpRequest {
        /// <summary>
        /// errCode is ERR_SUCCESS or ERR_EXCEPTION, except for a successful HEAD request, which
        /// passes the HTTP status code instead.
        /// </summary>
        public delegate void OnRequestResult(int errCode, byte[] data, bool isEnd);

        private String url;
        private int timeout;
        private OnRequestResult callback;
        private HttpWebRequest request;
        private String method;
        private String contentType;
        /// <summary>
        /// The default pair has a null Key, which Start reads as "no proxy".
        /// </summary>
        private KeyValuePair<String, int> proxy;
        private byte[] mPostData;
        private StringBuilder postBuilder; // POST数据

        public const int ERR_SUCCESS = 0;
        public const int ERR_EXCEPTION = -1;

        /// <summary>
        /// The value -1 means no Range header is sent. Only derived classes can change it.
        /// </summary>
        protected int range = -1;

        public TtsHttpRequest(String url, String method, int timeout, OnRequestResult callback) {
            this.url = url;
            this.timeout = timeout;
            this.callback = callback;
            // The method is upper-cased so that the later comparisons with "POST" and "HEAD" work
            // whatever case the caller used.
            this.method = method.ToUpper();
        }

        /// <summary>
        /// The data is appended raw, without encoding, unlike AddPostData. Repeated calls are
        /// joined with "&amp;".
        /// </summary>
        public void SetPostData(String data) {
            if (postBuilder == null) {
                postBuilder = new StringBuilder(data.Length);
            }
            if (postBuilder.Length > 0) {
                postBuilder.Append("&");
            }
            postBuilder.Append(data);
        }

        public void AddPostData(String key, String value) {
            if (this.postBuilder == null) {
                this.postBuilder = new StringBuilder();
            }
            if (this.postBuilder.Length > 0) {
                this.postBuilder.Append("&");
            }
            // Only the value is percent-encoded; the key is appended as given.
            this.postBuilder.Append(key).Append("=").Append(UrlEncode(value));
        }

        /// <summary>
        /// A byte body set here wins over any text built with the other setters, because
        /// WritePostData checks it first.
        /// </summary>
        public void SetPostData(byte[] postData) {
            this.mPostData = postData;
        }

        public void SetProxy(String ip, int port) {
            this.proxy = new KeyValuePair<string, int>(ip, port);
        }

        public String ContentType {
            set { this.contentType = value; }
        }

        public void Start() {

            // This assigns a process-wide static, so it affects every HttpWebRequest in the
            // process, not only this one.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);

            LogUtils.d("Handle Http Request Start");
            request = WebRequest.Create(url) as HttpWebRequest;
            request.Timeout = this.timeout;
            request.Method = this.method;
            request.UserAgent = "  Mozilla/5.0 (Windows NT 6.1; WOW64; rv:33.0) Gecko/20100101 Firefox/33.0";

            // Setting Proxy to null bypasses any system proxy unless SetProxy supplied one.
            request.Proxy = null;
            if (proxy.Key != null) {
                request.Proxy = new WebProxy(proxy.Key, proxy.Value);
            }

            if (contentType != null) {
                request.ContentType = contentType;
            }

            if (range != -1) {
                // With a positive value, the server is asked for bytes from that offset to the
                // end.
                request.AddRange(range);
            }

            try {
                // The POST body has to be written before BeginGetResponse is called.
                if (method.Equals("POST")) {
                    WritePostData();
                }

                AsyncCallback callback = new AsyncCallback(OnResponse);
                request.BeginGetResponse(callback, null);
            } catch (System.Exception exception) {
                // This failure path uses the default isEnd of true, so the receiver gets a single
                // terminal error.
                CallBack(ERR_EXCEPTION, null);
                if (request != null) {
                    request.Abort();
                }
            }
        }

        public void Stop() {
            if (request != null) {
                request.Abort();
            }
        }

        protected void OnResponse(IAsyncResult result) {
            HttpWebResponse response = null;
            try {
                // HttpWebRequest throws a WebException for error statuses such as 404, which lands
                // in the catch below.
                response = request.EndGetResponse(result) as HttpWebResponse;
                LogUtils.d("StatusCode: " + response.StatusCode);
                if (response.StatusCode == HttpStatusCode.OK) {
                    if ("HEAD".Equals(method)) {
                        CallBack((int)response.StatusCode, null);
                        response.Close();
                        return ;
                    }
                    Stream st = response.GetResponseStream();
                    int readbytes = 0;
                    byte[] readBytes = new Byte[1024 * 1024 * 100];

                    // Read returns whatever is available, and the buffer is reused, so each block
                    // is copied into a new array. For example, 3000 bytes arriving as 1024 and
                    // 1976 produce two callbacks.
                    while ((readbytes = st.Read(readBytes, 0, readBytes.Length)) > 0) {
                        LogUtils.d("download Length: " + readbytes);
                        byte[] chunk = new byte[readbytes];
                        Array.Copy(readBytes, chunk, readbytes);
                        CallBack(ERR_SUCCESS, chunk, false);
                    }
                    st.Close();
                    response.Close();
                    request.Abort();
                    LogUtils.d("download complete: " + readbytes);
                    // readbytes is always 0 here. The null data with isEnd true marks that the
                    // whole stream has been delivered.
                    CallBack(ERR_SUCCESS, null,true);
                } else {
                    // Any status that did not throw but is not 200, such as 204, ends here.
                    CallBack(ERR_EXCEPTION, null,true);
                }
            } catch (System.Exception exception) {
                // Chunks may already have been delivered before this point, so the receiver can
                // see audio followed by an error end. Stop's Abort also arrives here.
                CallBack(ERR_EXCEPTION, null,true);
                LogUtils.d("TTS Exception: " + exception.ToString());
                if (request != null) {
                    request.Abort();
                }
                if (response != null) {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// isEnd defaults to true, so calls that report a single result mark the end of the
        /// exchange.
        /// </summary>
        private void CallBack(int code, byte[] ttsDataInBytes,bool isEnd=true) {
            if (callback != null) {
                callback(code, ttsDataInBytes, isEnd);
            }
        }

        /// <summary>
        /// If both a byte body and form text are set, only the byte body is sent.
        /// </summary>
        private void WritePostData() {
            if (mPostData != null && mPostData.Length > 0) {
                using (Stream reqStream = request.GetRequestStream()) {
                    try {
                        reqStream.Write(mPostData, 0, mPostData.Length);
                        reqStream.Close();
                    } catch (WebException e) {
                        LogUtils.d("WebException: " + e.Message);
                    }
                }
            } else if (postBuilder != null && postBuilder.Length > 0) {
                byte[] reqData = Encoding.UTF8.GetBytes(postBuilder.ToString());
                Stream reqStream = request.GetRequestStream();
                reqStream.Write(reqData, 0, reqData.Length);
                reqStream.Close();
            }
        }

        /// <summary>
        /// Every UTF-8 byte is encoded, letters included, so "a b" becomes "%61%20%62".
        /// </summary>
        private String UrlEncode(String value) {
            StringBuilder sb = new StringBuilder();
            byte[] byStr = System.Text.Encoding.UTF8.GetBytes(value);

            for (int i = 0; i < byStr.Length; i++) {
                sb.Append(@"%" + byStr[i].ToString("x2"));
            }
            return (sb.ToString());
        }

        public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
            
            bool isOk = true;
            // A name mismatch or a missing certificate is rejected at once, without looking at the
            // chain.
            if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != 0)
            {
                return false;
            }
            // If there are errors in the certificate chain, look at each error to determine the cause.
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                // This runs only when some other policy error exists. Entries whose only problem
                // is an unknown revocation status are skipped.
                for (int i = 0; i < chain.ChainStatus.Length; i++)
                {
                    if (chain.ChainStatus[i].Status == X509ChainStatusFlags.RevocationStatusUnknown)
                    {
                        continue;
                    }
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                        | X509VerificationFlags.IgnoreEndRevocationUnknown
                        | X509VerificationFlags.IgnoreRootRevocationUnknown
                        | X509VerificationFlags.IgnoreCtlSignerRevocationUnknown;
                    // The chain is rebuilt with online revocation checking that ignores unknown
                    // revocation, and the first failed build rejects the certificate.
                    bool chainIsValid = chain.Build((X509Certificate2)certificate);
                    if (!chainIsValid)
                    {
                        isOk = false;
                        break;
                    }
                }
            }
            return isOk;
        }
    }
}
