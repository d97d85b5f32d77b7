/*
 * Tests http_tool against a local HttpListener that echoes each body and queues what it saw,
 * tcp_socket_client against an echo listener that serves one connection per call, and ping_tool on
 * loopback. Each HTTP call is checked for method, content type, headers and body. Calls to a port
 * with no listener are checked for their empty or not-ok results.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using dranovex.http;
using dranovex.tcp;
using dranovex.tool;
using Xunit;

public class NetTests
{
    /// <summary>
    /// Binding port 0 lets the system pick a free port, which is read and released for the caller.
    /// </summary>
    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// An HttpListener on 127.0.0.1 that records each request and answers "echo:" and its body.
    /// </summary>
    sealed class EchoServer : IDisposable
    {
        public class Seen
        {
            public string Method, ContentType, Body;
            public WebHeaderCollection Headers = new WebHeaderCollection();
        }

        readonly HttpListener listener = new HttpListener();
        public readonly BlockingCollection<Seen> Requests = new BlockingCollection<Seen>();
        public readonly string Url;

        public EchoServer()
        {
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, and that ends this
                // background thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                Seen seen = new Seen { Method = context.Request.HttpMethod, ContentType = context.Request.ContentType };
                seen.Headers.Add(context.Request.Headers);
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    seen.Body = reader.ReadToEnd();
                }
                // The request is queued before the answer is written, so once a client has its
                // reply Next finds the record.
                Requests.Add(seen);
                byte[] answer = Encoding.UTF8.GetBytes("echo:" + seen.Body);
                // The length is set before writing so the body goes out with a fixed length.
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public Seen Next()
        {
            Seen seen;
            // Waits up to five seconds and fails the test if no request arrived.
            Assert.True(Requests.TryTake(out seen, 5000));
            return seen;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    static byte[] Utf8(string s)
    {
        return Encoding.UTF8.GetBytes(s);
    }

    [Fact]
    public void HttpCallsSendMethodHeadersTypeAndBody()
    {
        Dictionary<string, string> heads = new Dictionary<string, string> { { "X-Test", "t1" } };
        using (EchoServer server = new EchoServer())
        {
            Assert.Equal("echo:{\"a\":\"中\"}", http_tool.post_Request_json(Utf8("{\"a\":\"中\"}"), server.Url + "json", heads));
            EchoServer.Seen seen = server.Next();
            Assert.Equal("POST", seen.Method);
            // The JSON call sends a UTF-8 JSON content type along with the extra header.
            Assert.Equal("application/json; charset=utf-8", seen.ContentType);
            Assert.Equal("t1", seen.Headers["X-Test"]);

            // Without headers post_Request also sends the JSON type; with headers, as in the next
            // call, it sends form-urlencoded.
            Assert.Equal("echo:plain", http_tool.post_Request(Utf8("plain"), server.Url));
            Assert.Equal("application/json; charset=utf-8", server.Next().ContentType);

            Assert.Equal("echo:a=1", http_tool.post_Request(Utf8("a=1"), server.Url, heads));
            seen = server.Next();
            Assert.Equal("application/x-www-form-urlencoded", seen.ContentType);
            Assert.Equal("t1", seen.Headers["X-Test"]);

            Assert.Equal("echo:<s/>", http_tool.post_Request_webservice(server.Url, Utf8("<s/>"), heads));
            Assert.Equal("text/xml;charset=\"utf-8\"", server.Next().ContentType);

            // Offset 1 and length 2 send "bc" out of "abcd".
            Assert.Equal("echo:bc", http_tool.post_Request(Utf8("abcd"), 1, 2, server.Url, null));
            server.Next();

            Assert.Equal("echo:up", http_tool.post_upload(Utf8("up"), server.Url));
            Assert.Equal("application/x-www-form-urlencoded", server.Next().ContentType);

            Assert.Equal("echo:raw", http_tool.FileUpload(server.Url, Utf8("raw")));
            Assert.Equal("application/octet-stream", server.Next().ContentType);
            Assert.Equal("echo:raw2", http_tool.FileUpload2(server.Url, Utf8("raw2")));
            Assert.Equal("application/octet-stream", server.Next().ContentType);

            // A GET has no body, so the echo is just the prefix.
            Assert.Equal("echo:", http_tool.get_Request(server.Url + "get?x=1"));
            Assert.Equal("GET", server.Next().Method);

            // A "content-type" entry in the header dictionary sets the request's content type.
            http_tool.httpRequestResult result = http_tool.post_Request2(server.Url,
                new Dictionary<string, string> { { "content-type", "text/plain" }, { "X-Test", "t2" } }, "body2");
            Assert.True(result.ok);
            Assert.Equal("echo:body2", result.result);
            seen = server.Next();
            Assert.Equal("text/plain", seen.ContentType);
            Assert.Equal("t2", seen.Headers["X-Test"]);

            result = http_tool.get_Request2(server.Url, heads);
            Assert.True(result.ok);
            Assert.Equal("echo:", result.result);
            seen = server.Next();
            Assert.Equal("GET", seen.Method);
            Assert.Equal("t1", seen.Headers["X-Test"]);
        }
    }

    [Fact]
    public void MultipartUploadCarriesFileNameAndContent()
    {
        using (TempFolder tmp = new TempFolder())
        using (EchoServer server = new EchoServer())
        {
            string path = tmp.File("report.txt", "文件内容 line");
            http_tool.httpRequestResult result = http_tool.FileUpload2(server.Url, "name.txt", path,
                new Dictionary<string, string> { { "X-Test", "t3" } });
            EchoServer.Seen seen = server.Next();
            Assert.True(result.ok, result.error);
            Assert.Equal("echo:" + seen.Body, result.result);

            // "boundary=" is nine characters, so the boundary starts right after it.
            string boundary = seen.ContentType.Substring(seen.ContentType.IndexOf("boundary=") + 9);
            // The body must match this layout byte for byte: one part named "file" with the given
            // file name, the octet-stream type, the content and the closing boundary.
            Assert.Equal("--" + boundary + "\r\n"
                + "Content-Disposition: form-data; name=\"file\"; filename=\"name.txt\"\r\n"
                + "Content-Type: application/octet-stream\r\n\r\n"
                + "文件内容 line\r\n--" + boundary + "--\r\n", seen.Body);
            Assert.Equal("t3", seen.Headers["X-Test"]);

            // With no name, the file name without its extension is used.
            http_tool.FileUpload2(server.Url, null, path, null);
            Assert.Contains("filename=\"report\"", server.Next().Body);
        }
    }

    [Fact]
    public void UnreachableHttpGivesEmptyOrNotOk()
    {
        // Nothing listens on this port, so every call fails to connect: the string calls return
        // "", and the calls ending in 2 return ok false with an error text.
        string url = "http://127.0.0.1:" + FreePort() + "/";
        Assert.Equal("", http_tool.post_Request_json(Utf8("{}"), url, null));
        Assert.Equal("", http_tool.post_Request(Utf8("x"), url, null));
        Assert.Equal("", http_tool.get_Request(url));
        http_tool.httpRequestResult result = http_tool.post_Request2(url, null, "x");
        Assert.False(result.ok);
        Assert.NotEqual("", result.error);
        Assert.False(http_tool.get_Request2(url, null).ok);
    }

    /// <summary>
    /// Receives by overriding rec_socket_byte instead of passing a handler to set_rec_handle.
    /// </summary>
    class OverridingClient : tcp_socket_client
    {
        public readonly BlockingCollection<string> Received = new BlockingCollection<string>();

        public override void rec_socket_byte(byte[] _b, int _len)
        {
            Received.Add(Encoding.UTF8.GetString(_b, 0, _len));
        }
    }

    /// <summary>
    /// Accepts one connection and echoes it until the peer closes, so a new call is needed for each
    /// connection.
    /// </summary>
    static Thread Echo(TcpListener listener)
    {
        Thread thread = new Thread(() =>
        {
            using (TcpClient peer = listener.AcceptTcpClient())
            {
                NetworkStream stream = peer.GetStream();
                byte[] buffer = new byte[1500];
                int n;
                // Read returns 0 once the client closes.
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    stream.Write(buffer, 0, n);
                }
            }
        }) { IsBackground = true };
        thread.Start();
        return thread;
    }

    [Fact]
    public void TcpClientSendsAndReceives()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        try
        {
            Echo(listener);
            tcp_socket_client client = new tcp_socket_client();
            BlockingCollection<string> received = new BlockingCollection<string>();
            // Received bytes reach this handler together with their count.
            client.set_rec_handle((b, len) => received.Add(Encoding.UTF8.GetString(b, 0, len)));
            Assert.True(client.start_conn_server("127.0.0.1", port));
            Assert.True(client.send_message(Encoding.UTF8.GetBytes("ping!")));
            string text;
            Assert.True(received.TryTake(out text, 5000));
            Assert.Equal("ping!", text);
            client.stop_client_socket();
            // After stop, isStart is false and send_message fails.
            Assert.False(client.isStart());
            Assert.False(client.send_message(Encoding.UTF8.GetBytes("late")));

            Echo(listener);
            OverridingClient overriding = new OverridingClient();
            Assert.True(overriding.start_conn_server("127.0.0.1", port));
            Assert.True(overriding.send_message(Encoding.UTF8.GetBytes("中文")));
            Assert.True(overriding.Received.TryTake(out text, 5000));
            Assert.Equal("中文", text);
            overriding.stop_client_socket();

            // When the peer closes, the next start_conn_server connects again.
            new Thread(() => listener.AcceptTcpClient().Close()) { IsBackground = true }.Start();
            Assert.True(client.start_conn_server("127.0.0.1", port));
            // Waits up to five seconds, 500 times 10 ms, for g_chat_is_conn_server to drop after
            // the peer closed.
            for (int i = 0; i < 500 && client.g_chat_is_conn_server; i++)
            {
                Thread.Sleep(10);
            }
            // A fresh echo acceptor is started before reconnecting, because each earlier one
            // served a single connection.
            Echo(listener);
            Assert.True(client.start_conn_server("127.0.0.1", port));
            Assert.True(client.send_message(Encoding.UTF8.GetBytes("again")));
            Assert.True(received.TryTake(out text, 5000));
            Assert.Equal("again", text);
            client.stop_client_socket();
        }
        finally
        {
            listener.Stop();
        }

        // A refused connect closes its socket.
        tcp_socket_client refused = new tcp_socket_client();
        Assert.False(refused.start_conn_server("127.0.0.1", FreePort()));
        // Reading Available on a disposed socket throws ObjectDisposedException.
        Assert.Throws<ObjectDisposedException>(() => refused.g_client_socket.Available);
    }

    [Fact]
    public void PingAnswersOnLoopbackOnly()
    {
        ping_tool ping = new ping_tool();
        Assert.True(ping.PingHost("127.0.0.1"));
        // Names under .invalid never resolve, so this ping fails.
        Assert.False(ping.PingHost("no-such-host.invalid"));

        // Each ping closes its raw socket.
        int open = Directory.GetFileSystemEntries("/proc/self/fd").Length;
        for (int i = 0; i < 20; i++)
        {
            ping.PingHost("127.0.0.1");
        }
        Assert.InRange(Directory.GetFileSystemEntries("/proc/self/fd").Length, 0, open + 5);
    }
}
