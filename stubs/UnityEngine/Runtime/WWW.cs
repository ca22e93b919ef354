// Stand-in for UnityEngine.WWW (engine not rebuilt): a real HTTP GET through .NET's HttpClient, run in the background;
// `yield return www` waits until it is done. LoadFromCacheOrDownload answers from the Caching folder when the url and
// version were stored before, else downloads and stores the bytes there if they are a valid bundle.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly string address;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly object bundleLock = new object();
        private volatile bool done;
        private volatile float downloaded;
        private string failure;
        private byte[] data;
        private AssetBundle bundle;
        private bool bundleRead;

        public WWW(string url)
        {
            address = url;
            Start(null);
        }

        private WWW(string url, string cacheFile)
        {
            address = url;
            if (File.Exists(cacheFile))
            {
                Finish(File.ReadAllBytes(cacheFile), null);
            }
            else
            {
                Start(cacheFile);
            }
        }

        /// <summary>Form-encodes the text as UTF-8 (space as '+', other reserved bytes as %xx).</summary>
        public static string EscapeURL(string s)
        {
            return HttpUtility.UrlEncode(s, Encoding.UTF8);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, Caching.EntryPath(url, version));
        }

        public string url
        {
            get { return address; }
        }

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>Download progress from 0 to 1 (1 once done, also after an error).</summary>
        public float progress
        {
            get { return done ? 1f : downloaded; }
        }

        /// <summary>Null while running and after success; the HTTP status ("404 Not Found") or the failure otherwise.</summary>
        public string error
        {
            get { return done ? failure : null; }
        }

        /// <summary>The body received (empty while running).</summary>
        public byte[] bytes
        {
            get { return done && data != null ? data : new byte[0]; }
        }

        /// <summary>The body read as a bundle (see AssetBundle); null while running or when it is not one.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!done)
                {
                    return null;
                }
                lock (bundleLock)
                {
                    if (!bundleRead)
                    {
                        bundle = AssetBundle.FromBytes(data);
                        if (bundle != null)
                        {
                            Uri parsed;
                            bundle.name = Path.GetFileName(Uri.TryCreate(address, UriKind.Absolute, out parsed) ? parsed.AbsolutePath : address);
                        }
                        bundleRead = true;
                    }
                    return bundle;
                }
            }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        /// <summary>Stops a running download (it then ends with the error "Aborted").</summary>
        public void Dispose()
        {
            if (!done)
            {
                cancel.Cancel();
            }
        }

        private void Start(string cacheFile)
        {
            var token = cancel.Token;
            Task.Run(() => Download(cacheFile, token));
        }

        private async Task Download(string cacheFile, CancellationToken token)
        {
            try
            {
                using (var response = await client.GetAsync(address, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    var length = response.Content.Headers.ContentLength;
                    var body = new MemoryStream();
                    using (var stream = await response.Content.ReadAsStreamAsync(token))
                    {
                        var buffer = new byte[16384];
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                        {
                            body.Write(buffer, 0, read);
                            if (length.HasValue && length.Value > 0)
                            {
                                downloaded = Math.Min(1f, (float)body.Length / length.Value);
                            }
                        }
                    }
                    var received = body.ToArray();
                    if (!response.IsSuccessStatusCode)
                    {
                        Finish(received, (int)response.StatusCode + " " + response.ReasonPhrase);
                        return;
                    }
                    if (cacheFile != null)
                    {
                        if (AssetBundle.FromBytes(received) == null)
                        {
                            Finish(received, "The data downloaded from " + address + " is not a valid AssetBundle.");
                            return;
                        }
                        Store(cacheFile, received);
                    }
                    Finish(received, null);
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                Finish(null, "Aborted");
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        private static void Store(string cacheFile, byte[] received)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
            var temp = cacheFile + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllBytes(temp, received);
            File.Move(temp, cacheFile, true);
        }

        private void Finish(byte[] received, string message)
        {
            data = received;
            failure = message;
            done = true;
        }
    }
}
