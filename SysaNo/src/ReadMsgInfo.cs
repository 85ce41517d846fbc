using System;

namespace SysaNo
{
    /// <summary>
    /// Отметка о прочитанном сообщении, хранится в конфиге (Config.readMessages) два дня.
    /// A message is known by its time and text, which the server repeats on every delivery.
    /// </summary>
    public class ReadMsgInfo
    {
        public DateTime MsgTime;
        public string MsgText;
    }
}
