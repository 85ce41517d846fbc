/*
 * Mutable value struct; unset numeric fields stay zero and type stays null.
 */
using TradingCoreLib;

namespace PelleTo
{
    public struct TradePosition
    {
        public double price;
        public int barNum;
        public string type;
    }

   

}
