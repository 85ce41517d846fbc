using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrataTia.ApplicationMessaging;
using LocalServers;
using Microsoft.CSharp;
using SysaNo;
using SysaNo.Updating;
using UpdateLib;
using Xunit;

namespace SuiteTests
{
    // The update and report clients (006, 002, the updater) on the terminal's HTTP stand-in, whose
    // folder gets the releases 1.0.1.0 and 1.0.2.0 of "zt", an application of the tests' own.
    [Collection("Terminal")]
    public class LocalServersTests
    {
        static bool laidOut;
        readonly Terminal terminal;
        readonly string data;

        public LocalServersTests(Terminal terminal)
        {
            this.terminal = terminal;
            data = Path.Combine(terminal.Profile, "servers");
            lock (typeof(LocalServersTests))
            {
                if (laidOut)
                    return;
                laidOut = true;
                string release = Path.Combine(data, "updates", "zt", "1.0.2.0");
                Directory.CreateDirectory(Path.Combine(release, "files"));
                Directory.CreateDirectory(Path.Combine(data, "updates", "zt", "1.0.1.0"));
                File.WriteAllText(Path.Combine(data, "updates", "zt", "1.0.1.0", "changes.txt"), "added: Новый стакан\n");
                File.WriteAllText(Path.Combine(release, "changes.txt"), "fixed: Шрифт «И»\nremoved: Старый график\n");
                File.WriteAllText(Path.Combine(release, "files", "version.txt"), "2");
                CompileApp(Path.Combine(release, "files", "app.exe"));
            }
        }

        [Fact]
        public void UpdateCheck_FindsNewerVersionAndItsChangelog()
        {
            Assert.Equal("1.0.2.0", UpdateInfoDownloader.CheckLastVersion("zt"));
            VersionLog log = Assert.Single(UpdateInfoDownloader.GetChangelog("zt", "1.0.1.0").VersionLogs);
            Assert.Equal("1.0.2.0", log.Version);
            Assert.Equal(new[] { Change.T_ChangeType.CT_Fixed, Change.T_ChangeType.CT_Removed }, log.Changes.Select(c => c.ChangeType).ToArray());
            Assert.Equal("Шрифт «И»", log.Changes[0].ChangeMessage);
            // The update form shows it as RTF: text beyond 7 bits goes as \uN escapes.
            Assert.Contains("\\b 1.0.2.0\\b0 \\line \t\\cf1\\b %\\b0  \\cf0 \\u1064?\\u1088?", UpdateInfoDownloader.GetChangelog("zt", "1.0.1.0").ToRtf());
            Assert.Empty(UpdateInfoDownloader.GetChangelog("zt", "1.0.2.0").VersionLogs);
        }

        // Действия → Обновить версию… in the terminal whose start-up check found no release: the one laid
        // out since is offered, and «Отмена» closes the offer, with no other window and the terminal's
        // window enabled again.
        [Fact]
        public void UpdateMenu_OffersNewerReleaseAndCancelClosesIt()
        {
            string release = Path.Combine(data, "updates", "af", "9.0.0.0");
            Directory.CreateDirectory(release);
            File.WriteAllText(Path.Combine(release, "changes.txt"), "added: Новое окно\n");
            var seen = new List<string>();
            Form loading = null;
            terminal.Answer = f =>
            {
                if (f is CheckForUpdatesForm)
                    loading = f;
                else // on the window's own thread: the fixture may answer from the loading form's
                    f.BeginInvoke((Action)(() =>
                    {
                        seen.Add(f.Text);
                        if (!(f is UpdateForm))
                            f.Close();
                        else
                        {
                            // The offer has closed the loading form, whose dialog then ends.
                            Terminal.Until(() => !loading.IsHandleCreated);
                            Terminal.click(f, "cancelUpdateButton");
                        }
                    }));
            };
            try
            {
                terminal.OnUi(() => Terminal.click(terminal.MainForm, "updateMenuButton"));
            }
            finally
            {
                terminal.Answer = null;
                Directory.Delete(release, true);
            }
            Assert.Equal(new[] { "Обновление" }, seen);
            Assert.True(terminal.OnUi(() => terminal.MainForm.Enabled && !Application.OpenForms.OfType<UpdateForm>().Any()));
        }

        [Fact]
        public void Updater_ReplacesAppAndRestartsIt()
        {
            string app = newApp();
            Process running = Process.Start(new ProcessStartInfo("mono", app + "/app.exe wait") { UseShellExecute = false });
            Terminal.Until(() => started(app) == "1");
            File.Delete(Path.Combine(app, "started.txt"));

            Assert.Equal(0, runUpdater("zt", app));
            Assert.True(running.WaitForExit(5000));
            Assert.Equal("2", File.ReadAllText(Path.Combine(app, "version.txt")));
            Assert.False(File.Exists(Path.Combine(app, "old.txt")));
            Assert.False(Directory.Exists(Path.Combine(app, "___bak")));
            Terminal.Until(() => started(app) == "2");
        }

