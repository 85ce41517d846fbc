/*
 * Checks two things Program.Main sets up. Errors added on a worker thread must reach
 * ErrorManager's list, read here on the UI thread. Each event of the default sound schema must get
 * a player, while a non-Ogg file must not. The sound test works on a clone of the current schema
 * and puts the original back in finally.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using SysaNo.Errors;
using SysaNo.Sound;
using SysaNo.Sound.SoundObjects;
using Xunit;

namespace SuiteTests
{
    // What Program.Main sets up in the running terminal besides its windows: the error collector and
    // the sounds read from the entry assembly.
    [Collection("Terminal")]
    public class StartupTests
    {
        readonly Terminal terminal;

        public StartupTests(Terminal terminal)
        {
            this.terminal = terminal;
        }

        [Fact]
        public void ErrorRaisedOnAWorkerThreadIsCollectedOnTheUiThread()
        {
            int before = terminal.OnUi(() => ErrorManager.Errors.Count);
            // The error is added from a thread-pool task, which must finish within 10 s.
            Assert.True(Task.Run(() => ErrorManager.AddError(new ApplicationError("Не удалось снять заявку #1"))).Wait(10000));
            // The count is polled on the UI thread until it grows.
            Terminal.Until(() => terminal.OnUi(() => ErrorManager.Errors.Count > before));
            Assert.Equal("Не удалось снять заявку #1", terminal.OnUi(() => ErrorManager.Errors.Last().Message));
        }

        [Fact]
        public void EverySoundOfTheDefaultSchemaGetsAPlayer_AFileThatIsNotOggIsRefused()
        {
            SoundSchema current = SoundEngine.currentSchema;
            SoundEngine.currentSchema = (SoundSchema)current.Clone();
            string notOgg = Path.GetTempFileName() + ".ogg";
            File.WriteAllText(notOgg, "RIFF, not Ogg");
            // The sound card message MusicPlayer shows when decoding fails otherwise.
            terminal.Answer = f => { if (f.Text == "Ошибка") f.DialogResult = DialogResult.OK; };
            try
            {
                // Walks every event value from SE_NewMessageReceived up to, but not including,
                // SE_Count.
                for (var e = T_SoundedEvent.SE_NewMessageReceived; e < T_SoundedEvent.SE_Count; e++)
                    Assert.NotNull(SoundEngine.ChangeEventSound(e, SoundEngine.defaultSchema.CommandSounds[e]));
                // What SettingsForm's «Выбрать...» answers with «Неверный формат файла».
                Assert.Null(terminal.OnUi(() => SoundEngine.ChangeEventSound(T_SoundedEvent.SE_OrderExecuted, new FileSound(notOgg))));
                // After the refused file, the event gets its sound from the original schema again.
                SoundEngine.ChangeEventSound(T_SoundedEvent.SE_OrderExecuted, current.CommandSounds[T_SoundedEvent.SE_OrderExecuted]);
            }
            finally
            {
                terminal.Answer = null;
                SoundEngine.currentSchema = current;
                File.Delete(notOgg);
            }
        }
    }
}
