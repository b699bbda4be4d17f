// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest.Get does a real HTTP GET with HttpClient;
// the request's AsyncOperation is finished on the main thread after the frame's Update once the reply is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal void Complete()
        {
            SetDone();
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request here times out after 15 seconds; a Unity request's timeout defaults to 0,
        /// meaning none.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        private static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();

        private Task<HttpResponseMessage> task;
        private UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }

        static UnityWebRequest()
        {
            PlayerLoop.onAfterUpdate += Poll;
            PlayerLoop.onReset += () => pending.Clear();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        // The reply is already released in Finish; nothing native is held.
        public void Dispose()
        {
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation();
            try
            {
                task = SendAsync(url);
            }
            catch (Exception e)
            {
                task = Task.FromException<HttpResponseMessage>(e);
            }
            pending.Add(this);
            return operation;
        }

        private static async Task<HttpResponseMessage> SendAsync(string url)
        {
            // The method property is never read: every request is sent as a GET, whereas Unity
            // sends the method the request holds.
            HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
            await response.Content.LoadIntoBufferAsync().ConfigureAwait(false);
            return response;
        }

        // Runs on the main thread: finish the requests whose reply has come.
        private static void Poll()
        {
            foreach (UnityWebRequest req in pending.ToArray())
            {
                if (req.task.IsCompleted)
                {
                    pending.Remove(req);
                    req.Finish();
                }
            }
        }

        private void Finish()
        {
            if (task.IsCompletedSuccessfully)
            {
                HttpResponseMessage response = task.Result;
                responseCode = (long)response.StatusCode;
                downloadHandler.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (isHttpError)
                {
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
                response.Dispose();
            }
            else
            {
                Exception e = task.Exception != null ? task.Exception.GetBaseException() : new TaskCanceledException();
                isNetworkError = true;
                error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
            isDone = true;
            operation.Complete();
        }
    }
}
