/*
 * Describes one history query and turns it into the pipe-separated text that HistoryProvider
 * compresses and sends.
 */
using System;
using System.Linq;

namespace JALNEREX.History
{
    public enum BoardType
    {
        INDICES, FORTSF, FORTSO, MICEX, UX, UXFO, PFTS, CURRENCY
    }

    public class HistoryRequest
    {
        public BoardType Board;
        public string Ticker;
        public int TimeFrame;
        public DateTime From, Till;
        public bool bestExecution;
        public string Client;
        public bool compressed = true;
        
        public HistoryRequest(BoardType board, string ticker, int timeFrame, DateTime from, DateTime till, string client)
        {
            Board = board;
            Ticker = ticker;
            From = from;
            Till = till;
            TimeFrame = timeFrame;
            // Pipes become slashes so the client name cannot add fields to the separated request
            // line.
            Client = client.Replace('|', '/');
        }

        public override string ToString()
        {
            // The field order here is the request format; From and Till use DateTime's default
            // culture-dependent formatting.
            return Board + "|" + Ticker + "|" + TimeFrame + "|" + From + "|" + Till + "|" + compressed + "|" + bestExecution + "|" + Client;
        }
    }
}
