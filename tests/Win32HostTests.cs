using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using OggDecoder;
using SysaNo.Sound;
using SysaNo.Sound.SoundObjects;
using Xunit;

// These tests press keys on the one X display and the terminal's tests share its statics: they
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SuiteTests
{
    // The terminal's Windows host calls, run on the stubs/win32 stand-in under Xvfb.
    [Collection("Terminal")]
    public class Win32HostTests
    {
        // Presses or releases a key on the display, then gives the stand-in (which follows the X
        // key state every 10 ms) time to see it.
        internal static void xdotool(string args)
        {
            using (var p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
                Assert.True(p.WaitForExit(10000));
            Thread.Sleep(100);
        }

        [Fact]
        public void EventSoundPlaysIntoTheFileOfTheAudioStandIn()
        {
            var sound = (ResourceSound)SoundEngine.currentSchema.CommandSounds[T_SoundedEvent.SE_OrderExecuted];
            var start = new byte[1024];
            new OggDecodeStream(new MemoryStream(sound.ResourceBuffer)).Read(start, 0, start.Length);
            string pcm = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "waveout.pcm");
            // The connection's sound may still play on the one shared device. Its timer or its playback
            // thread, ending, can stop a sound started just then, so this one starts on an idle device.
            Terminal.Until(() => SoundEngine.MusicPlayers[T_SoundedEvent.SE_OrderExecuted].State == NAudio.Wave.PlaybackState.Stopped);
            Thread.Sleep(500);
            long before = File.Exists(pcm) ? new FileInfo(pcm).Length : 0;

            SoundEngine.PlayEventSound(T_SoundedEvent.SE_OrderExecuted);

            Terminal.Until(() =>
            {
                if (!File.Exists(pcm))
                    return false;
                using (var f = new FileStream(pcm, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var played = new byte[f.Length - before];
                    f.Position = before;
                    f.Read(played, 0, played.Length);
                    return BitConverter.ToString(played).Contains(BitConverter.ToString(start));
                }
            });
        }
    }
}
