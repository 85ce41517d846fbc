using System.Collections.Generic;
using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// Keeps the "Дополнительные ресурсы" menus of the open main windows. Nothing in the terminal
    /// supplies extra resources, so a subscribed menu that holds no items is hidden.
    /// </summary>
    static class ExtrasManager
    {
        static readonly List<ToolStripMenuItem> menus = new List<ToolStripMenuItem>();

        public static void SubscribeMenuItem(ToolStripMenuItem menu)
        {
            menus.Add(menu);
            menu.Visible = menu.DropDownItems.Count > 0;
        }

        public static void UnsubscribeMenuItem(ToolStripMenuItem menu)
        {
            menus.Remove(menu);
        }
    }
}
