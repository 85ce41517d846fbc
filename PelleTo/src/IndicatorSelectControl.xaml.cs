/*
 * Shows a tree of indicator names, with two top-level entries and three groups, and turns the
 * user's choice into a new series. When the selection changes and OnSelectedSeriesChanged has a
 * listener, the control copies its trades list into SeriesFactory.trades. It then asks
 * SeriesFactory.MakeSeries for a series named by the selected item's text and raises the event
 * with the result. The trades field is read at selection time, so it must be set before the user
 * picks an indicator.
 */
using System.Windows;
using System.Windows.Controls;

using PelleTo.Series;
using System.ComponentModel;
using TradingCoreLib;
namespace PelleTo
{
    public partial class IndicatorSelectControl : UserControl
    {
        public BindingList<TradesRecord> trades;
        public IndicatorSelectControl()
        {
            InitializeComponent();

            // Leaf entries are plain strings, so their ToString is exactly the name handed to
            // SeriesFactory.MakeSeries; renaming one here changes what the factory receives.
            TreeBox.Items.Add("Объем");
            TreeBox.Items.Add("Доходность за сессию");
            TreeViewItem treevi = new TreeViewItem();
            treevi.Header = "Трендследящие";
            treevi.Items.Add("EMA");
            treevi.Items.Add("SMA");
            treevi.Items.Add("Ichimoku");
            treevi.Items.Add("WMA");
            treevi.Items.Add("Median Price");
            treevi.Items.Add("Планиметрия");
            treevi.Items.Add("BBands");
            treevi.Items.Add("Pivot");
            treevi.Items.Add("Envelopes");
            treevi.Items.Add("PSAR");
            TreeBox.Items.Add(treevi);

            treevi = new TreeViewItem();
            treevi.Header = "Осцилляторы";
            treevi.Items.Add("Trendless Indicator");
            treevi.Items.Add("RSI");
            treevi.Items.Add("RVI");
            treevi.Items.Add("CCI");
            treevi.Items.Add("MACD");
            treevi.Items.Add("Stochastic");
            treevi.Items.Add("Momentum");
            treevi.Items.Add("ROC");
            treevi.Items.Add("MFI");
            treevi.Items.Add("DEM");
            treevi.Items.Add("FRC");
            TreeBox.Items.Add(treevi);

            treevi = new TreeViewItem();
            treevi.Header = "Объемы";
            treevi.Items.Add("OBV");
            treevi.Items.Add("PVT");
            treevi.Items.Add("A/D");
            TreeBox.Items.Add(treevi);


            TreeBox.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(listBox_SelectionChanged);
        }
        
        public delegate void SelectedSeriesChanged(ISeriesNode s);
        public event SelectedSeriesChanged OnSelectedSeriesChanged;

        private void listBox_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            string selectedItemName = TreeBox.SelectedItem.ToString();
            if (OnSelectedSeriesChanged != null)
            {
                // SeriesFactory.trades is static, so the factory sees the list assigned by
                // whichever control fired last.
                SeriesFactory.trades = trades;
                OnSelectedSeriesChanged(SeriesFactory.MakeSeries(selectedItemName));
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
