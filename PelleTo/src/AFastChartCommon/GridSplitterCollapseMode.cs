/*
 * Three-valued mode enum; None is zero and so the default of any unset field.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace AFastChartCommon
{
    public enum GridSplitterCollapseMode
    {
        None,
        Next,
        Previous
    }

}
