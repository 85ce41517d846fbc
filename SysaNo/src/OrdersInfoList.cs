/*
 * Keeps one OrdersInfo per board and security code pair, created on first request, and resets them
 * all together.
 */
using System.Collections.Generic;

namespace SysaNo
{
    class OrdersInfoList
    {
        private Dictionary<string, OrdersInfo> dictionary = new Dictionary<string, OrdersInfo>();

        public OrdersInfo getOrdersInfo(string sec_board, string sec_code)
        {
            // Board and code are joined with a colon, e.g. board B1 and code X give "B1:X".
            var key = sec_board + ":" + sec_code;
            if (dictionary.ContainsKey(key))
                return dictionary[key];

            var newValue = new OrdersInfo();
            dictionary.Add(key, newValue);

            return newValue;
        }

        public void clearData()
        {
            foreach (var pair in dictionary)
            {
                pair.Value.clearData();
            }
        }
    }
}
