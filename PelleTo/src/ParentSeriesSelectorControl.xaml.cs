/*
 * Lets the user choose a parent series from the price chart and the secondary charts of the
 * FunctionalityMaster passed in. Reload2 builds the tree itself from each chart's series, as
 * ParentSeriesSelectorListItem leaves that carry the parent node and, for OHLC series, which price
 * field to use; Reload instead gathers ready-made items from each chart's SeriesPanel. Each
 * selection change raises OnSelectedSeriesChanged with the selected leaf's node, and
 * GetSelectedParent returns that node and field on request.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelleTo.Series;

namespace PelleTo
{
    /// <summary>
    /// Interaction logic for ParentSeriesSelectorControl.xaml
    /// </summary>
    public partial class ParentSeriesSelectorControl : UserControl
    {
        public delegate void SelectedSeriesChanged(ISeriesNode s);
        public event SelectedSeriesChanged OnSelectedSeriesChanged;
        FunctionalityMaster Manager;
        public ParentSeriesSelectorControl(FunctionalityMaster f)
        {
            Manager = f;
            InitializeComponent();
        }

        /// <summary>
        /// Builds the tree for the kind of parent s needs; for any BasedOn value other than the two
        /// handled here the tree is left empty.
        /// </summary>
        public void Reload2(ISeriesNode s)
        {
            ParentSelectTreeBox.Items.Clear();

            // Every series is offered here. A series with OHLC data becomes a branch of HIGH,
            // OPEN, LOW and CLOSE leaves, e.g. a series named X gives X-HIGH, X-OPEN, X-LOW and
            // X-CLOSE; any other series is a single leaf read as Close.
            if (s.BasedOn == BasedOnSeriesType.SingleSeries)
            {
                TreeViewItem priceItemChart = new TreeViewItem();
                priceItemChart.Header = Manager.PriceChart.Name;
                priceItemChart.IsExpanded = true;

                foreach (ChartSeries item in Manager.PriceChart.Series)
                {
                    ISeriesNode seriesNode = item.DataNode;
                    string nam = item.Name;
                    // This Close leaf is used only when the series has no OHLC data; otherwise it
                    // is replaced below.
                    ParentSeriesSelectorListItem path = new ParentSeriesSelectorListItem() { Name = nam, Parent = (item.DataNode), Type = OHLCFromType.Close };

                    if (seriesNode.IsOHLCEnabled)
                    {
                        TreeViewItem t = new TreeViewItem();
                        t.Header = nam;
                        t.IsExpanded = true;

                        path = new ParentSeriesSelectorListItem() { Name = nam + "-HIGH", Parent = (item.DataNode), Type = OHLCFromType.High };
                        t.Items.Add(path);
                        path = new ParentSeriesSelectorListItem() { Name = nam + "-OPEN", Parent = (item.DataNode), Type = OHLCFromType.Open };
                        t.Items.Add(path);
                        path = new ParentSeriesSelectorListItem() { Name = nam + "-LOW", Parent = (item.DataNode), Type = OHLCFromType.Low };
                        t.Items.Add(path);
                        path = new ParentSeriesSelectorListItem() { Name = nam + "-CLOSE", Parent = (item.DataNode), Type = OHLCFromType.Close };
                        t.Items.Add(path);
                        // Only price-chart series get their CLOSE leaf marked selected; the
                        // secondary-chart loop does not.
                        path.IsSelected = true;
                        priceItemChart.Items.Add(t);
                    }
                    else
                        priceItemChart.Items.Add(path);

                }
                // In this case a chart node is added even when it has no series.
                ParentSelectTreeBox.Items.Add(priceItemChart);

                foreach (ChartArea chart in Manager.SecondaryCharts)
                {
                    priceItemChart = new TreeViewItem();
                    priceItemChart.Header = chart.Name;
                    priceItemChart.IsExpanded = true;

                    foreach (ChartSeries item in chart.Series)
                    {
                        ISeriesNode seriesNode = item.DataNode;
                        string nam = item.Name;
                        ParentSeriesSelectorListItem path = new ParentSeriesSelectorListItem() { Name = nam, Parent = (item.DataNode), Type = OHLCFromType.Close };

                        if (seriesNode.IsOHLCEnabled)
                        {
                            TreeViewItem t = new TreeViewItem();
                            t.Header = nam;
                            t.IsExpanded = true;

                            path = new ParentSeriesSelectorListItem() { Name = nam + "-HIGH", Parent = (item.DataNode), Type = OHLCFromType.High };
                            t.Items.Add(path);
                            path = new ParentSeriesSelectorListItem() { Name = nam + "-OPEN", Parent = (item.DataNode), Type = OHLCFromType.Open };
                            t.Items.Add(path);
                            path = new ParentSeriesSelectorListItem() { Name = nam + "-LOW", Parent = (item.DataNode), Type = OHLCFromType.Low };
                            t.Items.Add(path);
                            path = new ParentSeriesSelectorListItem() { Name = nam + "-CLOSE", Parent = (item.DataNode), Type = OHLCFromType.Close };
                            t.Items.Add(path);
                            priceItemChart.Items.Add(t);
                        }
                        else
                            priceItemChart.Items.Add(path);

                    }
                    ParentSelectTreeBox.Items.Add(priceItemChart);
                }
            }
            else if (s.BasedOn == BasedOnSeriesType.OHLCSeries)
            {
                // Only series with OHLC data are offered, one leaf each, and a chart node is added
                // only when it holds at least one leaf. Type is not set on these leaves, so it
                // keeps the enum's default value.
                TreeViewItem priceItemChart = new TreeViewItem();
                priceItemChart.Header = Manager.PriceChart.Name;
                priceItemChart.IsExpanded = true;

                foreach (ChartSeries item in Manager.PriceChart.Series)
                {
                    if (item.DataNode.IsOHLCEnabled)
                    {
                        ParentSeriesSelectorListItem path = new ParentSeriesSelectorListItem();
                        string nam = item.Name;
                        path = new ParentSeriesSelectorListItem() { Name = nam, Parent = (item.DataNode) };
                        priceItemChart.Items.Add(path);
                        // As above, only price-chart leaves are marked selected.
                        path.IsSelected = true;

                    }
                }
                if (priceItemChart.Items.Count > 0)
                    ParentSelectTreeBox.Items.Add(priceItemChart);

                foreach (ChartArea chart in Manager.SecondaryCharts)
                {
                    priceItemChart = new TreeViewItem();
                    priceItemChart.Header = chart.Name;
                    priceItemChart.IsExpanded = true;
                    foreach (ChartSeries item in chart.Series)
                    {
                        if (item.DataNode.IsOHLCEnabled)
                        {
                            ParentSeriesSelectorListItem path = new ParentSeriesSelectorListItem();
                            string nam = item.Name;
                            path = new ParentSeriesSelectorListItem() { Name = nam, Parent = (item.DataNode) };
                            priceItemChart.Items.Add(path);

                        }
                    }
                    if (priceItemChart.Items.Count > 0)
                        ParentSelectTreeBox.Items.Add(priceItemChart);
                }
            }
        }

        /// <summary>
        /// Uses the tree items each chart's SeriesPanel returns for indicatorSeries. The price
        /// chart's item is expanded and added whenever one is returned; a secondary chart's item is
        /// added only if it has children. A null series leaves the tree empty.
        /// </summary>
        public void Reload(ISeriesNode indicatorSeries)
        {

            ParentSelectTreeBox.Items.Clear();
            if (indicatorSeries == null)
                return;
            TreeViewItem item = Manager.PriceChart.SeriesPanel.GetTreeViewItem(indicatorSeries);

            if (item != null)
            {
                item.IsExpanded = true;
                ParentSelectTreeBox.Items.Add(item);
            }

            foreach (ChartArea area in Manager.SecondaryCharts)
            {
                item = area.SeriesPanel.GetTreeViewItem(indicatorSeries);
                if (item != null && item.Items.Count != 0)
                    ParentSelectTreeBox.Items.Add(item);
            }
        }

        /// <summary>
        /// The selection must be a ParentSeriesSelectorListItem: a chart or series header is a
        /// plain TreeViewItem and fails the cast, and with nothing selected the null item throws on
        /// item.Type.
        /// </summary>
        public ISeriesNode GetSelectedParent(out OHLCFromType type)
        {
            ParentSeriesSelectorListItem item = (ParentSeriesSelectorListItem)ParentSelectTreeBox.SelectedItem;
            type = item.Type;
            return item.Parent;
        }
        /// <summary>
        /// Headers and an empty selection are reported as null, so listeners can tell when no
        /// parent is chosen; nothing is raised while no handler is attached.
        /// </summary>
        private void ParentSelectTreeBox_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ParentSeriesSelectorListItem item = ParentSelectTreeBox.SelectedItem as ParentSeriesSelectorListItem;

            if (OnSelectedSeriesChanged != null)
            {
                if (item != null)
                    OnSelectedSeriesChanged(item.Parent);
                else
                    OnSelectedSeriesChanged(null);
            }
        }
    }

    /// <summary>
    /// Derives from TreeViewItem so each choice sits in the tree directly and can be selected,
    /// carrying the node and price field it stands for.
    /// </summary>
    class ParentSeriesSelectorListItem : TreeViewItem
    {
        private string name;
        /// <summary>
        /// Setting Name also sets Header, the text the tree shows. This property hides
        /// FrameworkElement.Name, so setting it does not change the element's framework name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                this.Header = value;
                name = value;
            }
        }
        public ISeriesNode Parent { get; set; }
        public OHLCFromType Type { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}
