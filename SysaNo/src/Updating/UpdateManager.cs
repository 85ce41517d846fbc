using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Timers;
using NLog;


namespace SysaNo.Updating
{
    /// <summary>
    /// Checks for a newer client through a helper library loaded by reflection, shows its changelog
    /// and hands off to an external update tool. All state is static, so one check runs at a time.
    /// </summary>
    public static class UpdateManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private static readonly string applicationCode = "af";

        private static readonly string updateToolPath = "updater/updatetool.exe";

        private static readonly string updateLibraryPath = "updater/updateLib.dll";

        private static readonly string updateDownloaderClassName = "UpdateLib.UpdateInfoDownloader";

        private static readonly string changelogClassName = "UpdateLib.Changelog";

        private static readonly string getLastVersionNoMethodName = "CheckLastVersion";

        private static readonly string getChangelogMethodName = "GetChangelog";

        private static readonly string changelogToArrayMethodName = "ToRtf";

        private static Assembly updateLibraryAssembly = null;

        private static Type updateInfoDownloaderType = null;

        private static Type changelogType = null;

        private static MethodInfo getLastVersionNoMethod = null;

        private static MethodInfo getChangelogMethod = null;

        private static MethodInfo changelogToArrayMethod = null;

        private static CheckForUpdatesForm supportingCfuForm = null;

        private static UpdateForm currentUpdateForm;

        private static bool updateCancelled = false;

        /// <summary>
        /// Maps the configured check period to the minimum gap since the last check. A month counts
        /// as a flat 30 days.
        /// </summary>
        public static Dictionary<AutoupdateSettings.T_CheckUpdatesPeriod, TimeSpan> checkUpdatesTimeSpans =
            new Dictionary<AutoupdateSettings.T_CheckUpdatesPeriod, TimeSpan>()
            {
                {
                    AutoupdateSettings.T_CheckUpdatesPeriod.CUP_Day,   new TimeSpan(1, 0, 0, 0)
                },
                {
                    AutoupdateSettings.T_CheckUpdatesPeriod.CUP_Week,  new TimeSpan(7, 0, 0, 0)
                },
                {
                    AutoupdateSettings.T_CheckUpdatesPeriod.CUP_Month, new TimeSpan(30, 0, 0, 0)
                }
            };

        /// <summary>
        /// The timer fires hourly, so a due check can start up to an hour after the period ends.
        /// </summary>
        private static System.Timers.Timer updateLaunchTimer = new System.Timers.Timer() { Interval = 60 * 60 * 1000 };

        public delegate void GetLastVersionDelegate();

        public delegate void GetChangelogDelegate();

        // В случае, если планируется долгий поиск обновления, необходимо оповестить о нём пользователя
        public static event GetLastVersionDelegate GetLastVersion;

        // в случае, если найдено обновление, но планируется загрузка изменений -- сообщить о загрузке изменений
        public static event GetChangelogDelegate GetChangelog;

        public static bool UpdateCancelled { get { return updateCancelled; } }

