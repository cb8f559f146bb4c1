// Stand-in for Unity's WWW and WWWForm: real HTTP, done at once (5 s timeout), to loopback hosts only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = true })
        {
            Timeout = TimeSpan.FromSeconds(5)
        };

        byte[] data = new byte[0];
        Texture2D tex;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            error = Fetch(postData, headers);
            isDone = true;
        }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

        // A placeholder of the image's size (PNG header), else 8x8 like Unity's "?" texture.
        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                    tex = png ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
                }
                return tex;
            }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        string Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            Uri uri;
            // file: URLs give "unsupported URL" in this stub, unlike Unity's WWW, which reads
            // them.
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                return "unsupported URL";
            // This machine talks to itself only: other hosts are never contacted.
            IPAddress ip;
            bool loopback = uri.IsLoopback || (IPAddress.TryParse(uri.Host.Trim('[', ']'), out ip) && IPAddress.IsLoopback(ip));
            if (!loopback)
                return "network unreachable";
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
                if (postData != null)
                    request.Content = new ByteArrayContent(postData);
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using (HttpResponseMessage response = Client.Send(request))
                using (Stream body = response.Content.ReadAsStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    body.CopyTo(ms);
                    data = ms.ToArray();
                    if ((int)response.StatusCode >= 400)
                        return (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                return null;
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                return "timed out";
            }
            catch (Exception e)
            {
                return e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        static int BigEndian(byte[] b, int i)
        {
            return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
        }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0)
                fields.Append('&');
            fields.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
