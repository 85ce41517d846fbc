/*
 * Maps a "board:code" key to that instrument's trade list. Lists are created on demand under a
 * single lock, so two callers asking for the same new key share one list.
 */
using System;
using System.Collections.Generic;

namespace SysaNo
{
    internal class AllTradesListsCollection
    {
        private Dictionary<String, AllTradesList> lists = new Dictionary<String, AllTradesList>();
        private object listsLocker = new object();

        public AllTradesListsCollection()
        {
            // Pre-registered so that the ":" key resolves even when create_if_not_found is false.
            lists.Add(":", new AllTradesList()); // Создаем список для всех неопознанных тикеров
        }


        public AllTradesList getList(string sec_board, string sec_code, bool create_if_not_found)
        {
            // For example, board "B1" and code "C1" give "B1:C1", the same form AllTradesRecordExt
            // builds for its secID.
            String key = sec_board + ":" + sec_code;

            lock (listsLocker)
            {
                if (lists.ContainsKey(key))
                    return lists[key];

                if (create_if_not_found)
                {
                    AllTradesList newList = new AllTradesList();
                    lists.Add(key, newList);
                    return newList;
                }
            }

            // Reached only when the key is missing and creation was not requested.
            return null;
        }

        public void Clear()
        {
            foreach (AllTradesList list in lists.Values)
            {
                list.Clear();
            }
            lists.Clear();
            listsLocker = null;
        }

    }
}
