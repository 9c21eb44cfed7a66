// The host's part: starts the stand-in server, makes it the device's proxy, points the app's
// configuration links at it, and runs the stand-in phone with the app, reading commands from the console.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using PelvoLin;
using Stubs;

public static class Example
{
    public static void Main(string[] args)
    {
        string Option(string name, string fallback)
        {
            int at = Array.IndexOf(args, name);
            return at >= 0 && at + 1 < args.Length ? args[at + 1] : fallback;
        }
        Start(Option("--data", Path.Combine(AppContext.BaseDirectory, "device")),
              Option("--server-data", Path.Combine(AppContext.BaseDirectory, "server-data")),
              Option("--package", null),
              int.Parse(Option("--sdk", "28")));
        Phone.Run(Console.In, Console.Out);
    }

    public static Uri Start(string deviceData, string serverData, string package = null, int sdk = 28)
    {
        Uri server = StubServer.Start(Path.GetFullPath(serverData));
        HttpClient.DefaultProxy = new WebProxy(server);
        AppFlavorClass.UrlVersionNumber = server + "version";
        AppFlavorClass.UrlJSON = server + "config.json";
        Phone.Start(typeof(HomeActivity).Assembly, deviceData, package, sdk);
        return server;
    }
}
