using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using LocalServers;
using SysaNo;
using Xunit;

namespace SuiteTests
{
    [CollectionDefinition("Terminal")]
    public class TerminalCollection : ICollectionFixture<Terminal> { }

    // The terminal as a user starts it, shared by the tests of the "Terminal" collection: Program.Main
    // runs in the test domain (which makes SysaNo.exe the entry assembly, as the program needs) on a UI
    // thread of its own, on a fresh profile, with the local servers on the ports of the tests' App.config.
    // A first start declines the licence agreement, which ends it; a second start accepts it through the
    // form, connects from the connect dialog to the trading stand-in and selects every security of the
    // first board when the main window asks. The tests begin behind the agreement.
    public sealed class Terminal : IDisposable
    {
        public const string Login = "trader1", Password = "pass1";
        public readonly string Profile = Path.Combine(Path.GetTempPath(), "sysano-" + Guid.NewGuid().ToString("N"));
        public readonly HttpStandIn Http;
        public readonly List<string> FormsSeenWhenDeclined = new List<string>();
        public readonly List<string> FormsSeen = new List<string>();
        public bool AcceptedAfterDecline;
        // A test's own answer to a window it makes the terminal open.
        public Action<Form> Answer;
        internal MainForm MainForm;
        readonly HashSet<Form> driven = new HashSet<Form>();
        bool accept;
        Exception failure;
        Thread ui;

        public Terminal()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Profile);
            // Started from another folder, as a shortcut may start it: UpdateManager still finds updater/updateLib.dll.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.CreateDirectory(Path.Combine(Profile, "servers", "updates", "af", typeof(Program).Assembly.GetName().Version.ToString()));
            Http = new HttpStandIn(Path.Combine(Profile, "servers"), new Uri(System.Configuration.ConfigurationManager.AppSettings["updateServerUrl"]).Port);
            Http.Start();
            ui = new Thread(run) { IsBackground = true, Name = "terminal UI" };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            try
            {
                Until(() => failure != null || (MainForm != null && OnUi(() => MainForm.Connection != null && MainForm.Connection.Synchronized && MainForm.Connection.SelectedSecurities.Count > 0)), 60);
            }
            catch (TimeoutException) { }
            if (failure != null || MainForm == null)
                throw new Exception("The terminal did not start; windows: " + string.Join(", ", FormsSeenWhenDeclined) + " / " + string.Join(", ", FormsSeen), failure);
        }

        void run()
        {
            try
            {
                start();
                AcceptedAfterDecline = Config.load().licenseAgreementAccepted;
                // The declined start left its quit message and its single-copy mutex (owned by this
                // thread) behind: both go, as they would with the process.
                Application.DoEvents();
                using (var launchMutex = Mutex.OpenExisting("Local\\SysaNo"))
                    launchMutex.ReleaseMutex();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                FormsSeenWhenDeclined.AddRange(FormsSeen);
                FormsSeen.Clear();
                accept = true;
                start();
            }
            catch (Exception e)
            {
                failure = e;
            }
        }

        void start()
        {
            Application.Idle += drive;
            AppDomain.CurrentDomain.ExecuteAssemblyByName(typeof(Program).Assembly.FullName);
        }

        // Answers each window the terminal opens, as a user would. Under Mono, Idle comes on every thread
        // that runs a message loop, such as the update check's loading dialog.
        void drive(object sender, EventArgs e)
        {
            List<Form> forms;
            try { forms = Application.OpenForms.Cast<Form>().ToList(); }
            catch (InvalidOperationException) { return; }  // changed by another thread: the next Idle sees it
            foreach (Form f in forms)
            {
                lock (driven)
                    if (!f.Visible || !driven.Add(f))
                        continue;
                FormsSeen.Add(f.Name == "" ? f.Text : f.Name);
                if (f is EulaForm)
                    click(f, accept ? "btnAccept" : "btnDecline");
                else if (f is ConnectForm && Answer == null)
                    connect(f, Password);
                else if (f is MainForm && MainForm == null)
                    MainForm = (MainForm)f;
                else if (f is SecuritiesSelectForm)
                {
                    click(f, "btnAddAll");
                    click(f, "btnOK");
                }
                else if (f.Text == "Не выбраны инструменты")
                    f.DialogResult = DialogResult.Yes;
                else if (Answer != null)
                    Answer(f);
            }
        }

        // Logs in to the trading stand-in from the connect dialog.
        internal static void connect(Form f, string password)
        {
            var p = (ConnectParamsCtrl)f.Controls.Find("connParamsDef", true)[0];
            p.comboBoxServer.Text = "127.0.0.1";
            p.numPort.Value = 7800;
            p.textBoxUserName.Text = Login;
            p.textBoxPassword.Text = password;
            click(f, "btnConnect");
        }

        // Presses a button, tool bar button or menu item of the window by its name.
        internal static void click(Control window, string name)
        {
            Control button = window.Controls.Find(name, true).FirstOrDefault();
            if (button != null)
                ((Button)button).PerformClick();
            else
                descendants(window).OfType<ToolStrip>().SelectMany(s => items(s.Items)).First(i => i.Name == name).PerformClick();
        }

        // Text typed into a number field's edit box; leaving the field (Tab) validates it. Under Mono
        // the field's Value then stays as it was through the next typed edit.
        internal static void type(NumericUpDown num, string text, bool leave = false)
        {
            num.Controls.OfType<TextBox>().Single().Text = text;
            if (leave)
                typeof(NumericUpDown).GetMethod("ValidateEditText", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(num, null);
        }

        static IEnumerable<Control> descendants(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(d => new[] { d }.Concat(descendants(d)));
        }

        static IEnumerable<ToolStripItem> items(ToolStripItemCollection c)
        {
            return c.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem ? items(((ToolStripDropDownItem)i).DropDownItems) : new ToolStripItem[0]));
        }

        // Opens a continuous order book from the main window's tool bar, the security's row selected
        // in its list of securities.
        internal OrderbookForm OpenOrderbook(string secCode)
        {
            return OnUi(() =>
            {
                var list = (ListView)MainForm.Controls.Find("listViewHolding", true)[0];
                list.SelectedIndices.Clear();
                list.SelectedIndices.Add(MainForm.Connection.SelectedSecurities.FindIndex(s => s.SecCode == secCode));
                var open = Application.OpenForms.OfType<OrderbookForm>().ToList();
                click(MainForm, "btnAddContinuousOrderbook");
                return Application.OpenForms.OfType<OrderbookForm>().Except(open).Single();
            });
        }

        // Runs f on the terminal's UI thread; its exception is thrown here.
        public T OnUi<T>(Func<T> f)
        {
            T result = default(T);
            Exception error = null;
            IAsyncResult done = MainForm.BeginInvoke((Action)(() =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
            }));
            if (!done.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("The terminal's UI thread did not answer");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public void OnUi(Action a)
        {
            OnUi(() => { a(); return 0; });
        }

        public static void Until(Func<bool> condition, int seconds = 10)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(50))
                if (DateTime.Now > end)
                    throw new TimeoutException();
        }

        public void Dispose()
        {
            // The terminal ends as its process would, before the test host unloads the domain around it.
            if (MainForm != null)
                OnUi(() => MainForm.Close());
            ui.Join(30000);
            try { Directory.Delete(Profile, true); }
            catch (IOException) { }
        }
    }
}
