// Stand-in for the game's analytics server. Listens on 127.0.0.1 (port from args[0], default 8787)
// as the HTTP proxy the WWW stand-in sends through, so requests arrive in absolute form
// ("GET http://host/api/.../actions/player-init?... HTTP/1.1"). player-init is answered with the
// integer player id of its deviceId as the whole body: a new one (1, 2, ...) for a new device, the
// same one for a device seen before. Every other request gets 200 with an empty body.
// Each request line is printed; the connection is closed after each response.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace AnalyticsServer
{
    internal static class Program
    {
        private static readonly Dictionary<string, int> PlayerIds = new Dictionary<string, int>();

        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8787;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Analytics server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => Handle(client));
            }
        }

        private static void Handle(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string requestLine = reader.ReadLine();
                if (string.IsNullOrEmpty(requestLine))
                {
                    return;
                }
                // Headers are read up to the blank line and ignored; the requests are GETs without a body.
                string header;
                while (!string.IsNullOrEmpty(header = reader.ReadLine()))
                {
                }
                Console.WriteLine(requestLine);
                Console.Out.Flush();

                // The target lies between the method and the protocol, even if it holds unescaped spaces.
                int start = requestLine.IndexOf(' ') + 1;
                int end = requestLine.LastIndexOf(' ');
                string target = end > start ? requestLine.Substring(start, end - start) : requestLine.Substring(start);
                string[] parts = target.Split('?');
                string body = parts[0].EndsWith("/actions/player-init")
                    ? PlayerId(parts.Length > 1 ? parts[1] : string.Empty).ToString()
                    : string.Empty;

                byte[] content = Encoding.ASCII.GetBytes(body);
                string head = "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + content.Length
                    + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(content, 0, content.Length);
            }
        }

        /// <summary>The player id of the query's deviceId, a new one for a device not seen before.</summary>
        private static int PlayerId(string query)
        {
            string device = string.Empty;
            foreach (string pair in query.Split('&'))
            {
                if (pair.StartsWith("deviceId="))
                {
                    device = pair.Substring("deviceId=".Length);
                }
            }
            lock (PlayerIds)
            {
                int id;
                if (!PlayerIds.TryGetValue(device, out id))
                {
                    id = PlayerIds.Count + 1;
                    PlayerIds[device] = id;
                }
                return id;
            }
        }
    }
}
