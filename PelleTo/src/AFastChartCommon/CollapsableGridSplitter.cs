using System.Windows;
using System.Windows.Controls;

namespace AFastChartCommon
{
    /// <summary>
    /// A grid splitter that can also fold away the row (or column) next to it. CollapseMode says
    /// which neighbour folds; IsCollapsed folds it to 0 after remembering its size and gives the
    /// size back when cleared. A double click on the splitter toggles it.
    /// </summary>
    public class CollapsableGridSplitter : GridSplitter
    {
        public static readonly DependencyProperty CollapseModeProperty = DependencyProperty.Register("CollapseMode",
            typeof(GridSplitterCollapseMode), typeof(CollapsableGridSplitter), new FrameworkPropertyMetadata(GridSplitterCollapseMode.None));

        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register("IsCollapsed",
            typeof(bool), typeof(CollapsableGridSplitter), new FrameworkPropertyMetadata(false, OnIsCollapsedChanged));

        // Size of the folded neighbour before it was folded.
        GridLength? savedLength;

        public CollapsableGridSplitter()
        {
            ToolTip = "Двойной щелчок - свернуть/развернуть";
            MouseDoubleClick += (s, e) => IsCollapsed = !IsCollapsed;
            // A value set before the splitter is in its grid is applied once it is there.
            Loaded += (s, e) => Apply();
        }

        public GridSplitterCollapseMode CollapseMode
        {
            get { return (GridSplitterCollapseMode)GetValue(CollapseModeProperty); }
            set { SetValue(CollapseModeProperty, value); }
        }

        public bool IsCollapsed
        {
            get { return (bool)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }

        static void OnIsCollapsedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CollapsableGridSplitter)d).Apply();
        }

        void Apply()
        {
            var grid = Parent as Grid;
            if (grid == null || CollapseMode == GridSplitterCollapseMode.None)
                return;
            int step = CollapseMode == GridSplitterCollapseMode.Next ? 1 : -1;
            bool rows = ResizeDirection != GridResizeDirection.Columns;
            int index = (rows ? Grid.GetRow(this) : Grid.GetColumn(this)) + step;
            if (rows && index >= 0 && index < grid.RowDefinitions.Count)
                grid.RowDefinitions[index].Height = Fold(grid.RowDefinitions[index].Height);
            else if (!rows && index >= 0 && index < grid.ColumnDefinitions.Count)
                grid.ColumnDefinitions[index].Width = Fold(grid.ColumnDefinitions[index].Width);
        }

        GridLength Fold(GridLength current)
        {
            if (IsCollapsed)
            {
                if (current.Value != 0 || current.IsAuto)
                    savedLength = current;
                return new GridLength(0);
            }
            // A neighbour that was never folded keeps its size.
            return current.Value == 0 && !current.IsAuto && savedLength.HasValue ? savedLength.Value : current;
        }
    }
}
