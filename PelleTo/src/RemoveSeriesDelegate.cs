/*
 * Callback type passing the ChartArea sender and the ChartSeries to remove.
 */
using PelleTo.ChartPanels;

namespace PelleTo
{
    public delegate void RemoveSeriesDelegate(ChartArea sender, ChartSeries sertoremove);
}
