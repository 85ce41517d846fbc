// Stands in for the trading server: one in-process market per Server:Port, built from the data files
// beside this assembly (boards.csv, securities.csv, accounts.csv, book.csv, optional messages.csv).
// Orders match by price-time priority; stop orders trigger on the last trade price. Nothing moves by itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Row = System.Collections.Generic.Dictionary<string, object>;

namespace Atentis.Connection
{
    // One queued table change for a slot; Values null means ClearData.
    internal class Change
    {
        public readonly string Table;
        public readonly Row Values;
        public readonly DateTime Posted = DateTime.UtcNow;
        public Change(string table, Row values) { Table = table; Values = values; }
    }

    internal class Sec
    {
        public string Board, Code, ShortName, SecName;
        public int Decimals, Version = 1;
        public double MinStep, Last, Low, High, BuyDep, SellDep, PriceMin, PriceMax;
        public DateTime Time;
        public bool Traded;
        public readonly List<Ord> Bids = new List<Ord>(), Asks = new List<Ord>();  // best first, then oldest
    }

    internal class Holding { public long Pos; public double Avg; }

    internal class Account
    {
        public string Password, TrdAcc;
        public double Cash0, Cash;
        public readonly Dictionary<Sec, Holding> Holdings = new Dictionary<Sec, Holding>();
        public readonly List<Ord> Orders = new List<Ord>();   // orders and stop orders
        public readonly List<Row> Trades = new List<Row>();
    }

    // An order or a stop order; Acc null is the "market" participant of book.csv.
    internal class Ord
    {
        public long No;
        public Account Acc;
        public Sec Sec;
        public string Side, MktLim, Status = "O", ExtRef, StopType;
        public double Price, Alert;
        public int Qty, Balance;
        public DateTime Time;
        public DateTime? End, End2;
        public bool IsStop;
        public bool Buy { get { return Side == "B"; } }
    }

    internal class Market
    {
        static readonly Dictionary<string, Market> markets = new Dictionary<string, Market>();

        // Server tables: columns with their types (see Table.Install) and the key of each.
        static readonly Dictionary<string, string> schemas = new Dictionary<string, string>
        {
            { "BOARDS", "BOARDID:s BOARDNAME:s" },
            { "TRDACC", "TRDACCID:s" },
            { "SECURITIES", "SECBOARD:s SECCODE:s SHORTNAME:s SECNAME:s DECIMALS:i MINSTEP:d PRICEMAX:d PRICEMIN:d LOW:d HIGH:d LAST:d TIME:t BUYDEPOSIT:d SELLDEPOSIT:d" },
            { "POSITIONS", "TRDACCID:s OPENBAL:d CURRENTPOS:d PORTFOLIO:d PROFIT:d CBPLIMIT:d CBPLUSED:d VARMARGINREAL:d SURPLUS:d ACTMARGIN:d INITIALMARGIN:d MINMARGIN:d INITIALMARGINPLANNED:d" },
            { "RISK_INFO", "USDRATE:d" },
            { "FIRM_HOLDING_TOTAL", "SECBOARD:s SECCODE:s CURRENTPOS:l OPENBAL:l VARMARGIN:d" },
            { "ORDERS", "ORDERNO:l ORDERTIME:t BUYSELL:s STATUS:s MKTLIMIT:s SECBOARD:s SECCODE:s PRICE:d QUANTITY:i BALANCE:i EXTREF:s" },
            { "STOPORDERS", "ORDERNO:l ORDERTIME:t BUYSELL:s STATUS:s MKTLIMIT:s SECBOARD:s SECCODE:s PRICE:d QUANTITY:i STOPTYPE:s ALERTPRICE:d EXTREF:s" },
            { "TRADES", "TRADENO:l ORDERNO:l TRADETIME:t SECBOARD:s SECCODE:s BUYSELL:s QUANTITY:i PRICE:d ACCOUNT:s EXTREF:s" },
            { "ALL_TRADES", "TRADENO:l TRADETIME:t SECBOARD:s SECCODE:s QUANTITY:i PRICE:d TRADETYPE:s ROWSTATE:b PERIOD:s" },
            { "TESYSTIME", "TIME:t" },
            { "MESSAGES", "MSGTIME:t FROMUSER:s MSGTEXT:s" },
        };
        static readonly Dictionary<string, string> keys = new Dictionary<string, string>
        {
            { "BOARDS", "BOARDID" }, { "TRDACC", "TRDACCID" }, { "SECURITIES", "SECBOARD SECCODE" }, { "POSITIONS", "TRDACCID" },
            { "FIRM_HOLDING_TOTAL", "SECBOARD SECCODE" }, { "ORDERS", "ORDERNO" }, { "STOPORDERS", "ORDERNO" },
            { "TRADES", "TRADENO BUYSELL" }, { "TESYSTIME", "" },
        };
        static readonly string[] optionalSecColumns = { "PRICEMAX", "PRICEMIN", "BUYDEPOSIT", "SELLDEPOSIT" };
        internal const string BookSchema = "BUYSELL:s PRICE:d QUANTITY:i ID:i";

