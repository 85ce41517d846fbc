/*
 * Builds the legend entry for one indicator group in a chart area: a main series plus the child
 * series added to it, with buttons to hide, configure, remove and collapse. GetSeriesPanel picks
 * one of three layouts from the current state: one row when collapsed, a header row plus one row
 * per child when expanded, or a row with a colour swatch when there are no children. The click
 * handlers change the chart or the element's flags and raise OnSeriesRemove or
 * CollapsedButtonClick, leaving the owner to act and call GetSeriesPanel again for a fresh panel.
 * GetTreeViewItem turns the same group into selectable items for picking a parent series, keyed to
 * what the indicator is based on.
 */
using PelleTo.Series;
using DataCore.Table;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PelleTo
{
    public class SeriesListViewPanelElement
    {

        /// <summary>
        /// Child series of MainSeries; the main series itself is held in MainSeries. The list may
        /// hold series whose parent is another child, which the hide list in GetSeriesPanel looks
        /// for.
        /// </summary>
        private List<ChartSeries> SeriesList;
        /// <summary>
        /// When true, a group with children is drawn as one row; it starts true and flips only in
        /// collapseButton_Click.
        /// </summary>
        private Boolean Colapsed;
        /// <summary>
        /// Group-level hidden state used by the group hide button; per-series state lives in each
        /// ChartSeries.Hidden.
        /// </summary>
        private Boolean Hidden;
        /// <summary>
        /// Passed to the options window and sent as the area argument of OnSeriesRemove.
        /// </summary>
        private ChartArea ParentArea;

        public ChartSeries MainSeries { get; set; }
        /// <summary>
        /// Colour for labels and button borders; orange unless changed.
        /// </summary>
        public Color Stroke { get; set; }
        public event RemoveSeriesDelegate OnSeriesRemove;        
        /// <summary>
        /// Subscribers are expected to rebuild the panel. The group hide handler raises it
        /// unconditionally, so a subscriber must be attached before that button is clicked.
        /// </summary>
        public event CollapsedChanged CollapsedButtonClick;

        public void SetMainSeries(ChartSeries mainSer) {
            MainSeries = mainSer;
        }

        public void AddChildSeries(ChartSeries childSer) {
            SeriesList.Add(childSer);
        }

        /// <summary>
        /// New controls are created on every call, so a toggled flag shows only when the owner
        /// calls this again. The two top-level ifs are exclusive: one for a group with children,
        /// one for a lone series. bH and bW size every button in every layout, and fS sizes the
        /// colour swatch.
        /// </summary>
        public System.Windows.Controls.StackPanel GetSeriesPanel(System.Windows.Style buttonStyle) {
            Double bH = 16.0d;
            Double bW = 16.0d;
            Double fS = 13;

            System.Windows.Controls.StackPanel sP = new System.Windows.Controls.StackPanel();
            if (SeriesList.Count > 0)
            {
                if (Colapsed)
                {
                    sP.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    ChartSeries ser = MainSeries;

                    System.Windows.Controls.Button removeButton = new System.Windows.Controls.Button();
                    removeButton.Style = buttonStyle;
                    removeButton.Height = bH;
                    removeButton.Width = bW;
                    removeButton.FontSize = 10.0;
                    removeButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                    removeButton.Content = TemplateFactory.RemoveGraphIcon();
                    removeButton.DataContext = ser;
                    removeButton.BorderBrush = new SolidColorBrush(this.Stroke);

                    System.Windows.Controls.Button hideButton = new System.Windows.Controls.Button();
                    hideButton.Style = buttonStyle;
                    hideButton.Height = bH;
                    hideButton.Width = bW;
                    hideButton.FontSize = 10.0;
                    hideButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                    hideButton.Content = TemplateFactory.HideGraphIcon();
                    if (Hidden)
                    {
                        hideButton.Content = TemplateFactory.ShowGraphIcon();
                    }

                    // The hide list starts with the direct children of the main node, and a single
                    // pass over SeriesList adds any series whose parent is already in it. With
                    // main M and a chain A, B, C where each is the parent of the next, list order
                    // A, B, C catches all three; in order C, B, A, C is missed because B joins
                    // only after C was checked.
                    List<ChartSeries> sl = new List<ChartSeries>(SeriesList.Where(s => s.DataNode.Parent == ser.DataNode).ToList());
                    foreach (ChartSeries s in SeriesList)
                    {
                        if (sl.Where(t => t.DataNode == s.DataNode.Parent).Count() > 0)
                        {
                            sl.Add(s);
                        }
                    }
                    // The group hide button carries this list rather than one series, and
                    // hideButton_Click casts its DataContext to a list.
                    hideButton.DataContext = sl;
                    hideButton.BorderBrush = new SolidColorBrush(this.Stroke);

                    System.Windows.Controls.Button optionsButton = new System.Windows.Controls.Button();
                    optionsButton.Style = buttonStyle;
                    optionsButton.Height = bH;
                    optionsButton.Width = bW;
                    optionsButton.FontSize = 10.0;
                    optionsButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                    optionsButton.Content = TemplateFactory.ShowGraphOptionsIcon();
                    optionsButton.DataContext = ser;
                    optionsButton.BorderBrush = new SolidColorBrush(this.Stroke);

                    System.Windows.Controls.Button collapsedButton = new System.Windows.Controls.Button();
                    collapsedButton.Style = buttonStyle;
                    collapsedButton.Height = bH;
                    collapsedButton.Width = bW;
                    collapsedButton.FontSize = 10.0;
                    collapsedButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                    collapsedButton.Content = TemplateFactory.ShowIndicatorListIcon();
                    collapsedButton.DataContext = ser;
                    collapsedButton.BorderBrush = new SolidColorBrush(this.Stroke);

                    // Remove, options and collapse carry the main series, so options and remove
                    // act on the whole indicator.
                    hideButton.Click += hideButton_Click;
                    removeButton.Click += removeButton_Click;
                    collapsedButton.Click += collapseButton_Click;
                    optionsButton.Click += optionButton_Click;

                    // Order is hide, options, remove, collapse, then the name label, which takes
                    // no mouse input.
                    sP.Children.Add(hideButton);
                    sP.Children.Add(optionsButton);
                    sP.Children.Add(removeButton);
                    sP.Children.Add(collapsedButton);

                    System.Windows.Controls.Label lbl = new System.Windows.Controls.Label();
                    lbl.Content = ser.Name;
                    lbl.Foreground = new SolidColorBrush(Stroke);
                    lbl.IsHitTestVisible = false;
                    sP.Children.Add(lbl);
                }//Collapsed
                else
                {
                    // Expanded layout: a header row like the collapsed one, whose collapse button
                    // shows the other icon, then one row per child.
                    sP.Orientation = System.Windows.Controls.Orientation.Vertical;

                    System.Windows.Controls.StackPanel locP = new System.Windows.Controls.StackPanel();
                    locP.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    ChartSeries ser = MainSeries;

                    System.Windows.Controls.Button removeButton = new System.Windows.Controls.Button();
                    removeButton.Style = buttonStyle;
                    removeButton.Height = bH;
                    removeButton.Width = bW;
                    removeButton.FontSize = 10.0;
                    removeButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                    removeButton.Content = TemplateFactory.RemoveGraphIcon();
                    removeButton.DataContext = ser;
                    removeButton.BorderBrush = new SolidColorBrush(this.Stroke);

                    System.Windows.Controls.Button hideButton = new System.Windows.Controls.Button();
                    hideButton.Style = buttonStyle;
                    hideButton.Height = bH;
                    hideButton.Width = bW;
                    hideButton.FontSize = 10.0;
                    hideButton.Content = TemplateFactory.HideGraphIcon();
                    if (Hidden)
                    {
                        hideButton.Content = TemplateFactory.ShowGraphIcon();
                    }

                    // The same hide list as in the collapsed layout.
                    List<ChartSeries> sl = new List<ChartSeries>(SeriesList.Where(s => s.DataNode.Parent == ser.DataNode).ToList());
                    foreach (ChartSeries s in SeriesList)
                    {
                        if (sl.Where(t => t.DataNode == s.DataNode.Parent).Count() > 0)
                        {
                            sl.Add(s);
                        }
                    }
                    hideButton.DataContext = sl;
                    hideButton.BorderBrush = new SolidColorBrush(this.Stroke);

                    System.Windows.Controls.Button optionsButton = new System.Windows.Controls.Button();
                    optionsButton.Style = buttonStyle;
                    optionsButton.Height = bH;
                    optionsButton.Width = bW;
                    optionsButton.FontSize = 10.0;
                    optionsButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                    optionsButton.Content = TemplateFactory.ShowGraphOptionsIcon();
                    optionsButton.DataContext = ser;
                    optionsButton.BorderBrush = new SolidColorBrush(this.Stroke);

                    System.Windows.Controls.Button collapsedButton = new System.Windows.Controls.Button();
                    collapsedButton.Style = buttonStyle;
                    collapsedButton.Height = bH;
                    collapsedButton.Width = bW;
                    collapsedButton.FontSize = 10.0;
                    collapsedButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                    collapsedButton.Content = TemplateFactory.HideIndicatorListIcon();
                    collapsedButton.DataContext = ser;
                    collapsedButton.BorderBrush = new SolidColorBrush(this.Stroke);

                    removeButton.Click += removeButton_Click;
                    collapsedButton.Click += collapseButton_Click;
                    hideButton.Click += hideButton_Click;
                    optionsButton.Click += optionButton_Click;

                    locP.Children.Add(hideButton);
                    locP.Children.Add(optionsButton);
                    locP.Children.Add(removeButton);
                    locP.Children.Add(collapsedButton);

                    System.Windows.Controls.Label lbl = new System.Windows.Controls.Label();
                    lbl.Content = ser.Name;
                    lbl.Foreground = new SolidColorBrush(Stroke);
                    lbl.IsHitTestVisible = false;
                    locP.Children.Add(lbl);

                    sP.Children.Add(locP);

                    // The condition never stops the loop; the break stops it once i reaches
                    // SeriesList.Count, so each child is visited once in list order.
                    for (Int32 i = 0; i > -1; i++)
                    { // Для объранции списка
                        if (i < SeriesList.Count)
                        {
                            locP = new System.Windows.Controls.StackPanel();
                            locP.Orientation = System.Windows.Controls.Orientation.Horizontal;
                            ChartSeries child = SeriesList[i];
                            ser = child;

                            // Child rows have only a hide button, bound to that one child and
                            // toggling it alone through hideSingleSeriesButton_Click.
                            hideButton = new System.Windows.Controls.Button();
                            hideButton.Style = buttonStyle;
                            hideButton.Height = bH;
                            hideButton.Width = bW;
                            hideButton.FontSize = 10.0;
                            hideButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                            hideButton.Content = TemplateFactory.HideGraphIcon();
                            if (child.Hidden)
                            {
                                hideButton.Content = TemplateFactory.ShowGraphIcon();
                            }
                            hideButton.DataContext = ser;
                            hideButton.BorderBrush = new SolidColorBrush(this.Stroke);
                            hideButton.Click += hideSingleSeriesButton_Click;

                            // Swatch in the child's colour: with fS at 13 it runs from X 1 to 14
                            // at Y 13 with thickness 13, giving a 13 by 13 block.
                            System.Windows.Shapes.Line limeLn = new System.Windows.Shapes.Line();
                            limeLn.Stroke = new SolidColorBrush(ser.Color);
                            limeLn.StrokeThickness = fS;
                            limeLn.X1 = 1;
                            limeLn.X2 = limeLn.X1 + fS;
                            limeLn.Y1 = 13;
                            limeLn.Y2 = 13;
                            limeLn.IsHitTestVisible = false;

                            // A transparent line from X 4 to 32, added first in the row, acts as a
                            // spacer that indents child rows.
                            System.Windows.Shapes.Line invLn = new System.Windows.Shapes.Line();
                            invLn.Stroke = new SolidColorBrush(Colors.Transparent);
                            invLn.StrokeThickness = 9.0;
                            invLn.X1 = 4;
                            invLn.X2 = 32;
                            invLn.Y1 = 13;
                            invLn.Y2 = 13;
                            invLn.IsHitTestVisible = false;

                            locP.Children.Add(invLn);
                            locP.Children.Add(hideButton);
                            locP.Children.Add(limeLn);


                            lbl = new System.Windows.Controls.Label();
                            lbl.Content = ser.Name;
                            lbl.Foreground = new SolidColorBrush(Stroke);
                            lbl.IsHitTestVisible = false;
                            locP.Children.Add(lbl);

                            sP.Children.Add(locP);
                        }
                        else break;
                    }
                }//Expanded
            }

            // Lone-series layout: there is no collapse button, and the hide button toggles this
            // series alone, its icon taken from MainSeries.Hidden rather than the group flag.
            if (SeriesList.Count == 0) {
                sP.Orientation = System.Windows.Controls.Orientation.Horizontal;
                ChartSeries ser = MainSeries;

                System.Windows.Controls.Button removeButton = new System.Windows.Controls.Button();
                removeButton.Style = buttonStyle;
                removeButton.Height = bH;
                removeButton.Width = bW;
                removeButton.FontSize = 10.0;
                removeButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                removeButton.Content = TemplateFactory.RemoveGraphIcon();
                removeButton.DataContext = ser;
                removeButton.BorderBrush = new SolidColorBrush(this.Stroke);

                System.Windows.Controls.Button hideButton = new System.Windows.Controls.Button();
                hideButton.Style = buttonStyle;
                hideButton.Height = bH;
                hideButton.Width = bW;
                hideButton.FontSize = 10.0;
                hideButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                hideButton.Content = TemplateFactory.HideGraphIcon();
                if (MainSeries.Hidden)
                {
                    hideButton.Content = TemplateFactory.ShowGraphIcon();
                }
                hideButton.DataContext = ser;
                hideButton.BorderBrush = new SolidColorBrush(this.Stroke);

                System.Windows.Controls.Button optionsButton = new System.Windows.Controls.Button();
                optionsButton.Style = buttonStyle;
                optionsButton.Height = bH;
                optionsButton.Width = bW;
                optionsButton.FontSize = 10.0;
                optionsButton.Padding = new System.Windows.Thickness(10, 0, 0, 0);
                optionsButton.Content = TemplateFactory.ShowGraphOptionsIcon();
                optionsButton.DataContext = ser;
                optionsButton.BorderBrush = new SolidColorBrush(this.Stroke);

                optionsButton.Click += optionButton_Click;
                removeButton.Click += removeButton_Click;
                hideButton.Click += hideSingleSeriesButton_Click;
                // For price series the three buttons are set to Hidden, not Collapsed, so they
                // keep their space and the swatch and label still line up with other rows.
                if (MainSeries.DataNode is PriceSeries) {
                    hideButton.Visibility = System.Windows.Visibility.Hidden;
                    removeButton.Visibility = System.Windows.Visibility.Hidden;
                    optionsButton.Visibility = System.Windows.Visibility.Hidden;
                }
                sP.Children.Add(hideButton);
                sP.Children.Add(optionsButton);
                sP.Children.Add(removeButton);

                // The same 13 by 13 swatch as the child rows, placed after the buttons.
                System.Windows.Shapes.Line limeLn = new System.Windows.Shapes.Line();
                limeLn.Stroke = new SolidColorBrush(ser.Color);
                limeLn.StrokeThickness = fS;
                limeLn.X1 = 1;
                limeLn.X2 = limeLn.X1 + fS;
                limeLn.Y1 = 13;
                limeLn.Y2 = 13;
                limeLn.IsHitTestVisible = false;
                sP.Children.Add(limeLn);
                
                System.Windows.Controls.Label lbl = new System.Windows.Controls.Label();
                lbl.Content = ser.Name;
                lbl.Foreground = new SolidColorBrush(Stroke);
                lbl.IsHitTestVisible = false;
                sP.Children.Add(lbl);
            }
            
            return sP;
        }

        /// <summary>
        /// Returns null when the group offers nothing to pick, otherwise an item headed with the
        /// main series name. For a single choice a ParentSeriesSelectorListItem is returned
        /// directly as the TreeViewItem. The layout depends on whether the indicator is based on
        /// OHLC series.
        /// </summary>
        public System.Windows.Controls.TreeViewItem GetTreeViewItem(ISeriesNode indicatorSeries)
        {
            System.Windows.Controls.TreeViewItem tVi;

            tVi = new System.Windows.Controls.TreeViewItem();
            tVi.Header = MainSeries.Name;

            // The header is set before this check, but null input still returns null.
            if (indicatorSeries == null)
            {
                return null;
            }

            // Price series groups start expanded.
            if (MainSeries.DataNode is PriceSeries) {
                tVi.IsExpanded = true;
            }

            if (indicatorSeries.BasedOn == BasedOnSeriesType.OHLCSeries)
            {
                // The main node must support OHLC for any item to be offered, even when one of its
                // children does.
                if (!MainSeries.DataNode.IsOHLCEnabled)
                {
                    return null;
                }
                else if (SeriesList.Count > 0)
                {
                    // The main series comes first, preselected for price series, then a nested
                    // item under the main name lists only OHLC-capable children; the nested item
                    // is left out when none qualify. Items in this branch get no OHLCFromType.
                    ParentSeriesSelectorListItem mainLi = new ParentSeriesSelectorListItem();
                    mainLi.Name = MainSeries.Name;
                    mainLi.Parent = MainSeries.DataNode;
                    if (MainSeries.DataNode is PriceSeries)
                    {
                        mainLi.IsSelected = true;
                    }
                    tVi.Items.Add(mainLi);

                    System.Windows.Controls.TreeViewItem locTVI = new System.Windows.Controls.TreeViewItem();
                    locTVI.Header = MainSeries.Name;

                    foreach (ChartSeries s in SeriesList)
                    {
                        ParentSeriesSelectorListItem li = new ParentSeriesSelectorListItem();
                        li.Name = s.Name;
                        li.Parent = s.DataNode;
                        if (s.DataNode.IsOHLCEnabled) {
                            locTVI.Items.Add(li);
                        }
                        
                    }

                    if (locTVI.Items.Count > 0) {
                        tVi.Items.Add(locTVI);
                    }

                }
                else {
                    // With no children the main series is returned as a single leaf; this check
                    // repeats the one above, which has already passed.
                    if (!MainSeries.DataNode.IsOHLCEnabled)
                    {
                        return null;
                    }
                    ParentSeriesSelectorListItem li = new ParentSeriesSelectorListItem();
                    li.Name = MainSeries.Name;
                    li.Parent = MainSeries.DataNode;
                    if (MainSeries.DataNode is PriceSeries)
                    {
                        li.IsSelected = true;
                    }

                    return li;
                }
            }
            else
            {
                // OHLC-capable children offer four fields and others one item typed Close; a child
                // named MA gives MA-High, MA-Low, MA-Open and MA-Close. The main series itself is
                // not listed in this branch.
                if (SeriesList.Count > 0)
                {
                    System.Windows.Controls.TreeViewItem locTvi = new System.Windows.Controls.TreeViewItem();
                    locTvi.Header = MainSeries.Name;
                    
                    foreach (ChartSeries child in SeriesList) {
                        
                        if (child.DataNode.IsOHLCEnabled)
                        {
                            ParentSeriesSelectorListItem li1 = new ParentSeriesSelectorListItem();
                            ParentSeriesSelectorListItem li2 = new ParentSeriesSelectorListItem();
                            ParentSeriesSelectorListItem li3 = new ParentSeriesSelectorListItem();
                            ParentSeriesSelectorListItem li4 = new ParentSeriesSelectorListItem();

                            li1.Name = child.Name + "-High"; li1.Parent = child.DataNode; li1.Type = OHLCFromType.High;
                            li2.Name = child.Name + "-Low"; li2.Parent = child.DataNode; li2.Type = OHLCFromType.Low;
                            li3.Name = child.Name + "-Open"; li3.Parent = child.DataNode; li3.Type = OHLCFromType.Open;
                            li4.Name = child.Name + "-Close"; li4.Parent = child.DataNode; li4.Type = OHLCFromType.Close;

                            locTvi.Items.Add(li1);
                            locTvi.Items.Add(li2);
                            locTvi.Items.Add(li3);
                            locTvi.Items.Add(li4);
                        }
                        else
                        {
                            ParentSeriesSelectorListItem li = new ParentSeriesSelectorListItem();
                            li.Name = child.Name;
                            li.Parent = child.DataNode;
                            li.Type = OHLCFromType.Close;

                            locTvi.Items.Add(li);
                        }

                    }
                    // Every child adds at least one item, so locTvi replaces tVi whenever there
                    // are children; the replacement does not carry the IsExpanded set above.
                    if (locTvi.Items.Count > 0) {
                        tVi = locTvi;
                    }
                }//SeriesCount != 0
                else
                {
                    // Without children, an OHLC-capable main series gives four field items with
                    // Close preselected for a price series; otherwise a single Close leaf is
                    // returned directly.
                    if (MainSeries.DataNode.IsOHLCEnabled)
                    {
                        Boolean isSelect = MainSeries.DataNode is PriceSeries;
                        ParentSeriesSelectorListItem li1 = new ParentSeriesSelectorListItem();
                        ParentSeriesSelectorListItem li2 = new ParentSeriesSelectorListItem();
                        ParentSeriesSelectorListItem li3 = new ParentSeriesSelectorListItem();
                        ParentSeriesSelectorListItem li4 = new ParentSeriesSelectorListItem();

                        li1.Name = MainSeries.Name + "-High"; li1.Parent = MainSeries.DataNode; li1.Type = OHLCFromType.High;
                        li2.Name = MainSeries.Name + "-Low"; li2.Parent = MainSeries.DataNode; li2.Type = OHLCFromType.Low;
                        li3.Name = MainSeries.Name + "-Open"; li3.Parent = MainSeries.DataNode; li3.Type = OHLCFromType.Open;
                        li4.Name = MainSeries.Name + "-Close"; li4.Parent = MainSeries.DataNode; li4.Type = OHLCFromType.Close;

                        if (isSelect)
                        {
                            li4.IsSelected = true;
                        }

                        tVi.Items.Add(li1);
                        tVi.Items.Add(li2);
                        tVi.Items.Add(li3);
                        tVi.Items.Add(li4);
                    }//MainSeries.IsOHLCEnable
                    else
                    {
                        ParentSeriesSelectorListItem li1 = new ParentSeriesSelectorListItem();
                        li1.Name = MainSeries.Name; li1.Parent = MainSeries.DataNode;  li1.Type = OHLCFromType.Close;

                        return li1;
                    }
                }//SeriesCount == 0
            }//Not OHLC Series


            return tVi;
        }

        /// <summary>
        /// Show is modeless, so the legend stays usable while the window is open; the window gets
        /// the series bound to the clicked button.
        /// </summary>
        private void optionButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            IndicatorOptionsWindow dlg = new IndicatorOptionsWindow((sender as System.Windows.Controls.Button).DataContext as 
                ChartSeries, this.ParentArea);

            dlg.Show();
        }

        /// <summary>
        /// Uses the list set as DataContext in GetSeriesPanel. The old Hidden value drives
        /// visibility: if the group was hidden, each series is made visible and marked not hidden,
        /// then the flag flips to false. Each series' chart line is found by its index in
        /// RenderableSeries.
        /// </summary>
        private void hideButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.Button but = sender as System.Windows.Controls.Button;
            
            foreach(ChartSeries s in (but.DataContext as List<ChartSeries>)) {
                s.DataNode.Area.ChartControl.RenderableSeries[s.index].IsVisible = this.Hidden;
                s.Hidden = !this.Hidden;
            }
            this.Hidden = !this.Hidden;

            but.Content = this.Hidden ? TemplateFactory.HideGraphIcon() : TemplateFactory.ShowGraphIcon();

            // Raised so the owner rebuilds the panel with the new state.
            CollapsedButtonClick();
        }

        /// <summary>
        /// The chart's IsVisible and s.Hidden are flipped separately, so they stay opposite only if
        /// they start opposite.
        /// </summary>
        private void hideSingleSeriesButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ChartSeries s = (sender as System.Windows.Controls.Button).DataContext as ChartSeries;
            s.DataNode.Area.ChartControl.RenderableSeries[s.index].IsVisible = !s.DataNode.Area.ChartControl.RenderableSeries[s.index].IsVisible;
            s.Hidden = !(s.Hidden);
        }
        /// <summary>
        /// Only the flag changes here; the layout changes when a subscriber calls GetSeriesPanel
        /// again.
        /// </summary>
        private void collapseButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Colapsed = !this.Colapsed;
            if (CollapsedButtonClick != null)
            {
                CollapsedButtonClick();
            }
        }

        /// <summary>
        /// True when the series is the main series or any child in SeriesList.
        /// </summary>
        public Boolean Contains(ChartSeries s) {
            if (SeriesList.Contains(s)) {
                return true;
            }
            if (MainSeries == s) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Nothing happens without an OnSeriesRemove subscriber. A series whose node has children
        /// is removed only after a Yes to a message listing them; children A and B are listed as
        /// "A, B".
        /// </summary>
        private void removeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.Button but = sender as System.Windows.Controls.Button;
            ChartSeries chartSeries = but.DataContext as ChartSeries;

            String childrenNames = "";

            if (OnSeriesRemove != null)
            {
                if (chartSeries.DataNode.Children.Count > 0)
                {
                    foreach (ISeriesNode node in chartSeries.DataNode.Children) {
                        if (childrenNames != "") {
                            childrenNames = childrenNames + ", " + node.Name;
                        } else {
                            childrenNames = node.Name;
                        }
                    }
                    String message = "При удалении индикатора " + chartSeries.Name + " будут удален(ы) индикатор(ы) " + childrenNames + ".";
                    if(System.Windows.MessageBox.Show(message + "\nПродолжить?", "Внимание",
                        System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                    {
                        OnSeriesRemove((ChartArea)this.ParentArea, (ChartSeries)but.DataContext);
                    }
                }
                else
                {
                    OnSeriesRemove((ChartArea)this.ParentArea, (ChartSeries)but.DataContext);
                }
            }
        }

        /// <summary>
        /// A new element starts collapsed and not hidden, with no children and an orange stroke.
        /// SetMainSeries must be called before a panel is built, since every layout reads
        /// MainSeries.
        /// </summary>
        public SeriesListViewPanelElement(ChartArea area) {
            ParentArea = area;
            Stroke = Colors.Orange;            
            SeriesList = new List<ChartSeries>();
            this.Colapsed = true;
            this.Hidden = false;
        }
    }
}
