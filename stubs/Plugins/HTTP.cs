// Replacement for the HTTP plugin's disk-cached fetch the book shelf uses: a GET revalidated with If-Modified-Since.
// As on a device a download takes a moment: the GET is made (synchronously) once DiskCache.Latency seconds of real time
// have passed since Fetch, when isDone is next read.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
    public class Response
    {
        public int status;
    }

    public class Request
    {
        public string method;
        public string uri;
        public Response response;

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = uri;
        }
    }

    public class DiskCacheOperation : IEnumerator
    {
        public bool fromCache = true;
        public Request request;
        internal string path;
        internal float readyAt;
        private bool done;

        public bool isDone
        {
            get
            {
                if (!done && Time.realtimeSinceStartup >= readyAt)
                {
                    done = true;
                    DiskCache.Get(this);
                }
                return done;
            }
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !isDone;
        }

        public void Reset()
        {
        }
    }

    public class DiskCache
    {
        public static readonly DiskCache Instance = new DiskCache();

        private static readonly HttpClient client = new HttpClient();

        /// <summary>Seconds of real time a fetch takes.</summary>
        private const float Latency = 0.1f;

        public DiskCacheOperation Fetch(Request request, string folder, string fileName)
        {
            DiskCacheOperation operation = new DiskCacheOperation();
            operation.request = request;
            operation.path = Application.persistentDataPath + "/bscache/" + folder + "/" + fileName;
            operation.readyAt = Time.realtimeSinceStartup + Latency;
            return operation;
        }

        internal static void Get(DiskCacheOperation operation)
        {
            Request request = operation.request;
            string path = operation.path;
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(request.method.ToUpperInvariant()), request.uri);
                if (File.Exists(path))
                {
                    message.Headers.IfModifiedSince = File.GetLastWriteTimeUtc(path);
                }
                try
                {
                    using (HttpResponseMessage answer = client.Send(message))
                    {
                        request.response = new Response();
                        request.response.status = (int)answer.StatusCode;
                        if (answer.StatusCode == HttpStatusCode.OK)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(path));
                            using (FileStream file = File.Create(path))
                            {
                                answer.Content.ReadAsStream().CopyTo(file);
                            }
                            if (answer.Content.Headers.LastModified.HasValue)
                            {
                                File.SetLastWriteTimeUtc(path, answer.Content.Headers.LastModified.Value.UtcDateTime);
                            }
                            operation.fromCache = false;
                        }
                    }
                }
                catch (HttpRequestException)
                {
                }
                catch (TaskCanceledException)
                {
                }
            }
        }
    }
}
