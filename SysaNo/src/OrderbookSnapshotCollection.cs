/*
 * Holds one OrderbookSnapshot per board and code pair, behind a single lock, keyed by the
 * untrimmed board, a colon and the code. addTable creates and subscribes a snapshot only for a key
 * not yet present, so a later table for the same key is ignored. getSnapshot returns null for an
 * unknown key.
 */
using System.Collections.Generic;
using Atentis.Connection;

namespace SysaNo
{
    class OrderbookSnapshotCollection
    {
        public void addTable(string sec_board, string sec_code, Table table)
        {
            string key = sec_board + ":" + sec_code;
            lock (locker)
            {
                if( !dict.ContainsKey(key) )
                {
                    dict.Add(key, new OrderbookSnapshot(table, sec_board, sec_code));
                }
            }
        }

        public OrderbookSnapshot getSnapshot(string sec_board, string sec_code)
        {
            string key = sec_board + ":" + sec_code;
            lock (locker)
            {
                if (dict.ContainsKey(key))
                {
                    return dict[key];
                }
            }
            return null;
        }

        private readonly object locker = new object();
        private readonly Dictionary<string, OrderbookSnapshot> dict = new Dictionary<string, OrderbookSnapshot>();
    }
}
