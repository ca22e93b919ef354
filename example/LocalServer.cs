// The game's server, bundle address and BigStat as the start sees them: a listener on this machine, to which the game's own
// addresses are pointed. The game's server (/api/) takes payments.php and errors.php and prints what it was sent; the bundle
// address (/Bundles/) serves the files of the start's Bundles folder (the manifest "Common" and one bundle per map scene,
// in the AssetBundle stand-in's format); BigStat (any other path) prints each event's path. What it lacks gets 404, the
// rest 200. With LOAD_MAPS_FROM_SERVER=1 in the environment the level downloads its map's bundle from here.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using RaceForNuts;

namespace Example
{
    public static class LocalServer
    {
        private static readonly string Bundles = Path.Combine(AppContext.BaseDirectory, "Bundles");

        public static HttpListener Start()
        {
            // Port 8154 when it is free, so that the bundles one start caches (keyed by their url) serve the next start.
            var free = new TcpListener(IPAddress.Loopback, 8154);
            try
            {
                free.Start();
            }
            catch (SocketException)
            {
                free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
            }
            var address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(address + "/");
            listener.Start();
            Config.ServerApiUrl = address + "/api/";
            Config.AssetBundlesUrl = address + "/Bundles";
            AssetBundleManager.Path = Config.AssetBundlesUrl;
            typeof(Assets.Scripts.Base.Services.Bigstat.BigStat).GetField("_url", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, address);
            MapListAsset.LoadMapsFromServer = Environment.GetEnvironmentVariable("LOAD_MAPS_FROM_SERVER") == "1";
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var body = Answer(context.Request.Url);
                    context.Response.StatusCode = body == null ? 404 : 200;
                    context.Response.Close(body ?? new byte[0], false);
                }
            });
            return listener;
        }

        /// <summary>The body of the answer to a request, or null for 404.</summary>
        private static byte[] Answer(Uri url)
        {
            var path = url.AbsolutePath;
            if (path.StartsWith("/Bundles/"))
            {
                var file = Path.Combine(Bundles, path.Substring("/Bundles/".Length));
                return File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
            if (path.StartsWith("/api/"))
            {
                if (path != "/api/payments.php" && path != "/api/errors.php")
                    return null;
                var query = HttpUtility.ParseQueryString(url.Query);
                Console.WriteLine("Server: " + path.Substring("/api/".Length) + " " + string.Join(" ", query.AllKeys.Select(k => k + "=" + query[k])));
                return new byte[0];
            }
            Console.WriteLine("BigStat: " + path);
            return new byte[0];
        }
    }
}
