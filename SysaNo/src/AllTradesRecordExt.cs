/*
 * Carries the same trade data as AllTradesRecord plus an instrument id string, so trades from
 * different instruments can travel together. fromAllTradesRecord copies every field and joins
 * board and code into that id.
 */
using System;

namespace SysaNo
{
    struct AllTradesRecordExt
    {
        #region Constants

        /// <summary>
        /// Same values as the AllTradesRecord constants, but declared separately here.
        /// </summary>
        public static readonly byte TradeDirBuy = 64;
        public static readonly byte TradeDirSell = 128;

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

        public string SecID
        {
            get { return secID; }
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
        /// <summary>
        /// Holds "board:code", the key format used by AllTradesListsCollection.getList; it is null
        /// in a default instance.
        /// </summary>
        private string secID;
        #endregion

        #region Ctor

        public AllTradesRecordExt(long _tradeNo, DateTime _tradeTime, double _price, int _quantity, byte _rowState, string _secID)
        {
            tradeNo = _tradeNo;
            tradeTime = _tradeTime;
            price = _price;
            quantity = _quantity;
            rowState = _rowState;

            secID = _secID;
        }

        /// <summary>
        /// The initializer can set private fields because it runs inside the struct. For example,
        /// board "B1" and code "C1" give secID "B1:C1".
        /// </summary>
        public static AllTradesRecordExt fromAllTradesRecord(AllTradesRecord rec, string SecBoard, string SecCode)
        {
            return new AllTradesRecordExt()
            {
                tradeNo = rec.TradeNo,
                tradeTime = rec.TradeTime,
                price = rec.Price,
                quantity = rec.Quantity,
                rowState = rec.RowState,

                secID = SecBoard + ":" + SecCode
            };
        }

        #endregion
    }
}
