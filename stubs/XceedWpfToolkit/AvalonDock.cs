// Stand-in for the namespaces of Xceed.Wpf.AvalonDock.
// PelleTo names its namespaces in using lines only (AFastChartCommon/GridSplitterCollapseMode.cs)
// and uses none of its types; a namespace exists for C# only if it holds a type, hence one
// placeholder type in each.
namespace Xceed.Wpf.AvalonDock.Layout
{
    public static class NamespacePlaceholder { }
}

namespace Xceed.Wpf.AvalonDock.Controls
{
    public static class NamespacePlaceholder { }
}
