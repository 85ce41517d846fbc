using System.Collections.Generic;
using System.Data;
using Atentis.Connection;
using SysaNo.Sound;

namespace SysaNo
{
    /// <summary>
    /// Сообщения сервера (таблица BCMESSAGES) и их состояние "прочитано". Read marks are kept in
    /// Config.instance.readMessages, so a message delivered again after a reconnect or a restart
    /// stays read.
    /// </summary>
    class InfoMessages
    {
        public delegate void OnMessagesUpdatedDelegate(InfoMessage active);

        /// <summary>
        /// Raised for each added message, on the table event thread.
        /// </summary>
        public event OnMessagesUpdatedDelegate onMessagesUpdated;

        private readonly List<InfoMessage> messages = new List<InfoMessage>();

        // Звонается в фоновом потоке
        public void OnAddRow(object sender, TableDataEventArgs e)
        {
            DataRow row = e.DataRow;
            InfoMessage msg = new InfoMessage((System.DateTime)row["MSGTIME"], row["FROMUSER"].ToString(), row["MSGTEXT"].ToString());
            List<ReadMsgInfo> readMessages = Config.instance.readMessages;
            lock (messages)
            {
                lock (readMessages)
                {
                    msg.IsRead = readMessages.Exists(rmi => rmi.MsgTime == msg.MsgTime && rmi.MsgText == msg.MsgText);
                }
                messages.Add(msg);
            }

            if (!msg.IsRead)
                SoundEngine.PlayEventSound(T_SoundedEvent.SE_NewMessageReceived);

            OnMessagesUpdatedDelegate handler = onMessagesUpdated;
            if (handler != null)
                handler(msg);
        }

        public void OnClearData(object sender, TableDataEventArgs e)
        {
            lock (messages)
            {
                messages.Clear();
            }
        }

        /// <summary>
        /// A copy of the messages in arrival order.
        /// </summary>
        public List<InfoMessage> getMessages()
        {
            lock (messages)
            {
                return new List<InfoMessage>(messages);
            }
        }

        public bool HaveUnread()
        {
            lock (messages)
            {
                return messages.Exists(m => !m.IsRead);
            }
        }

        public void MarkMessagesAsRead()
        {
            List<ReadMsgInfo> readMessages = Config.instance.readMessages;
            lock (messages)
            {
                lock (readMessages)
                {
                    foreach (InfoMessage m in messages)
                    {
                        if (!m.IsRead)
                        {
                            m.IsRead = true;
                            readMessages.Add(new ReadMsgInfo() { MsgTime = m.MsgTime, MsgText = m.MsgText });
                        }
                    }
                }
            }
        }
    }
}
