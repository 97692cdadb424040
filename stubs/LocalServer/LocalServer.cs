// Stand-in for the game's servers, on 127.0.0.1: the patch server (the files of a folder), the
// server time (/cgi-bin/cgi_svrtime, Beijing time), the store page (/store/apps/details, listing
// "Current Version" with the version it was given) and an echo of any POST body.
// Usage: dotnet run --project stubs/LocalServer -- <port> <folder> <version>
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class LocalServer
{
    static HttpListener s_Listener;
    static string s_Folder;
    static string s_Version;

    static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1], args[2]);
        Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + "/ (Ctrl+C stops)");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts answering on 127.0.0.1 at the port; Stop ends it.</summary>
    public static void Start(int port, string folder, string version)
    {
        s_Folder = Path.GetFullPath(folder);
        s_Version = version;
        s_Listener = new HttpListener();
        s_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        s_Listener.Start();
        HttpListener listener = s_Listener;
        Task.Run(() => Serve(listener));
    }

    public static void Stop()
    {
        s_Listener.Close();
    }

    static async Task Serve(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                Answer(context);
            }
            catch (Exception)
            {
                // the client went away
            }
        }
    }

    static void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.LocalPath;
        byte[] body;
        if (request.HttpMethod == "POST")
        {
            MemoryStream copy = new MemoryStream();
            request.InputStream.CopyTo(copy);
            body = copy.ToArray();
        }
        else if (path == "/cgi-bin/cgi_svrtime")
        {
            body = Encoding.UTF8.GetBytes(DateTime.UtcNow.AddHours(8).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }
        else if (path == "/store/apps/details")
        {
            body = Encoding.UTF8.GetBytes("<html><body><div class=\"hAyfc\"><div class=\"BgcNfc\">Current Version</div>"
                + "<span class=\"htlgb\">" + s_Version + "</span></div>"
                + "<div class=\"hAyfc\"><div class=\"BgcNfc\">Offered By</div><span class=\"htlgb\">Local server</span></div></body></html>");
        }
        else if (File.Exists(Path.Combine(s_Folder, path.TrimStart('/'))))
        {
            body = File.ReadAllBytes(Path.Combine(s_Folder, path.TrimStart('/')));
        }
        else
        {
            context.Response.StatusCode = 404;
            body = Encoding.UTF8.GetBytes("Not Found");
        }
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
