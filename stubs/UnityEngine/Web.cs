// Stand-in for Unity's web requests (WWW, UnityWebRequest, DownloadHandler): real HTTP with HttpClient. With the
// setting UNITY_WEB (e.g. http://127.0.0.1:8080) every request goes to that address instead, keeping the original
// host in the Host header and the original path and query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>One HTTP exchange run in the background; the frame loop polls IsDone.</summary>
    internal sealed class WebExchange
    {
        /// <summary>
        /// Each WWW or UnityWebRequest.Send starts one WebExchange, which runs the request on a
        /// background task. It reads the body in 16 KB chunks, counting bytes for Progress, and
        /// sets IsDone only after Data, status and Error. The frame loop merely polls. A request
        /// that fails before an answer keeps StatusCode 0. Unlike Unity, which sets no timeout on
        /// either class, a request fails with an error after 60 seconds.
        /// </summary>
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private long m_received;
        private long m_length = -1;
        private volatile bool m_done;

        public byte[] Data { get; private set; }
        public long StatusCode { get; private set; }
        public string StatusLine { get; private set; }
        public string Error { get; private set; }
        public bool IsDone { get { return m_done; } }
        public float Progress { get { return m_done ? 1.0f : m_length > 0 ? (float)Interlocked.Read(ref m_received) / m_length : 0.0f; } }

        public WebExchange(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            Task.Run(() => run(url, method, body, headers));
        }

        /// <summary>The request for the URL, sent to UNITY_WEB when that is set.</summary>
        internal static HttpRequestMessage make_request(string url, string method)
        {
            var uri = new Uri(url);
            string web = Environment.GetEnvironmentVariable("UNITY_WEB");
            if (string.IsNullOrEmpty(web)) return new HttpRequestMessage(new HttpMethod(method), uri);
            var request = new HttpRequestMessage(new HttpMethod(method), new Uri(web.TrimEnd('/') + uri.PathAndQuery));
            request.Headers.Host = uri.Authority;
            return request;
        }

        private async Task run(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            try
            {
                var request = make_request(url, method);
                if (body != null)
                {
                    request.Content = new ByteArrayContent(body);
                }
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
                using (var response = await s_client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
                {
                    StatusCode = (long)response.StatusCode;
                    StatusLine = "HTTP/" + response.Version + " " + StatusCode + " " + response.ReasonPhrase;
                    m_length = response.Content.Headers.ContentLength ?? -1;
                    var data = new MemoryStream();
                    using (var stream = await response.Content.ReadAsStreamAsync(m_cancel.Token))
                    {
                        var buffer = new byte[16384];
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, m_cancel.Token)) > 0)
                        {
                            data.Write(buffer, 0, read);
                            Interlocked.Add(ref m_received, read);
                        }
                    }
                    Data = data.ToArray();
                    if (!response.IsSuccessStatusCode) Error = StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                Error = e.GetBaseException().Message;
                Data = new byte[0];
            }
            m_done = true;
        }

        public void cancel() { m_cancel.Cancel(); }
    }

    public class DownloadHandler
    {
        private readonly WebExchange m_exchange;

        internal DownloadHandler(WebExchange exchange) { m_exchange = exchange; }

        public byte[] data { get { return m_exchange != null && m_exchange.IsDone ? m_exchange.Data : null; } }
    }

    public class UnityWebRequest : IDisposable
    {
        private WebExchange m_exchange;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

        public AsyncOperation Send()
        {
            m_exchange = new WebExchange(url, method, null, null);
            // Unlike Unity, where this operation finishes with the request, the returned
            // AsyncOperation reports isDone at once, so yielding it does not wait; poll isDone
            // instead.
            return new AsyncOperation();
        }

        public bool isDone { get { return m_exchange != null && m_exchange.IsDone; } }

        public float downloadProgress { get { return m_exchange == null ? 0.0f : m_exchange.Progress; } }

        public long responseCode { get { return isDone ? m_exchange.StatusCode : 0; } }

        /// <summary>As in Unity 5: true for a system error (no answer), not for an HTTP error status.</summary>
        public bool isError { get { return isDone && m_exchange.StatusCode == 0; } }

        public string error { get { return isDone ? m_exchange.Error : null; } }

        public DownloadHandler downloadHandler { get { return new DownloadHandler(m_exchange); } }

        public void Dispose() { if (m_exchange != null && !m_exchange.IsDone) m_exchange.cancel(); }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly WebExchange m_exchange;

        public WWW(string url)
        {
            this.url = url;
            m_exchange = new WebExchange(url, "GET", null, null);
        }

        /// <summary>A POST of the data with the given headers.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_exchange = new WebExchange(url, "POST", postData, headers);
        }

        /// <summary>The response's headers; "STATUS" holds its status line.</summary>
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                // Unlike Unity, no other response header is given.
                var headers = new Dictionary<string, string>();
                if (isDone && m_exchange.StatusLine != null) headers["STATUS"] = m_exchange.StatusLine;
                return headers;
            }
        }

        public string url { get; private set; }

        public bool isDone { get { return m_exchange.IsDone; } }

        public override bool keepWaiting { get { return !isDone; } }

        public string error { get { return isDone ? m_exchange.Error : null; } }

        public byte[] bytes { get { return isDone ? m_exchange.Data : new byte[0]; } }

        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        /// <summary>
        /// Unity's EscapeURL writes a space as '+', while EscapeDataString writes %20.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? string.Empty); }

        public void Dispose() { if (!isDone) m_exchange.cancel(); }
    }
}