        // "zz" has no release: its download fails and the fallback shows a message box.
        [Fact]
        public void Updater_FailedDownloadRestoresBackup()
        {
            string app = newApp();
            Assert.Equal(255, runUpdater("zz", app));
            Assert.Equal("1", File.ReadAllText(Path.Combine(app, "version.txt")));
            Assert.True(File.Exists(Path.Combine(app, "old.txt")));
            Assert.False(Directory.Exists(Path.Combine(app, "___bak")));
            Terminal.Until(() => started(app) == "1");
        }

        // Feedback sent from the main window's menu, an error report as Program.sendErrorReport does.
        [Fact]
        public void Reports_FeedbackFormAndErrorReportArrive()
        {
            var sent = DialogResult.None;
            terminal.Answer = f =>
            {
                if (!(f is FeedbackForm))
                    return;
                foreach (var field in new[] { new[] { "textBoxLastName", "Иванов" }, new[] { "textBoxFirstName", "Иван" },
                    new[] { "textBoxEmail", "ivan@example.com" }, new[] { "textBoxMessage", "Всё хорошо: a+b /c" } })
                    f.Controls.Find(field[0], true)[0].Text = field[1];
                Terminal.click(f, "btnSend");
                sent = f.DialogResult;
            };
            try
            {
                terminal.OnUi(() => Terminal.click(terminal.MainForm, "feedbackMenuButton"));
            }
            finally
            {
                terminal.Answer = null;
            }
            Assert.Equal(DialogResult.OK, sent);
            var error = new ApplicationExceptionMessage("af3:release", ApplicationMessageSender.PrependMetadata("Ошибка", Terminal.Login, "127.0.0.1"));
            ApplicationMessageSender.SendFeedbackMessage(error);

            string reports = File.ReadAllText(Path.Combine(data, "reports.txt"));
            string metadata = "Login: " + Terminal.Login + Environment.NewLine + "Server: 127.0.0.1" + Environment.NewLine + Environment.NewLine;
            foreach (string field in new[] { "application: af3:release", "lastName: Иванов", "firstName: Иван", "email: ivan@example.com",
                "description: " + metadata + "Всё хорошо: a+b /c", "type: feedback", "description: " + metadata + "Ошибка", "type: exception",
                "hash: " + error.ComputeHash() })
                Assert.Contains(field, reports);
            Assert.Equal("Иванов", Config.instance.userFeedbackSettings.lastName);
        }

        // The test's own app: it writes its version to started.txt; with an argument it keeps running.
        internal static void CompileApp(string exe)
        {
            CompilerResults result = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
                "using System.IO; class App { static void Main(string[] a) { string d = System.AppDomain.CurrentDomain.BaseDirectory;" +
                " File.WriteAllText(Path.Combine(d, \"started.txt\"), File.ReadAllText(Path.Combine(d, \"version.txt\")));" +
                " if (a.Length > 0) System.Threading.Thread.Sleep(60000); } }");
            Assert.Empty(result.Errors);
        }

        // An app folder at version 1 with the updater in updater/, set to the stand-in.
        string newApp()
        {
            string app = Path.Combine(data, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(app, "updater"));
            CompileApp(Path.Combine(app, "app.exe"));
            File.WriteAllText(Path.Combine(app, "version.txt"), "1");
            File.WriteAllText(Path.Combine(app, "old.txt"), "");
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(f => f.EndsWith(".dll") || f.EndsWith("updatetool.exe")))
                File.Copy(file, Path.Combine(app, "updater", Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(app, "updater", "updatetool.exe.config"), "<configuration><appSettings><add key=\"updateServerUrl\" value=\"" +
                System.Configuration.ConfigurationManager.AppSettings["updateServerUrl"] + "\" /></appSettings></configuration>");
            return app;
        }

        // Runs "mono updatetool.exe <code> <path>" as users run it, on a display of its own, for at
        // most a minute; Enter is pressed on a message box's OK button while one is open.
        static int runUpdater(string code, string app)
        {
            string script = "timeout 60 mono updater/updatetool.exe " + code + " " + app + "/app.exe & p=$!; for i in $(seq 300); do sleep 0.2;" +
                " kill -0 $p 2>/dev/null || break; xdotool search --name '^OK$' key Return >/dev/null 2>&1; done; wait $p";
            using (Process tool = Process.Start(new ProcessStartInfo("xvfb-run", "-a sh -c \"" + script + "\"") { UseShellExecute = false, WorkingDirectory = app }))
            {
                Assert.True(tool.WaitForExit(90000));
                return tool.ExitCode;
            }
        }

        // The version the test's app wrote when it last started, null before.
        static string started(string app)
        {
            string file = Path.Combine(app, "started.txt");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }
    }
}
