using System.Windows.Forms;

namespace SysaNo
{
    /// <summary>
    /// The "Дополнительные ресурсы" menus of the main windows. Nothing in the terminal supplies
    /// extra resources, so a subscribed menu that holds no items is hidden and nothing is kept.
    /// </summary>
    static class ExtrasManager
    {
        public static void SubscribeMenuItem(ToolStripMenuItem menu)
        {
            menu.Visible = menu.DropDownItems.Count > 0;
        }

        public static void UnsubscribeMenuItem(ToolStripMenuItem menu)
        {
        }
    }
}
