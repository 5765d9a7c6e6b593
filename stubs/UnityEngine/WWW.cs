// Stand-in for UnityEngine.WWW: real HTTP; hosts named in WWW_HOST_MAP (host=http://127.0.0.1:PORT,...) are sent to that address, path kept. A request is done at the first frame after its answer.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        const int Wall_Clock_Wait_Ms = 10000;
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> pending = new List<WWW>();

        readonly Task<HttpResponseMessage> _task;
        bool _waited;

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text { get; private set; }
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, MapHost(url));
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
            {
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            _task = client.SendAsync(request);
            pending.Add(this);
        }

        /// <summary>Applies WWW_HOST_MAP, as a hosts-file entry would.</summary>
        static string MapHost(string url)
        {
            string map = Environment.GetEnvironmentVariable("WWW_HOST_MAP");
            Uri uri = new Uri(url);
            if (string.IsNullOrEmpty(map)) return url;
            foreach (string entry in map.Split(','))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0 || !entry.Substring(0, eq).Trim().Equals(uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                return entry.Substring(eq + 1).Trim().TrimEnd('/') + uri.PathAndQuery;
            }
            return url;
        }

        /// <summary>Called by the engine before each frame: a request waits for its answer (up to ten wall-clock seconds once), so runs are repeatable.</summary>
        internal static void CompletePending()
        {
            foreach (WWW w in pending.ToArray())
            {
                if (!w._waited)
                {
                    w._waited = true;
                    // Blocks the frame for up to ten seconds on a request's first pass, so an
                    // answer usually arrives by the next frame; Unity's WWW never blocks the frame
                    // and finishes in the background.
                    try { w._task.Wait(Wall_Clock_Wait_Ms); } catch (AggregateException) { }
                }
                if (!w._task.IsCompleted) continue;
                pending.Remove(w);
                w.Finish();
            }
        }

        void Finish()
        {
            if (_task.IsFaulted || _task.IsCanceled)
            {
                Exception e = _task.Exception == null ? null : _task.Exception.GetBaseException();
                error = "Cannot connect to destination host" + (e == null ? "" : " (" + e.Message + ")");
                text = "";
            }
            else
            {
                HttpResponseMessage response = _task.Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            isDone = true;
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        /// <summary>
        /// This only drops the request from the per-frame check, so isDone stays false while the
        /// HTTP call still runs; Unity's Dispose aborts the download.
        /// </summary>
        public void Dispose() { pending.Remove(this); }
    }
}
