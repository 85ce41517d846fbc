/*
 * Maps each sounded event to a sound, builds one MusicPlayer per event and plays events that
 * callers enqueue on a background worker thread. InitializeSound must run first: it reads the
 * schema from Config, builds the players and per-event semaphores, applies the audio setting and
 * starts the worker. PlayEventSound only enqueues. The worker dequeues and plays while holding the
 * event's semaphore, and ChangeEventSound takes the same semaphore to swap the sound and its
 * player together. Shutdown ends the worker loop and releases the shared output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.IO;

using NAudio;
using NAudio.Wave;

using OggDecoder;

using SysaNo.Sound.SoundObjects;
using SysaNo.Sound.Players;

namespace SysaNo.Sound
{
    public static class SoundEngine
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger("Auto");


        /// <summary>
        /// Polls every 1 ms while the queue is empty. Only this thread dequeues, and PlayEventSound
        /// enqueues from other threads; both hold a lock on the queue.
        /// </summary>
        private static readonly Thread workerThread = new Thread(
            () =>
            {
                while (!shuttingDown)
                {
                    // Count is read without the lock; because only this thread dequeues, a
                    // positive count cannot drop to zero before the Dequeue below.
                    if (playQueue.Count > 0)
                    {
                        T_SoundedEvent occurredEvent;
                        lock (playQueue) occurredEvent = playQueue.Dequeue();

                        // WaitOne(0) does not block: if ChangeEventSound holds this event's
                        // semaphore, the event is dropped, not delayed. While audio is off, events
                        // are dequeued and discarded, and the short-circuit means playerSemaphores
                        // is never indexed.
                        if (enableAudio && playerSemaphores[occurredEvent].WaitOne(0))
                        {
                            // Create can return null, and those events play nothing.
                            if (musicPlayers[occurredEvent] != null)
                            {
                                logger.Debug("Playing SoundedEvent:" + occurredEvent.ToString());
                                // Play returns once output starts, so the next queued event can
                                // follow at once and cut this clip off, because all players share
                                // one device.
                                musicPlayers[occurredEvent].Play();
                            }

                            playerSemaphores[occurredEvent].Release();
                        }
                    }
                    else
                    {
                        Thread.Sleep(1);
                    }
                }
            }
        );
        
        private static readonly Queue<T_SoundedEvent> playQueue = new Queue<T_SoundedEvent>();

        /// <summary>
        /// Each ResourceSound reads its embedded resource when SoundEngine is first used, so these
        /// defaults are in memory before InitializeSound runs.
        /// </summary>
        public static readonly SoundSchema defaultSchema = new SoundSchema(
            new Dictionary<T_SoundedEvent, SoundBase>()
            {
                { T_SoundedEvent.SE_NewMessageReceived,      new ResourceSound("SysaNo.res.sound.sound_administrator_message.ogg") },
                { T_SoundedEvent.SE_StopLossExecuted,        new ResourceSound("SysaNo.res.sound.sound_stop_loss_execution.ogg")   },
                { T_SoundedEvent.SE_TakeProfitExecuted,      new ResourceSound("SysaNo.res.sound.sound_take_profit_execution.ogg") },
                { T_SoundedEvent.SE_TrailingStopExecuted,    new ResourceSound("SysaNo.res.sound.sound_trailing_stop_execution.ogg") },
                { T_SoundedEvent.SE_AutomaticsTimerTick,     new ResourceSound("SysaNo.res.sound.sound_automatic_timer.ogg")       },
                { T_SoundedEvent.SE_OrderExecuted,           new ResourceSound("SysaNo.res.sound.sound_order_execution.ogg")       },
                { T_SoundedEvent.SE_StopOrderExecuted,       new ResourceSound("SysaNo.res.sound.sound_stop_order_execution.ogg")  },
                { T_SoundedEvent.SE_ConnectionEstablished,   new ResourceSound("SysaNo.res.sound.sound_connection_to_server.ogg")       },
                { T_SoundedEvent.SE_DisconnectionOccurred,   new ResourceSound("SysaNo.res.sound.sound_disconnected_from_server.ogg")   },
                { T_SoundedEvent.SE_ApplicationError,        new ResourceSound("SysaNo.res.sound.sound_messagebox_error.ogg")   },
                { T_SoundedEvent.SE_OrderRejectedByCounterpart,        new ResourceSound("SysaNo.res.sound.sound_cancel_order_by_cagent.ogg")   },
                { T_SoundedEvent.SE_OrderRejectedBySystem,        new ResourceSound("SysaNo.res.sound.sound_cancel_order_by_system.ogg")   },
                { T_SoundedEvent.SE_OrderWithdrawnBySystem,        new ResourceSound("SysaNo.res.sound.sound_system_order_cancellation.ogg")   },
                { T_SoundedEvent.SE_StopOrderRejectedBySystem,        new ResourceSound("SysaNo.res.sound.sound_cancel_stop_order_by_system.ogg")   },
                { T_SoundedEvent.SE_StopOrderWithdrawnBySystem,        new ResourceSound("SysaNo.res.sound.sound_system_stop_order_cancellation.ogg")   },
                { T_SoundedEvent.SE_SynchronizedWithServer,        new ResourceSound("SysaNo.res.sound.sound_synchronization.ogg")       },
            }
        );
        
        /// <summary>
        /// Display names per event, keyed like defaultSchema.
        /// </summary>
        public static readonly Dictionary<T_SoundedEvent, string> commandPrintableNames =
            new Dictionary<T_SoundedEvent, string>()
            {
                { T_SoundedEvent.SE_NewMessageReceived,     "Сообщение от администратора"      },
                { T_SoundedEvent.SE_StopLossExecuted,       "Исполнение стоп-лосса"            },
                { T_SoundedEvent.SE_TakeProfitExecuted,     "Исполнение тэйк-профита"          },
                { T_SoundedEvent.SE_TrailingStopExecuted,   "Исполнение трэйлинг-стопа"        },
                { T_SoundedEvent.SE_AutomaticsTimerTick,    "Отсчет таймера автоматики"        },
                { T_SoundedEvent.SE_OrderExecuted,          "Исполнение заявки"                },
                { T_SoundedEvent.SE_StopOrderExecuted,      "Исполнение стоп-заявки"           },
                { T_SoundedEvent.SE_ConnectionEstablished,  "Соединение с сервером"            },
                { T_SoundedEvent.SE_DisconnectionOccurred,  "Разъединение со стороны сервера" },
                { T_SoundedEvent.SE_ApplicationError,       "Ошибка приложения"                },
                { T_SoundedEvent.SE_OrderRejectedByCounterpart,       "Отклонение заявки контрагентом"                },
                { T_SoundedEvent.SE_OrderRejectedBySystem,       "Отклонение заявки системой"                },
                { T_SoundedEvent.SE_OrderWithdrawnBySystem,       "Снятие заявки системой"                },
                { T_SoundedEvent.SE_StopOrderRejectedBySystem,       "Отклонение стоп-заявки системой"                },
                { T_SoundedEvent.SE_StopOrderWithdrawnBySystem,       "Снятие стоп-заявки системой"                },
                { T_SoundedEvent.SE_SynchronizedWithServer,       "Синхронизация с сервером"                },
            };

        /// <summary>
        /// InitializeSound fills this for each event. A value may be null when Create returned
        /// null.
        /// </summary>
        private static readonly Dictionary<T_SoundedEvent, MusicPlayer> musicPlayers = new Dictionary<T_SoundedEvent, MusicPlayer>();

        /// <summary>
        /// Exposes this same dictionary, not a copy, so changes made through it reach the worker.
        /// </summary>
        internal static Dictionary<T_SoundedEvent, MusicPlayer> MusicPlayers { get { return musicPlayers; } }

        /// <summary>
        /// One semaphore of count 1 per event, so only one of the worker or ChangeEventSound uses
        /// that event's player at a time.
        /// </summary>
        private static readonly Dictionary<T_SoundedEvent, Semaphore> playerSemaphores = new Dictionary<T_SoundedEvent, Semaphore>();

        public delegate void EmptyEventHandler();

        /// <summary>
        /// Starts with an empty handler so PlayerPlaybackFinished can invoke it without a null
        /// check.
        /// </summary>
        public static event EmptyEventHandler PlaybackFinished = () => { };

        public static bool DriverUnavailable { get { return driverUnavailable; } }

        /// <summary>
        /// EnableAudio and DriverUnavailable read this field, which InitializeSound sets on driver
        /// failure.
        /// </summary>
        private static bool driverUnavailable = false;

        private static bool enableAudio;

        public static bool EnableAudio
        {
            set
            {
                // Once the driver has failed, setting true still leaves audio off.
                enableAudio = value && !driverUnavailable;
            }
            get
            {
                return enableAudio;
            }
        }

        /// <summary>
        /// Null until InitializeSound. ChangeEventSound writes into its CommandSounds in place.
        /// </summary>
        public static SoundSchema currentSchema = null;

        private static bool shuttingDown = false;

        /// <summary>
        /// Saved entries are prefixed strings parsed by FromPrefixedString. An unknown prefix gives
        /// a null sound, which later makes Create return null for that event.
        /// </summary>
        private static SoundSchema readCurrentSchema()
        {
            var sounds = new Dictionary<T_SoundedEvent, SoundBase>();

            if (Config.instance.audioSettings.sounds != null)
            {
                foreach (var p in Config.instance.audioSettings.sounds)
                {
                    sounds.Add(p.Key, SoundBase.FromPrefixedString(p.Value));
                }

                //Сигналы, добавленные при переходе с версии на версию, инициализируются значениями по умолчанию,
                //ведь у существующих пользователей их в настройках нет.
                for (T_SoundedEvent i = T_SoundedEvent.SE_NewMessageReceived; i < T_SoundedEvent.SE_Count; i++)
                {
                    if (!sounds.ContainsKey(i))
                        sounds.Add(i, defaultSchema.CommandSounds[i]);
                }

                return new SoundSchema(sounds);
            }
            else
            {
                // With no saved sounds, the result is a copy, so ChangeEventSound edits never
                // reach defaultSchema's dictionary.
                return (SoundSchema)defaultSchema.Clone();
            }
        }

        /// <summary>
        /// Called from MusicPlayer's timer handler, so PlaybackFinished subscribers run on a pool
        /// thread, not the UI thread.
        /// </summary>
        public static void PlayerPlaybackFinished()
        {
            PlaybackFinished();
        }

        internal static void InitializeSound()
        {
            currentSchema = readCurrentSchema();

            try
            {
                for (T_SoundedEvent i = T_SoundedEvent.SE_NewMessageReceived; i < T_SoundedEvent.SE_Count; i++)
                {
                    try
                    {
                        // A missing user file raises FileNotFoundException through Create, after
                        // its error box, and that event falls back to its default resource sound.
                        musicPlayers[i] = MusicPlayer.Create(currentSchema.CommandSounds[i]);
                    }
                    catch (FileNotFoundException)
                    {
                        musicPlayers[i] = MusicPlayer.Create(defaultSchema.CommandSounds[i]);
                    }

                    // Added even when the player is null, so the worker can still take the
                    // semaphore and skip the event.
                    playerSemaphores.Add(i, new Semaphore(1, 1));
                }
            }
            catch (Exception)
            {
                // Any other failure stops the loop, so later events get no player or semaphore.
                // Setting driverUnavailable keeps EnableAudio false, and the worker's
                // short-circuit then never looks them up.
                AudioWarningBox awb = new AudioWarningBox();
                awb.ShowDialog();

                driverUnavailable = true;
            }

            // Applied after the catch so that a driver failure overrides the saved setting.
            EnableAudio = Config.instance.audioSettings.enableAudio;

            // Thread.Start throws on a second call, so InitializeSound must run only once.
            workerThread.Start();
        }

        internal static void Shutdown()
        {
            // The worker sees this within one loop pass and exits, leaving any queued events
            // unplayed.
            shuttingDown = true;

            MusicPlayer.Dispose();
        }

        /// <summary>
        /// Returns at once; the worker plays the sound later in queue order.
        /// </summary>
        public static void PlayEventSound(T_SoundedEvent occurredEvent)
        {
            logger.Debug("Sound enqueued, SoundedEvent:" + occurredEvent.ToString());
            lock (playQueue) playQueue.Enqueue(occurredEvent);
        }

        public static void StopEventSound(T_SoundedEvent occurredEvent)
        {
            // Stops the shared output, so this silences whatever clip is playing, even one from
            // another event.
            musicPlayers[occurredEvent].Stop();
        }

        public static MusicPlayer ChangeEventSound(T_SoundedEvent currentEvent, SoundBase newSound)
        {
            if (EnableAudio)
            {
                // Blocks until the worker has finished starting a clip for this event, so the
                // player is not replaced mid-call.
                playerSemaphores[currentEvent].WaitOne();

                try
                {
                    currentSchema.CommandSounds[currentEvent] = newSound;
                    // The schema and player change together under the semaphore. The finally
                    // releases the semaphore even if Create throws, and then the schema already
                    // holds the new sound.
                    musicPlayers[currentEvent] = MusicPlayer.Create(newSound);
                }
                finally
                {
                    playerSemaphores[currentEvent].Release();
                }

                // May be null when Create returned null. With audio off, nothing is changed and
                // null is returned.
                return musicPlayers[currentEvent];
            }
            else
                return null;

        }
    }

    /// <summary>
    /// A per-event sound table in which every event from the first to SE_Count has a key, so
    /// CommandSounds[event] never throws for a valid event.
    /// </summary>
    public class SoundSchema : ICloneable
    {
        private readonly Dictionary<T_SoundedEvent, SoundBase> commandSounds;

        public Dictionary<T_SoundedEvent, SoundBase> CommandSounds { get { return commandSounds; } }

        public SoundSchema(Dictionary<T_SoundedEvent, SoundBase> _commandSounds)
        {
            // The given dictionary is copied, so later edits to the caller's dictionary do not
            // reach the schema.
            if (_commandSounds == null)
                commandSounds = new Dictionary<T_SoundedEvent, SoundBase>();
            else
                commandSounds = new Dictionary<T_SoundedEvent, SoundBase>(_commandSounds);

            for (T_SoundedEvent i = T_SoundedEvent.SE_NewMessageReceived; i < T_SoundedEvent.SE_Count; i++)
            {
                // Missing events get a null sound rather than no entry.
                if (!commandSounds.ContainsKey(i))
                    commandSounds.Add(i, null);
            }

        }

        /*
        * Клонирует ССылки на файлы, а не реальные файлы. Последний вариант вместе с тем еще и оставит открытым хэндл к файлу, не оставив возможность сменить
        * звуковую схему в будущем.
        */
        public object Clone()
        {
            return new SoundSchema(new Dictionary<T_SoundedEvent, SoundBase>(commandSounds));
        }
    }

    /// <summary>
    /// Values run from 0 without gaps, and loops run up to SE_Count exclusive. A new event goes
    /// before SE_Count and needs entries in defaultSchema and commandPrintableNames; without them
    /// its default sound is null and its name lookup throws.
    /// </summary>
    public enum T_SoundedEvent
    {
        SE_NewMessageReceived = 0,

        SE_StopLossExecuted = 1,

        SE_TakeProfitExecuted = 2,

        SE_TrailingStopExecuted = 3,

        SE_AutomaticsTimerTick = 4,

        SE_OrderExecuted = 5,

        // Стоп-ордер может быть в любом состоянии (активном, исполненном, закрытом), здесь речь идет об его исполнении по тригерной цене
        SE_StopOrderExecuted = 6,

        SE_ConnectionEstablished = 7,

        SE_DisconnectionOccurred = 8,

        SE_ApplicationError = 9,

        SE_OrderRejectedByCounterpart = 10,

        SE_OrderRejectedBySystem = 11,

        SE_OrderWithdrawnBySystem = 12,

        SE_StopOrderRejectedBySystem = 13,

        SE_StopOrderWithdrawnBySystem = 14,

        SE_SynchronizedWithServer = 15,

        SE_Count
    }
}
