/*
 * Builds a histogram of traded volume per price tick, with total, buy and sell volume, from an
 * AllTradesList, kept to a sliding time window from global settings. Prices become integer tick
 * indexes by dividing by priceStep, and the profile array covers the indexes priceMin through
 * priceMax, growing in blocks of 128 slots with spare room split below and above.
 * updateSecurityInfoAndBuild adds the whole trade history, onTradeAdded adds each new trade live,
 * and removeTimedOutTrades subtracts trades from the oldest end while advancing firstAllTradesIdx.
 * A reader-writer lock guards the profile, and wherever both locks are held, the trade list's read
 * lock is taken first. onVolumeUpdated fires after changes.
 */
using System;
using System.Linq;
using System.Threading;

namespace SysaNo
{
    class VolumeProfile
        // профиль объемов котировок по ценам
    {
        /// <summary>
        /// Guards profile, the price range, maxVol and the oldest-trade tracking fields.
        /// </summary>
        ReaderWriterLockSlim rwlocker = new ReaderWriterLockSlim();
        /// <summary>
        /// Tick indexes of the first and last array slots. -1 means no range yet.
        /// </summary>
        int priceMin = -1, priceMax = -1;
        /// <summary>
        /// Index in the trade list of the oldest trade still counted. Trades before it have already
        /// been subtracted.
        /// </summary>
        int firstAllTradesIdx = 0;
        /// <summary>
        /// A time one year ahead means there is no oldest trade, so any real trade time compares as
        /// earlier.
        /// </summary>
        DateTime firstAllTradesTime = DateTime.Now.AddYears(1);
        double priceStep = 0; // изменяется в updateSecurityInfoAndBuild
        VProfileRec[] profile;
        AllTradesList source;
        int maxVol = 0;

        public VolumeProfile(AllTradesList allTradesList_)
        {
            source = allTradesList_;
            source.onRowAdded += onTradeAdded;
        }

        public event Action onVolumeUpdated;

        /// <summary>
        /// The largest Vol of any row. It is read without taking the lock.
        /// </summary>
        public int MaxVol => maxVol;

        /// <summary>
        /// Returns the row for the price's tick, or an empty record when there is no profile or the
        /// tick falls outside the array.
        /// </summary>
        public VProfileRec this[double price]
        {
            get
            {
                var res = new VProfileRec();
                rwlocker.EnterReadLock();
                try
                {
                    if (profile != null)
                    {
                        // Example: with priceStep 0.5, a price of 100.3 gives round(200.6) = 201,
                        // minus priceMin.
                        int i = normalizePrice(price) - priceMin;
                        if (i >= 0 && i < profile.Count())
                            res = profile[i];
                    }
                }
                finally
                {
                    rwlocker.ExitReadLock();
                }
                return res;
            }
        }

        /// <summary>
        /// Walks trades from the oldest one still counted and subtracts each trade older than the
        /// time window, then advances firstAllTradesIdx. Pass locking as false only when the caller
        /// already holds the write lock.
        /// </summary>
        public bool removeTimedOutTrades(bool locking)
        {
            bool res = false;
            source.Rwlocker.EnterReadLock();
            try
            {
                // The window starts at the current time minus the configured range.
                var minTime = DateTime.Now.Add(-Config.instance.globalOrderbookSettings.marketProfileTimeRange);
                if (profile != null && firstAllTradesIdx < source.Count)
                {
                    // The oldest counted trade is tested first, so the write lock is taken only
                    // when something has expired.
                    if (source[firstAllTradesIdx].TradeTime < minTime)
                    {
                        if (locking) rwlocker.EnterWriteLock();
                        try
                        {
                            while (firstAllTradesIdx < source.Count &&
                                   source[firstAllTradesIdx].TradeTime < minTime)
                            {
                                AllTradesRecord rec = source[firstAllTradesIdx];
                                int pi = normalizePrice(rec.Price);
                                updateProfileRow(pi - priceMin, rec, false);
                                res = true;
                                firstAllTradesIdx++;
                            }
                            // Moves the oldest time to the next counted trade, or to the sentinel
                            // when none is left.
                            firstAllTradesTime = firstAllTradesIdx < source.Count ? source[firstAllTradesIdx].TradeTime : DateTime.Now.AddYears(1);
                        }
                        finally
                        {
                            if (locking) rwlocker.ExitWriteLock();
                        }
                    }
                }
            }
            finally
            {
                source.Rwlocker.ExitReadLock();
            }
            return res;
        }

        /// <summary>
        /// Stores the new tick size and, when it is positive, adds the full history. A step of 0
        /// leaves the profile untouched.
        /// </summary>
        public void updateSecurityInfoAndBuild(double price_step)
        {
            // если тик поменяли, то маркетпрофиль пилим вместе со стаканом на обновление инструмента
            // здесь построить все с нуля на самом деле не проблема, ибо хранятся все сделки
            if (price_step != priceStep)
                priceStep = price_step;
            if (priceStep > 0)
                buildFromHistoryData();
        }

        /// <summary>
        /// Clears the range, rows, maximum and oldest-trade tracking under the write lock. The tick
        /// size is kept unless reset_price_step is true.
        /// </summary>
        public void reset(bool reset_price_step)
        {
            rwlocker.EnterWriteLock();
            priceMin = priceMax = -1;
            profile = null;
            maxVol = 0;
            firstAllTradesIdx = 0;
            firstAllTradesTime = DateTime.Now.AddYears(1);
            if (reset_price_step)
                priceStep = 0;
            rwlocker.ExitWriteLock();
        }

        /// <summary>
        /// Unsubscribing stops further trades from reaching this profile.
        /// </summary>
        public void close()
        {
            reset(true);
            source.onRowAdded -= onTradeAdded;
        }

        /// <summary>
        /// Rounds n up to a multiple of quant. For example, 130 with 128 gives 256.
        /// </summary>
        static int alignUp(int n, int quant)
        {
            return ((n + quant - 1) / quant) * quant;
        }

        int normalizePrice(double p)
        {
            // priceStep must be positive. Callers check this before using the result.
            return (int)Math.Round(p / priceStep);
        }

        void buildFromHistoryData()
        {
            var updated = false;
            source.Rwlocker.EnterReadLock();
            rwlocker.EnterWriteLock();
            try
            {
                // A first pass finds the price span of all trades so the array is sized once
                // before the adding pass.
                double minPrice = 1E15, maxPrice = -1E15;
                firstAllTradesIdx = 0;
                // The index restarts at 0 because every trade is added again.
                firstAllTradesTime = source.Count > 0 ? source[0].TradeTime : DateTime.Now.AddYears(1);
                for (int i = 0, k = source.Count; i < k; i++)
                {
                    double p = source[i].Price;
                    minPrice = Math.Min(minPrice, p);
                    maxPrice = Math.Max(maxPrice, p);
                }
                // When all trades share one price, or there are none, nothing is built and no
                // event fires.
                if (maxPrice > minPrice)
                {
                    expand(normalizePrice(minPrice), normalizePrice(maxPrice));
                    for (int i = 0, k = source.Count; i < k; i++)
                    {
                        AllTradesRecord rec = source[i];
                        int pi = normalizePrice(rec.Price);
                        updateProfileRow(pi - priceMin, rec, true);
                    }
                    updated = true;
                }
            }
            finally
            {
                rwlocker.ExitWriteLock();
                source.Rwlocker.ExitReadLock();
            }
            // Runs after both locks are released because removeTimedOutTrades takes them itself.
            removeTimedOutTrades(true);
            if (updated)
                onVolumeUpdated?.Invoke();
        }

        /// <summary>
        /// Merges the requested range with the current one and reallocates only when the merged
        /// count exceeds the array length. The spare slots are split with the lower half below, and
        /// old rows are copied to their new offsets. Example: ticks 1000 to 1129 give n 130 and 256
        /// slots, with 126 spare split 63 and 63, so the range becomes 937 to 1192.
        /// </summary>
        void expand(int newPriceMin, int newPriceMax)
        {
            // поддерживаем запас снизу и сверху
            if (priceMin >= 0)
                newPriceMin = Math.Min(newPriceMin, priceMin);
            if (priceMax >= 0)
                newPriceMax = Math.Max(newPriceMax, priceMax);
            if (newPriceMax < newPriceMin)
            {
                reset(false);
                return;
            }
            int n = newPriceMax - newPriceMin + 1;
            if (profile == null || n > profile.Count())
            {
                int an = alignUp(n, 128);
                VProfileRec[] newProfile = new VProfileRec[an];
                int dn = an - n;
                int bottomMargin = dn / 2, topMargin = dn - bottomMargin;
                newPriceMin -= bottomMargin;
                newPriceMax += topMargin;
                if (profile != null)
                    for (int i = priceMin; i <= priceMax; i++)
                        newProfile[i - newPriceMin] = profile[i - priceMin];
                profile = newProfile;
                priceMin = newPriceMin;
                priceMax = newPriceMax;
            }
        }

        /// <summary>
        /// Ignores indexes outside the array. Adding increases Vol, plus VolBuy or VolSell
        /// according to the direction flags, and raises maxVol. Removing floors each count at 0,
        /// and if the row held the maximum, every row is rescanned.
        /// </summary>
        void updateProfileRow(int idx, AllTradesRecord rec, bool add_not_remove)
        {
            if (idx < 0 || profile.Count() <= idx) // может прилететь лишняя котировка, когда история ручьем льет
                return;
            if (add_not_remove)
            {
                profile[idx].Vol += rec.Quantity;
                if ((rec.RowState & AllTradesRecord.TradeDirBuy) != 0)
                    profile[idx].VolBuy += rec.Quantity;
                else if ((rec.RowState & AllTradesRecord.TradeDirSell) != 0)
                    profile[idx].VolSell += rec.Quantity;
                maxVol = Math.Max(profile[idx].Vol, maxVol);
            }
            else
            {
                // Checked before subtracting, because afterward the row no longer shows whether it
                // held the maximum.
                bool recalcMaxVol = profile[idx].Vol == maxVol;
                profile[idx].Vol = Math.Max(0, profile[idx].Vol - rec.Quantity);
                if ((rec.RowState & AllTradesRecord.TradeDirBuy) != 0)
                    profile[idx].VolBuy = Math.Max(0, profile[idx].VolBuy - rec.Quantity);
                else if ((rec.RowState & AllTradesRecord.TradeDirSell) != 0)
                    profile[idx].VolSell = Math.Max(0, profile[idx].VolSell - rec.Quantity);
                if (recalcMaxVol)
                {
                    // для простоты, не ищем следующую максимальную величину, а тупо пересчитываем
                    maxVol = 0;
                    foreach (VProfileRec item in profile) // пересчитываем maxVol
                    maxVol = Math.Max(maxVol, item.Vol);
                }
            }
        }

        /// <summary>
        /// Adds a new trade, growing the range if needed, and tracks the oldest trade time. When a
        /// synchronized trade lies beyond the window from the oldest one, expired trades are
        /// removed after the lock is released.
        /// </summary>
        void onTradeAdded(AllTradesRecord rec, bool synchronized)
        {
            // Trades are skipped until a tick size is known.
            if (priceStep <= 0)
                return;
            int pi = normalizePrice(rec.Price);
            bool removeNeeded = false;
            rwlocker.EnterWriteLock();
            try
            {
                // On the first trade, priceMin is -1, so the range starts at this tick alone.
                if (pi < priceMin || pi > priceMax)
                    expand(priceMin < 0 ? pi : Math.Min(pi, priceMin),
                           Math.Max(pi, priceMax));
                if (profile != null)
                    updateProfileRow(pi - priceMin, rec, true);
                // An earlier trade only moves the oldest time back. A later synchronized trade
                // past the window triggers removal.
                if (rec.TradeTime < firstAllTradesTime)
                    firstAllTradesTime = rec.TradeTime;
                else if (synchronized && rec.TradeTime > firstAllTradesTime.Add(Config.instance.globalOrderbookSettings.marketProfileTimeRange))
                    removeNeeded = true;
            }
            finally
            {
                rwlocker.ExitWriteLock();
            }
            // removeTimedOutTrades takes the trade list lock and then this one, so it runs only
            // after the write lock is released.
            if (removeNeeded)
                removeTimedOutTrades(true);
            if (onVolumeUpdated != null)
                onVolumeUpdated();
        }
    }
}
