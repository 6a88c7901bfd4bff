// Replacement for the HTTP plugin's disk-cached fetch the book shelf uses: a synchronous GET revalidated with If-Modified-Since.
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
        public bool isDone;
        public bool fromCache;
        public Request request;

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

        public DiskCacheOperation Fetch(Request request, string folder, string fileName)
        {
            DiskCacheOperation operation = new DiskCacheOperation();
            operation.request = request;
            operation.fromCache = true;
            string path = Application.persistentDataPath + "/bscache/" + folder + "/" + fileName;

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

            operation.isDone = true;
            return operation;
        }
    }
}
