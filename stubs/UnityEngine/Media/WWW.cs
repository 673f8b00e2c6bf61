// Stand-in for Unity's UnityEngine (engine not available here): WWW; downloads a URL in the background (file:// URLs
// are read at once) and is yielded from coroutines until done.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        volatile bool done;
        byte[] m_Bytes;
        string m_Error;

        public WWW(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
            {
                try { m_Bytes = File.ReadAllBytes(uri.LocalPath); }
                catch (Exception e) { m_Error = "Couldn't open file " + uri.LocalPath + ": " + e.Message; }
                done = true;
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false))
                    {
                        byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (r.IsSuccessStatusCode) m_Bytes = body;
                        else m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e) { m_Error = e.GetBaseException().Message; }
                done = true;
            });
        }

        public override bool keepWaiting { get { return !done; } }

        // Null on success, a message on failure or a non-2xx answer.
        public string error { get { return done ? m_Error : null; } }

        // A texture of the downloaded image's size (null while loading or after an error); as in Unity, each read
        // makes a new texture.
        public Texture2D texture
        {
            get
            {
                if (!done || m_Bytes == null) return null;
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(m_Bytes);
                return t;
            }
        }

        public void Dispose() { }
    }
}
