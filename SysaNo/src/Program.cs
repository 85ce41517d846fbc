/*
 * Starts the terminal and keeps it running. Main installs crash handlers and refuses a second copy
 * through a named mutex plus a locked file. It then sets up styles, the UI synchronization
 * context, logs, configuration, caching, the license prompt, updates, sound and keyboard commands,
 * opens the connection dialog and hands control to AFAppContext's message loop. AFAppContext owns
 * the open main windows, saves their settings to Config and shuts services down when the last one
 * closes. LocMsgBox relabels message box buttons through a CBT hook placed around one
 * MessageBox.Show call on the current thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Globalization;

using NLog;
using NLog.Config;
using NLog.Targets;

using BrataTia.ApplicationMessaging;
using SysaNo.Updating;
using SysaNo.Sound;
using SysaNo.Errors;

namespace SysaNo
{
    static class Program
    {
        /// <summary>
        /// Null until Main creates the context; after that, the first window still in the list, or
        /// null once every window has closed.
        /// </summary>
        public static MainForm mainForm
        {
            get
            {
                // Also guards calls made from startup code or crash handlers that run before Main
                // reaches the context.
                if (appContext == null)
                    return null;

                return appContext.MainForms.FirstOrDefault();
            }
        }

        public static AFAppContext AppContext
        {
            get { return appContext; }
        }

        /// <summary>
        /// Order book that the first seventeen keyboard commands in initHotkeys act on; while it is
        /// null they do nothing and report false.
        /// </summary>
        public static OrderbookForm ActiveOrderbook
        {
            get { return activeOrderbook; }
            set { activeOrderbook = value; }
        }

        /// <summary>
        /// Captured on the UI thread by initSyncCtx; Main stops if it is still null.
        /// </summary>
        public static SynchronizationContext SyncCtx
        {
            get { return syncCtx; }
        }

        public static Version AppVersion
        {
            get { return appVersion; }
        }

        public static string UserFilesDir
        {
            get { return userFilesDir; }
        }

        /// <summary> Запращивает сведения о лицензионном соглашении. </summary>
        /// <returns> false - пользователь не согласился с лиц. соглашением. </returns>
        static bool checkLicenseAgreement()
        {
            // Relies on Config.instance, which Main loads before calling this; once accepted and
            // saved, the dialog is not shown again.
            if (Config.instance.licenseAgreementAccepted)
                return true;

            using (EulaForm eulaForm = new EulaForm(false))
            {
                // Only Cancel counts as refusal; any other dialog result is taken as acceptance.
                if (eulaForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    return false;
                }

                Config.instance.licenseAgreementAccepted = true;
                Config.instance.save(); // дабы фиксировать факт прочтения и принятия условий
                return true;
            }
        }

        /// <summary>
        /// The Local prefix scopes the mutex to the current session, so copies in other sessions
        /// are not blocked by it.
        /// </summary>
        const string LaunchMutexName = "Local\\SysaNo";

        /// <summary>
        /// The start log line shows Build zero-padded to three digits, e.g. version 3.1.7 logs as
        /// v3.1.007.
        /// </summary>
        static Version appVersion = Assembly.GetEntryAssembly().GetName().Version;
        /// <summary>
        /// Per-user folder holding the launch lock file and the Logs tree.
        /// </summary>
        static string userFilesDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SysaNo");

        static AFAppContext appContext = null;

        static OrderbookForm activeOrderbook = null;
        static SynchronizationContext syncCtx;

        [STAThread]
        static void Main()
        {
            // Hooked first so that a crash in any later startup step is reported through
            // sendErrorReport.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(currentDomain_UnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            // interprocess synchronization
            bool firstLaunch;
            // The mutex and the lock are owned for the whole process lifetime. GC.KeepAlive at the
            // end of Main keeps them from being collected, which would release them and let a
            // second copy start.
            Mutex launchMutex = new Mutex(true, LaunchMutexName, out firstLaunch);
            // Mono's named mutex is private to its process; a lock on a file of the profile is not.
            Directory.CreateDirectory(userFilesDir);
            // FileShare.ReadWrite lets a second copy open the file; only the byte-range lock below
            // decides which copy runs.
            FileStream launchLock = new FileStream(Path.Combine(userFilesDir, "launch.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            // Locks the first byte; if another process holds it, Lock throws IOException and this
            // copy counts as a second launch even when the mutex was new.
            try { launchLock.Lock(0, 1); }
            catch (IOException) { firstLaunch = false; }
            // Either check failing stops startup: a mutex that already existed, or a file lock
            // held by another process.
            if (!firstLaunch)
            {
                MessageBox.Show(
                    "Другая копия терминала «Трейд-Экспресс» уже запущена. " +
                    "Для создания дополнительных подключений воспользуйтесь командой " +
                    "«Файл — Новое окно».",
                    "Трейд-Экспресс",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);

                Application.Exit();
                return;
            }

            // Called on the thread that will later run the message loop.
            Utils.initMainThreadId();

            // Enabling Application Styles and Visual Styles
            // http://msdn.microsoft.com/en-us/library/ms157888.aspx
            Application.EnableVisualStyles();
            // Must run before the first control is created, which is why it comes before
            // initSyncCtx and every form.
            Application.SetCompatibleTextRenderingDefault(false);

            // Creates a control, so it has to follow the visual style setup above.
            initSyncCtx();

            if (syncCtx == null)
            {
                MessageBox.Show("SynchronizationContext is not available", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
                return;
            }

            deleteObsoleteLogs();
            configureLogger();
            Logger logger = LogManager.GetLogger("App");
            // First entry of this run's log, with the version and the managed id of the UI thread.
            logger.Debug("Started v{0}.{1}.{2:000}, main thread id = {3}", appVersion.Major, appVersion.Minor, appVersion.Build, Thread.CurrentThread.ManagedThreadId);

            // Config.instance is set only here; sendErrorReport checks it for null because a crash
            // can come earlier.
            Config.instance = Config.load();
            ChartConfig.instance = ChartConfig.load();

            // On the first run with this setting the all-trades cache is cleared and caching is
            // switched on once. The flag is saved, so a user who later turns caching off keeps
            // that choice.
            if (!Config.instance.dataSettings.cachingTried)
            {
                CachingManager.ClearAllTradesCache();
                Config.instance.dataSettings.enableAllTradesCaching = true;
                Config.instance.dataSettings.cachingTried = true;
                Config.instance.save();
            }

            if (Config.instance.dataSettings.enableAllTradesCaching)
            {
                CachingManager.EnableAllTradesCaching = true;
            }

            // Refusal ends the app before updates, sound or the keyboard hook are started, so
            // nothing has to be undone.
            if (!checkLicenseAgreement())
            {
                Application.Exit();
                return;
            }

            UpdateManager.InitializeAutoupdateSystem();
            SoundEngine.InitializeSound();

            // The command list is reset before defaults are added; saved commands are layered over
            // them afterwards.
            KbHookHandler.kbCommands = new List<KbCommand>();

            // Defaults go in first with AM_AddPreserve, then the saved commands with
            // AM_AddOverwrite, so the saved ones are applied last.
            initHotkeys();
            foreach (KbCommand cmd in Config.instance.kbCommands)
            {
                KbHookHandler.addCommand(cmd, KbHookHandler.AddMode.AM_AddOverwrite);
            }

            // The hook is installed only after every command exists; from here on an early return
            // must call removeHook, as the cancel path below does.
            KbHookHandler.setHook();
            KbHookHandler.onLinkKey += LinkedOrderHelper.onLinkKey;

            // Created before any window so that CreateNewMainForm can register the forms and their
            // close handlers.
            appContext = new AFAppContext();

            bool appContextHasForm = true;

            // проверяем, есть ли данные о сохраненных подключениях
            if (Config.instance.mainWindowSettings.Count > 0)
            {
                // With saved windows, one connection form lists every saved setting, and each
                // accepted entry gets its own main window.
                ConnectForm connectForm = new ConnectForm(Config.instance.mainWindowSettings, true);
                if (connectForm.ShowDialog() == DialogResult.OK)
                {
                    // Caching starts once, with the dialog's server and port, before any window
                    // connects.
                    CachingManager.InitializeCachingSystem(connectForm.server, connectForm.port.ToString());
                    foreach (KeyValuePair<ConnectParamsCtrl, MainWindowSettings> pair in connectForm.connParamsList)
                    {
                        appContext.CreateNewMainForm(
                            pair.Value,
                            pair.Key.comboBoxServer.Text,
                            (int)pair.Key.numPort.Value,
                            pair.Key.textBoxUserName.Text,
                            pair.Key.textBoxPassword.Text,
                            pair.Key.textBoxPubKey.Text);
                    }
                }
                // Disposed whether or not the user accepted; a cancel leaves MainForms empty,
                // which counts as a cancel below.
                connectForm.DisposeEx();
                appContextHasForm = appContext.MainForms.Count > 0;
            }
            else
            {
                // With no saved windows, a single prompt decides; it returns false when the user
                // cancels.
                appContextHasForm = appContext.CreateNewMainFormWithConnectPrompt(null);
            }

            // cancelled connection attempt
            if (!appContextHasForm)
            {
                // No message loop has started, so the hook and the services are shut down here by
                // hand.
                KbHookHandler.removeHook();
                appContext.exit();
                return;
            }

            // Blocks until AFAppContext.exit calls ExitThread, which happens when the last main
            // window has closed.
            Application.Run(appContext);

            KbHookHandler.removeHook();
            GC.KeepAlive(launchMutex);
            GC.KeepAlive(launchLock);
        }

        static Assembly currentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return null;
        }

        static void currentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            sendErrorReport((Exception)e.ExceptionObject);
        }

        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            sendErrorReport(e.Exception);
        }

        /// <summary>
        /// Builds a message from the exception text and stack. When the config is loaded it adds
        /// the first saved connection's login and server, then sends it. The app is ended even if
        /// sending throws.
        /// </summary>
        private static void sendErrorReport(Exception ex)
        {
            try
            {
                string login = string.Empty;
                string server = string.Empty;
                // Login and server stay empty when the crash comes before Config is loaded or when
                // no window settings were saved.
                if (Config.instance != null && Config.instance.mainWindowSettings.Count > 0)
                {
                    login = Config.instance.mainWindowSettings[0].connectionSettings.login;
                    server = Config.instance.mainWindowSettings[0].connectionSettings.server;
                }

                string messageString = string.Format("Неперехваченная ошибка в приложении. "
                    + Environment.NewLine + Environment.NewLine
                    + "Error:" + Environment.NewLine
                    + "{0}" + Environment.NewLine
                    + "Stack Trace:" + Environment.NewLine
                    + "{1}",
                    ex.Message, ex.StackTrace);
                // Login and server are prepended as metadata before the message goes to
                // ApplicationMessageSender.
                ApplicationMessageSender.SendFeedbackMessage(new ApplicationExceptionMessage("af3:release", ApplicationMessageSender.PrependMetadata(messageString, login, server)));
            }
            finally
            {
                Application.Exit();
                // Under Mono Application.Exit raises no FormClosed, so the context's exit does not
                // run, and it ends only the innermost message loop: the process is ended here,
                // after the hook is removed as Main removes it, since Mono waits for its thread.
                if (appContext != null && appContext.MainForms.Count > 0)
                {
                    KbHookHandler.removeHook();
                    Environment.Exit(0);
                }
            }
        }
        
        /// <summary>
        /// Creating a control installs the Windows Forms synchronization context on this thread, so
        /// Current is set afterwards when the platform supports it.
        /// </summary>
        static void initSyncCtx()
        {
            Button b = new Button();
            b.Dispose();

            syncCtx = SynchronizationContext.Current;
        }

        private static void configureLogger()
        {
            // check http://nlog-project.org/help/
            LogManager.ThrowExceptions = true;

            // http://nlog-project.org/wiki/Configration_file

            var config = new LoggingConfiguration();
            // Each run logs into its own folder named yyMMdd-HHmmssfff: six digits, a dash and
            // nine digits, the exact shape deleteObsoleteLogs searches for.
            var fileTarget = new FileTarget
            {
                FileName = string.Format("{0}/Logs/{1}/Log.txt", UserFilesDir,
                    DateTime.Now.ToString("yyMMdd-HHmmssfff", CultureInfo.InvariantCulture))
            };

            // Tab-separated columns: time, logger name, thread id, level, message.
            fileTarget.Layout = "${date:format=HH\\:mm\\:ss}\t${logger}\t${threadid}\t[${level}]\t${message}";

            config.AddTarget("file", fileTarget);
            // The file receives every level from Trace up; the log window added below receives
            // Debug and above.
            config.LoggingRules.Add(new LoggingRule("*", LogLevel.Trace, fileTarget));

            // Only when the command line asks for it is a live log window shown; the
            // RichTextBoxTarget finds it by form and control name.
            if (Utils.isCmdLineArgSet("-log:window"))
            {
                var logForm = new LogForm();
                logForm.Show();

                var richTextTarget = new RichTextBoxTarget()
                {
                    Layout = "${date:format=HH\\:mm\\:ss} [${logger}] ${message}",
                    ControlName = "richTextBoxLog",
                    FormName = "LogForm",
                };

                // Each pair is an NLog condition and a text colour, from grey for Trace to yellow
                // for Error and above.
                var ruleStrings = new[]
                {
                    new[]
                    {
                        "level < LogLevel.Debug",
                        "Gray",
                    },
                    new[]
                    {
                        "level = LogLevel.Debug",
                        "Black",
                    },
                    new[]
                    {
                        "level = LogLevel.Info",
                        "LightGray",
                    },
                    new[]
                    {
                        "level = LogLevel.Warn",
                        "Tan",
                    },
                    new[]
                    {
                        "level >= LogLevel.Error",
                        "Yellow",
                    },
                };

                foreach (var arr in ruleStrings)
                {
                    // The background colour of each rule is given as Empty.
                    richTextTarget.RowColoringRules.Add(new RichTextBoxRowColoringRule(arr[0], arr[1], "Empty"));
                }

                config.AddTarget("RichText", richTextTarget);
                config.LoggingRules.Add(new LoggingRule("*", LogLevel.Debug, richTextTarget));
            }

            LogManager.Configuration = config;
        }

        static void deleteObsoleteLogs()
        {
            string logsRootFolder = string.Format("{0}/Logs", UserFilesDir);
            if (!Directory.Exists(logsRootFolder))
                return;

            // Matches only folder names in the shape configureLogger writes: six characters, a
            // dash, nine characters.
            string[] folders = Directory.GetDirectories(logsRootFolder, "??????-?????????", SearchOption.TopDirectoryOnly);
            // The threshold is now minus 10 days in the same format. Each field is fixed-width and
            // most significant first, so a name that sorts before it started more than 10 days
            // ago.
            string dateThresholdString = DateTime.Now.AddDays(-10).ToString("yyMMdd-HHmmssfff", CultureInfo.InvariantCulture);

            foreach (string folder in folders)
            {
                try
                {
                    string folderName = Path.GetFileName(folder);
                    // Old folders are deleted with their contents. Any failure, such as a file
                    // still open, skips that folder and moves on to the next.
                    if (folderName != null && string.Compare(folderName, dateThresholdString) < 0)
                    {
                        Directory.Delete(folder, true);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Registers the built-in keyboard commands with default(KeyCombo) as both local and global
        /// binding. The first seventeen act on activeOrderbook and return whether there was one.
        /// The last four loop over every main window and return whether any exists.
        /// </summary>
        static void initHotkeys()
        {
            string id;
            string description;

            id = "buyAtMarket";
            description = "Купить по рынку";
            // activeOrderbook is read when the key fires, not when the command is registered, so
            // it follows whichever book is active at that moment.
            KbCommandDelegate buyAtMarket = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnBuyAtMarket_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo buyAtMarketKc = default(KeyCombo);
            KeyCombo buyAtMarketGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, buyAtMarket, buyAtMarketKc, buyAtMarketGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "sellAtMarket";
            description = "Продать по рынку";
            KbCommandDelegate sellAtMarket = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnSellAtMarket_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo sellAtMarketKc = default(KeyCombo);
            KeyCombo sellAtMarketGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, sellAtMarket, sellAtMarketKc, sellAtMarketGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "buyLimit";
            description = "Купить по цене";
            KbCommandDelegate buyLimit = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnBuyLim_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo buyLimitKc = default(KeyCombo);
            KeyCombo buyLimitGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, buyLimit, buyLimitKc, buyLimitGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "sellLimit";
            description = "Продать по цене";
            KbCommandDelegate sellLimit = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnSellLim_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo sellLimitKc = default(KeyCombo);
            KeyCombo sellLimitGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, sellLimit, sellLimitKc, sellLimitGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "buyAsk";
            description = "Купить по ask";
            KbCommandDelegate buyAsk = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnBuyAsk_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo buyAskKc = default(KeyCombo);
            KeyCombo buyAskGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, buyAsk, buyAskKc, buyAskGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "sellBid";
            description = "Продать по bid";
            KbCommandDelegate sellBid = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnSellBid_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo sellBidKc = default(KeyCombo);
            KeyCombo sellBidGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, sellBid, sellBidKc, sellBidGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "buyOverBid";
            description = "Купить с отступом выше bid";
            KbCommandDelegate buyOverBid = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnBuyOverBid_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo buyOverBidKc = default(KeyCombo);
            KeyCombo buyOverBidGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, buyOverBid, buyOverBidKc, buyOverBidGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "sellUnderAsk";
            description = "Продать с отступом ниже ask";
            KbCommandDelegate sellUnderAsk = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnSellUnderAsk_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo sellUnderAskKc = default(KeyCombo);
            KeyCombo sellUnderAskGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, sellUnderAsk, sellUnderAskKc, sellUnderAskGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "buyLadder";
            description = "Купить по лесенке";
            KbCommandDelegate buyLadder = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnBuyLadder_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo buyLadderKc = default(KeyCombo);
            KeyCombo buyLadderGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, buyLadder, buyLadderKc, buyLadderGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "sellLadder";
            description = "Продать по лесенке";
            KbCommandDelegate sellLadder = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnSellLadder_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo sellLadderKc = default(KeyCombo);
            KeyCombo sellLadderGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, sellLadder, sellLadderKc, sellLadderGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "dropOrders";
            description = "Снять заявки по инструменту";
            KbCommandDelegate dropOrders = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnDropOrders_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo dropOrdersKc = default(KeyCombo);
            KeyCombo dropOrdersGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, dropOrders, dropOrdersKc, dropOrdersGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "dropStopOrders";
            description = "Снять стоп-заявки по инструменту";
            KbCommandDelegate dropStopOrders = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnDropStopOrders_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo dropStopOrdersKc = default(KeyCombo);
            KeyCombo dropStopOrdersGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, dropStopOrders, dropStopOrdersKc, dropStopOrdersGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "closePosition";
            description = "Закрыть позицию по инструменту";
            KbCommandDelegate closePosition = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnClosePositions_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo closePositionKc = default(KeyCombo);
            KeyCombo closePositionGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, closePosition, closePositionKc, closePositionGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "closePositionLASB";
            description = "Закрыть лонг по ask/шорт по bid";
            KbCommandDelegate closePositionLASB = () =>
            {
                // Calls closeSinglePosition with AskForLong, matching the description: a long is
                // closed at ask, a short at bid.
                if (activeOrderbook != null)
                    activeOrderbook.closeSinglePosition(AutomaticsModeParams.T_ExitMode.AskForLong);
                return activeOrderbook != null;
            };
            KeyCombo closePositionLASBKc = default(KeyCombo);
            KeyCombo closePositionLASBGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, closePositionLASB, closePositionLASBKc, closePositionLASBGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "closePositionLBSA";
            description = "Закрыть лонг по bid/шорт по ask";
            KbCommandDelegate closePositionLBSA = () =>
            {
                // Same as above with BidForLong: a long is closed at bid, a short at ask.
                if (activeOrderbook != null)
                    activeOrderbook.closeSinglePosition(AutomaticsModeParams.T_ExitMode.BidForLong);
                return activeOrderbook != null;
            };
            KeyCombo closePositionLBSAKc = default(KeyCombo);
            KeyCombo closePositionLBSAGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, closePositionLBSA, closePositionLBSAKc, closePositionLBSAGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "reversePosition";
            description = "Перевернуться по инструменту";
            KbCommandDelegate reversePosition = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnFlip_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo reversePositionKc = default(KeyCombo);
            KeyCombo reversePositionGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, reversePosition, reversePositionKc, reversePositionGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "dropAndCloseAllSingleSecurity";
            description = "Снять все заявки и закрыть все позиции по инструменту";
            KbCommandDelegate dropAndCloseAllSingleSecurity = () =>
            {
                if (activeOrderbook != null)
                    activeOrderbook.btnDropAndCloseAll_Click(null, null);
                return activeOrderbook != null;
            };
            KeyCombo dropAndCloseAllSingleSecurityKc = default(KeyCombo);
            KeyCombo dropAndCloseAllSingleSecurityGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, dropAndCloseAllSingleSecurity, dropAndCloseAllSingleSecurityKc, dropAndCloseAllSingleSecurityGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "dropAllOrders";
            description = "Снять все заявки";
            KbCommandDelegate dropAllOrders = () =>
            {
                // Runs on every open window, so one key press acts on all connections; with no
                // window open it does nothing and returns false.
                foreach (MainForm mf in appContext.MainForms)
                {
                    mf.dropAllOrdersWholeMarket(false);
                }
                return appContext.MainForms.Count > 0;
            };
            KeyCombo dropAllOrdersKc = default(KeyCombo);
            KeyCombo dropAllOrdersGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, dropAllOrders, dropAllOrdersKc, dropAllOrdersGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "dropAllStopOrders";
            description = "Снять все стоп-заявки";
            KbCommandDelegate dropAllStopOrders = () =>
            {
                foreach (MainForm mf in appContext.MainForms)
                {
                    // Same loop with true, which the description ties to stop orders.
                    mf.dropAllOrdersWholeMarket(true);
                }
                return appContext.MainForms.Count > 0;
            };
            KeyCombo dropAllStopOrdersKc = default(KeyCombo);
            KeyCombo dropAllStopOrdersGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, dropAllStopOrders, dropAllStopOrdersKc, dropAllStopOrdersGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "closeAllPositions";
            description = "Закрыть все позиции по рынку";
            KbCommandDelegate closeAllPositions = () =>
            {
                foreach (MainForm mf in appContext.MainForms)
                {
                    mf.closeAllPositionsWholeMarket();
                }
                return appContext.MainForms.Count > 0;
            };
            KeyCombo closeAllPositionsKc = default(KeyCombo);
            KeyCombo closeAllPositionsGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, closeAllPositions, closeAllPositionsKc, closeAllPositionsGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);

            id = "dropAndCloseAllWholeMarket";
            description = "Снять все заявки и закрыть все позиции по рынку";
            KbCommandDelegate dropAndCloseAllWholeMarket = () =>
            {
                foreach (MainForm mf in appContext.MainForms)
                {
                    mf.dropAndCloseAllWholeMarket();
                }
                return appContext.MainForms.Count > 0;
            };
            KeyCombo dropAndCloseAllWholeMarketKc = default(KeyCombo);
            KeyCombo dropAndCloseAllWholeMarketGlobalKc = default(KeyCombo);
            KbHookHandler.addCommand(new KbCommand(id, description, dropAndCloseAllWholeMarket, dropAndCloseAllWholeMarketKc, dropAndCloseAllWholeMarketGlobalKc), KbHookHandler.AddMode.AM_AddPreserve);
        }
    }

    /// <summary>
    /// Message-loop context owning every main window: the loop lives while at least one window is
    /// open and ends when the last one closes.
    /// </summary>
    class AFAppContext : ApplicationContext
    {
        /// <summary>
        /// Set once the user chooses to quit from one window, so the other windows closing in turn
        /// skip the prompt and the single-window save; it is never reset.
        /// </summary>
        bool isClosingAll = false;
        List<MainForm> mainForms = new List<MainForm>();

        public AFAppContext()
        {
        }

        public List<MainForm> MainForms
        {
            // The live list, not a copy: closing a form removes it from this list.
            get { return mainForms; }
        }

        // предполагается, что подключение уже установлено
        public void CreateNewMainForm(MainWindowSettings ws, string server, int port, string username, string password, string pubkey_fn)
        {
            // The form is added before it is shown, so the close handlers and saveFormsSettings
            // see it.
            MainForm form = new MainForm();
            mainForms.Add(form);
            form.FormClosing += OnFormClosing;
            form.FormClosed += OnFormClosed;

            if (ws != null)
            {
                // Without a manual start position, Windows Forms would replace the saved location
                // when the form is shown.
                form.StartPosition = FormStartPosition.Manual;
                ws.applyRectTo(form);
            }

            form.Show();
            form.initWindowSettings(ws);
            form.startNewConnection(server, port, username, password, pubkey_fn);
            // Saves the settings of all open windows, the new one included, right after it starts
            // connecting.
            saveFormsSettings();
        }

        /// <summary>
        /// Shows the connection form for one window's settings, which Main passes as null for a
        /// fresh window. It returns true only if the user confirmed and a window was created.
        /// </summary>
        public bool CreateNewMainFormWithConnectPrompt(MainWindowSettings ws, bool topMost)
        {
            bool created = false;

            ConnectForm connectForm = new ConnectForm(new List<MainWindowSettings>{ws}, false);
            connectForm.TopMost = topMost;
            if (connectForm.ShowDialog() == DialogResult.OK)
            {
                // Each confirmed prompt starts caching with its own server and port before the
                // window connects.
                CachingManager.InitializeCachingSystem(connectForm.server, connectForm.port.ToString());
                CreateNewMainForm(ws, connectForm.server, connectForm.port, connectForm.username, connectForm.password, connectForm.pubKey);
                created = true;
            }

            connectForm.DisposeEx();

            return created;
        }

        public bool CreateNewMainFormWithConnectPrompt(MainWindowSettings ws)
        {
            return CreateNewMainFormWithConnectPrompt(ws, false);
        }

        /// <summary>
        /// Shuts down the outgoing queue, sound and error services, then ends the message loop.
        /// Main also calls it on cancel, when no loop is running.
        /// </summary>
        public void exit()
        {
            AsyncProcQueue.Outgoing.shutdown();
            SoundEngine.Shutdown();
            ErrorManager.Shutdown();

            ExitThread();
        }

        /// <summary>
        /// Rebuilds the saved window list from the open forms in their order and writes it, so only
        /// windows still in mainForms are kept.
        /// </summary>
        void saveFormsSettings()
        {
            List<MainWindowSettings> wslist = new List<MainWindowSettings>();
            foreach (MainForm form in mainForms)
            {
                wslist.Add(form.saveConfig());
            }

            Config.instance.mainWindowSettings = wslist;
            Config.instance.save();
        }

        /// <summary>
        /// Decides what closing a window means. When the user closes one of several windows, a
        /// prompt follows: Cancel keeps it open, Yes closes only it, No saves all windows and
        /// closes the rest. The last remaining window saves settings before closing.
        /// </summary>
        void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            MainForm form = (MainForm)sender;

            // isClosingAll keeps the forms closed by the No branch from prompting again when their
            // own FormClosing fires.
            if (e.CloseReason == CloseReason.UserClosing && mainForms.Count > 1 && !isClosingAll)
            {
                // Yes and No are relabelled for this one message box only; beforeMsgBox and
                // afterMsgBox must bracket the Show call on the same thread.
                LocMsgBox.beforeMsgBox(new Dictionary<DialogResult, string>
                {
                    { DialogResult.Yes, "Закрыть окно" },
                    { DialogResult.No, "Выйти" },
                });
                // TopMost is raised only while the box is shown, then cleared.
                form.TopMost = form.NeedTopMost();
                DialogResult res = MessageBox.Show(form, "Закрыть только текущее окно или приложение полностью?", "Выход", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                form.TopMost = false;
                LocMsgBox.afterMsgBox();
                if (res == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (res == DialogResult.No)
                {
                    // сохраняем позицию текущего окна
                    saveFormsSettings();

                    // закрываем остальные
                    isClosingAll = true;
                    // A copy is closed instead of mainForms itself, because each Close raises
                    // FormClosed, which removes the form from mainForms during the loop.
                    List<MainForm> forms = new List<MainForm>();
                    foreach (MainForm mf in mainForms)
                    {
                        if (mf != form) forms.Add(mf);
                    }

                    foreach (MainForm mf in forms)
                    {
                        mf.Close();
                    }
                }
            }
            else if (!isClosingAll && mainForms.Count == 1)
            {
                // Saving here, while this last window is still in mainForms, keeps its position
                // for the next start.
                saveFormsSettings();
            }

            if (!e.Cancel)
            {
                // Skipped when the close was cancelled, so the window stays fully in place.
                form.FormPostClosing(sender, e);
            }
        }

        void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            MainForm form = (MainForm)sender;
            // When the list empties, exit stops the services and ends the loop, so Application.Run
            // in Main returns.
            mainForms.Remove(form);
            if (mainForms.Count == 0)
                exit();
        }
    }

    /// <summary>
    /// Relabels the buttons of the next message box on this thread. beforeMsgBox stores the texts
    /// and installs a CBT hook, the hook sets the texts when the dialog activates, and afterMsgBox
    /// removes the hook.
    /// </summary>
    static class LocMsgBox
    {
        /// <summary>
        /// Windows values: WH_CBT selects the computer-based training hook, and HCBT_ACTIVATE is
        /// the code sent before a window is activated.
        /// </summary>
        const int WH_CBT = 5;
        const int HCBT_ACTIVATE = 5;

        delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Held in a static field so the delegate handed to SetWindowsHookEx is not collected while
        /// the hook is installed.
        /// </summary>
        private static readonly HookProc hookProc = DialogHookProc;

        private static int hook_id = 0;

        [DllImport("kernel32.dll")]
        static extern uint GetCurrentThreadId();

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, uint threadId);

        [DllImport("user32.dll")]
        static extern bool SetDlgItemText(IntPtr hWnd, int nIDDlgItem, string lpString);

        static Dictionary<DialogResult, string> buttonText = null;

        /// <summary>
        /// Negative codes must be passed on untouched. On activation wParam is the dialog's handle,
        /// and each DialogResult value serves as a button's control id, matching the standard ids
        /// (Yes 6, No 7).
        /// </summary>
        static int DialogHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode < 0)
            {
                return CallNextHookEx(hook_id, nCode, wParam, lParam);
            }

            if (nCode == HCBT_ACTIVATE && buttonText != null)
            {
                foreach (var dict in buttonText)
                {
                    SetDlgItemText(wParam, (int)dict.Key, dict.Value);
                }
            }

            return CallNextHookEx(hook_id, nCode, wParam, lParam);
        }

        public static void beforeMsgBox(Dictionary<DialogResult, string> dict)
        {
            buttonText = dict;
            // The hook covers only the current thread, so only dialogs shown by this thread are
            // affected; a hook_id of 0 means installing failed.
            hook_id = SetWindowsHookEx(WH_CBT, hookProc, IntPtr.Zero, GetCurrentThreadId());
        }

        /// <summary>
        /// Safe to call when no hook was installed; it then only clears the stored texts.
        /// </summary>
        public static void afterMsgBox()
        {
            if (hook_id != 0)
            {
                UnhookWindowsHookEx(hook_id);
                hook_id = 0;
            }

            buttonText = null;
        }
    }
}
