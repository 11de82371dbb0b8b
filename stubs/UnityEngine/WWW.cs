// Stands in for the Unity engine: WWW and WWWForm doing real HTTP; UNITY_URL_REDIRECT rewrites URL prefixes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly StringBuilder sb = new StringBuilder();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public void AddField(string fieldName, string value)
        {
            if (sb.Length > 0) sb.Append('&');
            sb.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(sb.ToString());
    }

    // The request completes in the constructor, so frames stay deterministic; yielding it resumes next frame.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public string error { get; private set; }
        public bool isDone => true;
        public override bool keepWaiting => false;
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(Redirect(url));
                req.Timeout = 30000;
                if (headers != null)
                    foreach (var h in headers)
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
                        else if (h.Key.Equals("User-Agent", StringComparison.OrdinalIgnoreCase)) req.UserAgent = h.Value;
                        else req.Headers[h.Key] = h.Value;
                if (postData != null)
                {
                    req.Method = "POST";
                    if (req.ContentType == null) req.ContentType = "application/x-www-form-urlencoded";
                    using (var s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
                }
                HttpWebResponse res;
                try { res = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e) when (e.Response is HttpWebResponse r) { res = r; error = (int)r.StatusCode + " " + r.StatusDescription; }
                using (res)
                using (var s = res.GetResponseStream())
                using (var m = new MemoryStream())
                {
                    s.CopyTo(m);
                    bytes = m.ToArray();
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        internal static string Redirect(string url)
        {
            var env = Environment.GetEnvironmentVariable("UNITY_URL_REDIRECT");
            if (string.IsNullOrEmpty(env)) return url;
            foreach (var pair in env.Split(';'))
            {
                int i = pair.IndexOf('=');
                // Not a Unity member: each semicolon-separated pair is "prefix=replacement", and
                // only the first pair whose prefix starts the URL is used; since i is also the
                // prefix length, the pair "ab=xy" turns the URL "abc" into "xy" plus "c", giving
                // "xyc".
                if (i > 0 && url.StartsWith(pair.Substring(0, i), StringComparison.Ordinal)) return pair.Substring(i + 1) + url.Substring(i);
            }
            return url;
        }

        /// <summary>
        /// Empty here because the request already finished in the constructor; Unity's WWW aborts a
        /// pending request and frees it.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    // Only imported by the code; a type keeps the namespace in the assembly.
    static class NetworkingNamespace { }
}
