using System;

namespace SysaNo.Errors
{
    /// <summary>
    /// An error reported to the user: its text and the local time it was raised.
    /// </summary>
    class ApplicationError
    {
        public readonly string Message;
        public readonly DateTime Time = DateTime.Now;

        public ApplicationError(string message)
        {
            Message = message;
        }
    }
}
