using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.Visuals.Axes;
using BrataTia.ApplicationMessaging;
using TradingCoreLib;

namespace PelleTo
{
    /// <summary>
    /// Окно графика одного инструмента: панель инструментов, ценовая область (строка 2), области
    /// индикаторов (строка 4) и полоса прокрутки (строка 6). Данные приходят от владельца окна:
    /// он подписывается на OnSecuritySubscribe и NeedHistoryData и вызывает LoadData и AddTick.
    /// </summary>
    public partial class PelleToWindow : Window
    {
        // Name under which a theme made in ThemeCreaterWindow is listed.
        const string OwnThemeName = "Своя тема";

        public ChartCreateParams ChartParams;
        public FunctionalityMaster Manager;
        public bool hasSerializedData;
        // Set by the owner once the first data is loaded; ticks wait for it on other threads.
        public volatile bool initialized;

        /// <summary>First data request of the window.</summary>
        public event OnSecuritySubscribeType OnSecuritySubscribe;
        /// <summary>Request for a new data set, after the time frame changed.</summary>
        public event OnSecuritySubscribeType NeedHistoryData;

        // Set while the window itself selects a time frame, so that no reload is requested.
        bool selecting;

        public PelleToWindow(ChartCreateParams p)
        {
            InitializeComponent();
            ChartParams = p;
            Label_info.Content = "";
            foreach (var name in MyThemeManager.ThemeDictionary.Keys)
                ThemeCheckBox.Items.Add(name);
            ThemeCheckBox.SelectedIndex = 0;
            SelectTimeFrame(p.TimeFrame);
        }

        /// <summary>
        /// Builds the chart. The first data request is sent once the dispatcher runs, unless a
        /// saved layout follows (Deserialize sends it then).
        /// </summary>
        public void Initialize()
        {
            Manager = new FunctionalityMaster(ChartParams, MainGrid, SecondaryGrid, MainSplitter, 2, 6,
                new StyleMaster { RemoveSeriesButtonStyle = (Style)FindResource("RemoveSeriesButtonStyle") });
            Manager.PriceChart.button_autoY = button_autoY;
            Manager.AnnotationCreated += Manager_AnnotationCreated;
            Manager.ChangeTheme((string)ThemeCheckBox.SelectedItem);
            Manager.ChangeColorOfAnnotation(AnnotationColorPicker.SelectedColor);
            Manager.ChangeThicknessOfAnnotation(SelectedThickness);
            UpdateModeButtons();
            Title = Manager.Name;
            if (!hasSerializedData)
                Dispatcher.BeginInvoke(new Action(Subscribe));
        }

        /// <summary>Replaces the chart data with these candles.</summary>
        public void LoadData(List<Candle> candles)
        {
            Manager.LoadHistoricalData(candles, ChartParams);
            Title = Manager.Name;
        }

