// Stand-in for Unity's WWW, WWWForm, AudioClip and AudioSource (not Unity). WWW completes at once: file:// reads a file,
// http(s):// does a real request (POST when a form or body is given), jar:file://A!/B reads entry B of zip A (or file A/B
// when A is a folder). No sound is played.
using System;
using System.Collections;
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

        public WWW(string url) { Fetch(url, null, null); }
        public WWW(string url, WWWForm form) { Fetch(url, form.data, form.headers); }
        public WWW(string url, byte[] postData) { Fetch(url, postData, null); }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { Fetch(url, postData, headers); }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            Fetch(url, postData, headers == null ? null : headers.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value?.ToString()));
        }

        void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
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
                else if (url.StartsWith("http://") || url.StartsWith("https://")) Http(postData, headers);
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

        void Http(byte[] postData, Dictionary<string, string> headers)
        {
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (var h in headers)
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                    else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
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
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public AudioClip audioClip { get { return new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; } }

        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<Tuple<string, byte[], string, string>> fields = new List<Tuple<string, byte[], string, string>>();
        readonly string boundary = "unity-stand-in-" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) { fields.Add(Tuple.Create(fieldName, Encoding.UTF8.GetBytes(value ?? ""), (string)null, (string)null)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            fields.Add(Tuple.Create(fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } };
            }
        }

        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Item1) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.Item2)))));
                var ms = new MemoryStream();
                Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                foreach (var f in fields)
                {
                    w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"");
                    if (f.Item3 != null) w("; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4);
                    w("\r\n\r\n");
                    ms.Write(f.Item2, 0, f.Item2.Length);
                    w("\r\n");
                }
                w("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1f;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        public bool isPlaying { get { return startedAt >= 0f && (loop || clip != null && Time.time < startedAt + clip.length); } }
        public void Play() { startedAt = Time.time; }
        public void Stop() { startedAt = -1f; }
    }
}
