// Stand-in for the Unity engine: WWW and WWWForm do real HTTP through HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task request;
        private byte[] data = new byte[0];
        private string failure;

        public WWW(string url) { request = Run(() => client.GetAsync(url)); }
        public WWW(string url, WWWForm form) { request = Run(() => client.PostAsync(url, form.content)); }

        private async Task Run(Func<Task<HttpResponseMessage>> send)
        {
            try
            {
                HttpResponseMessage response = await send();
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { failure = e.Message; }
        }

        internal bool isDone { get { return request.IsCompleted; } }

        /** Waits for the answer, so that a run sees it one frame after the request whatever the network's speed. */
        internal bool WaitDone()
        {
            try { request.Wait(TimeSpan.FromSeconds(15)); } catch (AggregateException) { }
            return isDone;
        }
        public byte[] bytes { get { return isDone ? data : new byte[0]; } }
        public string error { get { return isDone ? failure : null; } }
        /// <summary>
        /// Dispose does nothing here, so a pending request runs on, unlike Unity's WWW, which
        /// aborts an unfinished download.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class WWWForm
    {
        internal readonly MultipartFormDataContent content = new MultipartFormDataContent();
        public void AddBinaryData(string fieldName, byte[] contents) { content.Add(new ByteArrayContent(contents), fieldName, fieldName + ".dat"); }
    }
}
