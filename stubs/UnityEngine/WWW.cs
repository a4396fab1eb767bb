// Stand-in for Unity's WWW: a GET sent with HttpClient on a background task that the loop waits
// for (Engine.Track), the URL going through Engine.ResolveUrl, finished on the frame loop
// (Engine.Post); a CustomYieldInstruction, so `yield return www` waits until it is done.
using System;
using System.Buffers.Binary;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        byte[] bytes;

        public WWW(string url) { Engine.Track(Task.Run(() => Load(url))); }

        public bool isDone { get; private set; }
        public string error { get; private set; }   // null when the download succeeded
        public override bool keepWaiting => !isDone;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        // Lets the downloaded data go.
        public void Dispose() { bytes = null; }

        // A new blank texture on every call, the size of the image when the data is a PNG, else 1x1.
        public Texture2D texture =>
            bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G'
                ? new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20)))
                : new Texture2D(1, 1);

        // Form encoding: a space becomes '+', other reserved characters %XX of their UTF-8 bytes.
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        async Task Load(string url)
        {
            byte[] data = null;
            string err = null;
            try
            {
                using (HttpResponseMessage msg = await client.GetAsync(Engine.ResolveUrl(new Uri(url))))
                {
                    data = await msg.Content.ReadAsByteArrayAsync();
                    if (!msg.IsSuccessStatusCode) err = (int)msg.StatusCode + " " + msg.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e.Message; }
            Engine.Post(() => { bytes = data; error = err; isDone = true; });
        }
    }
}
