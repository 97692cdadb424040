// Stand-in for UnityWebRequest and WWW: real HTTP requests made off the main thread, polled by
// coroutines through isDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request here times out after 10 seconds, while a UnityWebRequest has no timeout
        /// unless its timeout property is set.
        /// </summary>
        internal static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string m_Method;
        readonly HttpContent m_Content;
        UnityWebRequestAsyncOperation m_Operation;

        public UnityWebRequest(string url, string method, HttpContent content)
        {
            this.url = url;
            m_Method = method;
            m_Content = content;
            downloadHandler = new DownloadHandler();
        }

        public string url { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public bool isDone { get { return m_Operation != null && m_Operation.isDone; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", null); }

        /// <summary>Posts the text as an application/x-www-form-urlencoded body.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            // The text is sent exactly as given, while Unity's Post(string, string) URL-encodes
            // the form data before sending it.
            return new UnityWebRequest(uri, "POST",
                new StringContent(postData ?? string.Empty, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(m_Method), url) { Content = m_Content })
                    using (HttpResponseMessage res = await s_Client.SendAsync(msg))
                    {
                        responseCode = (long)res.StatusCode;
                        downloadHandler.m_Data = await res.Content.ReadAsByteArrayAsync();
                        if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + res.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.InnerException != null ? e.InnerException.Message : e.Message;
                }
                m_Operation.progress = 1f;
                m_Operation.isDone = true;
            });
            return m_Operation;
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity's releases the request's native
        /// resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly Networking.UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = Networking.UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public bool isDone { get { return m_Request.isDone; } }
        public string text { get { return isDone ? m_Request.downloadHandler.text : string.Empty; } }
        public string error { get { return m_Request.error; } }
        public override bool keepWaiting { get { return !isDone; } }
    }
}
