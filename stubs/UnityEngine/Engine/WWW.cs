// Stand-in for Unity's WWW, AudioClip and AudioSource (not Unity). WWW completes at once: file:// reads a file,
// http(s):// does a real request (POST when a body is given), jar:file://A!/B reads entry B of zip A (or file A/B
// when A is a folder). No sound is played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        public WWW(string url) { Fetch(url, null); }
        public WWW(string url, byte[] postData) { Fetch(url, postData); }

        void Fetch(string url, byte[] postData)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("jar:file://"))
                {
                    var rest = url.Substring(11);
                    int i = rest.IndexOf("!/");
                    string archive = rest.Substring(0, i), entry = rest.Substring(i + 2);
                    if (Directory.Exists(archive)) ReadFile(Path.Combine(archive, entry));
                    else using (var zip = ZipFile.OpenRead(archive))
                    {
                        var e = zip.GetEntry(entry);
                        if (e == null) { error = "Couldn't open file " + url; return; }
                        using (var s = e.Open()) using (var ms = new MemoryStream()) { s.CopyTo(ms); bytes = ms.ToArray(); }
                    }
                }
                else if (url.StartsWith("file://")) ReadFile(Uri.UnescapeDataString(url.Substring(7)));
                else if (url.StartsWith("http://") || url.StartsWith("https://")) Http(postData);
                else error = "<url> malformed";
            }
            catch (HttpRequestException ex) { error = "Cannot connect to destination host (" + ex.Message + ")"; }
            catch (System.Threading.Tasks.TaskCanceledException ex) { error = "Request timeout (" + ex.Message + ")"; }
            catch (IOException ex) { error = ex.Message; }
            catch (InvalidDataException ex) { error = ex.Message; }
            catch (UnauthorizedAccessException ex) { error = ex.Message; }
        }

        void ReadFile(string path)
        {
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        void Http(byte[] postData)
        {
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            using (var resp = http.Send(req))
            {
                using (var ms = new MemoryStream()) { resp.Content.ReadAsStream().CopyTo(ms); bytes = ms.ToArray(); }
                foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
        }

        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public Texture2D texture
        {
            get
            {
                // If the bytes cannot be decoded, LoadImage fails and this returns a blank 2x2
                // texture, where Unity gives its small red question-mark image.
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        /// <summary>
        /// Unity decodes the downloaded audio into the clip; here the clip holds no sample data,
        /// only a name taken from the URL.
        /// </summary>
        public AudioClip audioClip { get { return new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; } }

        public void Dispose() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour { }
}
