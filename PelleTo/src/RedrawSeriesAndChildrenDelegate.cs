/*
 * Callback type passing the ChartArea sender and the ChartSeries concerned.
 */
using PelleTo.ChartPanels;

namespace PelleTo
{
    public delegate void RedrawSeriesAndChildrenDelegate(ChartArea sender,ChartSeries series);
}
