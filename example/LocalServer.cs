// The game's server, bundle address and BigStat as the start sees them: a listener on this machine that has nothing to
// serve (every request gets 404, so the game takes its offline paths). The game's own addresses are pointed at it.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

namespace Example
{
    public static class LocalServer
    {
        public static void Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            Config.ServerApiUrl = address + "/api/";
            Config.AssetBundlesUrl = address + "/Bundles";
            AssetBundleManager.Path = Config.AssetBundlesUrl;
            typeof(Assets.Scripts.Base.Services.Bigstat.BigStat).GetField("_url", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, address);
            Task.Run(async () =>
            {
                while (true)
                {
                    using (var client = await listener.AcceptTcpClientAsync())
                    {
                        try
                        {
                            var stream = client.GetStream();
                            var reader = new StreamReader(stream);
                            while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                            {
                            }
                            var answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            await stream.WriteAsync(answer, 0, answer.Length);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            });
        }
    }
}
