// Stands in for the download server (CDN) the resource urls point at: a small HTTP/1.1 server on the
// loopback address that serves the built package zips under /res/<botId>/<file>, with HEAD and byte
// Range requests (206 / 416) so interrupted downloads can resume. Other stand-ins may add routes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Services
{
    public class FileServer : IDisposable
    {
        /// <summary>A route answers a path (without query) with a file to send, or null for 404.</summary>
        public delegate string Route(string path, string query);

        public sealed class Reply
        {
            public int Status = 200;
            public string ContentType = "application/octet-stream";
            public byte[] Body = new byte[0];
            /// <summary>When set, the file is sent instead of Body (with Range support).</summary>
            public string FilePath;
        }

        readonly TcpListener listener;
        readonly List<(string prefix, Func<string, string, Reply> handler)> routes = new List<(string, Func<string, string, Reply>)>();
        readonly Action<string> log;
        volatile bool stopped;

        public string Host { get; }
        public int Port { get; }
        public string BaseUrl => "http://" + Host + ":" + Port;
        /// <summary>While false every request is refused with 503 (the "server stops" case).</summary>
        public volatile bool Available = true;

        public FileServer(string host, int port, Action<string> log = null)
        {
            this.log = log ?? (s => UnityEngine.Debug.Log(s));
            Host = host;
            listener = new TcpListener(IPAddress.Parse(host), port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "FileServer" }.Start();
        }

        /// <summary>Serves files: paths starting with prefix go to map, which returns a file path or null.</summary>
        public void AddFiles(string prefix, Route map)
        {
            AddRoute(prefix, (path, query) =>
            {
                string file = map(path.Substring(prefix.Length), query);
                return file != null && File.Exists(file) ? new Reply { FilePath = file } : null;
            });
        }

        /// <summary>Adds a computed route; a null reply is a 404.</summary>
        public void AddRoute(string prefix, Func<string, string, Reply> handler)
        {
            lock (routes) routes.Add((prefix, handler));
        }

        void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream s = client.GetStream();
                    string head = ReadHead(s);
                    if (head == null) return;
                    string[] lines = head.Split("\r\n");
                    string[] first = lines[0].Split(' ');
                    string method = first[0], target = first.Length > 1 ? first[1] : "/";
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int c = lines[i].IndexOf(':');
                        if (c > 0) headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
                    }
                    int q = target.IndexOf('?');
                    string path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));
                    string query = q < 0 ? "" : target.Substring(q + 1);
                    if (!Available) { Send(s, method, 503, "text/plain", Encoding.UTF8.GetBytes("unavailable"), null); log("[http] " + method + " " + target + " -> 503"); return; }

                    Reply reply = null;
                    lock (routes)
                        foreach (var r in routes)
                            if (path.StartsWith(r.prefix, StringComparison.Ordinal)) { reply = r.handler(path, query); if (reply != null) break; }
                    if (reply == null) { Send(s, method, 404, "text/plain", Encoding.UTF8.GetBytes("not found"), null); log("[http] " + method + " " + target + " -> 404"); return; }
                    if (reply.FilePath == null) { Send(s, method, reply.Status, reply.ContentType, reply.Body, null); log("[http] " + method + " " + target + " -> " + reply.Status + " " + reply.Body.Length + " bytes"); return; }

                    byte[] data = File.ReadAllBytes(reply.FilePath);
                    long total = data.Length, from = 0, to = total - 1;
                    int status = 200;
                    if (headers.TryGetValue("Range", out string range) && range.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first range in a comma-separated list is served, as a
                        // single-part 206 with one Content-Range header; an HTTP/1.1 server that
                        // honours several ranges sends them together in one multipart/byteranges
                        // body.
                        string spec = range.Substring(6).Split(',')[0].Trim();
                        int dash = spec.IndexOf('-');
                        string a = spec.Substring(0, dash), b = spec.Substring(dash + 1);
                        if (a.Length == 0) { from = Math.Max(0, total - long.Parse(b, CultureInfo.InvariantCulture)); }
                        else { from = long.Parse(a, CultureInfo.InvariantCulture); if (b.Length > 0) to = Math.Min(total - 1, long.Parse(b, CultureInfo.InvariantCulture)); }
                        if (from >= total || from > to)
                        {
                            Send(s, method, 416, "text/plain", new byte[0], "Content-Range: bytes */" + total);
                            log("[http] " + method + " " + target + " Range " + spec + " -> 416");
                            return;
                        }
                        status = 206;
                    }
                    byte[] part = new byte[to - from + 1];
                    Array.Copy(data, from, part, 0, part.Length);
                    Send(s, method, status, "application/zip", part, status == 206 ? "Content-Range: bytes " + from + "-" + to + "/" + total : null);
                    log("[http] " + method + " " + target + (status == 206 ? " bytes " + from + "-" + to + "/" + total : "") + " -> " + status + " " + part.Length + " bytes");
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                }
            }
        }

        static string ReadHead(NetworkStream s)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                sb.Append((char)b);
                if (sb.Length >= 4 && sb[sb.Length - 1] == '\n' && sb[sb.Length - 2] == '\r' && sb[sb.Length - 3] == '\n' && sb[sb.Length - 4] == '\r')
                    return sb.ToString(0, sb.Length - 4);
                if (sb.Length > 65536) return null;
            }
            return null;
        }

        static void Send(NetworkStream s, string method, int status, string type, byte[] body, string extraHeader)
        {
            var h = new StringBuilder();
            h.Append("HTTP/1.1 ").Append(status).Append(' ').Append(Reason(status)).Append("\r\n");
            h.Append("Content-Type: ").Append(type).Append("\r\n");
            h.Append("Content-Length: ").Append(body.Length).Append("\r\n");
            h.Append("Accept-Ranges: bytes\r\n");
            if (extraHeader != null) h.Append(extraHeader).Append("\r\n");
            // Each connection carries exactly one request, because every reply says Connection:
            // close and Serve disposes the client after it; by contrast, HTTP/1.1 keeps
            // connections open by default.
            h.Append("Connection: close\r\n\r\n");
            byte[] hb = Encoding.ASCII.GetBytes(h.ToString());
            s.Write(hb, 0, hb.Length);
            if (method != "HEAD") s.Write(body, 0, body.Length);
            s.Flush();
        }

        static string Reason(int status) => status switch
        {
            200 => "OK", 206 => "Partial Content", 404 => "Not Found", 416 => "Range Not Satisfiable", 503 => "Service Unavailable", _ => "Status",
        };

        public void Dispose()
        {
            stopped = true;
            try { listener.Stop(); } catch (Exception) { }
        }
    }
}