        readonly object gate = new object();
        readonly List<Row> boards = new List<Row>(), messages = new List<Row>(), allTrades = new List<Row>();
        readonly List<Sec> secs = new List<Sec>();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly List<Ord> stops = new List<Ord>();
        readonly List<Slot> slots = new List<Slot>();
        readonly HashSet<string> secColumns;
        long nextNo = 1, nextTradeNo = long.Parse(DateTime.Now.ToString("yyyyMMddHHmmss")) * 100000;
        DateTime lastExpiry;

        internal static Market Get(string server, int port)
        {
            lock (markets)
            {
                Market m;
                string key = server + ":" + port;
                if (!markets.TryGetValue(key, out m))
                    markets[key] = m = new Market(DataDir());
                return m;
            }
        }

        static string DataDir()
        {
            var asm = typeof(Market).Assembly;
            foreach (string d in new[] { Path.GetDirectoryName(asm.Location), Path.GetDirectoryName(new Uri(asm.CodeBase).LocalPath),
                                         AppDomain.CurrentDomain.BaseDirectory })
                if (File.Exists(Path.Combine(d, "accounts.csv")))
                    return d;
            throw new FileNotFoundException("accounts.csv не найден рядом с Atentis.Connection.dll");
        }

        Market(string dir)
        {
            foreach (var r in Read(dir, "boards.csv"))
                boards.Add(R("BOARDID", r["BOARDID"], "BOARDNAME", r["BOARDNAME"]));
            secColumns = new HashSet<string>(ReadHeader(dir, "securities.csv"));
            foreach (var r in Read(dir, "securities.csv"))
            {
                var s = new Sec { Board = r["SECBOARD"], Code = r["SECCODE"], ShortName = r["SHORTNAME"], SecName = r["SECNAME"],
                    Decimals = int.Parse(r["DECIMALS"]), MinStep = Num(r, "MINSTEP"), Last = Num(r, "LAST"),
                    BuyDep = Num(r, "BUYDEPOSIT"), SellDep = Num(r, "SELLDEPOSIT"), PriceMin = Num(r, "PRICEMIN"), PriceMax = Num(r, "PRICEMAX") };
                s.Low = s.High = s.Last;
                secs.Add(s);
            }
            foreach (var r in Read(dir, "accounts.csv"))
                accounts[r["LOGIN"]] = new Account { Password = r["PASSWORD"], TrdAcc = r["TRDACCID"],
                    Cash0 = Num(r, "CASH"), Cash = Num(r, "CASH") };
            foreach (var r in Read(dir, "book.csv"))
            {
                Ord o = New(null, Find(r["SECBOARD"], r["SECCODE"]), r["BUYSELL"], "L", Num(r, "PRICE"), int.Parse(r["QUANTITY"]), "", null);
                Rest(o);
            }
            foreach (var r in Read(dir, "messages.csv"))
                messages.Add(R("MSGTIME", DateTime.Today + TimeSpan.Parse(r["MSGTIME"], CultureInfo.InvariantCulture),
                    "FROMUSER", r["FROMUSER"], "MSGTEXT", r["MSGTEXT"]));
        }

        static string[] ReadHeader(string dir, string file)
        {
            return File.ReadLines(Path.Combine(dir, file), Encoding.UTF8).First().Split(';').Select(h => h.Trim().ToUpperInvariant()).ToArray();
        }

