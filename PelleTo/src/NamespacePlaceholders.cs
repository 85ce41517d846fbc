// PelleTo's own namespaces PelleTo.ChartPanels, PelleTo.Templates and PelleTo.Indicators are
// named in using lines (e.g. ChartArea once lived in ChartPanels) but hold no type any more.
// A C# namespace exists only if it holds a type, hence one placeholder in each.
namespace PelleTo.ChartPanels
{
    static class NamespacePlaceholder { }
}

namespace PelleTo.Templates
{
    static class NamespacePlaceholder { }
}

namespace PelleTo.Indicators
{
    static class NamespacePlaceholder { }
}
