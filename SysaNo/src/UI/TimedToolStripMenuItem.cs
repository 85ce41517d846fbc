using System;
using System.ComponentModel;
using System.Timers;
using System.Windows.Forms;

namespace SysaNo.UI
{
    /*
     * Данный элемент является подклассом стандартного ToolstripMenuItem и показывает его только в промежутке между двумя указанными временными отметками
     */
    class TimedToolStripMenuItem : ToolStripMenuItem
    {
        //Предполагается, что указанные отметки времени приводятся к тайм-зоне МСК UTC+4
        private TimeSpan startTime;

        private TimeSpan? endTime;

        public TimeSpan StartTime { get { return startTime; } }

        public TimeSpan? EndTime { get { return endTime; } }

        public TimedToolStripMenuItem(TimeSpan _startTime, TimeSpan? _endTime)
        {
            startTime = _startTime;
            endTime = _endTime;

            // Запланировать отключение устаревшей кнопки
            // В случае, если время закрытия не указано, кнопка будет просто добавлена и ни когда не будет отключена
            if (endTime.HasValue)
            {
                // Moscow time is taken as UTC+4. Example: end 18:00, UTC 12:00 gives local 16:00,
                // so the delay is 2h. Today's date comes from Moscow time.
                DateTime moscowNow = DateTime.UtcNow.AddHours(4);
                TimeSpan toDisable = (moscowNow.Date).Add(endTime.Value) - moscowNow;

                // A deadline that has already passed today disables the item right away and no
                // timer is created.
                if (toDisable.Ticks < 0)
                {
                    // Если указанное время закрытия уже прошло, то кнопка деактивируется и никогда не будет показана.
                    Enabled = false;
                }
                else
                {
                    // The delay stays within today, so it is always under 24h and fits in an int
                    // of milliseconds.
                    System.Timers.Timer t = new System.Timers.Timer() { Interval = (int)toDisable.TotalMilliseconds };

                    // Timers.Timer raises Elapsed on a pool thread, so Enabled is posted to the
                    // context the item was created on.
                    System.Threading.SynchronizationContext ctx = System.Threading.SynchronizationContext.Current;
                    t.Elapsed += (s, e) =>
                    {
                        t.Stop();
                        if (ctx != null)
                            ctx.Post(_ => Enabled = false, null);
                        else
                            Enabled = false;
                    };
                    t.Start();
                }
            }
        }

        #region Присваивать тексту кнопки определенную в API структуру, не указывать время открытия - рискуя запутаться

        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        // В случае, если кнопка Timed_ , подставляет время открытия получения сообщения
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Prefixes the start time as HH:mm. For example, start 10:30 with text "News"
                // gives "10:30 News". Setting the same text twice adds the prefix twice.
                base.Text = (new DateTime(startTime.Ticks)).ToString("HH:mm") + " " + value;
            }
        }
        #endregion
    }
}
