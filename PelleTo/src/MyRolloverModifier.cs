/*
 * Rollover modifier that pins relayed mouse moves to the top edge of the chart.
 */
using System.Windows;
using Abt.Controls.SciChart.ChartModifiers;

namespace PelleTo
{
    public class MyRolloverModifier : RolloverModifier
    {
        public override void OnModifierMouseMove(ModifierMouseArgs e)
        {
            // For events not from the master surface, X is kept and Y becomes 0; base exceptions
            // are swallowed.
            ModifierMouseArgs newArgs = e.IsMaster ? e : new ModifierMouseArgs(new Point(e.MousePoint.X, 0), e.MouseButtons, e.Modifier, e.IsMaster, e.Source);
            try
            {
                base.OnModifierMouseMove(newArgs);
            }
            catch { }
        }
    }
}
