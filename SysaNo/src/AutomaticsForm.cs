/*
 * Edits the automation settings for stop loss, take profit and trailing stop in a modal dialog.
 * The constructor keeps the passed parameters object and a Clone of it. Load fills the exit-mode
 * lists, copies the parameters into the controls, syncs which controls are enabled, and wires
 * number-to-radio handlers. OK checks that each enabled group has a nonzero price change.
 * FormClosed then writes the controls back into the parameters object and saves the config, while
 * Cancel leaves that object unwritten. Tooltips created on load show step counts multiplied by the
 * price step and are disposed on close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SysaNo
{
  internal partial class AutomaticsForm : Form
  {
    /// <summary>
    /// The parameters passed to the constructor; controls are written into them only when the
    /// dialog closes with OK.
    /// </summary>
    AutomaticsParams newAutoParams;
    /// <summary>
    /// Snapshot from Clone taken in the constructor; on Cancel the field above is pointed back to
    /// it.
    /// </summary>
    AutomaticsParams oldAutoParams;
    /// <summary>
    /// Price step of the security, used to turn step counts into price amounts for tooltips; a
    /// value of zero or less means no tooltips are created.
    /// </summary>
    double priceStep;
    /// <summary>
    /// Kept so FormClosed can dispose every tooltip that setControlsValues creates.
    /// </summary>
    readonly List<ToolTip> tooltips = new List<ToolTip>();
    
    public AutomaticsForm(AutomaticsParams auto_params, double sec_price_step)
    {
      InitializeComponent();
      this.newAutoParams = auto_params;
      this.oldAutoParams = (AutomaticsParams)newAutoParams.Clone();
      this.priceStep = sec_price_step;
    }

    /// <summary>
    /// Items are added in ExitModeNames order, so an item's index must equal the T_ExitMode value
    /// it names; setControlsValues and updateValuesFromControls cast directly between the two.
    /// </summary>
    static void fillExitModeCombo(ComboBox combo)
    {
      int count = AutomaticsModeParams.ExitModeNames.Count();
      for (int i = 0; i < count; i++)
        combo.Items.Add(AutomaticsModeParams.ExitModeNames[i]);
    }

    /// <summary>
    /// Must run after the exit-mode combos are filled, since assigning a SelectedIndex beyond the
    /// items throws. Each parameter must also lie inside its NumericUpDown's Minimum and Maximum,
    /// or the Value assignment throws.
    /// </summary>
    void setControlsValues()
    {
      AutomaticsParams ap = newAutoParams;
      checkBoxCutLosses.Checked = ap.stopLoss.enabled;
      checkBoxTakeProfit.Checked = ap.takeProfit.enabled;
      checkEnableTrailingStop.Checked = ap.trailingStop.enabled;

      numLossPercent.Value = (decimal)ap.stopLoss.percent;
      numLossPriceStep.Value = (decimal)ap.stopLoss.priceSteps;

      numProfitPercent.Value = (decimal)ap.takeProfit.percent;
      numProfitPriceStep.Value = (decimal)ap.takeProfit.priceSteps;

      numTrailingPercent.Value = (decimal)ap.trailingStop.percent;
      numTrailingPriceStep.Value = (decimal)ap.trailingStop.priceSteps;

      // Both radios are set from one mode, so a mode that is neither Percent nor PriceStep leaves
      // both unchecked.
      radioLossPercent.Checked = ap.stopLoss.priceMode == AutomaticsModeParams.PriceChangeMode.Percent;
      radioLossPriceStep.Checked = ap.stopLoss.priceMode == AutomaticsModeParams.PriceChangeMode.PriceStep;

      radioProfitPercent.Checked = ap.takeProfit.priceMode == AutomaticsModeParams.PriceChangeMode.Percent;
      radioProfitPriceStep.Checked = ap.takeProfit.priceMode == AutomaticsModeParams.PriceChangeMode.PriceStep;

      radioTrailingModePercent.Checked = ap.trailingStop.priceMode == AutomaticsModeParams.PriceChangeMode.Percent;
      radioTrailingModePriceStep.Checked = ap.trailingStop.priceMode == AutomaticsModeParams.PriceChangeMode.PriceStep;

      numLossTimeout.Value = (decimal)ap.stopLoss.timeoutSec;
      numProfitTimeout.Value = (decimal)ap.takeProfit.timeoutSec;

      comboBoxLossExitMode.SelectedIndex = (int)ap.stopLoss.exitMode;
      comboBoxProfitExitMode.SelectedIndex = (int)ap.takeProfit.exitMode;
      comboTrailingExitMode.SelectedIndex = (int)ap.trailingStop.exitMode;

      numLossExitIndent.Value = (decimal)ap.stopLoss.exitIndent;
      numProfitExitIndent.Value = (decimal)ap.takeProfit.exitIndent;
      numTrailingExitIndent.Value = (decimal)ap.trailingStop.exitIndent;

      // Each step-based field gets one tooltip, refreshed on every ValueChanged; for example, 5
      // steps with a price step of 0.01 shows "= 0.05".
      if (this.priceStep > 0.0)
      {
        foreach (NumericUpDown edit in new NumericUpDown[] { numLossExitIndent, numLossPriceStep, numProfitExitIndent, numProfitPriceStep, numTrailingExitIndent, numTrailingPriceStep })
        {
          var tooltip = new ToolTip();
          tooltips.Add(tooltip);
          updateTooltip(edit, tooltip);
          edit.ValueChanged += (s, e) => updateTooltip((NumericUpDown)s, tooltip);
        }
      }
    }

    void updateTooltip(NumericUpDown ctrl, ToolTip tooltip)
    {
      tooltip.SetToolTip(ctrl, string.Format("= {0}", (double)ctrl.Value * this.priceStep));
    }

    /// <summary>
    /// Called only from FormClosed on OK. If both radios of a group are unchecked, that group keeps
    /// its previous priceMode. Each exit mode comes from the combo index cast back to T_ExitMode.
    /// </summary>
    void updateValuesFromControls()
    {
      AutomaticsParams ap = newAutoParams;
      ap.stopLoss.enabled = checkBoxCutLosses.Checked;
      ap.takeProfit.enabled = checkBoxTakeProfit.Checked;
      ap.trailingStop.enabled = checkEnableTrailingStop.Checked;

      if (radioLossPercent.Checked)
        ap.stopLoss.priceMode = AutomaticsModeParams.PriceChangeMode.Percent;
      else if (radioLossPriceStep.Checked)
        ap.stopLoss.priceMode = AutomaticsModeParams.PriceChangeMode.PriceStep;

      if (radioProfitPercent.Checked)
        ap.takeProfit.priceMode = AutomaticsModeParams.PriceChangeMode.Percent;
      else if (radioProfitPriceStep.Checked)
        ap.takeProfit.priceMode = AutomaticsModeParams.PriceChangeMode.PriceStep;

      if (radioTrailingModePercent.Checked)
        ap.trailingStop.priceMode = AutomaticsModeParams.PriceChangeMode.Percent;
      else if (radioTrailingModePriceStep.Checked)
        ap.trailingStop.priceMode = AutomaticsModeParams.PriceChangeMode.PriceStep;


      ap.stopLoss.percent = (double)Utils.shown(numLossPercent);
      ap.stopLoss.priceSteps = (int)Utils.shown(numLossPriceStep);

      ap.takeProfit.percent = (double)Utils.shown(numProfitPercent);
      ap.takeProfit.priceSteps = (int)Utils.shown(numProfitPriceStep);

      ap.trailingStop.percent = (double)Utils.shown(numTrailingPercent);
      ap.trailingStop.priceSteps = (int)Utils.shown(numTrailingPriceStep);


      ap.stopLoss.timeoutSec = (int)Utils.shown(numLossTimeout);
      ap.takeProfit.timeoutSec = (int)Utils.shown(numProfitTimeout);

      ap.stopLoss.exitMode = (AutomaticsModeParams.T_ExitMode)comboBoxLossExitMode.SelectedIndex;
      ap.takeProfit.exitMode = (AutomaticsModeParams.T_ExitMode)comboBoxProfitExitMode.SelectedIndex;
      ap.trailingStop.exitMode = (AutomaticsModeParams.T_ExitMode)comboTrailingExitMode.SelectedIndex;

      ap.stopLoss.exitIndent = (int)Utils.shown(numLossExitIndent);
      ap.takeProfit.exitIndent = (int)Utils.shown(numProfitExitIndent);
      ap.trailingStop.exitIndent = (int)Utils.shown(numTrailingExitIndent);
    }

    /// <summary>
    /// Returns false when an enabled group's chosen price change is zero; the exit-indent fields
    /// are not checked. The percent is first rounded to two places away from zero, so 0.004 fails
    /// and 0.005 (which rounds to 0.01) passes. A disabled group, or one with no radio checked,
    /// always passes.
    /// </summary>
    bool validateIndent()
    {
      if (this.checkBoxCutLosses.Checked)
      {
        if (this.radioLossPercent.Checked)
        {
          if (Math.Round((double)Utils.shown(this.numLossPercent), 2, MidpointRounding.AwayFromZero) == 0)
            return false;
        }
        else if (this.radioLossPriceStep.Checked)
        {
          if ((int)Utils.shown(this.numLossPriceStep) == 0)
            return false;
        }
      }

      if (this.checkBoxTakeProfit.Checked)
      {
        if (this.radioProfitPercent.Checked)
        {
          if (Math.Round((double)Utils.shown(this.numProfitPercent), 2, MidpointRounding.AwayFromZero) == 0)
            return false;
        }
        else if (this.radioProfitPriceStep.Checked)
        {
          if ((int)Utils.shown(this.numProfitPriceStep) == 0)
            return false;
        }
      }

      if (this.checkEnableTrailingStop.Checked)
      {
        if (this.radioTrailingModePercent.Checked)
        {
          if (Math.Round((double)Utils.shown(this.numTrailingPercent), 2, MidpointRounding.AwayFromZero) == 0)
            return false;
        }
        else if (this.radioTrailingModePriceStep.Checked)
        {
          if ((int)Utils.shown(this.numTrailingPriceStep) == 0)
            return false;
        }
      }

      return true;
    }

    private void AutomaticsForm_Load(object sender, EventArgs e)
    {
      // Order matters here. Combos are filled before values are assigned. The handlers are called
      // explicitly because setting Checked or SelectedIndex to its current value raises no event.
      // The combo handler runs after the checkbox handler so it can disable an indent field that
      // the checkbox handler enabled.
      foreach (ComboBox combo in new ComboBox[] { comboBoxLossExitMode, comboBoxProfitExitMode, comboTrailingExitMode })
        fillExitModeCombo(combo);
      setControlsValues();
      foreach (var cb in new CheckBox[] { checkBoxCutLosses, checkBoxTakeProfit, checkEnableTrailingStop })
        checkBoxParamGroup_CheckedChanged(cb, null);
      foreach (var cb in new ComboBox[] { comboBoxLossExitMode, comboBoxProfitExitMode, comboTrailingExitMode })
        comboBoxExitMode_SelectedIndexChanged(cb, null);

      // Attached only after setControlsValues, so loading stored values does not change the radio
      // choice; after that, editing a number selects its matching radio.
      numLossPercent.ValueChanged += (s, evt) => radioLossPercent.Checked = true;
      numLossPriceStep.ValueChanged += (s, evt) => radioLossPriceStep.Checked = true;

      numProfitPercent.ValueChanged += (s, evt) => radioProfitPercent.Checked = true;
      numProfitPriceStep.ValueChanged += (s, evt) => radioProfitPriceStep.Checked = true;

      numTrailingPercent.ValueChanged += (s, evt) => radioTrailingModePercent.Checked = true;
      numTrailingPriceStep.ValueChanged += (s, evt) => radioTrailingModePriceStep.Checked = true;
    }

    /// <summary>
    /// btnOK has no DialogResult of its own, so an invalid entry only shows the message and the
    /// form stays open.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
      if (!validateIndent())
      {
        MessageBox.Show(this, "Значение изменения цены не может быть равно нулю!", "Некорректные настройки автоматики");
      }
      else
        // Only valid settings close the form with OK, which FormClosed saves.
        this.DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Enables or disables every other control in the checkbox's parent group box, including the
    /// exit-indent field, regardless of the exit mode.
    /// </summary>
    private void checkBoxParamGroup_CheckedChanged(object sender, EventArgs e)
    {
      var groupBox = (CheckBox)sender;

      bool enable = groupBox.Checked;
      foreach (var ctrl in groupBox.Parent.Controls)
        if (ctrl != sender)
          ((Control)ctrl).Enabled = enable;
    }

    /// <summary>
    /// Exit mode index 0 never takes an indent; any other index enables the indent field only while
    /// its group checkbox is checked.
    /// </summary>
    private void comboBoxExitMode_SelectedIndexChanged(object sender, EventArgs e)
    {
      var combo = (ComboBox)sender;
      bool enableNumBox = combo.SelectedIndex != 0;
      if (combo == comboBoxLossExitMode)
        numLossExitIndent.Enabled = enableNumBox && this.checkBoxCutLosses.Checked;
      else if (combo == comboBoxProfitExitMode)
        numProfitExitIndent.Enabled = enableNumBox && this.checkBoxTakeProfit.Checked;
      else if (combo == comboTrailingExitMode)
        numTrailingExitIndent.Enabled = enableNumBox && this.checkEnableTrailingStop.Checked;
    }

    /// <summary>
    /// On OK the controls are copied into the object held in newAutoParams and the configuration is
    /// saved. On Cancel only this form's field is reset to the snapshot, and any other result
    /// changes neither. Tooltips are disposed in every case.
    /// </summary>
    private void AutomaticsForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
      {
        updateValuesFromControls();
        Config.instance.save();
      }
      else if (this.DialogResult == System.Windows.Forms.DialogResult.Cancel)
      {
        newAutoParams = oldAutoParams;
      }

      foreach (var tooltip in tooltips)
        tooltip.Dispose();
      tooltips.Clear();
    }
  }
}
