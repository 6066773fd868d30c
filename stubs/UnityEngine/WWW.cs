// Stand-in for UnityEngine.WWW and WWWForm: real HTTP (GET, form POST) and local file reads, with hosts rewritten by STUB_HOSTS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public WWWForm()
        {
        }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>Requests started and not yet done (the host's loop waits for them).</summary>
        public static int InFlight { get { return inFlight; } }
        /// <summary>When non-null, used instead of the STUB_HOSTS environment variable.</summary>
        public static string HostsOverride;

        private static int inFlight;
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private byte[] resultBytes = new byte[0];
        private string resultError;

        public WWW(string url)
        {
            Start(url, null);
        }

        public WWW(string url, WWWForm form)
        {
            Start(url, form);
        }

        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress is only ever 0 or 1 here, while Unity reports fractions as a download proceeds.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public byte[] bytes { get { return done ? resultBytes : new byte[0]; } }
        public string error { get { return done ? resultError : null; } }
        public string text { get { return done ? DecodeText(resultBytes) : ""; } }
        public override bool keepWaiting { get { return !done; } }

        public void Dispose()
        {
            if (!done) cancel.Cancel();
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        private void Start(string url, WWWForm form)
        {
            Interlocked.Increment(ref inFlight);
            Task.Run(() => Run(url, form));
        }

        private async Task Run(string url, WWWForm form)
        {
            try
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
                    await Request(Rewrite(uri), form);
                else
                    ReadFile(uri != null && uri.IsFile ? uri.LocalPath : url);
            }
            catch (OperationCanceledException) when (cancel.IsCancellationRequested)
            {
                resultError = "Request aborted";
            }
            catch (TaskCanceledException)
            {
                resultError = "Request timeout";
            }
            catch (HttpRequestException e)
            {
                resultError = NetworkError(e);
            }
            catch (Exception e)
            {
                resultError = e.Message;
            }
            finally
            {
                done = true;
                Interlocked.Decrement(ref inFlight);
            }
        }

        private async Task Request(Uri uri, WWWForm form)
        {
            HttpResponseMessage response;
            if (form == null)
                response = await client.GetAsync(uri, cancel.Token);
            else
                response = await client.PostAsync(uri, new FormUrlEncodedContent(form.fields), cancel.Token);
            using (response)
            {
                resultBytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                if (!response.IsSuccessStatusCode)
                {
                    string reason = string.IsNullOrEmpty(response.ReasonPhrase) ? response.StatusCode.ToString() : response.ReasonPhrase;
                    resultError = (int)response.StatusCode + " " + reason;
                }
            }
        }

        private void ReadFile(string path)
        {
            if (!File.Exists(path))
            {
                resultError = "Couldn't open file " + path;
                return;
            }
            resultBytes = File.ReadAllBytes(path);
        }

        private static string NetworkError(HttpRequestException e)
        {
            SocketException socket = e.InnerException as SocketException;
            if (socket != null && socket.SocketErrorCode == SocketError.HostNotFound) return "Cannot resolve destination host";
            if (socket != null && socket.SocketErrorCode == SocketError.TryAgain) return "Cannot resolve destination host";
            if (e.HttpRequestError == HttpRequestError.NameResolutionError) return "Cannot resolve destination host";
            if (e.HttpRequestError == HttpRequestError.ConnectionError) return "Cannot connect to destination host";
            return e.Message;
        }

        private static string DecodeText(byte[] data)
        {
            string s = Encoding.UTF8.GetString(data);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        // STUB_HOSTS: "host:port=newhost:port,host=newhost[:port],..."; a key with a port matches that host and port,
        // a key without one matches the host on any port. A rewritten https URL becomes http.
        internal static Uri Rewrite(Uri uri)
        {
            string setting = HostsOverride ?? Environment.GetEnvironmentVariable("STUB_HOSTS");
            if (string.IsNullOrEmpty(setting)) return uri;
            string hostPort = uri.Host + ":" + uri.Port;
            string target = null;
            foreach (string entry in setting.Split(','))
            {
                int eq = entry.IndexOf('=');
                if (eq < 0) continue;
                string key = entry.Substring(0, eq).Trim();
                string value = entry.Substring(eq + 1).Trim();
                bool withPort = key.Contains(":");
                if (withPort && string.Equals(key, hostPort, StringComparison.OrdinalIgnoreCase))
                {
                    target = value;
                    break;
                }
                if (!withPort && target == null && string.Equals(key, uri.Host, StringComparison.OrdinalIgnoreCase))
                    target = value;
            }
            if (target == null) return uri;

            UriBuilder b = new UriBuilder(uri);
            b.Scheme = "http";
            int colon = target.LastIndexOf(':');
            if (colon > 0)
            {
                b.Host = target.Substring(0, colon);
                b.Port = int.Parse(target.Substring(colon + 1), System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                b.Host = target;
                b.Port = uri.IsDefaultPort ? 80 : uri.Port;
            }
            return b.Uri;
        }
    }
}
