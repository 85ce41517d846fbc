namespace SysaNo
{
  partial class AutomaticsForm
  {
    /// <summary>
    /// Освободить все используемые ресурсы.
    /// </summary>
    /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором форм Windows

    /// <summary>
    /// Требуемый метод для поддержки конструктора — не изменяйте 
    /// содержимое этого метода с помощью редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOK = new System.Windows.Forms.Button();
      this.numLossExitIndent = new System.Windows.Forms.NumericUpDown();
      this.comboBoxLossExitMode = new System.Windows.Forms.ComboBox();
      this.radioLossPriceStep = new System.Windows.Forms.RadioButton();
      this.radioLossPercent = new System.Windows.Forms.RadioButton();
      this.numLossTimeout = new System.Windows.Forms.NumericUpDown();
      this.numLossPriceStep = new System.Windows.Forms.NumericUpDown();
      this.numLossPercent = new System.Windows.Forms.NumericUpDown();
      this.checkBoxCutLosses = new System.Windows.Forms.CheckBox();
      this.numProfitExitIndent = new System.Windows.Forms.NumericUpDown();
      this.comboBoxProfitExitMode = new System.Windows.Forms.ComboBox();
      this.radioProfitPriceStep = new System.Windows.Forms.RadioButton();
      this.radioProfitPercent = new System.Windows.Forms.RadioButton();
      this.numProfitTimeout = new System.Windows.Forms.NumericUpDown();
      this.numProfitPriceStep = new System.Windows.Forms.NumericUpDown();
      this.numProfitPercent = new System.Windows.Forms.NumericUpDown();
      this.checkBoxTakeProfit = new System.Windows.Forms.CheckBox();
      this.numTrailingExitIndent = new System.Windows.Forms.NumericUpDown();
      this.comboTrailingExitMode = new System.Windows.Forms.ComboBox();
      this.radioTrailingModePriceStep = new System.Windows.Forms.RadioButton();
      this.radioTrailingModePercent = new System.Windows.Forms.RadioButton();
      this.numTrailingPriceStep = new System.Windows.Forms.NumericUpDown();
      this.numTrailingPercent = new System.Windows.Forms.NumericUpDown();
      this.checkEnableTrailingStop = new System.Windows.Forms.CheckBox();
      this.tabControl = new System.Windows.Forms.TabControl();
      this.tabPagePositionControl = new System.Windows.Forms.TabPage();
      this.tabPageTrailingStop = new System.Windows.Forms.TabPage();
      System.Windows.Forms.Panel panel1;
      System.Windows.Forms.GroupBox groupBoxCutLosses;
      System.Windows.Forms.Label label6;
      System.Windows.Forms.Label label4;
      System.Windows.Forms.Label label3;
      System.Windows.Forms.Label label2;
      System.Windows.Forms.Label label1;
      System.Windows.Forms.GroupBox groupBoxTakeProfit;
      System.Windows.Forms.Label label10;
      System.Windows.Forms.Label label5;
      System.Windows.Forms.Label label7;
      System.Windows.Forms.Label label8;
      System.Windows.Forms.Label label9;
      System.Windows.Forms.GroupBox groupBoxTrailingStop;
      System.Windows.Forms.Label label12;
      System.Windows.Forms.Label label13;
      System.Windows.Forms.Label label11;
      panel1 = new System.Windows.Forms.Panel();
      groupBoxCutLosses = new System.Windows.Forms.GroupBox();
      label6 = new System.Windows.Forms.Label();
      label4 = new System.Windows.Forms.Label();
      label3 = new System.Windows.Forms.Label();
      label2 = new System.Windows.Forms.Label();
      label1 = new System.Windows.Forms.Label();
      groupBoxTakeProfit = new System.Windows.Forms.GroupBox();
      label10 = new System.Windows.Forms.Label();
      label5 = new System.Windows.Forms.Label();
      label7 = new System.Windows.Forms.Label();
      label8 = new System.Windows.Forms.Label();
      label9 = new System.Windows.Forms.Label();
      groupBoxTrailingStop = new System.Windows.Forms.GroupBox();
      label12 = new System.Windows.Forms.Label();
      label13 = new System.Windows.Forms.Label();
      label11 = new System.Windows.Forms.Label();
      panel1.SuspendLayout();
      groupBoxCutLosses.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numLossExitIndent)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numLossTimeout)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numLossPriceStep)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numLossPercent)).BeginInit();
      groupBoxTakeProfit.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numProfitExitIndent)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numProfitTimeout)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numProfitPriceStep)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numProfitPercent)).BeginInit();
      groupBoxTrailingStop.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numTrailingExitIndent)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numTrailingPriceStep)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numTrailingPercent)).BeginInit();
      this.tabControl.SuspendLayout();
      this.tabPagePositionControl.SuspendLayout();
      this.tabPageTrailingStop.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      panel1.Controls.Add(this.btnCancel);
      panel1.Controls.Add(this.btnOK);
      panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      panel1.Location = new System.Drawing.Point(0, 386);
      panel1.Name = "panel1";
      panel1.Size = new System.Drawing.Size(392, 33);
      panel1.TabIndex = 1;
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(313, 6);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 1;
      this.btnCancel.Text = "Отмена";
      this.btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.Location = new System.Drawing.Point(232, 6);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 0;
      this.btnOK.Text = "OK";
      this.btnOK.UseVisualStyleBackColor = true;
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // groupBoxCutLosses
      // 
      groupBoxCutLosses.Controls.Add(this.numLossExitIndent);
      groupBoxCutLosses.Controls.Add(label6);
      groupBoxCutLosses.Controls.Add(this.comboBoxLossExitMode);
      groupBoxCutLosses.Controls.Add(label4);
      groupBoxCutLosses.Controls.Add(this.radioLossPriceStep);
      groupBoxCutLosses.Controls.Add(label3);
      groupBoxCutLosses.Controls.Add(this.radioLossPercent);
      groupBoxCutLosses.Controls.Add(this.numLossTimeout);
      groupBoxCutLosses.Controls.Add(label2);
      groupBoxCutLosses.Controls.Add(label1);
      groupBoxCutLosses.Controls.Add(this.numLossPriceStep);
      groupBoxCutLosses.Controls.Add(this.numLossPercent);
      groupBoxCutLosses.Controls.Add(this.checkBoxCutLosses);
      groupBoxCutLosses.Location = new System.Drawing.Point(8, 6);
      groupBoxCutLosses.Name = "groupBoxCutLosses";
      groupBoxCutLosses.Size = new System.Drawing.Size(368, 170);
      groupBoxCutLosses.TabIndex = 0;
      groupBoxCutLosses.TabStop = false;
      // 
      // numLossExitIndent
      // 
      this.numLossExitIndent.Location = new System.Drawing.Point(220, 138);
      this.numLossExitIndent.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
      this.numLossExitIndent.Name = "numLossExitIndent";
      this.numLossExitIndent.Size = new System.Drawing.Size(112, 20);
      this.numLossExitIndent.TabIndex = 12;
      // 
      // label6
      // 
      label6.AutoSize = true;
      label6.Location = new System.Drawing.Point(68, 140);
      label6.Name = "label6";
      label6.Size = new System.Drawing.Size(141, 13);
      label6.TabIndex = 11;
      label6.Text = "С отступом (в шагах цены)";
      // 
      // comboBoxLossExitMode
      // 
      this.comboBoxLossExitMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxLossExitMode.FormattingEnabled = true;
      this.comboBoxLossExitMode.Location = new System.Drawing.Point(71, 111);
      this.comboBoxLossExitMode.Name = "comboBoxLossExitMode";
      this.comboBoxLossExitMode.Size = new System.Drawing.Size(261, 21);
      this.comboBoxLossExitMode.TabIndex = 10;
      this.comboBoxLossExitMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxExitMode_SelectedIndexChanged);
      // 
      // label4
      // 
      label4.AutoSize = true;
      label4.Location = new System.Drawing.Point(26, 114);
      label4.Name = "label4";
      label4.Size = new System.Drawing.Size(39, 13);
      label4.TabIndex = 9;
      label4.Text = "Выход";
      // 
      // radioLossPriceStep
      // 
      this.radioLossPriceStep.AutoSize = true;
      this.radioLossPriceStep.Location = new System.Drawing.Point(29, 59);
      this.radioLossPriceStep.Name = "radioLossPriceStep";
      this.radioLossPriceStep.Size = new System.Drawing.Size(215, 17);
      this.radioLossPriceStep.TabIndex = 4;
      this.radioLossPriceStep.TabStop = true;
      this.radioLossPriceStep.Text = "По изменению цены в шагах цены на";
      this.radioLossPriceStep.UseVisualStyleBackColor = true;
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new System.Drawing.Point(137, 88);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(42, 13);
      label3.TabIndex = 8;
      label3.Text = "секунд";
      // 
      // radioLossPercent
      // 
      this.radioLossPercent.AutoSize = true;
      this.radioLossPercent.Location = new System.Drawing.Point(29, 33);
      this.radioLossPercent.Name = "radioLossPercent";
      this.radioLossPercent.Size = new System.Drawing.Size(208, 17);
      this.radioLossPercent.TabIndex = 1;
      this.radioLossPercent.TabStop = true;
      this.radioLossPercent.Text = "По изменению цены в процентах на";
      this.radioLossPercent.UseVisualStyleBackColor = true;
      // 
      // numLossTimeout
      // 
      this.numLossTimeout.Location = new System.Drawing.Point(71, 86);
      this.numLossTimeout.Name = "numLossTimeout";
      this.numLossTimeout.Size = new System.Drawing.Size(60, 20);
      this.numLossTimeout.TabIndex = 7;
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(26, 88);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(39, 13);
      label2.TabIndex = 6;
      label2.Text = "Через";
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Location = new System.Drawing.Point(338, 38);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(15, 13);
      label1.TabIndex = 3;
      label1.Text = "%";
      // 
      // numLossPriceStep
      // 
      this.numLossPriceStep.Location = new System.Drawing.Point(260, 59);
      this.numLossPriceStep.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
      this.numLossPriceStep.Name = "numLossPriceStep";
      this.numLossPriceStep.Size = new System.Drawing.Size(72, 20);
      this.numLossPriceStep.TabIndex = 5;
      // 
      // numLossPercent
      // 
      this.numLossPercent.DecimalPlaces = 2;
      this.numLossPercent.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numLossPercent.Location = new System.Drawing.Point(260, 33);
      this.numLossPercent.Name = "numLossPercent";
      this.numLossPercent.Size = new System.Drawing.Size(72, 20);
      this.numLossPercent.TabIndex = 2;
      this.numLossPercent.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // checkBoxCutLosses
      // 
      this.checkBoxCutLosses.AutoSize = true;
      this.checkBoxCutLosses.Location = new System.Drawing.Point(6, 10);
      this.checkBoxCutLosses.Name = "checkBoxCutLosses";
      this.checkBoxCutLosses.Size = new System.Drawing.Size(265, 17);
      this.checkBoxCutLosses.TabIndex = 0;
      this.checkBoxCutLosses.Text = "Автоматически закрывать убыточные позиции";
      this.checkBoxCutLosses.UseVisualStyleBackColor = true;
      this.checkBoxCutLosses.CheckedChanged += new System.EventHandler(this.checkBoxParamGroup_CheckedChanged);
      // 
      // groupBoxTakeProfit
      // 
      groupBoxTakeProfit.Controls.Add(this.numProfitExitIndent);
      groupBoxTakeProfit.Controls.Add(label10);
      groupBoxTakeProfit.Controls.Add(this.comboBoxProfitExitMode);
      groupBoxTakeProfit.Controls.Add(label5);
      groupBoxTakeProfit.Controls.Add(this.radioProfitPriceStep);
      groupBoxTakeProfit.Controls.Add(label7);
      groupBoxTakeProfit.Controls.Add(this.radioProfitPercent);
      groupBoxTakeProfit.Controls.Add(this.numProfitTimeout);
      groupBoxTakeProfit.Controls.Add(label8);
      groupBoxTakeProfit.Controls.Add(label9);
      groupBoxTakeProfit.Controls.Add(this.numProfitPriceStep);
      groupBoxTakeProfit.Controls.Add(this.numProfitPercent);
      groupBoxTakeProfit.Controls.Add(this.checkBoxTakeProfit);
      groupBoxTakeProfit.Location = new System.Drawing.Point(8, 182);
      groupBoxTakeProfit.Name = "groupBoxTakeProfit";
      groupBoxTakeProfit.Size = new System.Drawing.Size(368, 170);
      groupBoxTakeProfit.TabIndex = 1;
      groupBoxTakeProfit.TabStop = false;
      // 
      // numProfitExitIndent
      // 
      this.numProfitExitIndent.Location = new System.Drawing.Point(220, 139);
      this.numProfitExitIndent.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
      this.numProfitExitIndent.Name = "numProfitExitIndent";
      this.numProfitExitIndent.Size = new System.Drawing.Size(112, 20);
      this.numProfitExitIndent.TabIndex = 14;
      // 
      // label10
      // 
      label10.AutoSize = true;
      label10.Location = new System.Drawing.Point(68, 141);
      label10.Name = "label10";
      label10.Size = new System.Drawing.Size(141, 13);
      label10.TabIndex = 13;
      label10.Text = "С отступом (в шагах цены)";
      // 
      // comboBoxProfitExitMode
      // 
      this.comboBoxProfitExitMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxProfitExitMode.FormattingEnabled = true;
      this.comboBoxProfitExitMode.Location = new System.Drawing.Point(71, 112);
      this.comboBoxProfitExitMode.Name = "comboBoxProfitExitMode";
      this.comboBoxProfitExitMode.Size = new System.Drawing.Size(261, 21);
      this.comboBoxProfitExitMode.TabIndex = 12;
      this.comboBoxProfitExitMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxExitMode_SelectedIndexChanged);
      // 
      // label5
      // 
      label5.AutoSize = true;
      label5.Location = new System.Drawing.Point(26, 115);
      label5.Name = "label5";
      label5.Size = new System.Drawing.Size(39, 13);
      label5.TabIndex = 11;
      label5.Text = "Выход";
      // 
      // radioProfitPriceStep
      // 
      this.radioProfitPriceStep.AutoSize = true;
      this.radioProfitPriceStep.Location = new System.Drawing.Point(29, 59);
      this.radioProfitPriceStep.Name = "radioProfitPriceStep";
      this.radioProfitPriceStep.Size = new System.Drawing.Size(215, 17);
      this.radioProfitPriceStep.TabIndex = 4;
      this.radioProfitPriceStep.TabStop = true;
      this.radioProfitPriceStep.Text = "По изменению цены в шагах цены на";
      this.radioProfitPriceStep.UseVisualStyleBackColor = true;
      // 
      // label7
      // 
      label7.AutoSize = true;
      label7.Location = new System.Drawing.Point(137, 88);
      label7.Name = "label7";
      label7.Size = new System.Drawing.Size(42, 13);
      label7.TabIndex = 8;
      label7.Text = "секунд";
      // 
      // radioProfitPercent
      // 
      this.radioProfitPercent.AutoSize = true;
      this.radioProfitPercent.Location = new System.Drawing.Point(29, 33);
      this.radioProfitPercent.Name = "radioProfitPercent";
      this.radioProfitPercent.Size = new System.Drawing.Size(208, 17);
      this.radioProfitPercent.TabIndex = 1;
      this.radioProfitPercent.TabStop = true;
      this.radioProfitPercent.Text = "По изменению цены в процентах на";
      this.radioProfitPercent.UseVisualStyleBackColor = true;
      // 
      // numProfitTimeout
      // 
      this.numProfitTimeout.Location = new System.Drawing.Point(71, 86);
      this.numProfitTimeout.Name = "numProfitTimeout";
      this.numProfitTimeout.Size = new System.Drawing.Size(60, 20);
      this.numProfitTimeout.TabIndex = 7;
      // 
      // label8
      // 
      label8.AutoSize = true;
      label8.Location = new System.Drawing.Point(26, 88);
      label8.Name = "label8";
      label8.Size = new System.Drawing.Size(39, 13);
      label8.TabIndex = 6;
      label8.Text = "Через";
      // 
      // label9
      // 
      label9.AutoSize = true;
      label9.Location = new System.Drawing.Point(338, 38);
      label9.Name = "label9";
      label9.Size = new System.Drawing.Size(15, 13);
      label9.TabIndex = 3;
      label9.Text = "%";
      // 
      // numProfitPriceStep
      // 
      this.numProfitPriceStep.Location = new System.Drawing.Point(260, 59);
      this.numProfitPriceStep.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
      this.numProfitPriceStep.Name = "numProfitPriceStep";
      this.numProfitPriceStep.Size = new System.Drawing.Size(72, 20);
      this.numProfitPriceStep.TabIndex = 5;
      // 
      // numProfitPercent
      // 
      this.numProfitPercent.DecimalPlaces = 2;
      this.numProfitPercent.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numProfitPercent.Location = new System.Drawing.Point(260, 33);
      this.numProfitPercent.Name = "numProfitPercent";
      this.numProfitPercent.Size = new System.Drawing.Size(72, 20);
      this.numProfitPercent.TabIndex = 2;
      this.numProfitPercent.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // checkBoxTakeProfit
      // 
      this.checkBoxTakeProfit.AutoSize = true;
      this.checkBoxTakeProfit.Location = new System.Drawing.Point(6, 10);
      this.checkBoxTakeProfit.Name = "checkBoxTakeProfit";
      this.checkBoxTakeProfit.Size = new System.Drawing.Size(274, 17);
      this.checkBoxTakeProfit.TabIndex = 0;
      this.checkBoxTakeProfit.Text = "Автоматически закрывать прибыльные позиции";
      this.checkBoxTakeProfit.UseVisualStyleBackColor = true;
      this.checkBoxTakeProfit.CheckedChanged += new System.EventHandler(this.checkBoxParamGroup_CheckedChanged);
      // 
      // groupBoxTrailingStop
      // 
      groupBoxTrailingStop.Controls.Add(this.numTrailingExitIndent);
      groupBoxTrailingStop.Controls.Add(label12);
      groupBoxTrailingStop.Controls.Add(this.comboTrailingExitMode);
      groupBoxTrailingStop.Controls.Add(label13);
      groupBoxTrailingStop.Controls.Add(label11);
      groupBoxTrailingStop.Controls.Add(this.radioTrailingModePriceStep);
      groupBoxTrailingStop.Controls.Add(this.radioTrailingModePercent);
      groupBoxTrailingStop.Controls.Add(this.numTrailingPriceStep);
      groupBoxTrailingStop.Controls.Add(this.numTrailingPercent);
      groupBoxTrailingStop.Controls.Add(this.checkEnableTrailingStop);
      groupBoxTrailingStop.Location = new System.Drawing.Point(8, 6);
      groupBoxTrailingStop.Name = "groupBoxTrailingStop";
      groupBoxTrailingStop.Size = new System.Drawing.Size(368, 148);
      groupBoxTrailingStop.TabIndex = 0;
      groupBoxTrailingStop.TabStop = false;
      // 
      // numTrailingExitIndent
      // 
      this.numTrailingExitIndent.Location = new System.Drawing.Point(220, 112);
      this.numTrailingExitIndent.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
      this.numTrailingExitIndent.Name = "numTrailingExitIndent";
      this.numTrailingExitIndent.Size = new System.Drawing.Size(112, 20);
      this.numTrailingExitIndent.TabIndex = 16;
      // 
      // label12
      // 
      label12.AutoSize = true;
      label12.Location = new System.Drawing.Point(68, 114);
      label12.Name = "label12";
      label12.Size = new System.Drawing.Size(141, 13);
      label12.TabIndex = 15;
      label12.Text = "С отступом (в шагах цены)";
      // 
      // comboTrailingExitMode
      // 
      this.comboTrailingExitMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboTrailingExitMode.FormattingEnabled = true;
      this.comboTrailingExitMode.Location = new System.Drawing.Point(71, 85);
      this.comboTrailingExitMode.Name = "comboTrailingExitMode";
      this.comboTrailingExitMode.Size = new System.Drawing.Size(261, 21);
      this.comboTrailingExitMode.TabIndex = 14;
      this.comboTrailingExitMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxExitMode_SelectedIndexChanged);
      // 
      // label13
      // 
      label13.AutoSize = true;
      label13.Location = new System.Drawing.Point(26, 88);
      label13.Name = "label13";
      label13.Size = new System.Drawing.Size(39, 13);
      label13.TabIndex = 13;
      label13.Text = "Выход";
      // 
      // label11
      // 
      label11.AutoSize = true;
      label11.Location = new System.Drawing.Point(338, 38);
      label11.Name = "label11";
      label11.Size = new System.Drawing.Size(15, 13);
      label11.TabIndex = 10;
      label11.Text = "%";
      // 
      // radioTrailingModePriceStep
      // 
      this.radioTrailingModePriceStep.AutoSize = true;
      this.radioTrailingModePriceStep.Location = new System.Drawing.Point(29, 59);
      this.radioTrailingModePriceStep.Name = "radioTrailingModePriceStep";
      this.radioTrailingModePriceStep.Size = new System.Drawing.Size(167, 17);
      this.radioTrailingModePriceStep.TabIndex = 8;
      this.radioTrailingModePriceStep.TabStop = true;
      this.radioTrailingModePriceStep.Text = "Размер стопа в шагах цены";
      this.radioTrailingModePriceStep.UseVisualStyleBackColor = true;
      // 
      // radioTrailingModePercent
      // 
      this.radioTrailingModePercent.AutoSize = true;
      this.radioTrailingModePercent.Location = new System.Drawing.Point(29, 33);
      this.radioTrailingModePercent.Name = "radioTrailingModePercent";
      this.radioTrailingModePercent.Size = new System.Drawing.Size(189, 17);
      this.radioTrailingModePercent.TabIndex = 6;
      this.radioTrailingModePercent.TabStop = true;
      this.radioTrailingModePercent.Text = "Размер стопа в процентах цены";
      this.radioTrailingModePercent.UseVisualStyleBackColor = true;
      // 
      // numTrailingPriceStep
      // 
      this.numTrailingPriceStep.Location = new System.Drawing.Point(260, 59);
      this.numTrailingPriceStep.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
      this.numTrailingPriceStep.Name = "numTrailingPriceStep";
      this.numTrailingPriceStep.Size = new System.Drawing.Size(72, 20);
      this.numTrailingPriceStep.TabIndex = 9;
      // 
      // numTrailingPercent
      // 
      this.numTrailingPercent.DecimalPlaces = 2;
      this.numTrailingPercent.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
      this.numTrailingPercent.Location = new System.Drawing.Point(260, 33);
      this.numTrailingPercent.Name = "numTrailingPercent";
      this.numTrailingPercent.Size = new System.Drawing.Size(72, 20);
      this.numTrailingPercent.TabIndex = 7;
      this.numTrailingPercent.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // checkEnableTrailingStop
      // 
      this.checkEnableTrailingStop.AutoSize = true;
      this.checkEnableTrailingStop.Location = new System.Drawing.Point(6, 10);
      this.checkEnableTrailingStop.Name = "checkEnableTrailingStop";
      this.checkEnableTrailingStop.Size = new System.Drawing.Size(75, 17);
      this.checkEnableTrailingStop.TabIndex = 0;
      this.checkEnableTrailingStop.Text = "Включить";
      this.checkEnableTrailingStop.UseVisualStyleBackColor = true;
      this.checkEnableTrailingStop.CheckedChanged += new System.EventHandler(this.checkBoxParamGroup_CheckedChanged);
      // 
      // tabControl
      // 
      this.tabControl.Controls.Add(this.tabPagePositionControl);
      this.tabControl.Controls.Add(this.tabPageTrailingStop);
      this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl.Location = new System.Drawing.Point(0, 0);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.Size = new System.Drawing.Size(392, 386);
      this.tabControl.TabIndex = 0;
      // 
      // tabPagePositionControl
      // 
      this.tabPagePositionControl.Controls.Add(groupBoxTakeProfit);
      this.tabPagePositionControl.Controls.Add(groupBoxCutLosses);
      this.tabPagePositionControl.Location = new System.Drawing.Point(4, 22);
      this.tabPagePositionControl.Name = "tabPagePositionControl";
      this.tabPagePositionControl.Padding = new System.Windows.Forms.Padding(3);
      this.tabPagePositionControl.Size = new System.Drawing.Size(384, 360);
      this.tabPagePositionControl.TabIndex = 0;
      this.tabPagePositionControl.Text = "Закрытие позиций";
      this.tabPagePositionControl.UseVisualStyleBackColor = true;
      // 
      // tabPageTrailingStop
      // 
      this.tabPageTrailingStop.Controls.Add(groupBoxTrailingStop);
      this.tabPageTrailingStop.Location = new System.Drawing.Point(4, 22);
      this.tabPageTrailingStop.Name = "tabPageTrailingStop";
      this.tabPageTrailingStop.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageTrailingStop.Size = new System.Drawing.Size(384, 360);
      this.tabPageTrailingStop.TabIndex = 1;
      this.tabPageTrailingStop.Text = "Trailing stop";
      this.tabPageTrailingStop.UseVisualStyleBackColor = true;
      // 
      // AutomaticsForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(392, 419);
      this.Controls.Add(this.tabControl);
      this.Controls.Add(panel1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.Name = "AutomaticsForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Text = "Параметры автоматики";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AutomaticsForm_FormClosed);
      this.Load += new System.EventHandler(this.AutomaticsForm_Load);
      panel1.ResumeLayout(false);
      groupBoxCutLosses.ResumeLayout(false);
      groupBoxCutLosses.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numLossExitIndent)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numLossTimeout)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numLossPriceStep)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numLossPercent)).EndInit();
      groupBoxTakeProfit.ResumeLayout(false);
      groupBoxTakeProfit.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numProfitExitIndent)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numProfitTimeout)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numProfitPriceStep)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numProfitPercent)).EndInit();
      groupBoxTrailingStop.ResumeLayout(false);
      groupBoxTrailingStop.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numTrailingExitIndent)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numTrailingPriceStep)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numTrailingPercent)).EndInit();
      this.tabControl.ResumeLayout(false);
      this.tabPagePositionControl.ResumeLayout(false);
      this.tabPageTrailingStop.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage tabPagePositionControl;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.NumericUpDown numProfitTimeout;
    private System.Windows.Forms.NumericUpDown numProfitPriceStep;
    private System.Windows.Forms.NumericUpDown numProfitPercent;
    private System.Windows.Forms.RadioButton radioProfitPriceStep;
    private System.Windows.Forms.RadioButton radioProfitPercent;
    private System.Windows.Forms.CheckBox checkBoxTakeProfit;
    private System.Windows.Forms.NumericUpDown numLossTimeout;
    private System.Windows.Forms.NumericUpDown numLossPriceStep;
    private System.Windows.Forms.NumericUpDown numLossPercent;
    private System.Windows.Forms.RadioButton radioLossPriceStep;
    private System.Windows.Forms.RadioButton radioLossPercent;
    private System.Windows.Forms.CheckBox checkBoxCutLosses;
    private System.Windows.Forms.TabPage tabPageTrailingStop;
    private System.Windows.Forms.ComboBox comboBoxLossExitMode;
    private System.Windows.Forms.ComboBox comboBoxProfitExitMode;
    private System.Windows.Forms.NumericUpDown numLossExitIndent;
    private System.Windows.Forms.NumericUpDown numProfitExitIndent;
    private System.Windows.Forms.CheckBox checkEnableTrailingStop;
    private System.Windows.Forms.RadioButton radioTrailingModePriceStep;
    private System.Windows.Forms.RadioButton radioTrailingModePercent;
    private System.Windows.Forms.NumericUpDown numTrailingPriceStep;
    private System.Windows.Forms.NumericUpDown numTrailingPercent;
    private System.Windows.Forms.NumericUpDown numTrailingExitIndent;
    private System.Windows.Forms.ComboBox comboTrailingExitMode;
  }
}
