/*
 * Plays a single sound clip through an audio output, a buffer and an end-of-clip timer that all
 * MusicPlayer instances share through static fields. The first constructor call creates that
 * shared state. Each instance keeps only its own source stream, which is wrapped in an Ogg decoder
 * for Ogg sounds. Play copies the whole stream into the shared buffer, starts output and sets the
 * timer to the clip's length. When the timer fires, output stops and SoundEngine is notified.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using NAudio;
using NAudio.Wave;

using OggDecoder;

using SysaNo.Sound.SoundObjects;

namespace SysaNo.Sound.Players
{
    public class MusicPlayer
    {
        public PlaybackState State
        {
            get
            {
                return player.PlaybackState;
            }
        }

        private Stream soundStream;

        /// <summary>
        /// The timer, output and buffer are static, so every player uses one device: calling Play
        /// on any instance cuts off a clip that another instance started.
        /// </summary>
        private static System.Timers.Timer playbackTimer;

        private static WaveOutEvent player;

        private static BufferedWaveProvider PlayBuffer;

        private static bool init = false;

        public MusicPlayer(Stream soundStream, SoundType soundType)
        {
            if (!init)
            {
                // NAudio's default WaveFormat is 44.1 kHz 16-bit stereo PCM, and every byte added
                // later is played in that format.
                PlayBuffer = new BufferedWaveProvider(new WaveFormat());

                player = new WaveOutEvent();
                player.Init(PlayBuffer);

                playbackTimer = new System.Timers.Timer();
                playbackTimer.Elapsed += playbackTimer_Elapsed;

                init = true;
            }

            if (soundType == SoundType.Ogg)
            {
                this.soundStream = new OggDecodeStream(soundStream);
            }
            else
            {
                this.soundStream = soundStream;
            }
        }

        /// <summary>
        /// Raised on a pool thread once the clip's computed length has passed; stops the shared
        /// output and then raises SoundEngine's PlaybackFinished.
        /// </summary>
        void playbackTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            playbackTimer.Stop();
            player.Stop();

            SoundEngine.PlayerPlaybackFinished();
        }

        public void Play()
        {
            player.Stop();
            playbackTimer.Stop();
            // Drops leftover bytes of an earlier clip so they are not played ahead of this one.
            PlayBuffer.ClearBuffer();

            using (var ms = new MemoryStream())
            {
                // Rewinds so that each Play call replays the clip from its start.
                soundStream.Position = 0;
                soundStream.CopyTo(ms);

                // Sizing the buffer to the clip lets the whole clip go in with one AddSamples
                // call.
                PlayBuffer.BufferLength = (int)ms.Length;
                PlayBuffer.AddSamples(ms.ToArray(), 0, (int)ms.Length);

                // BufferedDuration is bytes divided by bytes per second: 352,800 bytes at 176,400
                // bytes/s gives an interval of 2000 ms.
                playbackTimer.Interval = PlayBuffer.BufferedDuration.TotalMilliseconds;

                player.Init(PlayBuffer);
                player.Play();

                playbackTimer.Start();
            }
        }

        /// <summary>
        /// Stops the shared output, so it silences whichever instance played last.
        /// </summary>
        public void Stop()
        {
            player.Stop();
        }

        /// <summary>
        /// Returns null for a null sound or on InvalidDataException; any other error, such as an
        /// unknown extension or a missing file, shows an error box and is rethrown.
        /// </summary>
        public static MusicPlayer Create(SoundBase sound)
        {
            try
            {
                if (sound == null)
                    return null;

                if (sound is ResourceSound)
                {
                    ResourceSound resSound = sound as ResourceSound;

                    switch (resSound.Extension.ToLower())
                    {
                        case ".ogg":
                            return new MusicPlayer(new MemoryStream(resSound.ResourceBuffer), SoundType.Ogg);
                        case ".wav":
                            return new MusicPlayer(new MemoryStream(resSound.ResourceBuffer), SoundType.Wav);
                        default:

                            throw new ApplicationException("Формат данных не поддерживается");
                    }
                }
                else if (sound is FileSound)
                {
                    FileSound resSound = sound as FileSound;

                    switch (resSound.Extension.ToLower())
                    {
                        case ".ogg":
                            return new MusicPlayer(new FileStream(resSound.Filename, FileMode.Open, FileAccess.Read), SoundType.Ogg);
                        case ".wav":
                            return new MusicPlayer(new FileStream(resSound.Filename, FileMode.Open, FileAccess.Read), SoundType.Wav);
                        default:

                            throw new ApplicationException("Формат данных не поддерживается");
                    }
                }
                else
                    throw new ApplicationException("Неизвестный потомок SoundBase");
            }
            catch (InvalidDataException)
            {
                return null;
            }
            catch (Exception e)
            {
                MessageBox.Show(
                    "Произошла ошибка при воспроизведении звука. " + System.Environment.NewLine +
                    "Возможно, проблема связана с неправильным функционированием звуковой карты." + System.Environment.NewLine +
                    "Переустановка драйвера может решить проблему.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);

                throw e;
            }
        }

        /// <summary>
        /// Releases the device that all instances share; no player can play after this call.
        /// </summary>
        public static void Dispose()
        {
            player.Stop();
            player.Dispose();
        }
    }
}
