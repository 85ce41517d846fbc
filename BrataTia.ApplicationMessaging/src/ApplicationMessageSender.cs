using System;
using System.Net;

namespace BrataTia.ApplicationMessaging
{
    /// <summary>
    /// Sends error reports and feedback to the support endpoint and tags them with the user's
    /// connection.
    /// </summary>
    public static class ApplicationMessageSender
    {
        // The response is closed at once: open responses hold the connections to the endpoint.
        public static void SendFeedbackMessage(ApplicationMessageBase message)
        {
            using (WebResponse response = message.Send())
            {
            }
        }

        public static string PrependMetadata(string message, string login, string server)
        {
            return "Login: " + login + Environment.NewLine
                + "Server: " + server + Environment.NewLine
                + Environment.NewLine
                + message;
        }
    }
}
