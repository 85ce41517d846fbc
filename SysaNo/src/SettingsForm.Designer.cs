namespace SysaNo
{
    partial class SettingsForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.Panel panelButtons;
            System.Windows.Forms.Label labelOrdersFg;
            System.Windows.Forms.Label labelVolProfileTime;
            System.Windows.Forms.Label labelProfileBuySellMode;
            System.Windows.Forms.Label label1sessionHint;
            System.Windows.Forms.Label labelOrderLifeTime;
            System.Windows.Forms.Label labelOrderLifeTimeHint;
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label4;
            System.Windows.Forms.DataGridViewCellStyle soundsHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tabPageAppearance = new System.Windows.Forms.TabPage();
            this.tabControlAppearance = new System.Windows.Forms.TabControl();
            this.tabPageAppearanceCommon = new System.Windows.Forms.TabPage();
            this.propertyGridAppearance = new System.Windows.Forms.PropertyGrid();
            this.tabPageOrderbook = new System.Windows.Forms.TabPage();
            this.propertyGridOrderbook = new System.Windows.Forms.PropertyGrid();
            this.panelOrderbookParams = new System.Windows.Forms.Panel();
            this.comboVolProfileTimeUnits = new System.Windows.Forms.ComboBox();
            this.numVolProfileTime = new System.Windows.Forms.NumericUpDown();
            this.comboProfileDirMode = new System.Windows.Forms.ComboBox();
            this.tabPageOrdersWin = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelOrdersWin = new System.Windows.Forms.TableLayoutPanel();
            this.propertyGridOrdersFg = new System.Windows.Forms.PropertyGrid();
            this.labelOrdersBg = new System.Windows.Forms.Label();
            this.propertyGridOrdersBg = new System.Windows.Forms.PropertyGrid();
            this.tabPageChart = new System.Windows.Forms.TabPage();
            this.groupBoxOnChartDisplay = new System.Windows.Forms.GroupBox();
            this.checkBoxShowHoldingInfo = new System.Windows.Forms.CheckBox();
            this.checkBoxShowAutomaticsState = new System.Windows.Forms.CheckBox();
            this.checkBoxShowObVol = new System.Windows.Forms.CheckBox();
            this.checkBoxShowOwnOrdersOnChart = new System.Windows.Forms.CheckBox();
            this.checkBoxChartTickSizeForVol = new System.Windows.Forms.CheckBox();
            this.tabPageHotkeys = new System.Windows.Forms.TabPage();
            this.tb_linkedOrdersKey = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.dataGridKeys = new System.Windows.Forms.DataGridView();
            this.checkBoxHotkeysOutOfFocus = new System.Windows.Forms.CheckBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageTrading = new System.Windows.Forms.TabPage();
            this.refreshPeriodBox = new System.Windows.Forms.NumericUpDown();
            this.checkBox_realAvgPrice = new System.Windows.Forms.CheckBox();
            this.checkBoxUseTransactionalConnection = new System.Windows.Forms.CheckBox();
            this.numOrderLifeTime = new System.Windows.Forms.NumericUpDown();
            this.tabPageCaching = new System.Windows.Forms.TabPage();
            this.textBoxHistoryServerAddress = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.checkBoxEableHistoryCompression = new System.Windows.Forms.CheckBox();
            this.button_appdata = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.clearAllTradesCacheButton = new System.Windows.Forms.Button();
            this.checkBoxEnableAllTradesCaching = new System.Windows.Forms.CheckBox();
            this.tabPageAutoupdate = new System.Windows.Forms.TabPage();
            this.autoupdatePeriodComboBox = new System.Windows.Forms.ComboBox();
            this.autoupdatePeriodLabel = new System.Windows.Forms.Label();
            this.checkBoxCheckUpdates = new System.Windows.Forms.CheckBox();
            this.tabPageSounds = new System.Windows.Forms.TabPage();
            this.soundsGridView = new System.Windows.Forms.DataGridView();
            this.eventNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.soundColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.playColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.checkBoxEnableSound = new System.Windows.Forms.CheckBox();
            panelButtons = new System.Windows.Forms.Panel();
            labelOrdersFg = new System.Windows.Forms.Label();
            labelVolProfileTime = new System.Windows.Forms.Label();
            labelProfileBuySellMode = new System.Windows.Forms.Label();
            label1sessionHint = new System.Windows.Forms.Label();
            labelOrderLifeTime = new System.Windows.Forms.Label();
            labelOrderLifeTimeHint = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            panelButtons.SuspendLayout();
            this.tabPageAppearance.SuspendLayout();
            this.tabControlAppearance.SuspendLayout();
            this.tabPageAppearanceCommon.SuspendLayout();
            this.tabPageOrderbook.SuspendLayout();
            this.panelOrderbookParams.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numVolProfileTime)).BeginInit();
            this.tabPageOrdersWin.SuspendLayout();
            this.tableLayoutPanelOrdersWin.SuspendLayout();
            this.tabPageChart.SuspendLayout();
            this.groupBoxOnChartDisplay.SuspendLayout();
            this.tabPageHotkeys.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridKeys)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPageTrading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.refreshPeriodBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numOrderLifeTime)).BeginInit();
            this.tabPageCaching.SuspendLayout();
            this.tabPageAutoupdate.SuspendLayout();
            this.tabPageSounds.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.soundsGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            panelButtons.Controls.Add(this.btnCancel);
            panelButtons.Controls.Add(this.btnOK);
            panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelButtons.Location = new System.Drawing.Point(0, 407);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new System.Drawing.Size(548, 32);
            panelButtons.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(470, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Отмена";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(389, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // labelOrdersFg
            // 
            labelOrdersFg.AutoSize = true;
            labelOrdersFg.Location = new System.Drawing.Point(3, 0);
            labelOrdersFg.Name = "labelOrdersFg";
            labelOrdersFg.Size = new System.Drawing.Size(41, 13);
            labelOrdersFg.TabIndex = 4;
            labelOrdersFg.Text = "Шрифт";
            // 
            // labelVolProfileTime
            // 
            labelVolProfileTime.AutoSize = true;
            labelVolProfileTime.Location = new System.Drawing.Point(3, 33);
            labelVolProfileTime.Name = "labelVolProfileTime";
            labelVolProfileTime.Size = new System.Drawing.Size(145, 13);
            labelVolProfileTime.TabIndex = 3;
            labelVolProfileTime.Text = "Строить профиль рынка за";
            // 
            // labelProfileBuySellMode
            // 
            labelProfileBuySellMode.AutoSize = true;
            labelProfileBuySellMode.Location = new System.Drawing.Point(3, 6);
            labelProfileBuySellMode.Name = "labelProfileBuySellMode";
            labelProfileBuySellMode.Size = new System.Drawing.Size(347, 13);
            labelProfileBuySellMode.TabIndex = 2;
            labelProfileBuySellMode.Text = "Отображать в профиле соотношение сделок на покупку и продажу";
            // 
            // label1sessionHint
            // 
            label1sessionHint.AutoSize = true;
            label1sessionHint.Location = new System.Drawing.Point(356, 33);
            label1sessionHint.Name = "label1sessionHint";
            label1sessionHint.Size = new System.Drawing.Size(129, 13);
            label1sessionHint.TabIndex = 6;
            label1sessionHint.Text = "(но не больше 1 сессии)";
            // 
            // labelOrderLifeTime
            // 
            labelOrderLifeTime.AutoSize = true;
            labelOrderLifeTime.Location = new System.Drawing.Point(8, 8);
            labelOrderLifeTime.Name = "labelOrderLifeTime";
            labelOrderLifeTime.Size = new System.Drawing.Size(151, 13);
            labelOrderLifeTime.TabIndex = 1;
            labelOrderLifeTime.Text = "Срок действия заявки, дней";
            // 
            // labelOrderLifeTimeHint
            // 
            labelOrderLifeTimeHint.AutoSize = true;
            labelOrderLifeTimeHint.Location = new System.Drawing.Point(267, 8);
            labelOrderLifeTimeHint.Name = "labelOrderLifeTimeHint";
            labelOrderLifeTimeHint.Size = new System.Drawing.Size(169, 13);
            labelOrderLifeTimeHint.TabIndex = 2;
            labelOrderLifeTimeHint.Text = "(0 - в пределах текущей сессии)";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(8, 128);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(119, 13);
            label1.TabIndex = 5;
            label1.Text = "Расчет средней цены:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(8, 98);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(180, 13);
            label2.TabIndex = 7;
            label2.Text = "Интервал обновления таблиц (мс)";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(163, 32);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(289, 13);
            label4.TabIndex = 8;
            label4.Text = "Данная настройка работает только на Срочном рынке!";
            // 
            // tabPageAppearance
            // 
            this.tabPageAppearance.Controls.Add(this.tabControlAppearance);
            this.tabPageAppearance.Location = new System.Drawing.Point(4, 22);
            this.tabPageAppearance.Name = "tabPageAppearance";
            this.tabPageAppearance.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAppearance.Size = new System.Drawing.Size(540, 381);
            this.tabPageAppearance.TabIndex = 3;
            this.tabPageAppearance.Text = "Оформление";
            this.tabPageAppearance.UseVisualStyleBackColor = true;
            // 
            // tabControlAppearance
            // 
            this.tabControlAppearance.Controls.Add(this.tabPageAppearanceCommon);
            this.tabControlAppearance.Controls.Add(this.tabPageOrderbook);
            this.tabControlAppearance.Controls.Add(this.tabPageOrdersWin);
            this.tabControlAppearance.Controls.Add(this.tabPageChart);
            this.tabControlAppearance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlAppearance.Location = new System.Drawing.Point(3, 3);
            this.tabControlAppearance.Name = "tabControlAppearance";
            this.tabControlAppearance.SelectedIndex = 0;
            this.tabControlAppearance.Size = new System.Drawing.Size(534, 375);
            this.tabControlAppearance.TabIndex = 1;
            // 
            // tabPageAppearanceCommon
            // 
            this.tabPageAppearanceCommon.Controls.Add(this.propertyGridAppearance);
            this.tabPageAppearanceCommon.Location = new System.Drawing.Point(4, 22);
            this.tabPageAppearanceCommon.Name = "tabPageAppearanceCommon";
            this.tabPageAppearanceCommon.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAppearanceCommon.Size = new System.Drawing.Size(526, 349);
            this.tabPageAppearanceCommon.TabIndex = 0;
            this.tabPageAppearanceCommon.Text = "Общие параметры";
            this.tabPageAppearanceCommon.UseVisualStyleBackColor = true;
            // 
            // propertyGridAppearance
            // 
            this.propertyGridAppearance.Dock = System.Windows.Forms.DockStyle.Left;
            this.propertyGridAppearance.HelpVisible = false;
            this.propertyGridAppearance.Location = new System.Drawing.Point(3, 3);
            this.propertyGridAppearance.Name = "propertyGridAppearance";
            this.propertyGridAppearance.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridAppearance.Size = new System.Drawing.Size(400, 343);
            this.propertyGridAppearance.TabIndex = 1;
            this.propertyGridAppearance.ToolbarVisible = false;
            // 
            // tabPageOrderbook
            // 
            this.tabPageOrderbook.Controls.Add(this.propertyGridOrderbook);
            this.tabPageOrderbook.Controls.Add(this.panelOrderbookParams);
            this.tabPageOrderbook.Location = new System.Drawing.Point(4, 22);
            this.tabPageOrderbook.Name = "tabPageOrderbook";
            this.tabPageOrderbook.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageOrderbook.Size = new System.Drawing.Size(526, 349);
            this.tabPageOrderbook.TabIndex = 1;
            this.tabPageOrderbook.Text = "Стакан";
            this.tabPageOrderbook.UseVisualStyleBackColor = true;
            // 
            // propertyGridOrderbook
            // 
            this.propertyGridOrderbook.Dock = System.Windows.Forms.DockStyle.Left;
            this.propertyGridOrderbook.HelpVisible = false;
            this.propertyGridOrderbook.Location = new System.Drawing.Point(3, 3);
            this.propertyGridOrderbook.Name = "propertyGridOrderbook";
            this.propertyGridOrderbook.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridOrderbook.Size = new System.Drawing.Size(400, 287);
            this.propertyGridOrderbook.TabIndex = 2;
            this.propertyGridOrderbook.ToolbarVisible = false;
            // 
            // panelOrderbookParams
            // 
            this.panelOrderbookParams.Controls.Add(label1sessionHint);
            this.panelOrderbookParams.Controls.Add(this.comboVolProfileTimeUnits);
            this.panelOrderbookParams.Controls.Add(this.numVolProfileTime);
            this.panelOrderbookParams.Controls.Add(labelVolProfileTime);
            this.panelOrderbookParams.Controls.Add(labelProfileBuySellMode);
            this.panelOrderbookParams.Controls.Add(this.comboProfileDirMode);
            this.panelOrderbookParams.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelOrderbookParams.Location = new System.Drawing.Point(3, 290);
            this.panelOrderbookParams.Name = "panelOrderbookParams";
            this.panelOrderbookParams.Size = new System.Drawing.Size(520, 56);
            this.panelOrderbookParams.TabIndex = 3;
            // 
            // comboVolProfileTimeUnits
            // 
            this.comboVolProfileTimeUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboVolProfileTimeUnits.FormattingEnabled = true;
            this.comboVolProfileTimeUnits.Location = new System.Drawing.Point(254, 30);
            this.comboVolProfileTimeUnits.Name = "comboVolProfileTimeUnits";
            this.comboVolProfileTimeUnits.Size = new System.Drawing.Size(96, 21);
            this.comboVolProfileTimeUnits.TabIndex = 5;
            // 
            // numVolProfileTime
            // 
            this.numVolProfileTime.Location = new System.Drawing.Point(170, 31);
            this.numVolProfileTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numVolProfileTime.Name = "numVolProfileTime";
            this.numVolProfileTime.Size = new System.Drawing.Size(78, 20);
            this.numVolProfileTime.TabIndex = 4;
            this.numVolProfileTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // comboProfileDirMode
            // 
            this.comboProfileDirMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboProfileDirMode.FormattingEnabled = true;
            this.comboProfileDirMode.Location = new System.Drawing.Point(356, 3);
            this.comboProfileDirMode.Name = "comboProfileDirMode";
            this.comboProfileDirMode.Size = new System.Drawing.Size(161, 21);
            this.comboProfileDirMode.TabIndex = 1;
            // 
            // tabPageOrdersWin
            // 
            this.tabPageOrdersWin.Controls.Add(this.tableLayoutPanelOrdersWin);
            this.tabPageOrdersWin.Location = new System.Drawing.Point(4, 22);
            this.tabPageOrdersWin.Name = "tabPageOrdersWin";
            this.tabPageOrdersWin.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageOrdersWin.Size = new System.Drawing.Size(526, 349);
            this.tabPageOrdersWin.TabIndex = 2;
            this.tabPageOrdersWin.Text = "Окно заявок";
            this.tabPageOrdersWin.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelOrdersWin
            // 
            this.tableLayoutPanelOrdersWin.ColumnCount = 2;
            this.tableLayoutPanelOrdersWin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelOrdersWin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelOrdersWin.Controls.Add(labelOrdersFg, 0, 0);
            this.tableLayoutPanelOrdersWin.Controls.Add(this.propertyGridOrdersFg, 0, 1);
            this.tableLayoutPanelOrdersWin.Controls.Add(this.labelOrdersBg, 1, 0);
            this.tableLayoutPanelOrdersWin.Controls.Add(this.propertyGridOrdersBg, 1, 1);
            this.tableLayoutPanelOrdersWin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelOrdersWin.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanelOrdersWin.Name = "tableLayoutPanelOrdersWin";
            this.tableLayoutPanelOrdersWin.RowCount = 2;
            this.tableLayoutPanelOrdersWin.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanelOrdersWin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelOrdersWin.Size = new System.Drawing.Size(520, 343);
            this.tableLayoutPanelOrdersWin.TabIndex = 1;
            // 
            // propertyGridOrdersFg
            // 
            this.propertyGridOrdersFg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridOrdersFg.HelpVisible = false;
            this.propertyGridOrdersFg.Location = new System.Drawing.Point(3, 16);
            this.propertyGridOrdersFg.Name = "propertyGridOrdersFg";
            this.propertyGridOrdersFg.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGridOrdersFg.Size = new System.Drawing.Size(254, 324);
            this.propertyGridOrdersFg.TabIndex = 2;
            this.propertyGridOrdersFg.ToolbarVisible = false;
            // 
            // labelOrdersBg
            // 
            this.labelOrdersBg.AutoSize = true;
            this.labelOrdersBg.Location = new System.Drawing.Point(263, 0);
            this.labelOrdersBg.Name = "labelOrdersBg";
            this.labelOrdersBg.Size = new System.Drawing.Size(30, 13);
            this.labelOrdersBg.TabIndex = 1;
            this.labelOrdersBg.Text = "Фон";
            // 
            // propertyGridOrdersBg
            // 
            this.propertyGridOrdersBg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridOrdersBg.HelpVisible = false;
            this.propertyGridOrdersBg.Location = new System.Drawing.Point(263, 16);
            this.propertyGridOrdersBg.Name = "propertyGridOrdersBg";
            this.propertyGridOrdersBg.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGridOrdersBg.Size = new System.Drawing.Size(254, 324);
            this.propertyGridOrdersBg.TabIndex = 3;
            this.propertyGridOrdersBg.ToolbarVisible = false;
            // 
            // tabPageChart
            // 
            this.tabPageChart.Controls.Add(this.groupBoxOnChartDisplay);
            this.tabPageChart.Controls.Add(this.checkBoxChartTickSizeForVol);
            this.tabPageChart.Location = new System.Drawing.Point(4, 22);
            this.tabPageChart.Name = "tabPageChart";
            this.tabPageChart.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageChart.Size = new System.Drawing.Size(526, 349);
            this.tabPageChart.TabIndex = 3;
            this.tabPageChart.Text = "График";
            this.tabPageChart.UseVisualStyleBackColor = true;
            // 
            // groupBoxOnChartDisplay
            // 
            this.groupBoxOnChartDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxOnChartDisplay.Controls.Add(this.checkBoxShowHoldingInfo);
            this.groupBoxOnChartDisplay.Controls.Add(this.checkBoxShowAutomaticsState);
            this.groupBoxOnChartDisplay.Controls.Add(this.checkBoxShowObVol);
            this.groupBoxOnChartDisplay.Controls.Add(this.checkBoxShowOwnOrdersOnChart);
            this.groupBoxOnChartDisplay.Location = new System.Drawing.Point(6, 29);
            this.groupBoxOnChartDisplay.Name = "groupBoxOnChartDisplay";
            this.groupBoxOnChartDisplay.Size = new System.Drawing.Size(514, 91);
            this.groupBoxOnChartDisplay.TabIndex = 4;
            this.groupBoxOnChartDisplay.TabStop = false;
            this.groupBoxOnChartDisplay.Text = "Отображать на графике:";
            // 
            // checkBoxShowHoldingInfo
            // 
            this.checkBoxShowHoldingInfo.AutoSize = true;
            this.checkBoxShowHoldingInfo.Location = new System.Drawing.Point(360, 65);
            this.checkBoxShowHoldingInfo.Name = "checkBoxShowHoldingInfo";
            this.checkBoxShowHoldingInfo.Size = new System.Drawing.Size(148, 17);
            this.checkBoxShowHoldingInfo.TabIndex = 7;
            this.checkBoxShowHoldingInfo.Text = "Информацию о позиции";
            this.checkBoxShowHoldingInfo.UseVisualStyleBackColor = true;
            this.checkBoxShowHoldingInfo.Visible = false;
            // 
            // checkBoxShowAutomaticsState
            // 
            this.checkBoxShowAutomaticsState.AutoSize = true;
            this.checkBoxShowAutomaticsState.Location = new System.Drawing.Point(6, 65);
            this.checkBoxShowAutomaticsState.Name = "checkBoxShowAutomaticsState";
            this.checkBoxShowAutomaticsState.Size = new System.Drawing.Size(143, 17);
            this.checkBoxShowAutomaticsState.TabIndex = 6;
            this.checkBoxShowAutomaticsState.Text = "Состояние автоматики";
            this.checkBoxShowAutomaticsState.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowObVol
            // 
            this.checkBoxShowObVol.AutoSize = true;
            this.checkBoxShowObVol.Location = new System.Drawing.Point(6, 42);
            this.checkBoxShowObVol.Name = "checkBoxShowObVol";
            this.checkBoxShowObVol.Size = new System.Drawing.Size(233, 17);
            this.checkBoxShowObVol.TabIndex = 5;
            this.checkBoxShowObVol.Text = "Гистограмму объема заявок из стакана";
            this.checkBoxShowObVol.UseVisualStyleBackColor = true;
            // 
            // checkBoxShowOwnOrdersOnChart
            // 
            this.checkBoxShowOwnOrdersOnChart.AutoSize = true;
            this.checkBoxShowOwnOrdersOnChart.Location = new System.Drawing.Point(6, 19);
            this.checkBoxShowOwnOrdersOnChart.Name = "checkBoxShowOwnOrdersOnChart";
            this.checkBoxShowOwnOrdersOnChart.Size = new System.Drawing.Size(90, 17);
            this.checkBoxShowOwnOrdersOnChart.TabIndex = 4;
            this.checkBoxShowOwnOrdersOnChart.Text = "Свои заявки";
            this.checkBoxShowOwnOrdersOnChart.UseVisualStyleBackColor = true;
            // 
            // checkBoxChartTickSizeForVol
            // 
            this.checkBoxChartTickSizeForVol.AutoSize = true;
            this.checkBoxChartTickSizeForVol.Location = new System.Drawing.Point(6, 6);
            this.checkBoxChartTickSizeForVol.Name = "checkBoxChartTickSizeForVol";
            this.checkBoxChartTickSizeForVol.Size = new System.Drawing.Size(247, 17);
            this.checkBoxChartTickSizeForVol.TabIndex = 0;
            this.checkBoxChartTickSizeForVol.Text = "Обозначать объем сделки размером точки";
            this.checkBoxChartTickSizeForVol.UseVisualStyleBackColor = true;
            // 
            // tabPageHotkeys
            // 
            this.tabPageHotkeys.Controls.Add(this.tb_linkedOrdersKey);
            this.tabPageHotkeys.Controls.Add(this.label7);
            this.tabPageHotkeys.Controls.Add(this.label6);
            this.tabPageHotkeys.Controls.Add(this.label5);
            this.tabPageHotkeys.Controls.Add(this.dataGridKeys);
            this.tabPageHotkeys.Controls.Add(this.checkBoxHotkeysOutOfFocus);
            this.tabPageHotkeys.Location = new System.Drawing.Point(4, 22);
            this.tabPageHotkeys.Name = "tabPageHotkeys";
            this.tabPageHotkeys.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageHotkeys.Size = new System.Drawing.Size(540, 381);
            this.tabPageHotkeys.TabIndex = 0;
            this.tabPageHotkeys.Text = "Горячие клавиши";
            this.tabPageHotkeys.UseVisualStyleBackColor = true;
            // 
            // tb_linkedOrdersKey
            // 
            this.tb_linkedOrdersKey.Location = new System.Drawing.Point(413, 62);
            this.tb_linkedOrdersKey.Name = "tb_linkedOrdersKey";
            this.tb_linkedOrdersKey.Size = new System.Drawing.Size(100, 20);
            this.tb_linkedOrdersKey.TabIndex = 5;
            this.tb_linkedOrdersKey.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tb_linkedOrdersKey_KeyDown);
            this.tb_linkedOrdersKey.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tb_linkedOrdersKey_KeyPress);
            this.tb_linkedOrdersKey.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tb_linkedOrdersKey_KeyUp);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(410, 46);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(104, 13);
            this.label7.TabIndex = 4;
            this.label7.Text = "связанных заявок:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(410, 33);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(95, 13);
            this.label6.TabIndex = 3;
            this.label6.Text = "для выставления";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(410, 20);
            this.label5.Name = "label5";
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label5.Size = new System.Drawing.Size(124, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Клавиша-модификатор";
            // 
            // dataGridKeys
            // 
            this.dataGridKeys.AllowUserToAddRows = false;
            this.dataGridKeys.AllowUserToDeleteRows = false;
            this.dataGridKeys.AllowUserToResizeRows = false;
            this.dataGridKeys.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridKeys.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridKeys.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridKeys.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridKeys.Dock = System.Windows.Forms.DockStyle.Left;
            this.dataGridKeys.GridColor = System.Drawing.SystemColors.InactiveBorder;
            this.dataGridKeys.Location = new System.Drawing.Point(3, 3);
            this.dataGridKeys.MultiSelect = false;
            this.dataGridKeys.Name = "dataGridKeys";
            this.dataGridKeys.ReadOnly = true;
            this.dataGridKeys.RowHeadersVisible = false;
            this.dataGridKeys.RowTemplate.Height = 20;
            this.dataGridKeys.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridKeys.ShowEditingIcon = false;
            this.dataGridKeys.Size = new System.Drawing.Size(401, 358);
            this.dataGridKeys.TabIndex = 0;
            this.dataGridKeys.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridKeys_CellDoubleClick);
            this.dataGridKeys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridKeys_KeyDown);
            // 
            // checkBoxHotkeysOutOfFocus
            // 
            this.checkBoxHotkeysOutOfFocus.AutoSize = true;
            this.checkBoxHotkeysOutOfFocus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.checkBoxHotkeysOutOfFocus.Location = new System.Drawing.Point(3, 361);
            this.checkBoxHotkeysOutOfFocus.Name = "checkBoxHotkeysOutOfFocus";
            this.checkBoxHotkeysOutOfFocus.Size = new System.Drawing.Size(534, 17);
            this.checkBoxHotkeysOutOfFocus.TabIndex = 1;
            this.checkBoxHotkeysOutOfFocus.Text = "Использовать горячие клавиши, когда окно приложения неактивно";
            this.checkBoxHotkeysOutOfFocus.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageHotkeys);
            this.tabControl.Controls.Add(this.tabPageAppearance);
            this.tabControl.Controls.Add(this.tabPageTrading);
            this.tabControl.Controls.Add(this.tabPageCaching);
            this.tabControl.Controls.Add(this.tabPageAutoupdate);
            this.tabControl.Controls.Add(this.tabPageSounds);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(548, 407);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageTrading
            // 
            this.tabPageTrading.Controls.Add(label4);
            this.tabPageTrading.Controls.Add(label2);
            this.tabPageTrading.Controls.Add(this.refreshPeriodBox);
            this.tabPageTrading.Controls.Add(label1);
            this.tabPageTrading.Controls.Add(this.checkBox_realAvgPrice);
            this.tabPageTrading.Controls.Add(this.checkBoxUseTransactionalConnection);
            this.tabPageTrading.Controls.Add(labelOrderLifeTimeHint);
            this.tabPageTrading.Controls.Add(labelOrderLifeTime);
            this.tabPageTrading.Controls.Add(this.numOrderLifeTime);
            this.tabPageTrading.Location = new System.Drawing.Point(4, 22);
            this.tabPageTrading.Name = "tabPageTrading";
            this.tabPageTrading.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageTrading.Size = new System.Drawing.Size(540, 381);
            this.tabPageTrading.TabIndex = 4;
            this.tabPageTrading.Text = "Торговля";
            this.tabPageTrading.UseVisualStyleBackColor = true;
            // 
            // refreshPeriodBox
            // 
            this.refreshPeriodBox.Location = new System.Drawing.Point(194, 96);
            this.refreshPeriodBox.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.refreshPeriodBox.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.refreshPeriodBox.Name = "refreshPeriodBox";
            this.refreshPeriodBox.Size = new System.Drawing.Size(96, 20);
            this.refreshPeriodBox.TabIndex = 6;
            this.refreshPeriodBox.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // checkBox_realAvgPrice
            // 
            this.checkBox_realAvgPrice.AutoSize = true;
            this.checkBox_realAvgPrice.Location = new System.Drawing.Point(11, 146);
            this.checkBox_realAvgPrice.Name = "checkBox_realAvgPrice";
            this.checkBox_realAvgPrice.Size = new System.Drawing.Size(366, 17);
            this.checkBox_realAvgPrice.TabIndex = 4;
            this.checkBox_realAvgPrice.Text = "Учитывать частичное закрытие позиции (средневзвешенная цена)";
            this.checkBox_realAvgPrice.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseTransactionalConnection
            // 
            this.checkBoxUseTransactionalConnection.AutoSize = true;
            this.checkBoxUseTransactionalConnection.Location = new System.Drawing.Point(11, 66);
            this.checkBoxUseTransactionalConnection.Name = "checkBoxUseTransactionalConnection";
            this.checkBoxUseTransactionalConnection.Size = new System.Drawing.Size(255, 17);
            this.checkBoxUseTransactionalConnection.TabIndex = 3;
            this.checkBoxUseTransactionalConnection.Text = "Использовать транзакционное подключение";
            this.checkBoxUseTransactionalConnection.UseVisualStyleBackColor = true;
            this.checkBoxUseTransactionalConnection.CheckedChanged += new System.EventHandler(this.checkBoxUseTransactionalConnection_CheckedChanged);
            // 
            // numOrderLifeTime
            // 
            this.numOrderLifeTime.Location = new System.Drawing.Point(165, 6);
            this.numOrderLifeTime.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numOrderLifeTime.Name = "numOrderLifeTime";
            this.numOrderLifeTime.Size = new System.Drawing.Size(96, 20);
            this.numOrderLifeTime.TabIndex = 0;
            // 
            // tabPageCaching
            // 
            this.tabPageCaching.Controls.Add(this.textBoxHistoryServerAddress);
            this.tabPageCaching.Controls.Add(this.label8);
            this.tabPageCaching.Controls.Add(this.checkBoxEableHistoryCompression);
            this.tabPageCaching.Controls.Add(this.button_appdata);
            this.tabPageCaching.Controls.Add(this.label3);
            this.tabPageCaching.Controls.Add(this.clearAllTradesCacheButton);
            this.tabPageCaching.Controls.Add(this.checkBoxEnableAllTradesCaching);
            this.tabPageCaching.Location = new System.Drawing.Point(4, 22);
            this.tabPageCaching.Name = "tabPageCaching";
            this.tabPageCaching.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCaching.Size = new System.Drawing.Size(540, 381);
            this.tabPageCaching.TabIndex = 7;
            this.tabPageCaching.Text = "Данные";
            this.tabPageCaching.UseVisualStyleBackColor = true;
            // 
            // textBoxHistoryServerAddress
            // 
            this.textBoxHistoryServerAddress.Location = new System.Drawing.Point(155, 103);
            this.textBoxHistoryServerAddress.Name = "textBoxHistoryServerAddress";
            this.textBoxHistoryServerAddress.Size = new System.Drawing.Size(163, 20);
            this.textBoxHistoryServerAddress.TabIndex = 6;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(25, 106);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(133, 13);
            this.label8.TabIndex = 5;
            this.label8.Text = "Адрес сервера истории: ";
            // 
            // checkBoxEableHistoryCompression
            // 
            this.checkBoxEableHistoryCompression.AutoSize = true;
            this.checkBoxEableHistoryCompression.Location = new System.Drawing.Point(9, 129);
            this.checkBoxEableHistoryCompression.Name = "checkBoxEableHistoryCompression";
            this.checkBoxEableHistoryCompression.Size = new System.Drawing.Size(398, 17);
            this.checkBoxEableHistoryCompression.TabIndex = 4;
            this.checkBoxEableHistoryCompression.Text = "Использовать сжатие исторических данных (ускоряет загрузку истории)";
            this.checkBoxEableHistoryCompression.UseVisualStyleBackColor = true;
            // 
            // button_appdata
            // 
            this.button_appdata.Location = new System.Drawing.Point(288, 167);
            this.button_appdata.Name = "button_appdata";
            this.button_appdata.Size = new System.Drawing.Size(220, 23);
            this.button_appdata.TabIndex = 3;
            this.button_appdata.Text = "Открыть папку с настройками и кэшем";
            this.button_appdata.UseVisualStyleBackColor = true;
            this.button_appdata.Click += new System.EventHandler(this.button_appdata_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(25, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(483, 26);
            this.label3.TabIndex = 2;
            this.label3.Text = "Включение кэширования может повлиять на производительность старых компьютеров.\r\nИзменить эту настройку можно только тогда, когда соединение с сервером не установлено.";
            // 
            // clearAllTradesCacheButton
            // 
            this.clearAllTradesCacheButton.Location = new System.Drawing.Point(385, 14);
            this.clearAllTradesCacheButton.Name = "clearAllTradesCacheButton";
            this.clearAllTradesCacheButton.Size = new System.Drawing.Size(100, 23);
            this.clearAllTradesCacheButton.TabIndex = 1;
            this.clearAllTradesCacheButton.Text = "Очистить кэш";
            this.clearAllTradesCacheButton.UseVisualStyleBackColor = true;
            this.clearAllTradesCacheButton.Click += new System.EventHandler(this.clearAllTradesCacheButton_Click);
            // 
            // checkBoxEnableAllTradesCaching
            // 
            this.checkBoxEnableAllTradesCaching.AutoSize = true;
            this.checkBoxEnableAllTradesCaching.Checked = true;
            this.checkBoxEnableAllTradesCaching.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxEnableAllTradesCaching.Location = new System.Drawing.Point(9, 7);
            this.checkBoxEnableAllTradesCaching.Name = "checkBoxEnableAllTradesCaching";
            this.checkBoxEnableAllTradesCaching.Size = new System.Drawing.Size(319, 30);
            this.checkBoxEnableAllTradesCaching.TabIndex = 0;
            this.checkBoxEnableAllTradesCaching.Text = "Кэшировать данные таблицы \"Все сделки\" в течение дня\r\n(уменьшает время старта терминала при перезапуске)";
            this.checkBoxEnableAllTradesCaching.UseVisualStyleBackColor = true;
            // 
            // tabPageAutoupdate
            // 
            this.tabPageAutoupdate.Controls.Add(this.autoupdatePeriodComboBox);
            this.tabPageAutoupdate.Controls.Add(this.autoupdatePeriodLabel);
            this.tabPageAutoupdate.Controls.Add(this.checkBoxCheckUpdates);
            this.tabPageAutoupdate.Location = new System.Drawing.Point(4, 22);
            this.tabPageAutoupdate.Name = "tabPageAutoupdate";
            this.tabPageAutoupdate.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAutoupdate.Size = new System.Drawing.Size(540, 381);
            this.tabPageAutoupdate.TabIndex = 5;
            this.tabPageAutoupdate.Text = "Автообновление";
            this.tabPageAutoupdate.UseVisualStyleBackColor = true;
            // 
            // autoupdatePeriodComboBox
            // 
            this.autoupdatePeriodComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.autoupdatePeriodComboBox.FormattingEnabled = true;
            this.autoupdatePeriodComboBox.Items.AddRange(new object[] {
            "день",
            "неделю",
            "месяц"});
            this.autoupdatePeriodComboBox.Location = new System.Drawing.Point(82, 30);
            this.autoupdatePeriodComboBox.Name = "autoupdatePeriodComboBox";
            this.autoupdatePeriodComboBox.Size = new System.Drawing.Size(121, 21);
            this.autoupdatePeriodComboBox.TabIndex = 2;
            // 
            // autoupdatePeriodLabel
            // 
            this.autoupdatePeriodLabel.AutoSize = true;
            this.autoupdatePeriodLabel.Location = new System.Drawing.Point(9, 30);
            this.autoupdatePeriodLabel.Name = "autoupdatePeriodLabel";
            this.autoupdatePeriodLabel.Size = new System.Drawing.Size(66, 13);
            this.autoupdatePeriodLabel.TabIndex = 1;
            this.autoupdatePeriodLabel.Text = "Один раз в:";
            // 
            // checkBoxCheckUpdates
            // 
            this.checkBoxCheckUpdates.AutoSize = true;
            this.checkBoxCheckUpdates.Checked = true;
            this.checkBoxCheckUpdates.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxCheckUpdates.Location = new System.Drawing.Point(8, 6);
            this.checkBoxCheckUpdates.Name = "checkBoxCheckUpdates";
            this.checkBoxCheckUpdates.Size = new System.Drawing.Size(276, 17);
            this.checkBoxCheckUpdates.TabIndex = 0;
            this.checkBoxCheckUpdates.Text = "Автоматически проверять наличие новой версии";
            this.checkBoxCheckUpdates.UseVisualStyleBackColor = true;
            this.checkBoxCheckUpdates.CheckedChanged += new System.EventHandler(this.checkBoxCheckUpdates_CheckedChanged);
            // 
            // tabPageSounds
            // 
            this.tabPageSounds.Controls.Add(this.soundsGridView);
            this.tabPageSounds.Controls.Add(this.checkBoxEnableSound);
            this.tabPageSounds.Location = new System.Drawing.Point(4, 22);
            this.tabPageSounds.Name = "tabPageSounds";
            this.tabPageSounds.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSounds.Size = new System.Drawing.Size(540, 381);
            this.tabPageSounds.TabIndex = 6;
            this.tabPageSounds.Text = "Звук";
            this.tabPageSounds.UseVisualStyleBackColor = true;
            // 
            // soundsGridView
            // 
            this.soundsGridView.AllowUserToAddRows = false;
            this.soundsGridView.AllowUserToDeleteRows = false;
            this.soundsGridView.AllowUserToResizeRows = false;
            this.soundsGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.soundsGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.soundsGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            soundsHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            soundsHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            soundsHeaderStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            soundsHeaderStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            soundsHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            soundsHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            soundsHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.soundsGridView.ColumnHeadersDefaultCellStyle = soundsHeaderStyle;
            this.soundsGridView.ColumnHeadersHeight = 25;
            this.soundsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.eventNameColumn,
            this.soundColumn,
            this.playColumn});
            this.soundsGridView.GridColor = System.Drawing.SystemColors.InactiveBorder;
            this.soundsGridView.Location = new System.Drawing.Point(9, 30);
            this.soundsGridView.Name = "soundsGridView";
            this.soundsGridView.RowHeadersVisible = false;
            this.soundsGridView.Size = new System.Drawing.Size(523, 345);
            this.soundsGridView.StandardTab = true;
            this.soundsGridView.TabIndex = 1;
            this.soundsGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.soundsGridView_CellContentClick);
            this.soundsGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.soundsGridView_CurrentCellDirtyStateChanged);
            this.soundsGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.soundsGridView_DataError);
            this.soundsGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.soundsGridView_EditingControlShowing);
            this.soundsGridView.SelectionChanged += new System.EventHandler(this.soundsGridView_SelectionChanged);
            this.soundsGridView.EnabledChanged += new System.EventHandler(this.soundsGridView_EnabledChanged);
            // 
            // eventNameColumn
            // 
            this.eventNameColumn.Frozen = true;
            this.eventNameColumn.HeaderText = "Событие";
            this.eventNameColumn.MinimumWidth = 170;
            this.eventNameColumn.Name = "eventNameColumn";
            this.eventNameColumn.ReadOnly = true;
            this.eventNameColumn.Width = 170;
            // 
            // soundColumn
            // 
            this.soundColumn.Frozen = true;
            this.soundColumn.HeaderText = "Звук";
            this.soundColumn.MinimumWidth = 130;
            this.soundColumn.Name = "soundColumn";
            this.soundColumn.Width = 130;
            // 
            // playColumn
            // 
            this.playColumn.Frozen = true;
            this.playColumn.HeaderText = "";
            this.playColumn.Image = global::SysaNo.Properties.Resources.play;
            this.playColumn.MinimumWidth = 30;
            this.playColumn.Name = "playColumn";
            this.playColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.playColumn.Width = 30;
            // 
            // checkBoxEnableSound
            // 
            this.checkBoxEnableSound.AutoSize = true;
            this.checkBoxEnableSound.Location = new System.Drawing.Point(8, 6);
            this.checkBoxEnableSound.Name = "checkBoxEnableSound";
            this.checkBoxEnableSound.Size = new System.Drawing.Size(101, 17);
            this.checkBoxEnableSound.TabIndex = 0;
            this.checkBoxEnableSound.Text = "Включить звук";
            this.checkBoxEnableSound.UseVisualStyleBackColor = true;
            this.checkBoxEnableSound.CheckedChanged += new System.EventHandler(this.checkBoxEnableSound_CheckedChanged);
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(548, 439);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(panelButtons);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 240);
            this.Name = "SettingsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Настройки";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsForm_FormClosing);
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            panelButtons.ResumeLayout(false);
            this.tabPageAppearance.ResumeLayout(false);
            this.tabControlAppearance.ResumeLayout(false);
            this.tabPageAppearanceCommon.ResumeLayout(false);
            this.tabPageOrderbook.ResumeLayout(false);
            this.panelOrderbookParams.ResumeLayout(false);
            this.panelOrderbookParams.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numVolProfileTime)).EndInit();
            this.tabPageOrdersWin.ResumeLayout(false);
            this.tableLayoutPanelOrdersWin.ResumeLayout(false);
            this.tableLayoutPanelOrdersWin.PerformLayout();
            this.tabPageChart.ResumeLayout(false);
            this.tabPageChart.PerformLayout();
            this.groupBoxOnChartDisplay.ResumeLayout(false);
            this.groupBoxOnChartDisplay.PerformLayout();
            this.tabPageHotkeys.ResumeLayout(false);
            this.tabPageHotkeys.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridKeys)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPageTrading.ResumeLayout(false);
            this.tabPageTrading.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.refreshPeriodBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numOrderLifeTime)).EndInit();
            this.tabPageCaching.ResumeLayout(false);
            this.tabPageCaching.PerformLayout();
            this.tabPageAutoupdate.ResumeLayout(false);
            this.tabPageAutoupdate.PerformLayout();
            this.tabPageSounds.ResumeLayout(false);
            this.tabPageSounds.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.soundsGridView)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TabPage tabPageAppearance;
        private System.Windows.Forms.TabPage tabPageAppearanceCommon;
        private System.Windows.Forms.PropertyGrid propertyGridAppearance;
        private System.Windows.Forms.TabPage tabPageOrderbook;
        private System.Windows.Forms.PropertyGrid propertyGridOrderbook;
        private System.Windows.Forms.TabPage tabPageOrdersWin;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOrdersWin;
        private System.Windows.Forms.PropertyGrid propertyGridOrdersFg;
        private System.Windows.Forms.Label labelOrdersBg;
        private System.Windows.Forms.PropertyGrid propertyGridOrdersBg;
        private System.Windows.Forms.TabPage tabPageHotkeys;
        private System.Windows.Forms.DataGridView dataGridKeys;
        private System.Windows.Forms.CheckBox checkBoxHotkeysOutOfFocus;
        private System.Windows.Forms.TabPage tabPageChart;
        private System.Windows.Forms.CheckBox checkBoxChartTickSizeForVol;
        private System.Windows.Forms.Panel panelOrderbookParams;
        private System.Windows.Forms.ComboBox comboProfileDirMode;
        private System.Windows.Forms.NumericUpDown numVolProfileTime;
        private System.Windows.Forms.ComboBox comboVolProfileTimeUnits;
        private System.Windows.Forms.TabPage tabPageTrading;
        private System.Windows.Forms.NumericUpDown numOrderLifeTime;
        public System.Windows.Forms.TabControl tabControl;
        public System.Windows.Forms.TabControl tabControlAppearance;
        private System.Windows.Forms.GroupBox groupBoxOnChartDisplay;
        private System.Windows.Forms.CheckBox checkBoxShowAutomaticsState;
        private System.Windows.Forms.CheckBox checkBoxShowObVol;
        private System.Windows.Forms.CheckBox checkBoxShowOwnOrdersOnChart;
        private System.Windows.Forms.CheckBox checkBoxShowHoldingInfo;
        private System.Windows.Forms.TabPage tabPageAutoupdate;
        private System.Windows.Forms.ComboBox autoupdatePeriodComboBox;
        private System.Windows.Forms.Label autoupdatePeriodLabel;
        private System.Windows.Forms.CheckBox checkBoxCheckUpdates;
        private System.Windows.Forms.TabPage tabPageSounds;
        private System.Windows.Forms.CheckBox checkBoxEnableSound;
        private System.Windows.Forms.DataGridView soundsGridView;
        private System.Windows.Forms.DataGridViewTextBoxColumn eventNameColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn soundColumn;
        private System.Windows.Forms.DataGridViewImageColumn playColumn;
        private System.Windows.Forms.TabPage tabPageCaching;
        private System.Windows.Forms.Button clearAllTradesCacheButton;
        private System.Windows.Forms.CheckBox checkBoxEnableAllTradesCaching;
        private System.Windows.Forms.CheckBox checkBoxUseTransactionalConnection;
        private System.Windows.Forms.CheckBox checkBox_realAvgPrice;
        private System.Windows.Forms.NumericUpDown refreshPeriodBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button button_appdata;
        private System.Windows.Forms.TextBox tb_linkedOrdersKey;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxHistoryServerAddress;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox checkBoxEableHistoryCompression;
    }
}
