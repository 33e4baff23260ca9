// Stand-in for the game's daily-bonus server, not that server: a loopback HTTP server answering
// {"day": N}, N = days since 1970-01-01 (UTC) plus a shift that a test can set.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class DailyServer : IDisposable
{
    readonly HttpListener m_listener = new HttpListener();

    /// <summary>Days added to today's number.</summary>
    public int shift;

    public string url { get; private set; }

    /// <summary>Starts on a free 127.0.0.1 port.</summary>
    public DailyServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/day/";
        m_listener.Prefixes.Add(url);
        m_listener.Start();
        Task.Run(Serve);
    }

    public int Today { get { return (int)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays + shift; } }

    async Task Serve()
    {
        while (m_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await m_listener.GetContextAsync(); }
            catch (Exception) { return; }
            var body = Encoding.UTF8.GetBytes("{\"day\": " + Today + "}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    public void Dispose() { m_listener.Close(); }
}
