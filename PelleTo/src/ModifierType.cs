/*
 * Three modifier kinds; Crosshair is zero and so the default value.
 */
using PelleTo.ChartPanels;

namespace PelleTo
{
    public enum ModifierType
    { Crosshair, Rollover, Simple }
}