        static IEnumerable<Dictionary<string, string>> Read(string dir, string file)
        {
            if (!File.Exists(Path.Combine(dir, file)))
                yield break;
            string[] head = ReadHeader(dir, file);
            foreach (string line in File.ReadLines(Path.Combine(dir, file), Encoding.UTF8).Skip(1).Where(l => l.Trim().Length > 0))
            {
                string[] f = line.Split(';');
                var d = new Dictionary<string, string>();
                for (int i = 0; i < head.Length; i++)
                    d[head[i]] = i < f.Length ? f[i].Trim() : "";
                yield return d;
            }
        }

        static double Num(Dictionary<string, string> r, string col)
        {
            string v;
            return r.TryGetValue(col, out v) && v.Length > 0 ? double.Parse(v, CultureInfo.InvariantCulture) : 0;
        }

        static Row R(params object[] kv)
        {
            var r = new Row();
            for (int i = 0; i < kv.Length; i += 2)
                r[(string)kv[i]] = kv[i + 1];
            return r;
        }

        internal string Schema(string table)
        {
            string s;
            if (!schemas.TryGetValue(table, out s))
                return "";
            if (table == "SECURITIES")
                s = string.Join(" ", s.Split(' ').Where(c => !optionalSecColumns.Contains(c.Split(':')[0]) || secColumns.Contains(c.Split(':')[0])));
            return s;
        }

        internal static string Key(string table)
        {
            string k;
            return keys.TryGetValue(table, out k) ? k : null;
        }

        internal Account Login(string login, string password)
        {
            Account a;
            lock (gate)
                return login != null && accounts.TryGetValue(login, out a) && a.Password == password ? a : null;
        }

        // A data slot joins: it gets every later change of its account and of the market, and the snapshot so far.
        internal List<Change> Attach(Slot s)
        {
            lock (gate)
            {
                Account a = s.Account;
                slots.Add(s);
                var l = new List<Change> { new Change("TRDACC", R("TRDACCID", a.TrdAcc)) };
                l.AddRange(boards.Select(b => new Change("BOARDS", b)));
                l.AddRange(secs.Select(x => new Change("SECURITIES", SecRow(x))));
                l.Add(new Change("POSITIONS", PosRow(a)));
                l.AddRange(a.Holdings.Select(h => new Change("FIRM_HOLDING_TOTAL", HoldRow(h.Key, h.Value))));
                l.Add(new Change("ORDERS", null));
                l.AddRange(a.Orders.Where(o => !o.IsStop).Select(o => new Change("ORDERS", OrdRow(o))));
                l.Add(new Change("STOPORDERS", null));
                l.AddRange(a.Orders.Where(o => o.IsStop).Select(o => new Change("STOPORDERS", OrdRow(o))));
                l.AddRange(a.Trades.Select(t => new Change("TRADES", t)));
                l.AddRange(allTrades.Select(t => new Change("ALL_TRADES", t)));
                l.Add(new Change("TESYSTIME", R("TIME", DateTime.Now)));
                l.AddRange(messages.Select(m => new Change("MESSAGES", m)));
                return l;
            }
        }

        internal void Detach(Slot s)
        {
            lock (gate) slots.Remove(s);
        }

        void PostAll(string table, Row r)
        {
            foreach (Slot s in slots)
                s.Post(new Change(table, r));
        }

        void PostAcc(Account a, string table, Row r)
        {
            foreach (Slot s in slots)
                if (s.Account == a)
                    s.Post(new Change(table, r));
        }

        void PostOrd(Ord o)
        {
            if (o.Acc != null)
                PostAcc(o.Acc, o.IsStop ? "STOPORDERS" : "ORDERS", OrdRow(o));
        }

        Sec Find(string board, string code)
        {
            return secs.FirstOrDefault(s => s.Board == board && s.Code == code);
        }

        Ord New(Account a, Sec sec, string side, string mktLim, double price, int qty, string extRef, DateTime? end)
        {
            var o = new Ord { No = nextNo++, Acc = a, Sec = sec, Side = side, MktLim = mktLim, Qty = qty, Balance = qty,
                Price = mktLim == "M" ? 0 : Math.Round(price, sec.Decimals), ExtRef = extRef ?? "", Time = DateTime.Now, End = end };
            if (a != null)
                a.Orders.Add(o);
            return o;
        }

