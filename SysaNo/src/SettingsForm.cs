/*
 * A modal settings dialog that copies the current configuration into its controls on Load and
 * writes it back when OK is clicked. Most sections are edited on clones: property grids get cloned
 * objects, hot keys a cloned command list, and the orderbook settings an XML round-trip copy.
 * Closing without OK therefore drops those edits. Sound choices and the audio switch go to
 * SoundEngine at once so they can be previewed, which is why FormClosing restores the saved schema
 * on Cancel. Clearing the trade cache also takes effect immediately and cannot be undone by
 * Cancel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Media;
using System.Xml.Serialization;

using SysaNo.Sound;
using SysaNo.Sound.SoundObjects;
using SysaNo.Properties;

namespace SysaNo
{
    internal partial class SettingsForm : Form
    {
        /// <summary>
        /// Static, so the chosen tab survives between dialog openings within the process;
        /// FormClosing stores it and the constructor restores it.
        /// </summary>
        private static int lastActiveRootTab = 0;
        private static int lastActiveAppearanceTab = 0;

        /// <summary>
        /// Working copy of the hot-key commands, bound to dataGridKeys; only btnOK_Click publishes
        /// it to KbHookHandler and the config.
        /// </summary>
        List<KbCommand> kbCommands;

        /// <summary>
        /// Snapshot of the sound schema and audio switch taken on Load, put back in FormClosing
        /// when the dialog is cancelled.
        /// </summary>
        SoundSchema oldCurrentSchema;
        bool oldEnableAudio;
        /// <summary>
        /// Stays false while Load fills the controls, so change handlers can tell programmatic
        /// setup from user edits.
        /// </summary>
        private bool initialized = false;
        private bool isConnectedToServer;
        
        private bool changedByApp = false;
        
        /// <summary>
        /// One serializer shared by all instances; cloneGlobalOrderbookSettings uses it to
        /// deep-copy the orderbook settings.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(GlobalOrderbookSettings));


        public SettingsForm()
        {
            InitializeComponent();
            // The dialog stays above other windows; setupKeyCombo copies this flag to the
            // key-binding dialog so that dialog is not hidden behind it.
            TopMost = true;
            tabControl.SelectedIndex = lastActiveRootTab;
            tabControlAppearance.SelectedIndex = lastActiveAppearanceTab;

            
        }
        /// <summary>
        /// The trade cache may only be toggled or cleared while there is no server connection, as
        /// the hint label on the data tab says, so both controls are disabled when connected.
        /// </summary>
        public SettingsForm(bool _isConnectedToServer) : this()
        {
            isConnectedToServer = _isConnectedToServer;

            if (isConnectedToServer)
            {
                checkBoxEnableAllTradesCaching.Enabled = false;
                clearAllTradesCacheButton.Enabled = false;
            }
            else
            {
                checkBoxEnableAllTradesCaching.Enabled = true;
                clearAllTradesCacheButton.Enabled = true;
            }
        }


        private void SettingsForm_Load(object sender, EventArgs e)
        {
            // Resets the play icons when a preview ends; FormClosing removes this handler so the
            // engine does not keep calling into a closed form.
            SoundEngine.PlaybackFinished += SoundEngine_PlayerPlaybackFinished;

            dataGridKeys.Font = SystemFonts.MenuFont;

			// Commands with an empty commandText are left out of the editable list, and each kept
			// command is cloned so edits do not touch the live list before OK.
			List<KbCommand> oldKeys = KbHookHandler.kbCommands;
			kbCommands = new List<KbCommand>(oldKeys.Count);
            foreach (var cmd in oldKeys)
			{
                if (!(String.IsNullOrEmpty(cmd.commandText)))
                {
                    kbCommands.Add(cmd.clone());
                }
				
			}

            tb_linkedOrdersKey.Text = Config.instance.linkedOrderMod.ToString();
            // Tag holds the Keys value and Text only its display name; btnOK_Click reads the Tag
            // back with a cast, so the two must stay in step.
            tb_linkedOrdersKey.Tag = Config.instance.linkedOrderMod;

            // The grid builds its columns from the bound KbCommand members, so the column names
            // used below and in the key handlers must match those member names.
            dataGridKeys.DataSource = kbCommands;
			dataGridKeys.Columns["commandText"].HeaderText = "Команда";
			dataGridKeys.Columns["keyComboDown"].HeaderText = "Сочетание клавиш на нажатие";
			dataGridKeys.Columns["keyComboUp"].HeaderText = "Сочетание клавиш на отпускание";


            // Each property grid gets a copy, not the live object, so edits made there are dropped
            // unless OK assigns the copies back into Config.
            GlobalOrderbookSettings globObSett = cloneGlobalOrderbookSettings();

            propertyGridOrderbook.SelectedObject  = globObSett;
            propertyGridOrdersFg.SelectedObject = Config.instance.orderListColorsFg.clone();
            propertyGridOrdersBg.SelectedObject = Config.instance.orderListColorsBg.clone();
            propertyGridAppearance.SelectedObject = Config.instance.appearance.clone();
            checkBoxHotkeysOutOfFocus.Checked = Config.instance.settings.useHotkeysWhenOutOfFocus;

            GlobalAppearanceSettings appearance = Config.instance.appearance;
            checkBoxChartTickSizeForVol.Checked = appearance.tickChartSizeForVol;
            checkBoxShowOwnOrdersOnChart.Checked = appearance.showOwnOrdersOnChart;
            checkBoxShowObVol.Checked = appearance.showOrderbookVolumeOnChart;
            checkBoxShowAutomaticsState.Checked = appearance.showAutomaticsStateOnChart;
            checkBoxShowHoldingInfo.Checked = appearance.showHoldingInfoOnChart;
            var profileDirModeItems = new ProfileDirModeComboItem[] {
                new ProfileDirModeComboItem {mode = GlobalOrderbookSettings.MarketProfileBuySellDrawMode.None },
                new ProfileDirModeComboItem {mode = GlobalOrderbookSettings.MarketProfileBuySellDrawMode.Columns },
                new ProfileDirModeComboItem {mode = GlobalOrderbookSettings.MarketProfileBuySellDrawMode.Rows } 
            };
            
            this.comboProfileDirMode.Items.AddRange(profileDirModeItems);
            // If the stored mode is not among the three items, FindIndex returns -1 and the combo
            // shows no selection.
            this.comboProfileDirMode.SelectedIndex = Array.FindIndex(profileDirModeItems,
                item => item.mode == globObSett.marketProfileBuySellMode);

            var profileTimeUnitItems = new ProfileTimeUnitComboItem[] {
                new ProfileTimeUnitComboItem {mode = GlobalOrderbookSettings.MarketProfileTimeRangeMode.Hours},
                new ProfileTimeUnitComboItem {mode = GlobalOrderbookSettings.MarketProfileTimeRangeMode.Minutes}
            };
            this.comboVolProfileTimeUnits.Items.AddRange(profileTimeUnitItems);
            this.comboVolProfileTimeUnits.SelectedIndex = Array.FindIndex(profileTimeUnitItems,
                item => item.mode == globObSett.marketProfileTimeRangeMode);
            this.numVolProfileTime.Value = globObSett.marketProfileTimeRangeValue;

            TradingSettings tradingSettings = Config.instance.tradingSettings;
            numOrderLifeTime.Value = tradingSettings.orderLifeTimeDays;
            checkBoxUseTransactionalConnection.Checked = tradingSettings.useTransactionalConnection;
            refreshPeriodBox.Value = tradingSettings.refreshPeriod;
            checkBox_realAvgPrice.Checked = tradingSettings.realAvgPrice;

            AutoupdateSettings autoupdateSettings = Config.instance.autoupdateSettings;
            // The converter turns the stored period into the same display text that the combo
            // items hold, so SelectedItem matches by string value.
            autoupdatePeriodComboBox.SelectedItem = new AutoupdatePeriodConverter().ConvertTo(
                autoupdateSettings.checkUpdatesPeriod, typeof(string)
            );
            checkBoxCheckUpdates.Checked = autoupdateSettings.checkUpdates;

            AudioSettings audioSettings = Config.instance.audioSettings;
            // Setting Checked may raise checkBoxEnableSound_CheckedChanged, which writes the same
            // value back to SoundEngine and sets the grid's Enabled state.
            checkBoxEnableSound.Checked = SoundEngine.EnableAudio;
            soundsGridView.Enabled = checkBoxEnableSound.Checked;

            // Cloned so that later live edits to SoundEngine.currentSchema do not change this
            // snapshot.
            this.oldCurrentSchema = (SoundSchema)SoundEngine.currentSchema.Clone();
            this.oldEnableAudio = SoundEngine.EnableAudio;

            stretchColumns(soundsGridView);
            populateSoundsGridViewWithData();

            DataSettings dataSettings = Config.instance.dataSettings;
            checkBoxEnableAllTradesCaching.Checked = dataSettings.enableAllTradesCaching;
            checkBoxEableHistoryCompression.Checked = dataSettings.historyCompression;
            textBoxHistoryServerAddress.Text = dataSettings.historyServer;

            // Set last: from here on, checkBoxUseTransactionalConnection_CheckedChanged shows its
            // notice.
            initialized = true;
        }

        /// <summary>
        /// Deep-copies the live orderbook settings by serializing them to memory and reading them
        /// back. Only members the XmlSerializer handles survive the copy. If deserialization yields
        /// null, default settings are returned instead.
        /// </summary>
        private static GlobalOrderbookSettings cloneGlobalOrderbookSettings()
        {
            GlobalOrderbookSettings globObSett = null;
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, Config.instance.globalOrderbookSettings);
                // The stream has to be rewound, or Deserialize would start reading at its end.
                stream.Seek(0, SeekOrigin.Begin);
                globObSett = (GlobalOrderbookSettings)serializer.Deserialize(stream);
            }
            return globObSett ?? new GlobalOrderbookSettings();
        }

        /// <summary>
        /// Gives every column the same width so together they fill the grid without a horizontal
        /// scroll bar; space is reserved for row headers, two borders and a vertical scroll bar.
        /// Integer division drops the remainder: if the usable width were 463 with 3 columns, each
        /// would get 154. The only caller passes soundsGridView, which has three columns, so the
        /// divisor is not zero.
        /// </summary>
        private void stretchColumns(DataGridView dataGridView)
        {
            int columnCount = dataGridView.ColumnCount;
            // calculate the width of all columns and set it to the dataGridView's width
            int all_cols_width = (dataGridView.Width
                                    - dataGridView.RowHeadersWidth
                                    - SystemInformation.BorderSize.Width * 2
                                    - SystemInformation.VerticalScrollBarWidth
                                 ) / columnCount;

            foreach (DataGridViewColumn col in dataGridView.Columns)
            {
                col.Width = all_cols_width;
            }
        }

        /// <summary>
        /// Rebuilds one row per sounded event, in enum order. Other handlers cast a row index
        /// straight to T_SoundedEvent, so rows must stay in this order. Each sound combo lists
        /// "---" (silence) and "Выбрать..." (browse), then the current sound if it is not a default
        /// one, then all default sounds. The item indexes handled in
        /// soundsGridView_EditingControlShowing depend on this layout.
        /// </summary>
        private void populateSoundsGridViewWithData()
        {
            soundsGridView.Rows.Clear();

            // SE_Count is the end marker and gets no row.
            for (T_SoundedEvent i = T_SoundedEvent.SE_NewMessageReceived; i < T_SoundedEvent.SE_Count; i++)
            {
                soundsGridView.Rows.Add(new object[] { 
                        SoundEngine.commandPrintableNames[i],
                        null,
                        null
                    }
                );
            }

            // The non-null sounds of the default schema, kept in dictionary order; the combo items
            // and the index lookups in the edit handler both use this order.
            var systemSounds = SoundEngine.defaultSchema.CommandSounds.Values.Where(x => x != null).ToList();

            foreach (DataGridViewRow row in soundsGridView.Rows)
            {
                var soundColumnCombo = (DataGridViewComboBoxCell)row.Cells[soundColumn.Index];

                SoundBase currentRowSound = SoundEngine.currentSchema.CommandSounds[(T_SoundedEvent)row.Index];
   
                soundColumnCombo.Items.Add("---");
                soundColumnCombo.Items.Add("Выбрать...");


                bool isInList = currentRowSound != null && 
                    systemSounds.Where(x => x.Equals(currentRowSound)).Count() > 0;

                // Добавляем текущий выбранный файл в список, если его нет в списке
                if (currentRowSound != null && !isInList)
                {
                    soundColumnCombo.Items.Add(currentRowSound.ToString());
                }

                foreach (SoundBase item in systemSounds)
                {
                    soundColumnCombo.Items.Add(item.ToString());
                }

                // The cell value is a string that matches one of the items just added, with "---"
                // when no sound is set.
                soundColumnCombo.Value = currentRowSound != null ? currentRowSound.ToString() : "---";
            }
        }

        /// <summary>
        /// Copies every control back into Config.instance and then saves it. The orderbook,
        /// appearance and order-colour objects edited in the property grids become the live
        /// objects, with the separate combos and checkboxes written over them. Trading, autoupdate
        /// and data settings are changed in place. The audio map is rebuilt from
        /// SoundEngine.currentSchema, which already holds the user's choices, and keeps null for
        /// silent events.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Config cfg = Config.instance;

            cfg.globalOrderbookSettings = (GlobalOrderbookSettings)propertyGridOrderbook.SelectedObject;
            cfg.globalOrderbookSettings.marketProfileBuySellMode =
                ((ProfileDirModeComboItem)comboProfileDirMode.SelectedItem).mode;
            cfg.globalOrderbookSettings.marketProfileTimeRangeMode =
                ((ProfileTimeUnitComboItem)comboVolProfileTimeUnits.SelectedItem).mode;
            cfg.globalOrderbookSettings.marketProfileTimeRangeValue = (int)Utils.shown(numVolProfileTime);


            cfg.appearance = (GlobalAppearanceSettings)propertyGridAppearance.SelectedObject;
            cfg.appearance.tickChartSizeForVol = checkBoxChartTickSizeForVol.Checked;
            cfg.appearance.showOwnOrdersOnChart = checkBoxShowOwnOrdersOnChart.Checked;
            cfg.appearance.showOrderbookVolumeOnChart = checkBoxShowObVol.Checked;
            cfg.appearance.showAutomaticsStateOnChart = checkBoxShowAutomaticsState.Checked;
            cfg.appearance.showHoldingInfoOnChart = checkBoxShowHoldingInfo.Checked;

            // The same list instance becomes both the saved config and the active hook list.
            cfg.kbCommands = KbHookHandler.kbCommands = kbCommands;
            cfg.linkedOrderMod = (Keys)tb_linkedOrdersKey.Tag;

            cfg.settings.useHotkeysWhenOutOfFocus = checkBoxHotkeysOutOfFocus.Checked;
            

            cfg.orderListColorsFg = (OrdersListColorSettings)propertyGridOrdersFg.SelectedObject;
            cfg.orderListColorsBg = (OrdersListColorSettings)propertyGridOrdersBg.SelectedObject;

            TradingSettings tradingCfg = Config.instance.tradingSettings;
            tradingCfg.orderLifeTimeDays = (int)Utils.shown(numOrderLifeTime);
            tradingCfg.useTransactionalConnection = checkBoxUseTransactionalConnection.Checked;
            tradingCfg.realAvgPrice = checkBox_realAvgPrice.Checked;
            tradingCfg.refreshPeriod = (int)Utils.shown(refreshPeriodBox);

            AutoupdateSettings autoupdateCfg = Config.instance.autoupdateSettings;
            autoupdateCfg.checkUpdates = checkBoxCheckUpdates.Checked;
            autoupdateCfg.checkUpdatesPeriod = (AutoupdateSettings.T_CheckUpdatesPeriod)new 
                AutoupdatePeriodConverter().ConvertFrom((string)autoupdatePeriodComboBox.SelectedItem);

            SoundEngine.EnableAudio = checkBoxEnableSound.Checked;
            AudioSettings audioSettings = cfg.audioSettings;
            audioSettings.enableAudio = SoundEngine.EnableAudio;
            audioSettings.sounds = new SerializableDictionary<T_SoundedEvent, string>();

            for (T_SoundedEvent i = T_SoundedEvent.SE_NewMessageReceived; i < T_SoundedEvent.SE_Count; i++)
            {
                if (SoundEngine.currentSchema.CommandSounds[i] != null)
                {
                    audioSettings.sounds.Add(i,
                         SoundEngine.currentSchema.CommandSounds[i].ToPrefixedString());
                }
                else audioSettings.sounds.Add(i, null);
            }

            // CachingManager is updated first, and the stored setting is then taken from it, so
            // the two cannot differ.
            CachingManager.EnableAllTradesCaching = checkBoxEnableAllTradesCaching.Checked;

            DataSettings dataCfg = cfg.dataSettings;
            dataCfg.enableAllTradesCaching = CachingManager.EnableAllTradesCaching;
            dataCfg.historyCompression = checkBoxEableHistoryCompression.Checked;
            dataCfg.historyServer = textBoxHistoryServerAddress.Text;
            
            cfg.save();
        }

        /// <summary>
        /// Opens the key-binding dialog for one command and direction. If another command already
        /// uses the new combo in the same direction, the user is asked to confirm. Yes clears the
        /// other command's combo and assigns the new one. No keeps the old binding. Rebinding a
        /// command to the combo it already has (foundElem equals editedElem) gives no prompt. The
        /// grid is refreshed because the bound KbCommand objects were changed directly.
        /// </summary>
        void setupKeyCombo(KbCommand cmd, KbCommand.PressDirection pressDirection)
        {
            KeyBindForm keyBindForm = new KeyBindForm(cmd.commandText);
            keyBindForm.TopMost = this.TopMost;
            if (keyBindForm.ShowDialog() == DialogResult.OK)
            {
                // искомый элемент/его индекс
                var foundElem = new Func<int>(() => {
                    if (pressDirection == KbCommand.PressDirection.PD_Down) {
                        return kbCommands.FindIndex(item => item.keyComboDown.isEqualTo(keyBindForm.keyCombo));
                    } else if (pressDirection == KbCommand.PressDirection.PD_Up) {
                        return kbCommands.FindIndex(item => item.keyComboUp.isEqualTo(keyBindForm.keyCombo));
                    }
                    return -1;
                })();

                // Found by reference, not by value, so the edited command is never reported as its
                // own conflict.
                int editedElem = kbCommands.FindIndex(item => item == cmd);

                bool allowWriting = true;
                if (foundElem >= 0 && foundElem != editedElem)
                {
                    string mesboxText = string.Format(
                        "Данная комбинация клавиш уже используется для команды '{0}'. Назначить её на команду '{1}'?",
                        kbCommands[foundElem].commandText, cmd.commandText);
                    if (MessageBox.Show(this, mesboxText, "Подтверждение",
                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        if (pressDirection == KbCommand.PressDirection.PD_Down)
                        {
                            kbCommands[foundElem].keyComboDown = new KeyCombo();
                        }
                        else if (pressDirection == KbCommand.PressDirection.PD_Up)
                        {
                            kbCommands[foundElem].keyComboUp = new KeyCombo();
                        }
                    }
                    else
                    {
                        allowWriting = false;
                    }
                }

                if (allowWriting)
                {
                    switch (pressDirection)
                    {
                        case KbCommand.PressDirection.PD_Down:    cmd.keyComboDown = keyBindForm.keyCombo; break;
                        case KbCommand.PressDirection.PD_Up:      cmd.keyComboUp = keyBindForm.keyCombo;   break;
                    }
                }


                // Needed because the grid does not see changes made straight to the bound objects.
                dataGridKeys.EndEdit();
                dataGridKeys.Refresh();
            }
        }

        private void dataGridKeys_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dg = (DataGridView)sender;
            // A header double-click arrives with RowIndex -1 and has no bound command.
            if (e.RowIndex < 0) return;

            KbCommand cmd = (KbCommand)dg.Rows[e.RowIndex].DataBoundItem;

            // A double-click on any other column, such as the command text, edits the press combo.
            KbCommand.PressDirection direction = KbCommand.PressDirection.PD_Down;
            switch (dg.Columns[e.ColumnIndex].Name)
			{
                case "keyComboDown" : direction = KbCommand.PressDirection.PD_Down; break;
                case "keyComboUp"   : direction = KbCommand.PressDirection.PD_Up;   break;
            }

            setupKeyCombo(cmd, direction);
        }

        private void dataGridKeys_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is consumed so the grid does not move to the next row; instead it opens the
            // binder below.
            if (e.KeyCode == Keys.Return) e.Handled = true;
            // Delete clears the combos of every selected key-combo cell. Because the grid selects
            // full rows, this clears both combos of the selected command.
            if (e.KeyCode == Keys.Delete)
            {
                foreach (DataGridViewCell cell in dataGridKeys.SelectedCells)
                {
                    KbCommand cmd = (KbCommand)cell.OwningRow.DataBoundItem;
                    switch (cell.OwningColumn.Name)
                    {
                        case "keyComboDown": cmd.keyComboDown = new KeyCombo(); break;
                        case "keyComboUp": cmd.keyComboUp = new KeyCombo(); break;
                    }
                }

                dataGridKeys.EndEdit();
                dataGridKeys.Refresh();
            }
            else if (e.KeyCode == Keys.Return && dataGridKeys.SelectedRows.Count > 0)
            {
                foreach (DataGridViewCell cell in dataGridKeys.SelectedCells)
				{
                    KbCommand cmd = (KbCommand)cell.OwningRow.DataBoundItem;
                    switch (cell.OwningColumn.Name)
					{
                        // Returns after the first key-combo cell found, so Enter opens the binding
                        // dialog only once, even with a full-row selection.
                        case "keyComboDown" : setupKeyCombo(cmd, KbCommand.PressDirection.PD_Down); return;
                        case "keyComboUp"   : setupKeyCombo(cmd, KbCommand.PressDirection.PD_Up); return;
					}
                        
				}
            }
        }

        /// <summary>
        /// Saves the active tabs, stops any preview still playing, and on Cancel puts back the
        /// sound schema and audio switch that were changed live while editing.
        /// </summary>
        private void SettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            lastActiveRootTab = tabControl.SelectedIndex;
            lastActiveAppearanceTab = tabControlAppearance.SelectedIndex;
            SoundEngine.PlaybackFinished -= SoundEngine_PlayerPlaybackFinished;

            if (SoundEngine.EnableAudio)
            {
                for (T_SoundedEvent i = T_SoundedEvent.SE_NewMessageReceived; i < T_SoundedEvent.SE_Count; i++)
                {
                    if (SoundEngine.MusicPlayers[i] != null &&
                        SoundEngine.MusicPlayers[i].State == NAudio.Wave.PlaybackState.Playing)
                    {
                        SoundEngine.StopEventSound(i);
                    }
                }
            }

            if (this.DialogResult == DialogResult.Cancel)
            {
                SoundEngine.currentSchema = this.oldCurrentSchema;
                SoundEngine.EnableAudio = this.oldEnableAudio;
            }
        }

        private void checkBoxCheckUpdates_CheckedChanged(object sender, EventArgs e)
        {
            autoupdatePeriodComboBox.Enabled = checkBoxCheckUpdates.Checked;
        }

        /// <summary>
        /// When the audio driver is unavailable, enabling is refused. Resetting Checked to false
        /// raises this handler again, which turns audio off before the warning is shown. The switch
        /// is applied to SoundEngine at once; FormClosing undoes it on Cancel.
        /// </summary>
        private void checkBoxEnableSound_CheckedChanged(object sender, EventArgs e)
        {
            if (SoundEngine.DriverUnavailable && checkBoxEnableSound.Checked)
            {
                checkBoxEnableSound.Checked = false;
                AudioWarningBox warningWindow = new AudioWarningBox();
                warningWindow.ShowDialog();
            }
            SoundEngine.EnableAudio = checkBoxEnableSound.Checked;
            soundsGridView.Enabled = checkBoxEnableSound.Checked;
        }

        /// <summary>
        /// Row of the preview that is playing, or -1 when none; it makes a second click on the same
        /// play cell stop instead of restart.
        /// </summary>
        int LastSoundIndex = -1;
        private void soundsGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Works only for the play column, with audio on and a player loaded for that row's
            // event.
            if (e.ColumnIndex == playColumn.Index &&
                SoundEngine.EnableAudio &&
                SoundEngine.MusicPlayers[(T_SoundedEvent)e.RowIndex] != null)
            {
                // All icons are reset first, so at most one row shows pause.
                foreach (DataGridViewRow row in soundsGridView.Rows)
                {
                    ((DataGridViewImageCell)row.Cells[e.ColumnIndex]).Value = Resources.play;
                }

                if (e.RowIndex != LastSoundIndex)
                {
                    ((DataGridViewImageCell)soundsGridView.Rows[e.RowIndex].Cells[e.ColumnIndex]).Value = Resources.pause;
                    LastSoundIndex = e.RowIndex;
                    SoundEngine.PlayEventSound((T_SoundedEvent)e.RowIndex);
                }
                else
                {
                    LastSoundIndex = -1;
                    SoundEngine.StopEventSound((T_SoundedEvent)e.RowIndex);
                }
            }
        }
        /// <summary>
        /// Public so it can be subscribed to SoundEngine.PlaybackFinished; it clears the playing
        /// row and shows play on every row.
        /// </summary>
        public void SoundEngine_PlayerPlaybackFinished()
        {
            LastSoundIndex = -1;
            if (soundsGridView.Rows.Count > 0)
            {
                foreach (DataGridViewRow row in soundsGridView.Rows)
                {
                    ((DataGridViewImageCell)row.Cells[playColumn.Index]).Value = Resources.play;
                }
            }
        }

        /// <summary>
        /// Commits a combo choice as soon as it is made, instead of when the cell loses focus, so
        /// the sound change applies immediately.
        /// </summary>
        private void soundsGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (soundsGridView.IsCurrentCellDirty)
            {
                soundsGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Disabled grids get a different background so the sound list looks inactive while audio
        /// is off.
        /// </summary>
        private void soundsGridView_EnabledChanged(object sender, EventArgs e)
        {
            if (soundsGridView.Enabled)
            {
                soundsGridView.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            }
            else
            {
                soundsGridView.DefaultCellStyle.BackColor = System.Drawing.SystemColors.InactiveCaption;
            }
        }

        /// <summary>
        /// Selection is cleared at once, so no row ever stays highlighted.
        /// </summary>
        private void soundsGridView_SelectionChanged(object sender, EventArgs e)
        {
            soundsGridView.ClearSelection();
        }

        /// <summary>
        /// Handling the event with an empty body keeps the grid from showing its default error
        /// dialog for cell value errors.
        /// </summary>
        private void soundsGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
            {
        }

        /// <summary>
        /// Each time a sound combo opens for editing, a SelectedValueChanged handler is attached
        /// for that row. It is detached when the editing control is hidden, because the grid reuses
        /// one editing control and handlers would otherwise pile up. Each choice goes straight to
        /// SoundEngine. The grid is then rebuilt, since the item list depends on the current sound,
        /// and the scroll position is kept.
        /// </summary>
        private void soundsGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox combo = (ComboBox)e.Control;
            // Captured now, since the handler below may run after the current cell has moved.
            int currentRow = soundsGridView.CurrentCell.RowIndex;
            if (combo != null)
            {
                EventHandler comboDelegate = new EventHandler(delegate (object cbSender, EventArgs args)
                {
                    // When the current sound is a FileSound, its entry sits at index 2 and default
                    // sounds begin at 3; otherwise they begin at 2. Example with four default
                    // sounds: with a file sound, index 4 means systemSounds[1]; without one, index
                    // 4 means systemSounds[2].
                    bool isCustom = SoundEngine.currentSchema.CommandSounds[(T_SoundedEvent)currentRow] 
                    is FileSound;
                    List<SoundBase> systemSounds = SoundEngine.defaultSchema.CommandSounds.Values
                                                .Where(x => x != null).ToList();
                    switch (combo.SelectedIndex)
                    {
                        // Index 0 is "---": the event gets no sound.
                        case 0: SoundEngine.ChangeEventSound((T_SoundedEvent)currentRow, null); break;

                        case 1:
                            OpenFileDialog opf = new OpenFileDialog();
                            opf.Filter = "Аудиофайлы (*.wav, *.ogg)|*.wav;*.ogg";
                            opf.Multiselect = false;
                            if (opf.ShowDialog() == DialogResult.OK)
                            {
                                String customFilePath = opf.FileName;

                                // ChangeEventSound returns null when the file cannot be used.
                                // Setting the index to 0 raises this handler again, which clears
                                // the event's sound. If the dialog is cancelled nothing changes,
                                // and the rebuild below shows the previous value again.
                                if (SoundEngine.ChangeEventSound((T_SoundedEvent)currentRow,
                                    new FileSound(customFilePath)) == null)
                                {
                                    MessageBox.Show("Неверный формат файла", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    combo.SelectedIndex = 0;
                                }
                            }
                            break;

                        case 2:
                            // With a file sound, index 2 is that file and is already in use, so
                            // nothing is changed.
                            if (!isCustom)
                            {
                                SoundEngine.ChangeEventSound((T_SoundedEvent)currentRow,
                                    new ResourceSound(((ResourceSound)systemSounds[0]).FullPath));
                            }
                            break;

                        default:
                            if (isCustom)
                            {
                                SoundEngine.ChangeEventSound((T_SoundedEvent)currentRow,
                                    new ResourceSound(((ResourceSound)systemSounds[combo.SelectedIndex - 3]).FullPath));
                            }
                            else
                            {
                                SoundEngine.ChangeEventSound((T_SoundedEvent)currentRow,
                                    new ResourceSound(((ResourceSound)systemSounds[combo.SelectedIndex - 2]).FullPath));
                            }
                            break;
                    }

                    // The rebuild resets scrolling, so the top visible row is noted and restored
                    // afterwards.
                    int previouslyDisplayedRow = soundsGridView.FirstDisplayedCell?.RowIndex ?? -1;
                    populateSoundsGridViewWithData();
                    if (previouslyDisplayedRow >= 0)
                        soundsGridView.FirstDisplayedScrollingRowIndex = previouslyDisplayedRow;
                });

                combo.SelectedValueChanged += comboDelegate;

                EventHandler visibilityDelegate = null;
                visibilityDelegate = new EventHandler(delegate (object visSender, EventArgs args)
                {
                    // Hiding marks the end of the edit session; both handlers unhook themselves.
                    if (!(visSender as Control).Visible)
                    {
                        combo.SelectedValueChanged -= comboDelegate;
                        (visSender as Control).VisibleChanged -= visibilityDelegate;
                    }
                });

                (sender as DataGridView).EditingControl.VisibleChanged += visibilityDelegate;
            }
        }

        /// <summary>
        /// Acts at once, not on OK, and is only enabled while there is no server connection.
        /// </summary>
        private void clearAllTradesCacheButton_Click(object sender, EventArgs e)
        {
            CachingManager.ClearAllTradesCache();
        }

        private void checkBoxUseTransactionalConnection_CheckedChanged(object sender, EventArgs e)
        {
            // Suppressed during Load so that filling the checkbox does not show the notice.
            if (initialized)
            {
                MessageBox.Show("Изменения вступят в силу после переподключения к серверу.", 
                    "Управление транзакционным подключением", 
                        MessageBoxButtons.OK,
                        MessageBoxIcon.None,
                        MessageBoxDefaultButton.Button1);
            }
        }

        private void button_appdata_Click(object sender, EventArgs e)
        {
            // Opens the application's folder under the user's roaming AppData in the shell.
            System.Diagnostics.Process.Start(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\SysaNo");
        }

        /// <summary>
        /// Records the pressed key itself instead of typed text: Text shows its name and Tag holds
        /// the Keys value read by btnOK_Click.
        /// </summary>
        private void tb_linkedOrdersKey_KeyDown(object sender, KeyEventArgs e)
        {
            tb_linkedOrdersKey.Text = e.KeyCode.ToString();
            tb_linkedOrdersKey.Tag = e.KeyCode;
            e.Handled = true;
        }

        /// <summary>
        /// Together with the KeyUp handler, this keeps the key from also being inserted as a
        /// character after KeyDown has set the text.
        /// </summary>
        private void tb_linkedOrdersKey_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void tb_linkedOrdersKey_KeyUp(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
    }

}
