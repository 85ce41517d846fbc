// Stand-in for the candle history server of JALNEREX's HistoryProvider. It answers from a file
// of one-minute candles (lines "board;ticker;yyyy-MM-dd HH:mm;open;high;low;close;volume", "#"
// starts a comment), aggregated to the asked time frame in minutes, for the asked period; an
// unknown board or ticker gives an empty list.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using JALNEREX.History;
using Serializies;

namespace LocalServers
{
    public class HistoryStandIn : TcpStandIn
    {
        readonly string dataFile;

        public HistoryStandIn(string dataFile, int port) : base(port)
        {
            this.dataFile = dataFile;
        }

        // Request: gzip of "Board|Ticker|TimeFrame|From|Till|compressed|bestExecution|Client".
        // Reply: the payload's length as 8 bytes, sent alone, then the BinaryFormatter list of
        // candles (gzip when the request asks for it).
        protected override void Serve(TcpClient client)
        {
            client.NoDelay = true;
            NetworkStream stream = client.GetStream();
            string[] request = readRequest(stream).Split('|');
            List<RawCandle> candles = load(request[0], request[1], Math.Max(1, int.Parse(request[2])), parseTime(request[3]), parseTime(request[4]));

            var serialized = new MemoryStream();
            new BinaryFormatter().Serialize(serialized, candles);
            byte[] payload = bool.Parse(request[5]) ? Compression.Compress(serialized.ToArray()) : serialized.ToArray();

            byte[] reply = BitConverter.GetBytes((long)payload.Length).Concat(payload).ToArray();
            stream.Write(reply, 0, reply.Length);
        }

        // The client sends no length and keeps the connection open: the request is complete when
        // the gzip data inflates to the length its trailer gives.
        static string readRequest(NetworkStream stream)
        {
            var received = new MemoryStream();
            var buffer = new byte[4096];
            while (true)
            {
                int n = stream.Read(buffer, 0, buffer.Length);
                if (n <= 0) throw new EndOfStreamException();
                received.Write(buffer, 0, n);
                byte[] gzip = received.ToArray();
                try
                {
                    byte[] raw = Compression.Decompress(gzip);
                    if (gzip.Length >= 18 && raw.Length == BitConverter.ToInt32(gzip, gzip.Length - 4))
                        return Encoding.UTF8.GetString(raw);
                }
                catch (Exception) { }
            }
        }

        // The client writes the times in its own culture.
        static DateTime parseTime(string text)
        {
            DateTime time;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out time)
                || DateTime.TryParse(text, CultureInfo.GetCultureInfo("ru-RU"), DateTimeStyles.None, out time))
                return time;
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        List<RawCandle> load(string board, string ticker, int frame, DateTime from, DateTime till)
        {
            return File.ReadLines(dataFile)
                .Where(line => !line.StartsWith("#"))
                .Select(line => line.Split(';'))
                .Where(f => f.Length == 8 && f[0] == board && f[1] == ticker)
                .Select(f => new RawCandle(DateTime.ParseExact(f[2], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                    number(f[3]), number(f[4]), number(f[5]), number(f[6]), number(f[7])))
                .OrderBy(c => c.BeginTime)
                .GroupBy(c => c.BeginTime.Date.AddMinutes((int)c.BeginTime.TimeOfDay.TotalMinutes / frame * frame))
                .Select(g => new RawCandle(g.Key, g.First().Open, g.Max(c => c.High), g.Min(c => c.Low), g.Last().Close, g.Sum(c => c.Volume)))
                .Where(c => c.BeginTime >= from && c.BeginTime <= till)
                .ToList();
        }

        static double number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
