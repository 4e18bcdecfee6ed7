// Plain stand-in for the engine (UnityEngine): WWW and WWWForm, real requests (http:// to hosts mapped onto this machine, file://, jar:file:// into a package zip).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A request that starts when it is made. http:// goes only to this machine: its host must be
    /// mapped by Host.MapHost (or be localhost/127.0.0.1), the URL staying as written; a file://
    /// path is read from disk; jar:file://PACKAGE!/NAME is the entry NAME of the zip file PACKAGE
    /// (an Android package). A file is read at once; an http request is done at the start of the
    /// frame after the one it was made in (the host waits for its answer there). On failure
    /// error says why and text is null.
    /// </summary>
    public sealed class WWW : IYieldUntilDone
    {
        sealed class Result
        {
            public byte[] bytes;
            public string error;
        }

        static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false, UseCookies = false }) {
            Timeout = TimeSpan.FromSeconds(30)
        };
        static readonly List<WWW> pending = new List<WWW>();

        Task<Result> m_Request;
        Result m_Result;

        public WWW(string url) : this(url, null)
        {
        }

        /// <summary>With a form the request is an http POST of its fields.</summary>
        public WWW(string url, WWWForm form)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)) {
                m_Request = Send(url, form);
                pending.Add(this);
            } else if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase)) {
                m_Result = ReadPackage(url.Substring("jar:file://".Length));
            } else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
                m_Result = ReadFile(url.Substring("file://".Length));
            } else {
                m_Result = new Result { error = "Unsupported URL: " + url };
            }
        }

        public bool isDone
        {
            get { return m_Result != null; }
        }

        public string error
        {
            get { return m_Result == null ? null : m_Result.error; }
        }

        public byte[] bytes
        {
            get {
                if (m_Result == null)
                    return null;
                return m_Result.bytes ?? new byte[0];
            }
        }

        /// <summary>The answer as UTF-8 text; null until done and when the request failed.</summary>
        public string text
        {
            get {
                if (m_Result == null || m_Result.error != null)
                    return null;
                return Encoding.UTF8.GetString(m_Result.bytes).TrimStart('\uFEFF');
            }
        }

        static async Task<Result> Send(string url, WWWForm form)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                return new Result { error = "Malformed URL: " + url };
            string host;
            int port;
            if (!Host.TryMapHost(uri.Host, out host, out port)) {
                if (!uri.IsLoopback)
                    return new Result { error = "Couldn't resolve host '" + uri.Host + "' (not mapped to this machine)" };
                host = "127.0.0.1";
                port = uri.Port;
            }
            UriBuilder target = new UriBuilder(uri);
            target.Host = host;
            target.Port = port;
            HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target.Uri);
            request.Headers.Host = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
            if (form != null)
                request.Content = form.Content();
            try {
                using (HttpResponseMessage response = await http.SendAsync(request)) {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        return new Result { bytes = body, error = (int)response.StatusCode + " " + response.ReasonPhrase };
                    return new Result { bytes = body };
                }
            } catch (HttpRequestException e) {
                return new Result { error = e.Message };
            } catch (TaskCanceledException) {
                return new Result { error = "Request timed out" };
            }
        }

        static Result ReadFile(string path)
        {
            try {
                return new Result { bytes = File.ReadAllBytes(path) };
            } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                return new Result { error = "Couldn't open file " + path };
            }
        }

        // PACKAGE!/NAME: the entry NAME inside the zip file PACKAGE.
        static Result ReadPackage(string location)
        {
            int bang = location.IndexOf("!/", StringComparison.Ordinal);
            if (bang < 0)
                return new Result { error = "Malformed jar URL: jar:file://" + location };
            string package = location.Substring(0, bang);
            string name = location.Substring(bang + 2);
            try {
                using (ZipArchive zip = ZipFile.OpenRead(package)) {
                    ZipArchiveEntry entry = zip.GetEntry(name);
                    if (entry == null)
                        return new Result { error = "Couldn't open file " + name + " in " + package };
                    using (Stream stream = entry.Open())
                    using (MemoryStream copy = new MemoryStream()) {
                        stream.CopyTo(copy);
                        return new Result { bytes = copy.ToArray() };
                    }
                }
            } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidDataException) {
                return new Result { error = "Couldn't open package " + package };
            }
        }

        // Start of a frame: every request made before now is waited for and done.
        internal static void FinishPending()
        {
            foreach (WWW www in pending.ToArray()) {
                www.m_Result = www.m_Request.GetAwaiter().GetResult();
                pending.Remove(www);
            }
        }

        internal static void ForgetPending()
        {
            pending.Clear();
        }
    }

    /// <summary>Fields posted with a WWW, sent url-encoded.</summary>
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        internal HttpContent Content()
        {
            return new FormUrlEncodedContent(fields);
        }
    }
}
