// Stand-in for the game's analytics server. Listens on 127.0.0.1 (port from args[0], default 8787)
// as the HTTP proxy the WWW stand-in sends through, so requests arrive in absolute form
// ("GET http://host/api/.../actions/player-init?... HTTP/1.1"). player-init is answered with a new
// integer player id (1, 2, ...) as the whole body; every other request gets 200 with an empty body.
// Each request line is printed; the connection is closed after each response.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AnalyticsServer
{
    internal static class Program
    {
        private static int _lastPlayerId;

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
                string path = target.Split('?')[0];
                string body = path.EndsWith("/actions/player-init")
                    ? Interlocked.Increment(ref _lastPlayerId).ToString()
                    : string.Empty;

                byte[] content = Encoding.ASCII.GetBytes(body);
                string head = "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + content.Length
                    + "\r\nConnection: close\r\n\r\n";
                byte[] headBytes = Encoding.ASCII.GetBytes(head);
                stream.Write(headBytes, 0, headBytes.Length);
                stream.Write(content, 0, content.Length);
            }
        }
    }
}
