// Stand-in for Unity's UnityWebRequest (not Unity's code), doing real HTTP. The request runs to its
// end inside Send (the stand-in player has no network thread); offline (the host's network state)
// it fails as a network error without connecting.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request here gives up after 10 seconds and reports "Request timeout". Unity's
        /// default timeout of 0 means there is no limit.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly string method;
        private string body;

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }

        private UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandler { text = string.Empty };
        }

        /// <summary>A form POST of postData.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST");
            // postData is sent exactly as given here. Unity's Post escapes the string before
            // sending it.
            request.body = postData;
            return request;
        }

        public object Send()
        {
            try
            {
                if (Application.internetReachability == NetworkReachability.NotReachable) throw new HttpRequestException("Cannot resolve destination host");
                HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
                message.Content = new StringContent(body ?? string.Empty, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
                using (HttpResponseMessage response = client.SendAsync(message).GetAwaiter().GetResult())
                {
                    downloadHandler.text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if ((int)response.StatusCode >= 400) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is HttpRequestException ? e.Message : "Request timeout";
            }
            isDone = true;
            return null;
        }

        public void Dispose() { }
    }
}
