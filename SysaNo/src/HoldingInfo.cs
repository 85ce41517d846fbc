using System;
using TradingCoreLib;

namespace SysaNo
{
    /// <summary>
    /// Позиция по инструменту: количество лотов (со знаком) и средняя цена открытой позиции.
    /// Automatics keys its dictionary by the instance itself, so Equals stays by reference.
    /// </summary>
    class HoldingInfo
    {
        /// <summary>
        /// Current position in lots, positive for long and negative for short.
        /// </summary>
        public int curQuantity;
        /// <summary>
        /// Position at the start of the day (OPENBAL); its price is not known and counts as 0.
        /// </summary>
        public int openPos;
        /// <summary>
        /// Average price of the open position; 0 while there is none.
        /// </summary>
        public double avgCurPosPrice;

        private readonly object locker = new object();

        /// <summary>
        /// Rebuilds the position from the opening balance and the day's trades of the security.
        /// </summary>
        public void load(TradesList trades)
        {
            lock (locker)
            {
                curQuantity = openPos;
                avgCurPosPrice = 0;
                trades.Rwlocker.EnterReadLock();
                try
                {
                    foreach (TradesRecord r in trades)
                        addTrade(r);
                }
                finally
                {
                    trades.Rwlocker.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Applies one own trade. Opening, adding to and reversing a position always average the
        /// opened lots (a reversal opens at the trade price). A partial close keeps the average
        /// unless TradingSettings.realAvgPrice is on: then the price is averaged over the closing
        /// lots too, so the result of the closed part is carried in the average.
        /// </summary>
        public void addTrade(TradesRecord r)
        {
            lock (locker)
            {
                int signedQty = r.Buysell == "B" ? r.Quantity : -r.Quantity;
                int newQuantity = curQuantity + signedQty;

                if (newQuantity == 0)
                    avgCurPosPrice = 0;
                else if (curQuantity == 0 || Math.Sign(newQuantity) != Math.Sign(curQuantity))
                    avgCurPosPrice = r.Price;
                else if (Math.Abs(newQuantity) > Math.Abs(curQuantity) || Config.instance.tradingSettings.realAvgPrice)
                    avgCurPosPrice = (avgCurPosPrice * curQuantity + r.Price * signedQty) / newQuantity;

                curQuantity = newQuantity;
            }
        }
    }
}
