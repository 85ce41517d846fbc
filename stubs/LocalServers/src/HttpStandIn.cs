// Stand-in HTTP/1.1 server of LocalServers: the update server at /integration/updater/ and the
// report endpoint at /integration/support/. Both read their parameters from the request's query;
// the body, which repeats the URL, is read and left unused.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace LocalServers
{
    public class Reply
    {
        public readonly int Status;
        public readonly string ContentType;
        public readonly byte[] Body;

        public Reply(int status, string contentType, byte[] body)
        {
            Status = status;
            ContentType = contentType;
            Body = body;
        }

        public Reply(int status, string text) : this(status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text))
        {
        }
    }

    public class HttpStandIn : TcpStandIn
    {
        readonly UpdateStandIn updates;
        readonly ReportStandIn reports;

        public HttpStandIn(string dataDir, int port) : base(port)
        {
            updates = new UpdateStandIn(Path.Combine(dataDir, "updates"));
            reports = new ReportStandIn(Path.Combine(dataDir, "reports.txt"));
        }

        protected override void Serve(TcpClient client)
        {
            var stream = new BufferedStream(client.GetStream());
            string[] head = readHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string target = head[0].Split(' ')[1];
            int length = 0;
            for (int i = 1; i < head.Length; i++)
            {
                string[] header = head[i].Split(new[] { ':' }, 2);
                if (header.Length < 2) continue;
                string name = header[0].Trim().ToLowerInvariant(), value = header[1].Trim().ToLowerInvariant();
                if (name == "content-length") length = int.Parse(value);
                if (name == "expect" && value == "100-continue") write(client.GetStream(), new Reply(100, "text/plain", null));
            }
            for (int read = 0, n = 1; read < length && n > 0; read += n)
                n = stream.Read(new byte[length - read], 0, length - read);

            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            NameValueCollection query = parseQuery(q < 0 ? "" : target.Substring(q + 1));
            Reply reply;
            if (path == "/integration/updater/") reply = updates.Answer(query);
            else if (path == "/integration/support/") reply = reports.Accept(query);
            else reply = new Reply(404, "not found");
            write(client.GetStream(), reply);
        }

        // Values are URL-encoded UTF-8, with "+" for a space.
        static NameValueCollection parseQuery(string query)
        {
            var values = new NameValueCollection();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] field = pair.Split(new[] { '=' }, 2);
                values.Add(Uri.UnescapeDataString(field[0].Replace('+', ' ')), field.Length < 2 ? "" : Uri.UnescapeDataString(field[1].Replace('+', ' ')));
            }
            return values;
        }

        static string readHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) throw new EndOfStreamException();
                head.Append((char)b);
            }
            return head.ToString(0, head.Length - 4);
        }

        static void write(Stream stream, Reply reply)
        {
            string reason = reply.Status == 100 ? "Continue" : reply.Status == 200 ? "OK" : reply.Status == 400 ? "Bad Request" : "Not Found";
            string head = "HTTP/1.1 " + reply.Status + " " + reason + "\r\n";
            if (reply.Body != null)
                head += "Content-Type: " + reply.ContentType + "\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(head + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
            if (reply.Body != null) stream.Write(reply.Body, 0, reply.Body.Length);
            stream.Flush();
        }
    }
}
