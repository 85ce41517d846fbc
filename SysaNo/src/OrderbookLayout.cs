/*
 * Holds the order-book columns in a fixed order with width values, plus first-visible and
 * visible-count settings that are stored as given. Columns are looked up by type through the
 * indexer.
 */
using System.Collections.Generic;
using SysaNo.Properties;

namespace SysaNo
{
    class OrderbookLayout
    {
        private List<OrderbookColumn> columns = new List<OrderbookColumn>();

        public OrderbookLayout()
        {
            // The widthK values of the seven columns sum to 151; how they become screen widths is
            // left to callers.
            columns.Add(new OrderbookColumn() { widthK = 25, colType = OrderbookColumnType.Bid });
            columns.Add(new OrderbookColumn() { widthK = 30, colType = OrderbookColumnType.Price });
            columns.Add(new OrderbookColumn() { widthK = 25, colType = OrderbookColumnType.Vol });
            columns.Add(new OrderbookColumn() { widthK = 25, colType = OrderbookColumnType.Ask });
            columns.Add(new OrderbookColumn() { widthK = 10, colType = OrderbookColumnType.MarketDepth });
            columns.Add(new OrderbookColumn() { widthK = 18, colType = OrderbookColumnType.Orders });
            columns.Add(new OrderbookColumn() { widthK = 18, colType = OrderbookColumnType.StopOrders });
        }

        public List<OrderbookColumn> Columns
        {
            get { return this.columns; }
        }

        private int firstVisible;
        public int FirstVisible
        {
            get { return this.firstVisible; }
            set { 
                this.firstVisible = value;
            }
        }
        
        private int numVisible;
        public int NumVisible
        {
            get { return this.numVisible; }
            set { this.numVisible = value; }
        }

        /// <summary>
        /// Returns the first column of that type, or null if none. Each type is added once in the
        /// constructor, so a lookup misses only if a caller has changed Columns.
        /// </summary>
        public OrderbookColumn this[OrderbookColumnType col_type]
        {
            get { return columns.Find(c => c.colType == col_type); }
        }
    }
}