        /// <summary>
        /// Adds a trade to the last candle (or starts a new one) and redraws. Ticks come from
        /// worker threads; they are applied on the window's thread, synchronously, so none lands
        /// after a reload that the owner runs with Dispatcher.Invoke.
        /// </summary>
        public void AddTick(DateTime time, double price, double volume, double oi)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                Manager.AddTick(time, price, volume, oi);
                Manager.UpdateCharts();
            }));
        }

        /// <summary>The window's layout, indicators and drawings as XML.</summary>
        public string Serialize()
        {
            if (!Dispatcher.CheckAccess())
                return (string)Dispatcher.Invoke(new Func<string>(Serialize));
            var master = new SerializeMaster();
            master.Fill(Manager, this);
            return master.Save();
        }

        /// <summary>
        /// Restores a layout made by Serialize, then requests the data. The theme comes before
        /// the areas, and the areas before the indicators placed in them. The drawings wait for
        /// the data on a thread of their own.
        /// </summary>
        public void Deserialize(string xml)
        {
            var master = new SerializeMaster();
            try
            {
                master.Load(xml);
                if (master.WindowHeight > 0 && master.WindowWidth > 0)
                {
                    Height = master.WindowHeight;
                    Width = master.WindowWidth;
                    Left = master.WindowLeft;
                    Top = master.WindowTop;
                }
                WindowState = master.WindowState;

                var item = comboTimeFrame.Items.OfType<ComboBoxItem>().ElementAtOrDefault(master.TimeFrameIndex);
                if (master.ChartParams != null)
                    ChartParams.TimeFrame = master.ChartParams.TimeFrame;
                else if (item != null)
                    ChartParams.TimeFrame = (TimeFrameType)item.Tag;
                ChartParams.From = ChartCreateParams.DefaultFrom(ChartParams.TimeFrame);
                SelectTimeFrame(ChartParams.TimeFrame);

                if (master.ThemeIndex >= 0 && master.ThemeIndex < ThemeCheckBox.Items.Count)
                    ThemeCheckBox.SelectedIndex = master.ThemeIndex;
                if (master.PriceChartStyleIndex >= 0 && master.PriceChartStyleIndex < PriceSeriesType.Items.Count)
                    PriceSeriesType.SelectedIndex = master.PriceChartStyleIndex;

                for (int i = 1; i < master.Areas.Count; i++)
                    Manager.CreateNewChart(master.Areas[i].Name, master.Areas[i].Height, master.SecondaryGridHeight, master.MainChartAreaHeight);
                Manager.AddSeries(master.Tree);

                if (master.Modifier == ModifierType.Crosshair)
                    Manager.ChangeToCrosshairModifier();
                else if (master.Modifier == ModifierType.Rollover)
                    Manager.ChangeToRolloverModifier();
                else
                    Manager.ChangeToSimpleModifier();
                UpdateModeButtons();

                TradesCheckBox.IsChecked = master.TradesCheckBoxChecked ?? true;
                Manager.PriceChart.PriceLine.Visibility = master.priceLineVisible;
                ToolBarCollapsableSplitter.IsCollapsed = master.ToolBarCollapsed;
                ScrollCollapsableSplitter.IsCollapsed = master.ScrollCollapsed;
            }
            catch (Exception ex)
            {
                // A layout that cannot be restored still leaves a working chart.
                new ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (public void Deserialize(string xml)). \n " + ex.ToString()).Send();
            }
            Subscribe();
            // AddAnnotation waits for the price data, which arrives through this window's
            // dispatcher, so it must not run on it.
            var restoreAnnotations = new Thread(() =>
            {
                try
                {
                    Manager.AddAnnotation(master);
                }
                catch (Exception ex)
                {
                    new ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (Manager.AddAnnotation). \n " + ex.ToString()).Send();
                }
            });
            restoreAnnotations.IsBackground = true;
            restoreAnnotations.Start();
        }

        void Subscribe()
        {
            if (OnSecuritySubscribe != null)
                OnSecuritySubscribe(this, ChartParams);
        }

        void SelectTimeFrame(TimeFrameType timeFrame)
        {
            selecting = true;
            comboTimeFrame.SelectedItem = comboTimeFrame.Items.OfType<ComboBoxItem>().FirstOrDefault(i => (TimeFrameType)i.Tag == timeFrame);
            selecting = false;
        }

        double SelectedThickness
        {
            get
            {
                var item = AnnotationThickness.SelectedItem as ComboBoxItem;
                return item == null ? 1 : double.Parse((string)item.Tag);
            }
        }

        /// <summary>Cursor buttons show the current mode; drawing buttons are released.</summary>
        void UpdateModeButtons()
        {
            SimpleModeButton.IsChecked = Manager.CurrentModifier == ModifierType.Simple;
            CrosshairModeButton.IsChecked = Manager.CurrentModifier == ModifierType.Crosshair;
            RolloverModeButton.IsChecked = Manager.CurrentModifier == ModifierType.Rollover;
            foreach (var button in new[] { LineToolButton, VerticalLineToolButton, HorizontalLineToolButton, UpArrowToolButton, DownArrowToolButton, BoxToolButton, TextToolButton })
                button.IsChecked = false;
        }

        // Raised when a drawing is finished or the mode changes.
        void Manager_AnnotationCreated(object sender)
        {
            UpdateModeButtons();
        }

        void comboTimeFrame_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = comboTimeFrame.SelectedItem as ComboBoxItem;
            if (selecting || Manager == null || item == null)
                return;
            ChartParams.TimeFrame = (TimeFrameType)item.Tag;
            ChartParams.From = ChartCreateParams.DefaultFrom(ChartParams.TimeFrame);
            if (NeedHistoryData != null)
                NeedHistoryData(this, ChartParams);
        }

        void PriceSeriesType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = PriceSeriesType.SelectedItem as ComboBoxItem;
            if (Manager == null || item == null)
                return;
            Manager.ChangePriceSeriesStyle(new ChartSeries() { Style = (ViewSeriesStyle)item.Tag, Thickness = Manager.PriceChart.Series[0].Thickness });
        }

        void ThemeCheckBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Manager != null && ThemeCheckBox.SelectedItem != null)
                Manager.ChangeTheme((string)ThemeCheckBox.SelectedItem);
        }

        /// <summary>A theme made in the theme editor is listed as "Своя тема" and applied.</summary>
        void ThemeCreateButton_Click(object sender, RoutedEventArgs e)
        {
            var creater = new ThemeCreaterWindow() { Owner = this };
            creater.ThemeCreated += theme =>
            {
                MyThemeManager.ThemeDictionary[OwnThemeName] = theme;
                if (!ThemeCheckBox.Items.Contains(OwnThemeName))
                    ThemeCheckBox.Items.Add(OwnThemeName);
                if (Equals(ThemeCheckBox.SelectedItem, OwnThemeName))
                    Manager.ChangeTheme(OwnThemeName);
                else
                    ThemeCheckBox.SelectedItem = OwnThemeName;
            };
            creater.Show();
        }

        void CursorModeButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender == CrosshairModeButton)
                Manager.ChangeToCrosshairModifier();
            else if (sender == RolloverModeButton)
                Manager.ChangeToRolloverModifier();
            else
                Manager.ChangeToSimpleModifier();
            UpdateModeButtons();
        }

        /// <summary>
        /// Starts drawing with the pressed tool; pressing it again goes back to the cursor mode.
        /// The button stays down until the drawing is finished.
        /// </summary>
        void DrawingToolButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (ToggleButton)sender;
            bool start = button.IsChecked == true;
            UpdateModeButtons();
            if (!start)
            {
                Manager.AllToCurrentModifier();
                return;
            }
            button.IsChecked = true;
            if (button == LineToolButton)
                Manager.ChangeToLineAnotationCreaterModifier();
            else if (button == VerticalLineToolButton)
                Manager.ChangeToVerticalLineAnotationCreaterModifier();
            else if (button == HorizontalLineToolButton)
                Manager.ChangeToHorizontalAnotationCreaterModifier();
            else if (button == UpArrowToolButton)
                Manager.ChangeToUpArrowAnotationCreaterModifier();
            else if (button == DownArrowToolButton)
                Manager.ChangeToDownArrowAnotationCreaterModifier();
            else if (button == BoxToolButton)
                Manager.ChangeToBoxAnotationCreaterModifier();
            else
                Manager.ChangeToTextAnotationCreaterModifier();
        }

        void AnnotationColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (Manager != null)
                Manager.ChangeColorOfAnnotation(e.NewValue);
        }

        void AnnotationThickness_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Manager != null)
                Manager.ChangeThicknessOfAnnotation(SelectedThickness);
        }

        void RemoveAnnotationButton_Click(object sender, RoutedEventArgs e)
        {
            Manager.RemoveSelectedAnnotation();
        }

        void AddIndicatorButton_Click(object sender, RoutedEventArgs e)
        {
            new IndicatorWindow(Manager) { Owner = this }.ShowDialog();
        }

        /// <summary>Shows or hides the trade arrows, those drawn already and those to come.</summary>
        void TradesCheckBox_Changed(object sender, RoutedEventArgs e)
        {
            if (Manager == null)
                return;
            var visibility = TradesCheckBox.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
            Manager.PriceChart.annotMaster.tradesVisible = visibility;
            foreach (var path in Manager.PriceChart.annotMaster.tradeIndicators)
                path.Visibility = visibility;
        }

        /// <summary>Ends manual Y scaling: every Y axis fits its data again.</summary>
        void button_autoY_Click(object sender, RoutedEventArgs e)
        {
            foreach (var area in new[] { Manager.PriceChart }.Concat(Manager.SecondaryCharts))
                foreach (var axis in area.ChartControl.YAxes)
                    axis.AutoRange = AutoRange.Always;
            button_autoY.Content = "A";
            button_autoY.ToolTip = "Автоматическое масштабирование";
        }

        // A minimised chart renders at low priority.
        void Window_StateChanged(object sender, EventArgs e)
        {
            if (Manager != null)
                Manager.ChangePriority(WindowState == WindowState.Minimized ? RenderPriority.Low : RenderPriority.Normal);
        }
    }
}