        static string Check(string side, string mktLim, Sec sec, double price, int qty)
        {
            if (side != "B" && side != "S")
                return "Неверное направление заявки";
            if (mktLim != "M" && mktLim != "L")
                return "Неверный тип заявки";
            if (sec == null)
                return "Инструмент не найден";
            if (qty <= 0)
                return "Неверное количество";
            if (mktLim == "L" && price <= 0)
                return "Неверная цена";
            if (mktLim == "L" && sec.PriceMax > 0 && (price < sec.PriceMin || price > sec.PriceMax))
                return "Цена вне допустимого диапазона";
            return null;
        }

        static List<Ord> Opposite(Sec sec, string side) { return side == "B" ? sec.Asks : sec.Bids; }

        internal int AddOrder(Account a, string side, string mktLim, string board, string code, double price, int qty,
            string extRef, DateTime? end, out long no, out string msg, out long[] numbers)
        {
            no = 0;
            numbers = null;
            lock (gate)
            {
                Sec sec = Find(board, code);
                msg = Check(side, mktLim, sec, price, qty);
                if (msg == null && mktLim == "M" && Opposite(sec, side).Count == 0)
                    msg = "Нет встречных заявок";
                if (msg != null)
                    return -1;
                Ord o = New(a, sec, side, mktLim, price, qty, extRef, end);
                var nums = new List<long>();
                var touched = new HashSet<Account>();
                var fired = new List<Ord>();
                Match(o, nums, fired, touched);
                // Triggered stops: "M" first, then the child order (EXTREF "") through the same path.
                for (int i = 0; i < fired.Count; i++)
                {
                    Ord st = fired[i];
                    bool rejected = st.MktLim == "M" && Opposite(sec, st.Side).Count == 0;
                    st.Status = rejected ? "R" : "M";
                    PostOrd(st);
                    if (!rejected)
                        Match(New(st.Acc, sec, st.Side, st.MktLim, st.Price, st.Qty, "", st.End2), nums, fired, touched);
                }
                Settle(sec, touched);
                no = o.No;
                numbers = nums.ToArray();
                msg = "Заявка зарегистрирована";
                return 0;
            }
        }

        internal int AddStop(Account a, string side, string mktLim, string board, string code, double price, int qty,
            double alert, string stopType, string extRef, DateTime? end, DateTime? end2, out long no, out string msg)
        {
            no = 0;
            lock (gate)
            {
                Sec sec = Find(board, code);
                msg = Check(side, mktLim, sec, price, qty) ?? (alert <= 0 ? "Неверная цена активации" : null);
                if (msg != null)
                    return -1;
                Ord s = New(a, sec, side, mktLim, price, qty, extRef, end);
                s.IsStop = true;
                s.Alert = alert;
                s.StopType = stopType ?? "";
                s.End2 = end2;
                stops.Add(s);
                PostOrd(s);
                no = s.No;
                msg = "Стоп-заявка зарегистрирована";
                return 0;
            }
        }

        internal int Cancel(Account a, long no, bool stop, out string msg)
        {
            lock (gate)
            {
                Ord o = a.Orders.FirstOrDefault(x => x.No == no && x.IsStop == stop);
                if (o == null)
                    msg = "Заявка не найдена";
                else if (o.Status != "O")
                    msg = "Заявка уже исполнена/снята";
                else
                {
                    Withdraw(o, "W");
                    msg = "Заявка снята";
                    return 0;
                }
                return -1;
            }
        }

        // Orders and stops past their end time expire; checked at most once a second.
        internal void Expire()
        {
            lock (gate)
            {
                DateTime now = DateTime.Now;
                if (now < lastExpiry.AddSeconds(1))
                    return;
                lastExpiry = now;
                foreach (Ord o in accounts.Values.SelectMany(a => a.Orders).Where(o => o.Status == "O" && o.End < now).ToList())
                    Withdraw(o, "E");
            }
        }

        void Withdraw(Ord o, string status)
        {
            o.Status = status;
            PostOrd(o);
            if (!o.IsStop)
            {
                (o.Buy ? o.Sec.Bids : o.Sec.Asks).Remove(o);
                o.Sec.Version++;
                Settle(o.Sec, new HashSet<Account> { o.Acc });
            }
        }

