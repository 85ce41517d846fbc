/*
 * Holds one trade taken from a DataRow, read-only apart from the Evented flag. fromDataRow fills
 * every field from named columns, and Evented keeps the struct default of false.
 */
using System;
using System.Data;

namespace TradingCoreLib
{
	public struct TradesRecord
	{
		public const byte TradeDirBuy = 64;
		public const byte TradeDirSell = 128;

		long tradeNo;
        long orderNo;
     
        DateTime tradeTime;
		string board;
        string ticker;
     
        int quantity;
		double price;

        string buysell;
        string secBoard;
        string secCode;

        /// <summary>
        /// Being a struct field, a change made through Evented affects only the copy it is set on.
        /// </summary>
        bool evented;

        #region Поля
        public long TradeNo { get { return tradeNo; } }
        public long OrderNo { get { return orderNo; } }
        public DateTime TradeTime { get { return tradeTime; } }
        public string Board { get { return board; } }
        public string Ticker { get { return ticker; } }
        public int Quantity { get { return quantity; } }
        public double Price { get { return price; } }
        public string Buysell { get { return buysell; } }
        public string SecBoard { get { return secBoard; } }
        public string SecCode { get { return secCode; } }

        /// <summary>
        /// Признак того, было ли это событие уже обработано.
        /// </summary>
        public bool Evented { get { return evented; } set { evented = value; } }
		#endregion

		public static TradesRecord fromDataRow(DataRow row)
		{
			TradesRecord q = new TradesRecord();
			// Each cast unboxes the column value, so a DBNull or a column of another type throws
			// InvalidCastException.
			q.tradeNo = (long)row["TRADENO"];
            q.tradeTime = (DateTime)row["TRADETIME"];
            q.orderNo = (long)row["ORDERNO"];
            q.ticker = (string)row["SECCODE"];
            q.board = (string)row["SECBOARD"];
            q.price = (double)row["PRICE"];
            q.quantity = (int)row["QUANTITY"];
            // Only BUYSELL is trimmed; SECCODE and SECBOARD each fill two fields, Ticker with
            // SecCode and Board with SecBoard.
            q.buysell = ((string)row["BUYSELL"]).Trim();
			q.secBoard = (string)row["SECBOARD"];
			q.secCode = (string)row["SECCODE"];
			return q;
		}
	}
}
