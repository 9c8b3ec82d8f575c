// Stand-in for the update server (not rebuilt), on 127.0.0.1:
//   GET /upgrade/getupgrade?version=V&clientid=C&lang=L answers {"rtn":0,...} with the latest version
//   when it is newer than V (compared number by number), else {"rtn":1};
//   GET /package.apk serves the package file with its length (or, for Serve's sendLength false, chunked
//   without it).
// Usage: UpdateServer [PORT=8686] [LATEST_VERSION=1.6.0.0] [PACKAGE_FILE=this program's own file]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public static class UpdateServer {
    static void Main(string[] args) {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8686;
        string latest = args.Length > 1 ? args[1] : "1.6.0.0";
        string file = args.Length > 2 ? args[2] : typeof(UpdateServer).Assembly.Location;
        Serve(port, latest, file);
    }

    // Compares dotted versions number by number; missing numbers count as 0.
    public static int CompareVersions(string a, string b) {
        int[] x = (a ?? "0").Split('.').Select(int.Parse).ToArray(), y = (b ?? "0").Split('.').Select(int.Parse).ToArray();
        for (int i = 0; i < Math.Max(x.Length, y.Length); i++) {
            int c = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
            if (c != 0) return c;
        }
        return 0;
    }

    public static void Serve(int port, string latest, string file, bool sendLength = true) {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Update server on http://127.0.0.1:" + port + "/, latest version " + latest + ", package " + file);
        while (true) {
            HttpListenerContext context = listener.GetContext();
            string path = context.Request.Url.AbsolutePath, version = context.Request.QueryString["version"];
            byte[] body;
            if (path == "/upgrade/getupgrade") {
                Console.WriteLine("check from version " + version);
                body = Encoding.UTF8.GetBytes(CompareVersions(latest, version) > 0
                    ? "{\"rtn\":0,\"new_version\":\"" + latest + "\",\"upgrade_type\":1,\"upgrade_url\":\"http://127.0.0.1:" + port
                      + "/package.apk\",\"show_type\":1,\"introduction\":\"Version " + latest + "\",\"filesize\":" + new FileInfo(file).Length + "}"
                    : "{\"rtn\":1}");
            } else if (path == "/package.apk") {
                body = File.ReadAllBytes(file);
            } else {
                context.Response.StatusCode = 404;
                body = new byte[0];
            }
            if (sendLength || path != "/package.apk") context.Response.ContentLength64 = body.Length;
            else context.Response.SendChunked = true;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
