// Stands in for the client library's Slot: one connection to the trading server, here to the in-process
// market of Server:Port (Market.cs). Row, state and status events come on one dispatch thread per slot;
// evhUpdateAllTableViews comes on the UI context the slot was built on. Transactions run on the caller's
// thread and their table effects reach the data slots on a later refresh cycle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Row = System.Collections.Generic.Dictionary<string, object>;

namespace Atentis.Connection
{
    public class Slot : IDisposable
    {
        readonly SynchronizationContext uiContext = SynchronizationContext.Current;
        readonly List<Table> tables = new List<Table>();
        readonly Dictionary<string, Table> books = new Dictionary<string, Table>();
        readonly List<Change> pending = new List<Change>();
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        Thread thread;
        volatile bool disposed, cycling;
        DateTime lastClock;
        Market market;
        internal Account Account;

        public Slot() { State = SlotState.Disconnected; }

        public string SlotID { get; set; }
        public int RefreshPeriod { get; set; }
        public string Description { get; set; }
        public ATELanguage Language { get; set; }
        public int SendTimeout { get; set; }
        public int ReceiveTimeout { get; set; }
        public string PublicKeyFile { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public int MaxOrderbookSize { get; set; }
        public RequestSocket rqs;
        public SlotState State { get; private set; }
        public bool Connected { get { return State == SlotState.Connected; } }
        public double Delay { get { return 0; } }
        public string ServerDescription { get; private set; }
        public string ServerType { get; private set; }
        public int ServerTimeZone { get; private set; }
        public string BrokerRef { get; private set; }

        public event SlotEventHandler evhSlotState, evhSlotStateChanged;

        public void AddTable(Table t)
        {
            t.Owner = this;
            lock (tables) tables.Add(t);
        }

        public Table LookupTable(string name, string p2 = null)
        {
            lock (tables) return tables.FirstOrDefault(t => t.Name == name);
        }

        public DataTable GetTable(string name)
        {
            Table t = LookupTable(name);
            return t == null ? null : t.GetData();
        }

        public void Start()
        {
            if (State != SlotState.Disconnected || disposed)
                return;
            State = SlotState.Connecting;
            Enqueue(Run);
        }

        public void Disconnect()
        {
            if (State == SlotState.Disconnected || State == SlotState.Disconnecting)
                return;
            State = SlotState.Disconnecting;
            cycling = false;
            Detach();
            Enqueue(() => { RaiseState(SlotState.Disconnecting, ""); SetState(SlotState.Disconnected, ""); });
        }

        // The transactional slot: a synchronous login without tables.
        public int OpenConnection(out string msg)
        {
            msg = "";
            if (State == SlotState.Connected)
                return 0;
            if (!LogIn())
            {
                msg = "Неверный логин или пароль";
                return -1;
            }
            State = SlotState.Connected;
            Enqueue(() => RaiseState(SlotState.Connected, ""));
            return 0;
        }

        public int CloseConnection(out string msg)
        {
            msg = "";
            if (State != SlotState.Connected)
                return 0;
            State = SlotState.Disconnected;
            Enqueue(() => RaiseState(SlotState.Disconnected, ""));
            return 0;
        }

        public void RefreshAllTables() { }

        public void GetOrderbook(string secBoard, string secCode)
        {
            lock (books)
                if (!books.ContainsKey(secBoard + ":" + secCode))
                {
                    Table t = new Table(secBoard + ":" + secCode, "ORDERBOOK", "", "", "", "")
                        { Owner = this, Board = secBoard, Code = secCode, Since = DateTime.UtcNow };
                    t.Install(Market.BookSchema, null);
                    books[t.Name] = t;
                }
        }

        public void GetOrderbookMT(string secBoard, string secCode) { GetOrderbook(secBoard, secCode); }

        public Table LookupOrderbook(string secBoard, string secCode)
        {
            Table t;
            lock (books) return books.TryGetValue(secBoard + ":" + secCode, out t) ? t : null;
        }

        public int AddOrderEx(string account, string buySell, string mktLim, string p4, string p5, string p6, string p7,
            string secBoard, string secCode, string p10, double price, int quantity, string brokerRef, string extRef,
            DateTime? endTime, out long orderNo, out string msg, out long[] numbers)
        {
            orderNo = 0;
            numbers = null;
            msg = CheckAccount(account);
            if (msg != null)
                return -1;
            return market.AddOrder(Account, buySell, mktLim, secBoard, secCode, price, quantity, extRef, endTime,
                out orderNo, out msg, out numbers);
        }

        public int AddStopOrder(string account, string buySell, string mktLim, string p4, string p5, string p6, string p7,
            string secBoard, string secCode, string p10, double price, int quantity, double alertPrice, string stopType,
            string brokerRef, string extRef, DateTime? endTime, DateTime? endTime2, out long orderNo, out string msg)
        {
            orderNo = 0;
            msg = CheckAccount(account);
            if (msg != null)
                return -1;
            return market.AddStop(Account, buySell, mktLim, secBoard, secCode, price, quantity, alertPrice, stopType,
                extRef, endTime, endTime2, out orderNo, out msg);
        }

        public int DeleteOrder(long orderNo, ref string msg)
        {
            return Cancel(orderNo, false, ref msg);
        }

        public int DeleteStopOrder(long orderNo, ref string msg)
        {
            return Cancel(orderNo, true, ref msg);
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            cycling = false;
            Detach();
            work.CompleteAdding();
        }

        int Cancel(long orderNo, bool stop, ref string msg)
        {
            string m = CheckAccount(null);
            int res = m == null ? market.Cancel(Account, orderNo, stop, out m) : -1;
            msg = m;
            return res;
        }

        string CheckAccount(string account)
        {
            if (State != SlotState.Connected || Account == null)
                return "Нет соединения с сервером";
            return account != null && account != Account.TrdAcc ? "Неверный торговый счёт" : null;
        }

        bool LogIn()
        {
            market = Market.Get(Server, Port);
            Account = market.Login(Login, Password);
            if (Account == null)
                return false;
            BrokerRef = Login;
            ServerType = "LOCAL";
            ServerDescription = "МБ Основной рынок (локальный сервер)";
            ServerTimeZone = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
            return true;
        }

        void Detach()
        {
            if (market != null)
                market.Detach(this);
        }

        // Start() of the data slot: login, schemas, the initial rows, then the refresh cycles.
        void Run()
        {
            if (State != SlotState.Connecting)
                return;
            RaiseState(SlotState.Connecting, "");
            rqs?.UpdateStatus("Подключение…");
            if (!LogIn())
            {
                SetState(SlotState.AccessDenied, "Неверный логин или пароль");
                SetState(SlotState.Disconnected, "");
                return;
            }
            SetState(SlotState.Connected, "");
            rqs?.LoggedIn(ServerDescription);
            rqs?.UpdateStatus("Загрузка таблиц…");
            foreach (Table t in tables)
                t.Install(market.Schema(t.ServerName), Market.Key(t.ServerName));
            rqs?.DatasetInitialized();
            if (State != SlotState.Connected)
                return;
            Apply(market.Attach(this));
            rqs?.Synchronized();
            rqs?.UpdateStatus("Синхронизировано");
            lastClock = DateTime.Now;
            cycling = true;
        }

        // The dispatch thread: queued work first, a refresh cycle every RefreshPeriod while connected.
        void Loop()
        {
            DateTime next = DateTime.UtcNow;
            while (!disposed)
            {
                Action a;
                int wait = cycling ? Math.Max(0, (int)(next - DateTime.UtcNow).TotalMilliseconds) : Timeout.Infinite;
                try
                {
                    if (work.TryTake(out a, wait))
                        a();
                    else if (cycling)
                    {
                        Cycle();
                        next = DateTime.UtcNow.AddMilliseconds(Math.Max(10, RefreshPeriod));
                    }
                }
                catch (Exception e)
                {
                    rqs?.LogLine(e.ToString());
                }
            }
        }

        void Cycle()
        {
            DateTime now = DateTime.UtcNow, cutoff = now.AddMilliseconds(-RefreshPeriod);
            List<Change> due;
            lock (pending)
            {
                int n = pending.TakeWhile(c => c.Posted <= cutoff).Count();
                due = pending.GetRange(0, n);
                pending.RemoveRange(0, n);
            }
            int changed = Apply(due);
            market.Expire();
            List<Table> subscribed;
            lock (books) subscribed = books.Values.Where(b => b.Since <= cutoff).ToList();
            foreach (Table b in subscribed)
            {
                List<Row> rows = market.Book(b.Board, b.Code, MaxOrderbookSize, ref b.SentVersion);
                if (rows != null)
                    b.Frame(rows);
            }
            if (DateTime.Now >= lastClock.AddSeconds(1))
            {
                lastClock = DateTime.Now;
                Apply(new List<Change> { new Change("TESYSTIME", new Row { { "TIME", lastClock } }) });
            }
            if (changed > 0 && rqs != null)
            {
                if (uiContext == null)
                    rqs.UpdateAllTableViews();
                else
                    uiContext.Post(_ => rqs.UpdateAllTableViews(), null);
            }
        }

        int Apply(List<Change> changes)
        {
            int n = 0;
            foreach (Change c in changes)
            {
                Table t;
                lock (tables) t = tables.FirstOrDefault(x => x.ServerName == c.Table);
                if (t == null)
                    continue;
                if (c.Values == null)
                    t.Clear();
                else if (!t.Apply(c.Values))
                    continue;
                n++;
            }
            return n;
        }

        // Called by the market under its lock: queue a change for the next refresh cycle.
        internal void Post(Change c)
        {
            lock (pending) pending.Add(c);
        }

        void Enqueue(Action a)
        {
            if (thread == null)
            {
                thread = new Thread(Loop) { IsBackground = true, Name = "Slot " + SlotID };
                thread.Start();
            }
            try { work.Add(a); } catch (InvalidOperationException) { }
        }

        void SetState(SlotState s, string msg)
        {
            State = s;
            RaiseState(s, msg);
        }

        void RaiseState(SlotState s, string msg)
        {
            rqs?.LogLine(SlotID + ": " + s);
            Raise(evhSlotState, this, new SlotEventArgs(s, msg));
            Raise(evhSlotStateChanged, this, new SlotEventArgs(s, msg));
        }

        // Each subscriber on its own: a failing handler is reported and stops nothing.
        internal void Raise(Delegate d, object sender, EventArgs e, bool report = true)
        {
            if (d == null || disposed)
                return;
            foreach (Delegate h in d.GetInvocationList())
                try { h.DynamicInvoke(sender, e); }
                catch (Exception ex)
                {
                    if (report)
                        rqs?.LogLine("Ошибка обработчика: " + (ex.InnerException ?? ex).Message);
                }
        }
    }
}
