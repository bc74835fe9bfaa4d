// Stand-in for the game's web server: on 127.0.0.1 it serves the files of a folder (the tuning
// data) and stores the files posted to it (the zipped statistics) in that folder's "uploads".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string folder;

    /** The server's address, ending in a slash. */
    public string Url { get; private set; }

    public GameServer(string folder)
    {
        this.folder = folder;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(Serve);
    }

    public string UploadFolder { get { return Path.Combine(folder, "uploads"); } }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            try { Answer(context); }
            catch (Exception) { context.Response.StatusCode = 500; }
            context.Response.Close();
        }
    }

    private void Answer(HttpListenerContext context)
    {
        if (context.Request.HttpMethod == "POST")
        {
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            Directory.CreateDirectory(UploadFolder);
            string name = Path.Combine(UploadFolder, "upload" + Directory.GetFiles(UploadFolder).Length + ".bin");
            File.WriteAllBytes(name, FilePart(body.ToArray(), context.Request.ContentType));
            return;
        }
        string file = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
        if (!File.Exists(file))
        {
            context.Response.StatusCode = 404;
            return;
        }
        byte[] data = File.ReadAllBytes(file);
        context.Response.OutputStream.Write(data, 0, data.Length);
    }

    /** The content of the first part of a multipart form, or the whole body when it is not one. */
    private static byte[] FilePart(byte[] body, string contentType)
    {
        int boundaryAt = contentType == null ? -1 : contentType.IndexOf("boundary=", StringComparison.Ordinal);
        if (boundaryAt < 0) return body;
        byte[] end = Encoding.ASCII.GetBytes("\r\n--" + contentType.Substring(boundaryAt + 9).Trim('"'));
        int start = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), 0) + 4;
        int stop = IndexOf(body, end, start);
        byte[] part = new byte[stop - start];
        Array.Copy(body, start, part, 0, part.Length);
        return part;
    }

    private static int IndexOf(byte[] data, byte[] pattern, int from)
    {
        for (int i = from; i <= data.Length - pattern.Length; i++)
        {
            int j = 0;
            while (j < pattern.Length && data[i + j] == pattern[j]) j++;
            if (j == pattern.Length) return i;
        }
        return -1;
    }

    public void Dispose()
    {
        listener.Close();
    }
}
