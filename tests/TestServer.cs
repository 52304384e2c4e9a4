using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Internet_Update.Tests
{
    /// <summary>
    /// The tests' own HTTP server on 127.0.0.1, at the port of the update service's base URL in App.config.
    /// </summary>
    sealed class TestServer
    {
        public static readonly TestServer Instance = new TestServer();

        /// <summary>Served bodies by path; a path not here answers 404.</summary>
        public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
        /// <summary>The Content-Length that HEAD answers for a path, where it differs from the body's; a negative one leaves the header out.</summary>
        public readonly ConcurrentDictionary<string, long> HeadLengths = new ConcurrentDictionary<string, long>();
        /// <summary>Paths whose GET waits until their gate is set.</summary>
        public readonly ConcurrentDictionary<string, ManualResetEventSlim> Held = new ConcurrentDictionary<string, ManualResetEventSlim>();
        /// <summary>The request lines received, such as "GET /release/webnp.exe".</summary>
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        public readonly string Url;

        private TestServer()
        {
            var baseUrl = new Uri(ConfigurationManager.AppSettings["UpdateService.BaseUrl"]);
            Url = "http://127.0.0.1:" + baseUrl.Port;
            var listener = new TcpListener(IPAddress.Loopback, baseUrl.Port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Answer(client));
                }
            }) { IsBackground = true }.Start();
        }

        public void Reset()
        {
            Files.Clear();
            HeadLengths.Clear();
            foreach (var gate in Held.Values) gate.Set();
            Held.Clear();
            while (Requests.TryDequeue(out _)) { }
        }

        private void Answer(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = reader.ReadLine().Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                Requests.Enqueue(request[0] + " " + request[1]);

                bool found = Files.TryGetValue(request[1], out var body);
                bool head = request[0] == "HEAD";
                if (!head && Held.TryGetValue(request[1], out var gate)) gate.Wait();
                long length = found ? body.Length : 0;
                if (head && HeadLengths.TryGetValue(request[1], out var headLength)) length = headLength;
                var header = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") +
                    (length < 0 ? "" : "\r\nContent-Length: " + length) + "\r\nConnection: close\r\n\r\n");
                stream.Write(header, 0, header.Length);
                if (found && !head) stream.Write(body, 0, body.Length);
            }
        }
    }
}
