using System.Collections.Generic;
using NLog;
using SysaNo.Sound;

namespace SysaNo.Errors
{
    /// <summary>
    /// Collects the errors reported to the user. AddError may be called from any thread; the error
    /// is handed to the UI thread through Program.SyncCtx, kept in Errors, announced with the
    /// "Ошибка приложения" sound and shown in the error log window.
    /// </summary>
    static class ErrorManager
    {
        static readonly Logger logger = LogManager.GetLogger("ErrorManager");
        static readonly List<ApplicationError> errors = new List<ApplicationError>();
        static volatile bool shuttingDown = false;

        /// <summary>
        /// Errors in the order they arrived. Read and changed on the UI thread only.
        /// </summary>
        public static IList<ApplicationError> Errors
        {
            get { return errors.AsReadOnly(); }
        }

        public static void AddError(ApplicationError err)
        {
            logger.Error(err.Message);
            if (shuttingDown)
                return;

            Program.SyncCtx.Post(_ =>
            {
                // Errors posted before Shutdown but delivered after it are dropped.
                if (shuttingDown)
                    return;
                errors.Add(err);
                SoundEngine.PlayEventSound(T_SoundedEvent.SE_ApplicationError);
                ErrorLogForm.Instance.ShowOrBringToFront();
            }, null);
        }

        /// <summary>
        /// Called when the application exits: later errors are only logged, and the error log
        /// window closes.
        /// </summary>
        public static void Shutdown()
        {
            shuttingDown = true;
            ErrorLogForm.CloseIfOpen();
        }
    }
}