        void Rest(Ord o)
        {
            List<Ord> side = o.Buy ? o.Sec.Bids : o.Sec.Asks;
            int i = side.FindIndex(x => o.Buy ? x.Price < o.Price : x.Price > o.Price);
            side.Insert(i < 0 ? side.Count : i, o);
            o.Sec.Version++;
        }

        // Price-time matching of an incoming order against the book; the remainder rests (limit) or is cancelled (market).
        void Match(Ord o, List<long> nums, List<Ord> fired, HashSet<Account> touched)
        {
            PostOrd(o);
            if (o.Acc != null)
                touched.Add(o.Acc);
            List<Ord> opp = Opposite(o.Sec, o.Side);
            bool traded = false;
            while (o.Balance > 0 && opp.Count > 0 && (o.MktLim == "M" || (o.Buy ? opp[0].Price <= o.Price : opp[0].Price >= o.Price)))
            {
                Ord r = opp[0];
                Fill(o, r, Math.Min(o.Balance, r.Balance), nums, fired, touched);
                traded = true;
                if (r.Balance == 0)
                {
                    r.Status = "M";
                    opp.RemoveAt(0);
                }
                PostOrd(r);
            }
            if (o.Balance == 0)
                o.Status = "M";
            else if (o.MktLim == "M")
                o.Status = "C";
            else
                Rest(o);
            if (traded || o.Status != "O")
                PostOrd(o);
            o.Sec.Version++;
        }

        void Fill(Ord o, Ord r, int q, List<long> nums, List<Ord> fired, HashSet<Account> touched)
        {
            Sec sec = o.Sec;
            double p = r.Price;
            DateTime now = DateTime.Now;
            long tn = nextTradeNo++;
            o.Balance -= q;
            r.Balance -= q;
            Row t = R("TRADENO", tn, "TRADETIME", now, "SECBOARD", sec.Board, "SECCODE", sec.Code, "QUANTITY", q, "PRICE", p,
                "TRADETYPE", "T", "ROWSTATE", (byte)(o.Buy ? 64 : 128), "PERIOD", "N");
            foreach (Ord x in new[] { o, r })
                if (x.Acc != null)
                {
                    Row tr = R("TRADENO", tn, "ORDERNO", x.No, "TRADETIME", now, "SECBOARD", sec.Board, "SECCODE", sec.Code,
                        "BUYSELL", x.Side, "QUANTITY", q, "PRICE", p, "ACCOUNT", x.Acc.TrdAcc, "EXTREF", x.ExtRef);
                    x.Acc.Trades.Add(tr);
                    PostAcc(x.Acc, "TRADES", tr);
                    Hold(x.Acc, sec, x.Buy ? q : -q, p);
                    touched.Add(x.Acc);
                }
            if (!sec.Traded)
                sec.Low = sec.High = p;
            sec.Traded = true;
            sec.Low = Math.Min(sec.Low, p);
            sec.High = Math.Max(sec.High, p);
            sec.Last = p;
            sec.Time = now;
            // The parties' own trades, holdings and money go out before the print, so that what acts
            // on the print sees the position the fill left.
            Settle(sec, touched);
            allTrades.Add(t);
            PostAll("ALL_TRADES", t);
            PostAll("SECURITIES", SecRow(sec));
            nums.Add(tn);
            fired.AddRange(stops.Where(s => s.Status == "O" && s.Sec == sec && !fired.Contains(s) && (s.Buy ? p >= s.Alert : p <= s.Alert)));
        }

        static void Hold(Account a, Sec sec, long signedQty, double p)
        {
            Holding h;
            if (!a.Holdings.TryGetValue(sec, out h))
                a.Holdings[sec] = h = new Holding();
            long q = Math.Abs(signedQty), pos = Math.Abs(h.Pos);
            if (h.Pos == 0 || Math.Sign(h.Pos) == Math.Sign(signedQty))
                h.Avg = (h.Avg * pos + p * q) / (pos + q);
            else if (q > pos)
                h.Avg = p;
            h.Pos += signedQty;
            if (h.Pos == 0)
                h.Avg = 0;
            a.Cash -= signedQty * p;
        }