        /// <summary>
        /// Runs on first use of the class. A missing library, type or method throws here, and the
        /// type stays unusable for the rest of the process. GetMethod returns null for a missing
        /// method, which only fails later at Invoke.
        /// </summary>
        static UpdateManager()
        {
            // Taken from the program's folder, whatever the current directory.
            updateLibraryAssembly = Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, updateLibraryPath));

            updateInfoDownloaderType = updateLibraryAssembly.GetType(updateDownloaderClassName, true, true);
            changelogType = updateLibraryAssembly.GetType(changelogClassName, true, true);

            getLastVersionNoMethod = updateInfoDownloaderType.GetMethod(getLastVersionNoMethodName);
            getChangelogMethod = updateInfoDownloaderType.GetMethod(getChangelogMethodName);

            changelogToArrayMethod = changelogType.GetMethod(changelogToArrayMethodName);
        }

        // Инициализация системы автообновления. Собственно, "основная" функция класса.
        // Вызывается при загрузке основной формы программы.
        public static void InitializeAutoupdateSystem()
        {
            // Изначально проверка будет вызвана вручную.
            // по таймеру она вызываться будет с интервалом в 1ч, однако строгость исполнения пользовательских временных настроек не гарантируется.
            updateLaunchTimer_Elapsed(null, null);

            updateLaunchTimer.Elapsed += new ElapsedEventHandler(updateLaunchTimer_Elapsed);
            updateLaunchTimer.Start();
        }

        private static void updateLaunchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped while a check runs so an open dialog is not overlapped by the next tick.
            // Start below and updateForm_FormClosed restart it.
            updateLaunchTimer.Stop();

            AutoupdateSettings autoupdateSettings = Config.instance.autoupdateSettings;

            // xml не лучшим образом сериализует nullable типы и требует перенастройки для работы с ними,
            // поэтому не хочется добавлять еще одно поле для функционала «проверить чуть позже»
            if ((autoupdateSettings == null) || (autoupdateSettings.checkUpdates))
            {
                // Due when lastUpdateTime plus the period is in the past. For example, last check
                // on the 1st at 10:00 with CUP_Week is due after 10:00 on the 8th.
                if (autoupdateSettings.lastUpdateTime.Add(checkUpdatesTimeSpans[autoupdateSettings.checkUpdatesPeriod])
                        < DateTime.Now)
                {
                    CheckOpenUpdateForm();
                }
            }

            updateLaunchTimer.Start();
        }

        /// <summary>
        /// Собственно проверка займет какое-то время, и пока данные загружаются на клиент, пользователю требуется сказать о том, что это действие выполняется
        /// (иначе могут появиться ложные представления о завершении или зависании клиента). Для этого вставляется стадия загрузки.
        /// Загрузка является дополнительной модальной формой, которая разблокируется и закрывается в случае, если обновлений не найдено.
        /// Поэтому в логике приложения надо учесть наличие таких форм, и, если произошло закрытие формы загрузки, то не выводить истинное DialogResult из метода, а NULL.
        /// </summary>
        public static UpdateForm CheckOpenUpdateForm()
        {
            // Resets per-check state, because these statics are shared between the startup call
            // and timer ticks.
            currentUpdateForm = null;
            Version lastVersion = null;
            updateCancelled = false;

            try
            {
                supportingCfuForm = new CheckForUpdatesForm();
                // Registered before the form is shown so that a Cancel close sets updateCancelled.
                supportingCfuForm.FormClosed += supportingCfuForm_FormClosed;

                // Мы не можем использовать класс Looper в случае, если мы работаем с асинхронным потоком.
                // Очень грустно, но обновление формы загрузки будет идти через invoke.
                ThreadPool.QueueUserWorkItem((object stateinfo) => { supportingCfuForm.ShowDialog(); }); // ShowDialog сам не переводит поток
                // Closed before it is on screen, its dialog would start afterwards and never end.
                supportingCfuForm.formLoaded.WaitOne();

                // A version string that cannot be parsed counts as "no update", the same as an
                // equal or older version.
                if (Version.TryParse(GetLastVersionNo(), out lastVersion) && (lastVersion > Program.AppVersion))
                {
                    // Слишком медленный коннект - закрытие формы -> отмена обновления
                    if (updateCancelled)
                        return null;

                    if (GetLastVersion != null)
                        GetLastVersion();

                    // A slow network call. The user can cancel it by closing the loading form, so
                    // cancellation is checked again after it.
                    string ch = GetPrintableChangelog();
                    
                    // То же, что и выше
                    if (updateCancelled)
                        return null;

                    currentUpdateForm = new UpdateForm(ch) { StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen };

                    if (GetChangelog != null)
                        GetChangelog();

                    // Load closes the loading form once this form appears. FormClosed disposes the
                    // loading form and restarts the timer.
                    currentUpdateForm.Load += result_Load;
                    currentUpdateForm.FormClosed += updateForm_FormClosed;

                    // Modal on the calling thread until the user closes the update form.
                    currentUpdateForm.ShowDialog();
                }

                // Если мы тут, то признаём то, что форма обновлений не была показана :(
                // Закрываем форму загрузки, показывая, что всё окей.
                if (currentUpdateForm == null)
                {
                    // Runs only when no update form was shown. The update form's own close handler
                    // takes care of the loading form otherwise.
                    invokeCloseSupportingForm(System.Windows.Forms.DialogResult.OK);
                }

                // То же, что и выше
                if (updateCancelled)
                    return null;

                // Указываем, что мы закончили проверять обновления
                Config.instance.autoupdateSettings.lastUpdateTime = DateTime.Now;
                // The last check time is saved only for a completed, uncancelled check. A failed
                // or cancelled check is retried on the next hourly tick.
                Config.instance.save();
            }
            catch
            {
                // Форма загрузки еще активна, если мы тут
                if (supportingCfuForm != null)
                {
                    // Any exception, including one from reflection or the network, is reported to
                    // the user as the server being unreachable.
                    invokeCloseSupportingForm(System.Windows.Forms.DialogResult.Abort);

                    System.Windows.Forms.MessageBox.Show(
                        "Не удалось проверить наличие обновлений программы на сервере. " +
                        "Сервер недоступен.",
                        "Сервер автообновления недоступен",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Information);
                }
            }

            return currentUpdateForm;
        }

        /// <summary>
        /// The loading form runs its dialog on a pool thread, so acting on it from another thread
        /// must go through Invoke. Under Mono a dialog that has ended has no handle to invoke on,
        /// though InvokeRequired stays true.
        /// </summary>
        private static void onSupportingFormThread(Action action)
        {
            if (supportingCfuForm.InvokeRequired && supportingCfuForm.IsHandleCreated)
                supportingCfuForm.Invoke(action);
            else
                action();
        }

        private static void invokeCloseSupportingForm(System.Windows.Forms.DialogResult dialogResult)
        {
            onSupportingFormThread(() =>
            {
                supportingCfuForm.DialogResult = dialogResult;
                supportingCfuForm.Close();
            });
        }

        private static void supportingCfuForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Only Cancel counts as a user abort. OK and Abort are set by this class itself.
            if (((CheckForUpdatesForm)sender).DialogResult == System.Windows.Forms.DialogResult.Cancel)
                updateCancelled = true;
        }

        // При загрузке формы обновления закрываем форму загрузки. It is closed, not hidden: under Mono a
        // hidden dialog ends without FormClosed, and the windows it disabled stay disabled.
        private static void result_Load(object sender, EventArgs e)
        {
            invokeCloseSupportingForm(System.Windows.Forms.DialogResult.OK);
        }

        // При закрытии формы обновлений проверка закончена -- снимаем блокировку.
        private static void updateForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            ((UpdateForm)sender).FormClosed -= updateForm_FormClosed;

            // The timer restarts here as well as at the end of the tick handler, so a second Start
            // is harmless.
            updateLaunchTimer.Start();

            onSupportingFormThread(() =>
            {
                supportingCfuForm.Close();
                supportingCfuForm.Dispose();
            });
        }

        /// <summary>
        /// Получает номер последней доступной версии клиента с сервера
        /// </summary>
        /// <returns>строка с версией</returns>
        public static string GetLastVersionNo()
        {
            // Static call to the library's CheckLastVersion with the application code. The result
            // is expected as a version string.
            return
                (string)getLastVersionNoMethod.Invoke(null,
                    new object[]
                    {
                        applicationCode
                    });
        }

        /// <summary>
        /// Получает историю изменений и приводит полученный объект к строке для отдачи на вывод в текстбокс
        /// </summary>
        /// <returns>Строка.</returns>
        public static string GetPrintableChangelog()
        {
            object ch =
                getChangelogMethod.Invoke(null,
                    new object[]
                    {
                        applicationCode, Program.AppVersion.ToString()
                    });

            // The changelog object is converted with its ToRtf method, so the returned string is
            // RTF text.
            return (string)changelogToArrayMethod.Invoke(ch, null);
        }

        /// <summary>
        /// Собственно процедура обновления - запуск утилиты обновлений и закрытие клиента
        /// Мы не можем отслеживать переименования/перемещения, поэтому безопаснее использовать жёсткие пути
        /// </summary>
        public static void LaunchUpdate()
        {
            // The updater gets the application code and the quoted path of this executable. The
            // client then exits at once so the updater can replace its files.
            System.Diagnostics.Process.Start( // Обновление
                new System.Diagnostics.ProcessStartInfo(
                    System.IO.Path.Combine(
                        System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), updateToolPath),
                    string.Format("{0} \"{1}\"", applicationCode, System.Windows.Forms.Application.ExecutablePath))
                {
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal,
                });

            System.Environment.Exit(0);
        }
    }
}
