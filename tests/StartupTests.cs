using System.IO;
using System.Linq;
using System.Threading.Tasks;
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
            Assert.True(Task.Run(() => ErrorManager.AddError(new ApplicationError("Не удалось снять заявку #1"))).Wait(10000));
            Terminal.Until(() => terminal.OnUi(() => ErrorManager.Errors.Count > before));
            Assert.Equal("Не удалось снять заявку #1", terminal.OnUi(() => ErrorManager.Errors.Last().Message));
        }

        [Fact]
        public void EveryDefaultSoundLoadsAs44kStereo()
        {
            var formats = Enumerable.Range(0, (int)T_SoundedEvent.SE_Count).Select(e =>
            {
                var sound = (ResourceSound)SoundEngine.defaultSchema.CommandSounds[(T_SoundedEvent)e];
                using (var reader = new NVorbis.VorbisReader(new MemoryStream(sound.ResourceBuffer), true))
                    return reader.SampleRate + "/" + reader.Channels;
            });
            Assert.Equal(Enumerable.Repeat("44100/2", (int)T_SoundedEvent.SE_Count), formats);
        }
    }
}
