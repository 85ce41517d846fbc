using System.Drawing;

namespace SysaNo
{
    /// <summary>
    /// Bid must stay the default value: a row created without a type counts as a bid.
    /// </summary>
    enum OrderbookRowType
    {
        Bid = 0,
        Ask,
        Spread
    }

    // тип колонки стакана (сохраняется в настройках окна по имени)
    public enum OrderbookColumnType
    {
        Bid,
        Price,
        Vol,
        Ask,
        MarketDepth,
        Orders,
        StopOrders
    }

    // строка стакана
    struct OrderbookRow
    {
        public OrderbookRowType RowType;
        public double Price;
        public int Volume;
        public int OrdersCount;
        public int StopOrdersCount;
        public bool HasLinkedOrders;
        public bool HasLinkedStopOrders;
    }

    /// <summary>
    /// Order book model shown by OrderbookControl. Row numbers are visual: row 0 is the top row on
    /// screen.
    /// </summary>
    interface IOrderbook
    {
        double minPriceStep { get; }
        int numRows { get; }
        bool reverseOrder { get; set; }
        bool needLastTradesRender { get; }
        bool needMarketDepthProfile { get; }
        Point bidRowsRange { get; }
        Point askRowsRange { get; }

        double takeProfitLevel { get; set; }
        double stopLossLevel { get; set; }
        double trailingStopLevel { get; set; }
        int takeProfitRow { get; }
        int stopLossRow { get; }
        int trailingStopRow { get; }

        double bestBidValue { get; }
        double bestAskValue { get; }
        int autoScrollPos { get; }

        void setSecurityInfo(double min_step, double lo, double hi);
        void reset();

        // кадр стакана: clearData, addRow..., endFrame
        void addRow(int recNo, OrderbookRowType buySell, double price, int vol);
        void clearData();
        void endFrame();

        void clearOrders(bool stop);
        bool addOrUpdateOrderRow(OrderRecord rec, bool add, bool stop, out bool recalc_layout);

        void fillRow(int n, ref OrderbookRow row);
        OrderbookOrderRow getOrders(int n, bool stops);
        int largeVolIdx(int vol);

        // блокировка данных на время отрисовки
        void onBeginRender();
        void onEndRender();
    }
}
