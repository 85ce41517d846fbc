/*
 * Fetches candle history from a TCP server and fits it to the requested range and timeframe.
 * LoadHistory rounds the requested timeframe down to a basic server frame and sends the request
 * text gzip-compressed through Compression. It then reads a length-prefixed reply, decompresses it
 * if asked, and deserializes a List<RawCandle> through the Format binder. The result is sorted and
 * clipped to From..Till, and Convert merges it into larger candles when the server frame differs
 * from the requested one. GetBoard separately maps a server description string to a BoardType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Serializies;
using System.IO;

namespace JALNEREX.History
{
    public class HistoryProvider
    {
        /// <summary>
        /// Overwritten by a newly connected client on each LoadHistory call; the instance made in
        /// the constructor is never connected.
        /// </summary>
        TcpClient tcp;
        string Host;
        int Port;
        public HistoryProvider(string host = "10.150.8.193", int port = 4003)
        {
            tcp = new TcpClient();
            Host = host;
            Port = port;
        }

        /// <summary>
        /// Checks the exchange marker first, then the market name within it. The exchange checks
        /// form an else-if chain, so when the first matching exchange has no matching market the
        /// method returns null without trying the others.
        /// </summary>
        public BoardType? GetBoard(string serverInfo)
        {
            if (serverInfo.Contains("УБ"))
            {
                if (serverInfo.Contains("Срочный рынок"))
                    return BoardType.UXFO;
                if (serverInfo.Contains("Фондовый рынок"))
                    return BoardType.UX;
            }
            else if (serverInfo.Contains("ПФТС"))
            {
                if (serverInfo.Contains("Фондовый рынок"))
                    return BoardType.PFTS;
            }
            else if (serverInfo.Contains("МБ"))
            {
                if (serverInfo.Contains("Основной рынок"))
                    return BoardType.MICEX;
                if (serverInfo.Contains("Валютный рынок"))
                    return BoardType.CURRENCY;
            }
            else if (serverInfo.Contains("FORTS"))
            {
                if (serverInfo.Contains("Фьючерсы"))
                    return BoardType.FORTSF;
                if (serverInfo.Contains("Опционы"))
                    return BoardType.FORTSO;
            }

            return null;
        }

        public List<RawCandle> LoadHistory(HistoryRequest req)
        {
            //setup a tcp connection
            int originalTimeFrame = req.TimeFrame;
            // TimeFrame arrives in seconds and becomes the largest basic frame, in minutes, that
            // divides it. For 7200, 1440*60 does not divide it but 60*60 does, so the server is
            // asked for 60-minute candles. This overwrites the caller's request object.
            req.TimeFrame = BasicTimeFrames.LastOrDefault(bt => req.TimeFrame % (bt * 60) == 0);
            var request = Compression.Compress(Encoding.UTF8.GetBytes(req.ToString()));
            tcp = new TcpClient(Host, Port);

            var ns = tcp.GetStream();
            ns.Write(request, 0, request.Length);

            byte[] buf = new byte[1024];
            List<byte[]> chunks = new List<byte[]>();
            long total = 0;
            int hdr = 0;
            // The reply starts with an 8-byte length, and the reads repeat because one Read may
            // return fewer bytes than asked.
            while (hdr < 8)
            {
                int n = ns.Read(buf, hdr, 8 - hdr);
                if (n <= 0)
                    break;
                hdr += n;
            }
            var length = BitConverter.ToInt64(buf, 0);
            while (total < length)
            {
                int recv = ns.Read(buf, 0, 1024);
                if (recv <= 0)
                    break;
                    // A copy is stored because the next Read overwrites buf.
                    chunks.Add(buf.Take(recv).ToArray());
                    total += recv;
            }

            var res = chunks.SelectMany(i => i).ToArray();
            if (req.compressed)
                res = Compression.Decompress(res);

            var orig = new BinaryFormatter() { AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple, Binder = new Format() };
            var inp = new MemoryStream(res);
            var d = (List<RawCandle>)orig.Deserialize(inp);
            // Sorting first lets SkipWhile and TakeWhile clip to From..Till inclusive.
            var r = d.OrderBy(c => c.BeginTime).SkipWhile(c => c.BeginTime < req.From).TakeWhile(c => c.BeginTime <= req.Till).ToList();
            // For 7200, the server frame gives 3600 seconds, so the 60-minute candles are merged
            // into 2-hour ones.
            if (req.TimeFrame * 60 != originalTimeFrame && originalTimeFrame != 1)
                return Convert(r, originalTimeFrame);
            else
                return r;
        }

        private List<RawCandle> Convert(List<RawCandle> data, int timeframe)
        {
            List<RawCandle> candles = new List<RawCandle>();
            int pos = 0;
            int i = 0;
            var tmp = new List<RawCandle>();
            while (i < data.Count)
            {
                i = pos;
                var candle = data[i];
                // A group runs from the first unconsumed candle for timeframe seconds. With hourly
                // input at 10:00, 11:00 and 12:00 and 7200 seconds, 10:00 and 11:00 merge and
                // 12:00 starts the next group.
                var till = candle.BeginTime.AddSeconds(timeframe);
                while (i < data.Count && data[i].BeginTime < till)
                    tmp.Add(data[i++]);
                pos = i;
                // The merged candle takes the first open, the highest high, the lowest low, the
                // last close and the summed volume.
                candles.Add(new RawCandle(
                    tmp.First().BeginTime,
                    tmp.First().Open,
                    tmp.Max(c => c.High),
                    tmp.Min(c => c.Low),
                    tmp.Last().Close,
                    tmp.Sum(c => c.Volume)
                    ));
                tmp.Clear();
            }
            return candles;
        }
        /// <summary>
        /// The values are minutes in ascending order, so LastOrDefault picks the largest divisor.
        /// </summary>
        static int[] BasicTimeFrames = { 1, 5, 10, 15, 20, 30, 60, 1440 /* day*/ };
    }

    public static class Compression
    {
        public static byte[] Compress(byte[] raw)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                // leaveOpen is true so memory stays usable after the gzip stream is disposed;
                // disposing it flushes the final compressed block before ToArray.
                using (System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(memory,
                    System.IO.Compression.CompressionMode.Compress, true))
                {
                    gzip.Write(raw, 0, raw.Length);                    
                }
                return memory.ToArray();
            }
        }

        public static byte[] Decompress(byte[] gzip)
        {
            using (System.IO.Compression.GZipStream stream = new System.IO.Compression.GZipStream(new MemoryStream(gzip),
                System.IO.Compression.CompressionMode.Decompress))
            {
                const int size = 4096;
                byte[] buffer = new byte[size];
                using (MemoryStream memory = new MemoryStream())
                {
                    int count = 0;
                    // Reading stops when the gzip stream reports end of data with a zero count.
                    do
                    {
                        count = stream.Read(buffer, 0, size);
                        if (count > 0)
                        {
                            memory.Write(buffer, 0, count);
                        }
                    }
                    while (count > 0);
                    return memory.ToArray();
                }
            }
        }
    }

}
