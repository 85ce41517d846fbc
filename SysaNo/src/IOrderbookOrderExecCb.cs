using System.Collections.Generic;

namespace SysaNo
{
    /// <summary>
    /// Actions OrderbookControl asks for when its cells are clicked.
    /// </summary>
    interface IOrderbookOrderExecCb
    {
        // левая кнопка в колонке заявок; rightHalf - правая половина ячейки (B на строке спреда)
        void addOrderOnClick(OrderbookRow row, bool rightHalf);
        // левая кнопка в колонке стоп-заявок (не вызывается для строки спреда)
        void addStopOrderOnClick(OrderbookRow row);
        // левая кнопка в колонке цены
        void onPriceClicked(OrderbookRow row, bool shiftDown);
        // правая кнопка: снять заявки / стоп-заявки строки
        void dropOrdersOnClick(List<long> orderNos);
        void dropStopOrdersOnClick(List<long> orderNos);
    }
}
