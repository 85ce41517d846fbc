/*
 * Tests the terminal's static hotkey registry KbHookHandler in two ways. The first is how
 * addCommand merges commands by id under its preserve and overwrite modes, including a binding
 * read back from a Config XML. The second is how real key events reaching the installed hook run
 * the bound commands and onLinkKey. Both tests change process-wide state (the command list,
 * onLinkKey, a Config setting) and restore it in finally blocks so later tests see the terminal as
 * it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using SysaNo;
using Xunit;

namespace SuiteTests
{
    // KbHookHandler, KbCommand and KeyCombo in the running terminal, as Program.Main, ConnectForm
    // and SettingsForm use them.
    [Collection("Terminal")]
    public class HotkeyTests
    {
        readonly Terminal terminal;

        public HotkeyTests(Terminal terminal)
        {
            this.terminal = terminal;
        }

        [Fact]
        public void SavedBindingsOverwriteBuiltInCommandsByIdThroughTheConfigXml()
        {
            // A Config holding only a Ctrl+Shift+F5 key-down binding for the buyAtMarket id, with
            // no text or action, goes through XmlSerializer and back, so the binding given to
            // addCommand is the one read from XML.
            var saved = new Config();
            saved.kbCommands.Add(new KbCommand("buyAtMarket", "", null, new KeyCombo(Keys.F5, Keys.Control | Keys.Shift), default(KeyCombo)));
            var serializer = new XmlSerializer(typeof(Config));
            var xml = new StringWriter();
            serializer.Serialize(xml, saved);
            var loaded = (Config)serializer.Deserialize(new StringReader(xml.ToString()));

            List<KbCommand> live = KbHookHandler.kbCommands;
            KbCommandDelegate buy = () => true;
            // The live list is swapped for an empty one so the test sees only its own commands;
            // the finally block puts it back.
            KbHookHandler.kbCommands = new List<KbCommand>();
            try
            {
                KbHookHandler.addCommand(new KbCommand("buyAtMarket", "Купить по рынку", buy, default(KeyCombo), default(KeyCombo)), KbHookHandler.AddMode.AM_AddPreserve);
                // Preserve keeps the entry already under this id: the second add neither changes
                // its text nor gives it key A, hence Keys.None below.
                KbHookHandler.addCommand(new KbCommand("buyAtMarket", "Другая", null, new KeyCombo(Keys.A, Keys.None), default(KeyCombo)), KbHookHandler.AddMode.AM_AddPreserve);
                Assert.Equal(Keys.None, KbHookHandler.kbCommands[0].keyComboDown.key);
                // Overwrite with the saved binding updates the existing entry in place. One
                // command remains, with its built-in text and action but the key combos from the
                // XML.
                foreach (KbCommand cmd in loaded.kbCommands)
                    KbHookHandler.addCommand(cmd, KbHookHandler.AddMode.AM_AddOverwrite);

                KbCommand buyAtMarket = Assert.Single(KbHookHandler.kbCommands);
                Assert.Equal("Купить по рынку", buyAtMarket.commandText);
                Assert.Same(buy, buyAtMarket.action);
                Assert.Equal(new[] { Keys.F5, Keys.Control | Keys.Shift, Keys.None }, new[] { buyAtMarket.keyComboDown.key, buyAtMarket.keyComboDown.modifiers, buyAtMarket.keyComboUp.key });
            }
            finally
            {
                KbHookHandler.kbCommands = live;
            }
        }

        [Fact]
        public void KeysPressedOnTheDisplayRunTheBoundCommandsThroughTheTerminalsHook()
        {
            var ran = new List<string>();
            // One command runs on Ctrl+F7 going down, the other on F7 going up with no modifier;
            // each records itself in ran.
            var test = new[] {
                new KbCommand("testDown", "", () => { ran.Add("Ctrl+F7 down"); return true; }, new KeyCombo(Keys.F7, Keys.Control), default(KeyCombo)),
                new KbCommand("testUp", "", () => { ran.Add("F7 up"); return true; }, default(KeyCombo), new KeyCombo(Keys.F7, Keys.None)) };
            Action<bool> onLinkKey = pressed => ran.Add("link " + pressed);
            // The terminal has no active window under Xvfb: the hotkeys work out of focus.
            bool outOfFocus = Config.instance.settings.useHotkeysWhenOutOfFocus;
            Config.instance.settings.useHotkeysWhenOutOfFocus = true;
            terminal.OnUi(() =>
            {
                foreach (KbCommand cmd in test)
                    KbHookHandler.addCommand(cmd, KbHookHandler.AddMode.AM_AddPreserve);
                KbHookHandler.onLinkKey += onLinkKey;
                // As ConnectForm does on each activation and on closing.
                KbHookHandler.removeHook();
                // Removing twice and setting twice must leave a single working hook; a doubled
                // hook would add entries to ran beyond the four expected.
                KbHookHandler.removeHook();
                KbHookHandler.setHook();
                KbHookHandler.setHook();
            });
            try
            {
                // Ctrl down, F7 down, Ctrl up, F7 up. The expected list has onLinkKey reporting
                // true before the down command and false before the up command.
                Win32HostTests.xdotool("keydown ctrl");
                Win32HostTests.xdotool("keydown F7");
                Win32HostTests.xdotool("keyup ctrl");
                Win32HostTests.xdotool("keyup F7");
                // ran is read through OnUi, as are the commands' own entries, and compared once at
                // least four have arrived.
                Terminal.Until(() => terminal.OnUi(() => ran.Count >= 4));
                Assert.Equal(new[] { "link True", "Ctrl+F7 down", "link False", "F7 up" }, terminal.OnUi(() => ran.ToArray()));
            }
            finally
            {
                Config.instance.settings.useHotkeysWhenOutOfFocus = outOfFocus;
                terminal.OnUi(() =>
                {
                    KbHookHandler.onLinkKey -= onLinkKey;
                    // Removes only the test's own commands, by reference, and leaves any others
                    // added in the meantime in place.
                    KbHookHandler.kbCommands.RemoveAll(cmd => Array.IndexOf(test, cmd) >= 0);
                });
            }
        }
    }
}
