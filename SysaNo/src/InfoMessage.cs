/*
 * Holds one server message, with its time, sender and text fixed at construction, and a read flag
 * that InfoMessages sets from saved read marks or when marking all messages read.
 */
using System;

namespace SysaNo
{
    /// <summary>
    /// Сообщение брокера или администратора (строка таблицы MESSAGES).
    /// </summary>
    class InfoMessage
    {
        public InfoMessage(DateTime msgTime, string fromUser, string msgText)
        {
            MsgTime = msgTime;
            FromUser = fromUser;
            MsgText = msgText;
        }

        public DateTime MsgTime { get; private set; }
        public string FromUser { get; private set; }
        public string MsgText { get; private set; }
        public bool IsRead { get; set; }
    }
}
