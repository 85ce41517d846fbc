using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace SysaNo
{
    /// <summary>
    /// Действие горячей клавиши. Возвращает false, когда ему не на что действовать (нет активного
    /// стакана или открытого окна).
    /// </summary>
    public delegate bool KbCommandDelegate();

    /// <summary>
    /// Команда горячих клавиш: сочетание на нажатие и сочетание на отпускание. В настройках хранятся
    /// id и сочетания; текст и действие задаёт программа (Program.initHotkeys). Открытые свойства
    /// становятся колонками таблицы в настройках.
    /// </summary>
    public class KbCommand
    {
        public enum PressDirection { PD_Down, PD_Up }

        public string id;

        [XmlIgnore]
        public KbCommandDelegate action;

        /// <summary>
        /// For XmlSerializer.
        /// </summary>
        public KbCommand()
        {
        }

        public KbCommand(string id, string description, KbCommandDelegate action, KeyCombo keyComboDown, KeyCombo keyComboUp)
        {
            this.id = id;
            this.commandText = description;
            this.action = action;
            this.keyComboDown = keyComboDown;
            this.keyComboUp = keyComboUp;
        }

        [XmlIgnore]
        public string commandText { get; set; }

        public KeyCombo keyComboDown { get; set; }

        public KeyCombo keyComboUp { get; set; }

        public KbCommand clone()
        {
            return (KbCommand)MemberwiseClone();
        }
    }

    /// <summary>
    /// Клавиша с модификаторами (Ctrl, Shift, Alt). default(KeyCombo) — сочетание не задано.
    /// </summary>
    public struct KeyCombo
    {
        public Keys key;
        public Keys modifiers;

        public KeyCombo(Keys key, Keys modifiers)
        {
            this.key = key;
            this.modifiers = modifiers & Keys.Modifiers;
        }

        public bool isEqualTo(KeyCombo other)
        {
            return key == other.key && modifiers == other.modifiers;
        }

        /// <summary>
        /// The text of the settings grid cell, e.g. "Ctrl+Shift+F5"; empty when no key is set.
        /// </summary>
        public override string ToString()
        {
            if (key == Keys.None)
                return "";
            StringBuilder sb = new StringBuilder();
            if ((modifiers & Keys.Control) != 0) sb.Append("Ctrl+");
            if ((modifiers & Keys.Shift) != 0) sb.Append("Shift+");
            if ((modifiers & Keys.Alt) != 0) sb.Append("Alt+");
            sb.Append(key >= Keys.D0 && key <= Keys.D9 ? ((char)key).ToString() : key.ToString());
            return sb.ToString();
        }
    }
}
