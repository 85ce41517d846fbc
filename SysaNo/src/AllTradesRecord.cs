/*
 * Immutable value type holding one trade's number, time, price, quantity and row state. It is
 * built either through the constructor or from a DataRow with columns TRADENO, TRADETIME, PRICE,
 * QUANTITY and ROWSTATE.
 */
using System;
using System.Data;

namespace SysaNo
{
    struct AllTradesRecord
    {
        #region Static methods

        /// <summary>
        /// Each cell is unboxed to an exact type, so a DBNull cell, or a TRADENO stored as Int32
        /// instead of Int64, throws InvalidCastException. The initializer can set private fields
        /// because it runs inside the struct.
        /// </summary>
        public static AllTradesRecord fromDataRow(DataRow row)
        {
            return new AllTradesRecord()
            {
                tradeNo = (long)row["TRADENO"],
                tradeTime = (DateTime)row["TRADETIME"],
                price = (double)row["PRICE"],
                quantity = (int)row["QUANTITY"],
                rowState = (byte)row["ROWSTATE"]
            };
        }

        #endregion

        #region Constants

        /// <summary>
        /// 64 and 128 are distinct single bits.
        /// </summary>
        public static readonly byte TradeDirBuy = 64;
        public static readonly byte TradeDirSell = 128;

        #endregion

        #region Ctor

        public AllTradesRecord(long _tradeNo, DateTime _tradeTime, double _price, int _quantity, byte _rowState)
        {
            tradeNo = _tradeNo;
            tradeTime = _tradeTime;
            price = _price;
            quantity = _quantity;
            rowState = _rowState;
        }

        #endregion

        #region Public fields

        public long TradeNo 
        {
            get { return tradeNo; }
        }

        public DateTime TradeTime
        {
            get { return tradeTime; }
        }

        public int Quantity
        {
            get { return quantity; }
        }

        public double Price
        {
            get { return price; }
        }

        public byte RowState
        {
            get { return rowState; }
        }

        #endregion

        #region Private fields

        private byte rowState;
        private int quantity;
        private long tradeNo;
        private double price;
        private DateTime tradeTime;
        #endregion
    }
}
