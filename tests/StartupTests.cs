using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SysaNo;
using SysaNo.Errors;
using SysaNo.Sound;
using SysaNo.Sound.SoundObjects;
using Xunit;

namespace SuiteTests
{
    // Start-up of the terminal on a fresh profile. Program.Main runs in an application domain of
    // its own, so SysaNo.exe is the entry assembly there (sounds are read from it) exactly as when
    // the program is started; every call into that domain runs on one STA thread, the UI thread.
    public class StartupTests : IClassFixture<StartupTests.Terminal>
    {
        public sealed class Terminal : IDisposable
        {
            readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
            public readonly Driver Driver;
            public readonly string[] FormsSeenByMain;
            public readonly bool AcceptedAfterDecline;

            public Terminal()
            {
                var ui = new Thread(() => { foreach (var a in work.GetConsumingEnumerable()) a(); });
                ui.SetApartmentState(ApartmentState.STA);
                ui.IsBackground = true;
                ui.Start();
                // A fresh profile: %APPDATA% of Mono follows XDG_CONFIG_HOME.
                string profile = Path.Combine(Path.GetTempPath(), "sysano-startup-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", profile);
                var domain = AppDomain.CreateDomain("SysaNoStartup", null, AppDomain.CurrentDomain.SetupInformation);
                Driver = (Driver)domain.CreateInstanceAndUnwrap(typeof(Driver).Assembly.FullName, typeof(Driver).FullName);
                FormsSeenByMain = OnUi(() => Driver.RunMain());
                AcceptedAfterDecline = OnUi(() => Driver.SavedAcceptance());
            }

            public T OnUi<T>(Func<T> f)
            {
                T result = default(T);
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    work.Add(() => { try { result = f(); } catch (Exception e) { error = e; } done.Set(); });
                    done.Wait();
                }
                if (error != null)
                    throw new Exception(error.ToString());
                return result;
            }

            public void Dispose()
            {
                work.CompleteAdding();
            }
        }

        // Lives in the terminal's domain; presses a button of each dialog the terminal opens.
        public class Driver : MarshalByRefObject
        {
            readonly List<string> formsSeen = new List<string>();
            bool accept;

            void onIdle(object sender, EventArgs e)
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.Tag as string == "driven" || !f.Visible)
                        continue;
                    f.Tag = "driven";
                    formsSeen.Add(f.Name);
                    // Any other window (a start-up that went past the agreement) is closed, which
                    // ends start-up too.
                    if (f is EulaForm)
                        ((Button)f.Controls.Find(accept ? "btnAccept" : "btnDecline", true)[0]).PerformClick();
                    else
                        f.Close();
                }
            }

            string[] driving(bool acceptEula, Action run)
            {
                formsSeen.Clear();
                accept = acceptEula;
                foreach (Form f in Application.OpenForms)
                    f.Tag = "driven";
                Application.Idle += onIdle;
                try { run(); }
                finally { Application.Idle -= onIdle; }
                return formsSeen.ToArray();
            }

            public string[] RunMain()
            {
                var seen = driving(false, () => AppDomain.CurrentDomain.ExecuteAssemblyByName(typeof(Program).Assembly.FullName));
                // Main ended with Application.Exit; its quit message is taken off this thread's queue
                // so later dialogs on the thread run.
                Application.DoEvents();
                return seen;
            }

            public bool CheckLicense(bool acceptEula, out string[] formsSeen)
            {
                bool result = false;
                var check = typeof(Program).GetMethod("checkLicenseAgreement", BindingFlags.NonPublic | BindingFlags.Static);
                formsSeen = driving(acceptEula, () => result = (bool)check.Invoke(null, null));
                return result;
            }

            public bool SavedAcceptance()
            {
                return Config.load().licenseAgreementAccepted;
            }

            public string ErrorFromWorker(string text)
            {
                Task.Run(() => ErrorManager.AddError(new ApplicationError(text))).Wait();
                for (DateTime until = DateTime.Now.AddSeconds(10); ErrorManager.Errors.Count == 0 && DateTime.Now < until; )
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                return ErrorManager.Errors.Count == 0 ? null : ErrorManager.Errors.Last().Message;
            }

            public string[] DefaultSoundFormats()
            {
                var formats = new List<string>();
                for (var e = T_SoundedEvent.SE_NewMessageReceived; e < T_SoundedEvent.SE_Count; e++)
                {
                    var sound = (ResourceSound)SoundEngine.defaultSchema.CommandSounds[e];
                    using (var reader = new NVorbis.VorbisReader(new MemoryStream(sound.ResourceBuffer), true))
                        formats.Add(reader.SampleRate + "/" + reader.Channels);
                }
                return formats.ToArray();
            }
        }

        readonly Terminal terminal;

        public StartupTests(Terminal terminal)
        {
            this.terminal = terminal;
        }

        [Fact]
        public void FreshProfileAsksForTheAgreementAndDecliningEndsStartUp()
        {
            Assert.Equal(new[] { "EulaForm" }, terminal.FormsSeenByMain);
            Assert.False(terminal.AcceptedAfterDecline);
        }

        [Fact]
        public void AcceptingTheAgreementSavesItAndItIsNotAskedAgain()
        {
            string[] seen = null;
            Assert.True(terminal.OnUi(() => terminal.Driver.CheckLicense(true, out seen)));
            Assert.Equal(new[] { "EulaForm" }, seen);
            Assert.True(terminal.OnUi(() => terminal.Driver.SavedAcceptance()));
            Assert.True(terminal.OnUi(() => terminal.Driver.CheckLicense(false, out seen)));
            Assert.Empty(seen);
        }

        [Fact]
        public void ErrorRaisedOnAWorkerThreadIsCollectedOnTheUiThread()
        {
            Assert.Equal("Не удалось снять заявку #1", terminal.OnUi(() => terminal.Driver.ErrorFromWorker("Не удалось снять заявку #1")));
        }

        [Fact]
        public void EveryDefaultSoundLoadsAs44kStereo()
        {
            var formats = terminal.OnUi(() => terminal.Driver.DefaultSoundFormats());
            Assert.Equal(Enumerable.Repeat("44100/2", (int)T_SoundedEvent.SE_Count), formats);
        }
    }
}