        // Money and holdings of the accounts a transaction touched, or that hold the security whose price moved.
        void Settle(Sec sec, HashSet<Account> touched)
        {
            foreach (Account a in accounts.Values)
            {
                Holding h;
                bool holds = a.Holdings.TryGetValue(sec, out h);
                if (!holds && !touched.Contains(a))
                    continue;
                PostAcc(a, "POSITIONS", PosRow(a));
                if (holds)
                    PostAcc(a, "FIRM_HOLDING_TOTAL", HoldRow(sec, h));
            }
        }

        internal List<Row> Book(string board, string code, int depth, ref int version)
        {
            lock (gate)
            {
                Sec sec = Find(board, code);
                int v = sec == null ? 0 : sec.Version;
                if (v == version)
                    return null;
                version = v;
                var rows = new List<Row>();
                if (depth <= 0)
                    depth = int.MaxValue;
                var bids = Levels(sec.Bids, depth);
                bids.Reverse();
                foreach (var l in bids)
                    rows.Add(R("BUYSELL", "B", "PRICE", l.Key, "QUANTITY", l.Value, "ID", rows.Count + 1));
                foreach (var l in Levels(sec.Asks, depth))
                    rows.Add(R("BUYSELL", "S", "PRICE", l.Key, "QUANTITY", l.Value, "ID", rows.Count + 1));
                return rows;
            }
        }

        static List<KeyValuePair<double, int>> Levels(List<Ord> side, int depth)
        {
            return side.GroupBy(o => o.Price).Take(depth).Select(g => new KeyValuePair<double, int>(g.Key, g.Sum(o => o.Balance))).ToList();
        }

        static Row SecRow(Sec s)
        {
            return R("SECBOARD", s.Board, "SECCODE", s.Code, "SHORTNAME", s.ShortName, "SECNAME", s.SecName, "DECIMALS", s.Decimals,
                "MINSTEP", s.MinStep, "PRICEMAX", s.PriceMax, "PRICEMIN", s.PriceMin, "LOW", s.Low, "HIGH", s.High, "LAST", s.Last,
                "TIME", s.Time, "BUYDEPOSIT", s.BuyDep, "SELLDEPOSIT", s.SellDep);
        }

        static Row OrdRow(Ord o)
        {
            return R("ORDERNO", o.No, "ORDERTIME", o.Time, "BUYSELL", o.Side, "STATUS", o.Status, "MKTLIMIT", o.MktLim,
                "SECBOARD", o.Sec.Board, "SECCODE", o.Sec.Code, "PRICE", o.Price, "QUANTITY", o.Qty, "BALANCE", o.Balance,
                "STOPTYPE", o.StopType ?? "", "ALERTPRICE", o.Alert, "EXTREF", o.ExtRef);
        }

        static Row HoldRow(Sec s, Holding h)
        {
            return R("SECBOARD", s.Board, "SECCODE", s.Code, "CURRENTPOS", h.Pos, "OPENBAL", 0L, "VARMARGIN", h.Pos * (s.Last - h.Avg));
        }

        static double Deposit(Sec s, bool buy) { return buy ? s.BuyDep : s.SellDep; }

        static Row PosRow(Account a)
        {
            double portfolio = a.Cash, im = 0, vm = 0;
            foreach (var kv in a.Holdings)
            {
                portfolio += kv.Value.Pos * kv.Key.Last;
                im += Math.Abs(kv.Value.Pos) * Deposit(kv.Key, kv.Value.Pos > 0);
                vm += kv.Value.Pos * (kv.Key.Last - kv.Value.Avg);
            }
            double planned = im + a.Orders.Where(o => !o.IsStop && o.Status == "O").Sum(o => o.Balance * Deposit(o.Sec, o.Buy));
            return R("TRDACCID", a.TrdAcc, "OPENBAL", a.Cash0, "CURRENTPOS", a.Cash, "PORTFOLIO", portfolio, "PROFIT", portfolio - a.Cash0,
                "CBPLIMIT", portfolio, "CBPLUSED", planned, "VARMARGINREAL", vm, "SURPLUS", portfolio - planned, "ACTMARGIN", portfolio,
                "INITIALMARGIN", im, "MINMARGIN", im / 2, "INITIALMARGINPLANNED", planned);
        }
    }
}
