/*
 * Buffers incoming trade records and candles in memory and writes them in batches to two SQLite
 * files in the user files directory. Each file holds one table per server-and-port pair, named by
 * a hash of the two. InitializeCachingSystem should run first: it creates the tables, deletes rows
 * outside the kept time window and sets the DB_OK flag that both batch writers check before
 * writing. AddAllTradesRecord and AddCandle queue work on task schedulers created with a limit of
 * three; each task appends to a shared buffer under a lock and writes the batch once the buffer is
 * full. The readers query the same tables under the same locks, and ClearAllTradesCache deletes
 * both files.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Globalization;
using TradingCoreLib;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace SysaNo
{
    /// <summary>
    /// Данные с биржи для кеширования
    /// </summary>
    class HistoricInfo
    {
        /// <summary>
        /// Код режима торгов
        /// </summary>
        private string secBoard;
        /// <summary>
        /// Код инструмента
        /// </summary>
        private string secCode;
        /// <summary>
        /// Свеча
        /// </summary>
        private Candle candle;

        /// <summary>
        /// Код режима торгов
        /// </summary>
        public string SecBoard
        {
            get { return secBoard; }
        }
        /// <summary>
        /// Код инструмента
        /// </summary>
        public string SecCode
        {
            get { return secCode; }
        }
        /// <summary>
        /// Свеча
        /// </summary>
        public Candle Candle
        {
            get { return candle; }
        }

        /// <summary>
        /// Конструктор данных для кеширования
        /// </summary>
        /// <param name="_secBoard">Код режима торгов</param>
        /// <param name="_secCode">Код инструмента</param>
        /// <param name="_candle">Свеча</param>
        public HistoricInfo(string _secBoard, string _secCode, Candle _candle)
        {
            // The values are stored as passed, with no checks. A null candle fails only later,
            // when the candle writer reads its fields.
            secBoard = _secBoard;
            secCode = _secCode;
            candle = _candle;
        }
    }

    /// <summary>
    /// Менеджер кеширования данных (кеш сделок и свечей)
    /// </summary>
    static class CachingManager
    {
        /// <summary>
        /// Файл кэша сделок
        /// </summary>
        private static readonly string tradesDatabaseFilename = "trades.cache";
        /// <summary>
        /// Полное имя файла кэша сделок
        /// </summary>
        private static readonly string tradesDatabaseFullPath = Path.Combine(Program.UserFilesDir, tradesDatabaseFilename);
        /// <summary>
        /// Файл кэша истории "текущего дня"
        /// </summary>
        private static readonly string candlesDatabaseFilename = "candles.cache";
        /// <summary>
        /// Полное имя файла кэша истории "текущего дня"
        /// </summary>
        private static readonly string candlesDatabaseFullPath = Path.Combine(Program.UserFilesDir, candlesDatabaseFilename); 
        /// <summary>
        /// Класс логгирования
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Строка подключения к файлу кэша сделок
        /// </summary>
        private static readonly string tradesDatabaseConnectionString = string.Format("uri={0}", "file:" + tradesDatabaseFullPath);
        /// <summary>
        /// Строка подключения к файлу кэша истории "текущего дня"
        /// </summary>
        private static readonly string candlesDatabaseConnectionString = string.Format("uri={0}", "file:" + candlesDatabaseFullPath);
        /// <summary>
        /// Размер буфера сделок для кеширования
        /// </summary>
        private static readonly int tradesBufferSize = 500;
        /// <summary>
        /// Размер буфера исторических данных для кеширования
        /// </summary>
        private static readonly int candlesBufferSize = 100;
        /// <summary>
        /// Буфер исторических данных для кеширования
        /// </summary>
        private static readonly List<HistoricInfo> candlesBuffer = new List<HistoricInfo>();
        /// <summary>
        /// Буфер сделок для кеширования
        /// </summary>
        private static readonly List<AllTradesRecordExt> tradesBuffer = new List<AllTradesRecordExt>();
        /// <summary>
        /// Количество потоков обработки входящих данных
        /// </summary>
        private static readonly int degreeOfParallelism = 3;
        /// <summary>
        /// Задачи для обработки данных о сделках
        /// </summary>
        private static readonly LimitedConcurrencyLevelTaskScheduler allTradesLcts = new LimitedConcurrencyLevelTaskScheduler(degreeOfParallelism);
        /// <summary>
        /// Задача для обработки данных о сделках
        /// </summary>
        private static readonly TaskFactory allTradesRecordsFactory = new TaskFactory(allTradesLcts);
        /// <summary>
        /// Задачи для обработки исторических данных
        /// </summary>
        private static readonly LimitedConcurrencyLevelTaskScheduler historyDataLcts = new LimitedConcurrencyLevelTaskScheduler(degreeOfParallelism);
        /// <summary>
        /// Задача для обработки исторических данных
        /// </summary>
        private static readonly TaskFactory historyDataFactory = new TaskFactory(historyDataLcts);
        /// <summary>
        /// Список CancellationTokenSource для отмены запущенных задач
        /// </summary>
        public static List<CancellationTokenSource> cstList = new List<CancellationTokenSource>();

#region Синхронизация доступа к файлам кеша

        /// <summary>
        /// Синхронизация доступа к кэшу сделок
        /// </summary>
        private static readonly object tradesLock = new object();
        /// <summary>
        /// Синхронизация доступа к кэшу свечей
        /// </summary>
        private static readonly object candlesLock = new object();

#endregion

#region Включены/выключены кеши сделок и свечей

        /// <summary>
        /// Признак - включен/выключен кеш сделок
        /// </summary>
        private static bool enableAllTradesCaching;
        /// <summary>
        /// Признак - включен/выключен кеш сделок
        /// </summary>
        public static bool EnableAllTradesCaching
        {
            // Changing this after InitializeCachingSystem does not create the table.
            // AddAllTradesRecord reads the flag inside each queued task, so an already queued
            // record follows the value that is current when its task runs.
            get { return enableAllTradesCaching; }
            set { enableAllTradesCaching = value; }
        }
        /// <summary>
        /// Признак - включен/выключен кеш свечей
        /// </summary>
        private static bool enableHistoricInfoCaching = false;
        /// <summary>
        /// Иницилизировать систему кэширования данных
        /// </summary>
        public static void InitializeCachingSystem(string server, string port)
        {
            // Candle caching is controlled by a private flag that starts false. While it stays
            // false, the candle table setup, AddCandle and GetCandles do nothing.
            if (enableAllTradesCaching)
                initializeAllTradesTable(server, port);

            if (enableHistoricInfoCaching)
                initializeHistoricInfoTable(server, port);

            // This assigns true to the flag once if it was false, whether or not the table setup
            // above succeeded, because that setup only logs its exceptions. Calling this method
            // again also sets the flag back to true after a failed batch write cleared it.
            while (!DB_OK)
                DB_OK = true;
        }


        /// <summary>
        /// Признак целостности базы
        /// </summary>
        private static bool DB_OK = false;

#endregion

#region Инициализация БД

        /// <summary>
        /// Инициализировать таблицу сделок для сервера
        /// </summary>
        private static void initializeAllTradesTable(string server, string port)
        {
            // The trades lock is held for the whole create-and-prune step, so queued batch writes
            // to the same file wait until it is finished.
            lock (tradesLock)
            {
                using (SQLiteConnection connection = new SQLiteConnection(tradesDatabaseConnectionString))
                {
                    connection.Open();
                    
                    try
                    {
                        // The table name is a hash of the server concatenated with the port. For
                        // example, server "srv" and port "7800" give a hash of "srv7800". Every
                        // reader and writer must build the same string, which is why the int-port
                        // methods append port.ToString().
                        string tableName = Utils.getHash(server + port);

                        // TradeNo is the primary key, so the writer's INSERT OR REPLACE overwrites
                        // a stored trade that has the same number instead of adding a second row.
                        new SQLiteCommand(@"CREATE TABLE IF NOT EXISTS [" + tableName + @"]
                            (TradeNo INTEGER PRIMARY KEY NOT NULL,
                            TradeTime LONG,
                            SecID TEXT,
                            Quantity INTEGER,
                            Price REAL,
                            RowState INTEGER);", connection).ExecuteNonQuery();

                        // The kept window runs from local midnight today to local midnight
                        // tomorrow. For example, at 14:00 rows from earlier days are removed.
                        // Because both comparisons are strict, a trade stamped exactly at the next
                        // midnight is kept.
                        long fromTicks = DateTime.Now.Date.Ticks;
                        long tillTicks = DateTime.Now.Date.AddDays(1).Ticks;

                        // Удаляем устаревшие данные
                        var cmd = new SQLiteCommand("DELETE FROM [" + tableName + "] WHERE TradeTime < " + fromTicks + " OR TradeTime > " + tillTicks, connection);
                        // VACUUM rewrites the whole file, so it runs only when the delete actually
                        // removed rows.
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            // Освобождаем место,оставшееся после удаления, возвращая его операционной системе
                            new SQLiteCommand("VACUUM", connection).ExecuteNonQuery();
                        }

                    }
                    catch (Exception ex)
                    {
                        // Failures are only logged at debug level and the method returns normally.
                        // InitializeCachingSystem still goes on to set DB_OK afterwards.
                        logger.Debug(ex.Message);
                    }
                    // The explicit Close is repeated by the using block's Dispose.
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Инициализировать таблицу исторических данных для сервера
        /// </summary>
        /// <param name="server">Адрес сервера</param>
        private static void initializeHistoricInfoTable(string server, string port)
        {
            lock (candlesLock)
            {
                using (SQLiteConnection connection = new SQLiteConnection(candlesDatabaseConnectionString))
                {
                    connection.Open();

                    try
                    {
                        // This is built the same way as the trades table name, so each
                        // server-and-port pair has a table with the same hash name in both files.
                        string tableName = Utils.getHash(server + port);
                        // The table declares no key or unique constraint, so the REPLACE part of
                        // the writer's INSERT OR REPLACE has no conflict to act on. BeginTime is
                        // declared LONG, which gives it numeric affinity: the quoted tick strings
                        // the writer sends are stored as integers. This lets GetCandles compare
                        // them numerically and read them back as long.
                        new SQLiteCommand(@"CREATE TABLE IF NOT EXISTS [" + tableName + @"]
                        (SecCode TEXT,
                        SecBoard TEXT,
                        BeginTime LONG,
                        TimeFrame INTEGER,
                        Open REAL,
                        High REAL,
                        Low REAL,
                        Close REAL,
                        Volume REAL,
                        OpenInterest REAL);", connection).ExecuteNonQuery();

                        // Удаляем устаревшие данные
                        var cmd = new SQLiteCommand("DELETE FROM [" + tableName + "] WHERE BeginTime < " + DateTime.Now.Date.AddYears(-2).Ticks, connection);
                        // Only candles that begin before local midnight two years ago are deleted,
                        // and VACUUM runs only if some were removed.
                        if (cmd.ExecuteNonQuery() > 0)
                        {
                            // Освобождаем место,оставшееся после удаления, возвращая его операционной системе
                            new SQLiteCommand("VACUUM", connection).ExecuteNonQuery();
                        }

                    }
                    catch (Exception ex)
                    {
                        logger.Debug(ex.Message);
                    }
                    connection.Close();
                }
            }
        }

#endregion

#region Функции доступа к кэшу

        /// <summary>
        /// Получить время последней загруженной сделки
        /// </summary>
        public static DateTime? GetLastAllTradesTime(string server, int port)
        {
            // When the cache file is missing, this returns null without opening a connection, so
            // no empty database file is created.
            if (!File.Exists(tradesDatabaseFullPath))
                return null;            

            // The port is an int here and is turned into text, giving the same hash input as the
            // string-port methods.
            string tableName = Utils.getHash(server + port.ToString());
            using (SQLiteConnection connection = new SQLiteConnection(tradesDatabaseConnectionString))
            {
                connection.Open();



                DateTime? res;
                try
                {
                    // The connection is opened before the lock is taken; only the query itself is
                    // serialized with the batch writers.
                    lock (tradesLock)
                    {
                        // On an empty table max() gives SQL NULL, which arrives as DBNull and
                        // fails the cast to long. That failure, a missing table or any other error
                        // falls through to the catch, so the caller gets null in all of these
                        // cases.
                        long ticks =
                            (long)
                            (new SQLiteCommand(
                                 "SELECT max(TradeTime) FROM [" + tableName + "]",
                                 connection)).ExecuteScalar();

                        // The stored value is DateTime.Ticks, so it converts straight back to the
                        // trade time, with an unspecified Kind.
                        res = new DateTime(ticks);
                    }
                }
                catch
                {
                    res = null;
                }

                connection.Close();

                return res;
            }
        }

        /// <summary>
        /// Добавить запись в кэш обезличенных сделок
        /// </summary>
        /// <param name="rec">Сделка</param>
        public static void AddAllTradesRecord(AllTradesRecordExt rec, string server, string port)
        {
            // The caller does not wait. The record is added later by a task on the trades
            // scheduler, whose concurrency is capped at three.
            allTradesRecordsFactory.StartNew(

                () =>
                {
                    if (enableAllTradesCaching)
                    {
                        lock (tradesLock)
                        {
                            tradesBuffer.Add(rec);
                            // The batch is written at 500 records, and the buffer is cleared only
                            // after the writer returns, while the lock is still held. A smaller
                            // remainder stays in memory until more records arrive.
                            if (tradesBuffer.Count >= tradesBufferSize)
                            {
                                writeTradesBufferToDatabase(tradesBuffer, server, port);
                                tradesBuffer.Clear();
                            }
                        }
                    }
                });
        }

        /// <summary>
        /// Добавить свечу в кэш исторических данных
        /// </summary>
        /// <param name="candle">Свеча</param>
        public static void AddCandle(HistoricInfo candle, string server, string port)
        {
            // Unlike the trades path, the flag is checked before queuing, so nothing is scheduled
            // while candle caching is off.
            if (enableHistoricInfoCaching)
            {
                historyDataFactory.StartNew(
                    () =>
                    {
                        lock (candlesLock)
                        {
                            candlesBuffer.Add(candle);
                            // The batch is written at 100 candles; a smaller remainder stays
                            // buffered. The buffer is cleared even when the writer returned early
                            // or failed, so those candles are dropped.
                            if (candlesBuffer.Count >= candlesBufferSize)
                            {
                                writeCandlesBufferToDatabase(candlesBuffer, server, port);
                                candlesBuffer.Clear();
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Записать буфер свечей в базу
        /// </summary>
        /// <param name="candlesBuffer">Буфер свечей</param>
        private static void writeCandlesBufferToDatabase(List<HistoricInfo> candlesBuffer, string server, string port)
        {
            // While the integrity flag is false the batch is skipped. The caller still clears the
            // buffer, so the skipped candles are not kept.
            if (!DB_OK)
            {
                return;
            }

            using (SQLiteConnection connection = new SQLiteConnection(candlesDatabaseConnectionString))
            {
                connection.Open();
                string tableName = Utils.getHash(server + port);

                // The explicit transaction makes the batch one unit, and it is committed only
                // after the insert succeeds.
                new SQLiteCommand("BEGIN TRANSACTION", connection).ExecuteNonQuery();

                StringBuilder commandStr = new StringBuilder();

                // One INSERT ... SELECT statement is built, with one SELECT per candle joined by
                // UNION. The numbers are inlined as quoted literals formatted with the invariant
                // culture, so the decimal point is always '.'. The board and code are bound as
                // parameters @secBoardN and @secCodeN. Reading index 0 is safe because the caller
                // flushes only a full buffer.
                commandStr.Append("INSERT OR REPLACE INTO [" + tableName + "] " +
                    "(SecBoard, SecCode, BeginTime, TimeFrame, Open, High, Low, Close, Volume, OpenInterest) " +
                    "SELECT @secBoard0 AS 'SecBoard', @secCode0 AS 'SecCode','" +
                    candlesBuffer[0].Candle.BeginTime.Ticks + "' AS 'BeginTime','" +
                    (int)candlesBuffer[0].Candle.TimeFrameType + "' AS 'TimeFrame','" +
                    candlesBuffer[0].Candle.Open.ToString(CultureInfo.InvariantCulture) + "' AS 'Open','" +
                    candlesBuffer[0].Candle.High.ToString(CultureInfo.InvariantCulture) + "' AS 'High','" +
                    candlesBuffer[0].Candle.Low.ToString(CultureInfo.InvariantCulture) + "' AS 'Low','" +
                    candlesBuffer[0].Candle.Close.ToString(CultureInfo.InvariantCulture) + "' AS 'Close','" +
                    candlesBuffer[0].Candle.Volume.ToString(CultureInfo.InvariantCulture) + "' AS 'Volume','" +
                    candlesBuffer[0].Candle.OpenInterest.ToString(CultureInfo.InvariantCulture) + "' AS 'OpenInterest'");
                
                // UNION, unlike UNION ALL, drops exact duplicate rows within one batch. For
                // example, two identical candles in the same 100 produce a single stored row.
                for (int i = 1; i < candlesBuffer.Count; i++)
                {
                    commandStr.Append(" UNION SELECT @secBoard" + i + " AS 'SecBoard', @secCode" + i + " AS 'SecCode','" +
                    candlesBuffer[i].Candle.BeginTime.Ticks + "' AS 'BeginTime','" +
                    (int)candlesBuffer[i].Candle.TimeFrameType + "' AS 'TimeFrame','" +
                    candlesBuffer[i].Candle.Open.ToString(CultureInfo.InvariantCulture) + "' AS 'Open','" +
                    candlesBuffer[i].Candle.High.ToString(CultureInfo.InvariantCulture) + "' AS 'High','" +
                    candlesBuffer[i].Candle.Low.ToString(CultureInfo.InvariantCulture) + "' AS 'Low','" +
                    candlesBuffer[i].Candle.Close.ToString(CultureInfo.InvariantCulture) + "' AS 'Close','" +
                    candlesBuffer[i].Candle.Volume.ToString(CultureInfo.InvariantCulture) + "' AS 'Volume','" +
                    candlesBuffer[i].Candle.OpenInterest.ToString(CultureInfo.InvariantCulture) + "' AS 'OpenInterest'");
                }

                try
                {
                    // The parameter names use the same index i as the SELECT parts above, so a
                    // 100-candle batch binds 200 parameters.
                    SQLiteCommand insertCommand = new SQLiteCommand(commandStr.ToString(), connection);
                    for (int i = 0; i < candlesBuffer.Count; i++)
                    {
                        insertCommand.Parameters.AddWithValue("@secBoard" + i, candlesBuffer[i].SecBoard);
                        insertCommand.Parameters.AddWithValue("@secCode" + i, candlesBuffer[i].SecCode);
                    }
                    insertCommand.ExecuteNonQuery();
                    // Commit runs only if the insert did not throw.
                    new SQLiteCommand("COMMIT TRANSACTION", connection).ExecuteNonQuery();
                }
                catch
                {
                    // Any failure clears the integrity flag, which stops later batch writes to
                    // both cache files until InitializeCachingSystem runs again. This batch is
                    // left uncommitted.
                    DB_OK = false;
                }
                
                connection.Close();
            }
        }

        private static void writeTradesBufferToDatabase(List<AllTradesRecordExt> tradesBuffer, string server, string port)
        {
            // This uses the same integrity flag as the candle writer, so a failure in either
            // writer stops both.
            if (!DB_OK)
            {
                return;
            }            

            using (SQLiteConnection connection = new SQLiteConnection(tradesDatabaseConnectionString))
            {
                connection.Open();

                string tableName = Utils.getHash(server + port);

                new SQLiteCommand("BEGIN TRANSACTION", connection).ExecuteNonQuery();

                StringBuilder commandStr = new StringBuilder();

                // The first row is written without a leading comma, and each later row adds ",
                // (...)", so index 0 must exist.
                commandStr.Append("INSERT OR REPLACE INTO [" + tableName + "] VALUES ('"
                                                          + tradesBuffer[0].TradeNo + "','"
                                                          + tradesBuffer[0].TradeTime.Ticks + "', @secId0,'"
                                                          + tradesBuffer[0].Quantity + "','"
                                                          + tradesBuffer[0].Price.ToString(CultureInfo.InvariantCulture) + "','"
                                                          + tradesBuffer[0].RowState
                                                          + "')");
                for (int i = 1; i < tradesBuffer.Count; i++)
                {
                    commandStr.Append(", ('" + tradesBuffer[i].TradeNo + "','"
                                              + tradesBuffer[i].TradeTime.Ticks + "', @secId" + i + ",'"
                                              + tradesBuffer[i].Quantity + "','"
                                              + tradesBuffer[i].Price.ToString(CultureInfo.InvariantCulture) + "','"
                                              + tradesBuffer[i].RowState
                                              + "')");
                }
                try
                {
                    SQLiteCommand insertCommand = new SQLiteCommand(commandStr.ToString(), connection);
                    for (int i = 0; i < tradesBuffer.Count; i++)
                    {
                        insertCommand.Parameters.AddWithValue("@secId" + i, tradesBuffer[i].SecID);
                    }
                    // Replaying a trade with a known TradeNo replaces that trade's stored row,
                    // because TradeNo is the primary key.
                    insertCommand.ExecuteNonQuery();
                    new SQLiteCommand("COMMIT TRANSACTION", connection).ExecuteNonQuery();
                }
                catch
                {
                    // As in the candle writer, a failure clears the flag and the batch is not
                    // committed.
                    DB_OK = false;
                }                

                connection.Close();
            }
        }

        /// <summary>
        /// Получить свечи из кэша
        /// </summary>
        /// <param name="secBoard">Код режима торгов</param>
        /// <param name="secCode">Код инструмента</param>
        /// <param name="timeFrame">Таймфрейм</param>
        /// <param name="from">Начало</param>
        /// <param name="till">Конец</param>
        /// <returns>Список свечей из кэша</returns>
        public static List<Candle> GetCandles(
            string secBoard,
            string secCode,
            TimeFrameType timeFrame,
            DateTime from,
            DateTime till,
            string server,
            string port)
        {
            // When candle caching is off, an empty list is returned rather than null.
            List<Candle> candles = new List<Candle>();

            if (enableHistoricInfoCaching)
            {
                lock (candlesLock)
                {
                    string tableName = Utils.getHash(server + port);
                    using (SQLiteConnection connection = new SQLiteConnection(candlesDatabaseConnectionString))
                    {
                        connection.Open();

                        // BETWEEN includes both ends, so subtracting one tick makes till
                        // exclusive. For example, from 10:00 and till 11:00 include a candle at
                        // 10:59 but not one at 11:00. The time frame is compared by its integer
                        // enum value, the same value the writer stored.
                        SQLiteCommand command = new SQLiteCommand(
                            string.Format("SELECT * FROM [" + tableName + "] WHERE TimeFrame = {0} AND BeginTime BETWEEN {1} AND {2} AND SecBoard = @secBoard AND SecCode = @secCode",
                            ((int)timeFrame).ToString(),
                            from.Ticks,
                            till.Ticks - 1),
                            connection);
                        command.Parameters.AddWithValue("@secBoard", secBoard);
                        command.Parameters.AddWithValue("@secCode", secCode);

                        SQLiteDataReader reader = command.ExecuteReader();

                        while (reader.Read())
                        {
                            // The time frame comes from the argument rather than the column; the
                            // filter makes the two equal. The price and volume columns have REAL
                            // affinity, so the quoted text written by the writer is read back as
                            // double.
                            Candle candle = new Candle(
                                new DateTime((long)reader["BeginTime"]),
                                timeFrame,
                                (double)reader["Open"],
                                (double)reader["High"],
                                (double)reader["Low"],
                                (double)reader["Close"],
                                (double)reader["Volume"],
                                (double)reader["OpenInterest"]);

                            candles.Add(candle);
                        }

                        connection.Close();
                    }
                }
            }
            return candles;
        }

        /// <summary>
        /// Получить записи из кэша обезличенных сделок
        /// </summary>
        public static Dictionary<string, List<AllTradesRecord>> GetAllTradesRecords(
            string server, int port)
        {
            // Records are grouped by SecID, with one list per security.
            Dictionary<string, List<AllTradesRecord>> allTradesRecords = new Dictionary<string, List<AllTradesRecord>>();

            if (enableAllTradesCaching)
            {
                string tableName = Utils.getHash(server + port.ToString());

                using (SQLiteConnection connection = new SQLiteConnection(tradesDatabaseConnectionString))
                {
                    connection.Open();

                    // Every row of the server's table is read. After startup pruning, these are
                    // the trades between today's midnight and the next.
                    SQLiteCommand command = new SQLiteCommand(
                        string.Format("SELECT * FROM [" + tableName + "]"),
                        connection);

                    // The lock covers only the reading loop, so no batch write to this file can
                    // run while rows are being read.
                    lock (tradesLock)
                    {
                        SQLiteDataReader reader = command.ExecuteReader();

                        while (reader.Read())
                        {
                            try
                            {
                                // The first row seen for a SecID creates its list.
                                if (!allTradesRecords.ContainsKey((string)reader["SecID"]))
                                    allTradesRecords.Add((string)reader["SecID"], new List<AllTradesRecord>());

                                // Each value is converted through its text form rather than cast
                                // directly.
                                allTradesRecords[(string)reader["SecID"]].Add(
                                    new AllTradesRecord(
                                        long.Parse(reader["TradeNo"].ToString()),
                                        new DateTime((long)reader["TradeTime"]),
                                        double.Parse(reader["Price"].ToString()),
                                        int.Parse(reader["Quantity"].ToString()),
                                        byte.Parse(reader["RowState"].ToString())
                                        ));
                            }
                            catch (Exception ex)
                            {
                                // A row that fails to convert is logged and skipped, and the
                                // remaining rows are still read.
                                logger.ErrorException("Error reading data from SQLite", ex);
                            }
                        }
                    }
                    try
                    {
                        // A NullReferenceException during Close is ignored, so the records already
                        // collected are still returned.
                        connection.Close();
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
            }
            // When trades caching is off, this returns an empty dictionary.
            return allTradesRecords;
        }

#endregion


        /// <summary>
        /// Deletes both cache files, each under its own lock, so it waits for any setup, batch
        /// write or read that holds that lock. The in-memory buffers are left as they are, and the
        /// tables exist again only after InitializeCachingSystem runs.
        /// </summary>
        internal static void ClearAllTradesCache()
        {
            lock (tradesLock)
            {
                if (File.Exists(tradesDatabaseFullPath))
                {
                    File.Delete(tradesDatabaseFullPath);
                }
            }

            lock (candlesLock)
            {
                if (File.Exists(candlesDatabaseFullPath))
                {
                    File.Delete(candlesDatabaseFullPath);
                }
            }
        }
    }
}
