// Stands in for the client library's Table: one server table (or one order book) kept as a live DataTable
// with its full schema; its rows change only on the owning slot's dispatch thread.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Row = System.Collections.Generic.Dictionary<string, object>;

namespace Atentis.Connection
{
    public class Table
    {
        internal readonly string Name, ServerName;
        readonly string[] fields;
        readonly DateTime from, till;
        readonly DataTable dt;
        readonly Dictionary<string, DataRow> index = new Dictionary<string, DataRow>();
        string[] key;                 // null: every row is added
        internal Slot Owner;
        internal string Board, Code;  // order books only
        internal int SentVersion;
        internal DateTime Since;

        public Table(string name, string serverName, string p3, string p4, string fields, string p6)
            : this(name, serverName, p3, p4, fields, p6, "", "", "", "", DateTime.MinValue, DateTime.MaxValue) { }

        public Table(string name, string serverName, string p3, string p4, string fields, string p6,
                     string p7, string p8, string p9, string p10, DateTime from, DateTime till)
        {
            Name = name;
            ServerName = serverName;
            this.fields = (fields ?? "").Split(',').Select(f => f.Trim().ToUpperInvariant()).Where(f => f.Length > 0).ToArray();
            this.from = from;
            this.till = till;
            dt = new DataTable(name);
        }

        public bool Baseless { get; set; }

        public DataTable GetData() { return dt; }

        public event TableDataEventHandler evhAddRow, evhUpdateRow, evhDeleteRow, evhClearData, evhEndFrame;

        public override string ToString() { return Name; }

        // schema: "NAME:type ..." with s=String, i=Int32, l=Int64, d=Double, t=DateTime, b=Byte; keys: "COL ..."
        internal void Install(string schema, string keys)
        {
            lock (dt.Rows.SyncRoot)
            {
                dt.Clear();
                dt.Columns.Clear();
                index.Clear();
                foreach (string c in (schema ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] nt = c.Split(':');
                    if (fields.Length == 0 || fields.Contains(nt[0]))
                        dt.Columns.Add(nt[0], ColumnType(nt[1]));
                }
            }
            key = keys == null ? null : keys.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static Type ColumnType(string t)
        {
            switch (t)
            {
                case "i": return typeof(int);
                case "l": return typeof(long);
                case "d": return typeof(double);
                case "t": return typeof(DateTime);
                case "b": return typeof(byte);
                default: return typeof(string);
            }
        }

        // Adds the row, or updates the row with the same key; raises AddRow or UpdateRow after the lock.
        internal bool Apply(Row v)
        {
            object t;
            if (v.TryGetValue("TRADETIME", out t) && ((DateTime)t < from || (DateTime)t > till))
                return false;
            DataRow row = null;
            bool add;
            lock (dt.Rows.SyncRoot)
            {
                string k = key == null ? null : string.Join("\u0001", key.Select(c => Convert.ToString(v[c], CultureInfo.InvariantCulture)));
                add = k == null || !index.TryGetValue(k, out row);
                if (add)
                    row = dt.NewRow();
                foreach (DataColumn c in dt.Columns)
                    if (v.TryGetValue(c.ColumnName, out t))
                        row[c] = t;
                if (add)
                {
                    if (!Baseless)
                        dt.Rows.Add(row);
                    if (k != null)
                        index[k] = row;
                }
            }
            Owner.Raise(add ? evhAddRow : evhUpdateRow, this, new TableDataEventArgs(Owner.rqs, row));
            return true;
        }

        internal void Clear()
        {
            lock (dt.Rows.SyncRoot)
            {
                dt.Rows.Clear();
                index.Clear();
            }
            Owner.Raise(evhClearData, this, new TableDataEventArgs(Owner.rqs, null));
        }

        // One order-book frame: ClearData, the rows, EndFrame.
        internal void Frame(List<Row> rows)
        {
            Clear();
            foreach (Row r in rows)
                Apply(r);
            Owner.Raise(evhEndFrame, this, new TableDataEventArgs(Owner.rqs, null));
        }
    }
}
