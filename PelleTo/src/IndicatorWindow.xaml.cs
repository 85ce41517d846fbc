/*
 * Dialog where the user picks an indicator series, its parameters, a parent series, a target chart
 * area and the drawing style, and then adds the indicator to the chart. Choosing an indicator
 * reloads the parameter, parent and style controls and clears the area choice. Choosing a parent
 * fills the area list for that parent and indicator. The create button validates the input and
 * then adds a single series, or a wrapper with its child series, either to the chosen area or to a
 * new chart. After that the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Windows.Navigation;
using System.Diagnostics;

namespace PelleTo
{
    /// <summary>
    /// Окно работы с индикаторами
    /// </summary>
    public partial class IndicatorWindow : Window
    {
        /// <summary>
        /// Ссылка на менеджер функциональности программы
        /// </summary>
        FunctionalityMaster Manager;

        /// <summary>
        /// Контрол параметров
        /// </summary>
        ParamList paramList;

        /// <summary>
        /// Контрол выбора серии
        /// </summary>
        ParentSeriesSelectorControl ParentSelect;

        /// <summary>
        /// Контрол выбора области
        /// </summary>
        AreaSelectControl AreaControl;

        /// <summary>
        /// Indicator currently chosen in IndicatorSelect; null until the first selection event.
        /// </summary>
        Series.ISeriesNode SelectedSeries;

        OtherParamContol otherParamContol;

        /// <summary>
        /// Trade records shared from the data manager; the same list is handed to IndicatorSelect.
        /// </summary>
        public BindingList<TradingCoreLib.TradesRecord> trades;

        /// <summary>
        /// Создание окна
        /// </summary>
        public IndicatorWindow(FunctionalityMaster f)
        {
            Manager = f;
            trades = Manager.DataManager.Trades;
            // IndicatorSelect is declared in XAML, so it can only be used after
            // InitializeComponent.
            InitializeComponent();

            IndicatorSelect.trades = this.trades;
            IndicatorSelect.OnSelectedSeriesChanged += new IndicatorSelectControl.SelectedSeriesChanged(s_OnSelectedSeriesChanged);

            // The parameter list starts out bound to the first price chart series' data node and
            // is reloaded on each indicator selection.
            paramList = new ParamList(f.PriceChart.Series[0].DataNode);
            System.Windows.Controls.Grid.SetRow(paramList, 3);
            paramList.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            MainGrid.Children.Add(paramList);

            otherParamContol = new OtherParamContol();
            System.Windows.Controls.Grid.SetRow(otherParamContol, 3);
            System.Windows.Controls.Grid.SetColumn(otherParamContol, 1);
            System.Windows.Controls.Grid.SetColumnSpan(otherParamContol, 2);
            otherParamContol.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            MainGrid.Children.Add(otherParamContol);

            ParentSelect = new ParentSeriesSelectorControl(f);
            // A parent choice repopulates the area control, which s_OnSelectedSeriesChanged
            // empties.
            ParentSelect.OnSelectedSeriesChanged += new ParentSeriesSelectorControl.SelectedSeriesChanged(ParentSelect_OnSelectedSeriesChanged);
            Grid.SetColumn(ParentSelect, 1);
            Grid.SetRow(ParentSelect, 1);
            MainGrid.Children.Add(ParentSelect);

            AreaControl = new AreaSelectControl(f);
            Grid.SetColumn(AreaControl, 2);
            Grid.SetRow(AreaControl, 1);
            MainGrid.Children.Add(AreaControl);
        }

        void ParentSelect_OnSelectedSeriesChanged(Series.ISeriesNode series)
        {
            // The offered areas depend on both the chosen parent and the indicator selected
            // earlier.
            AreaControl.Reload(series,SelectedSeries);
        }

        /// <summary>
        /// Метод, вызываемый при изменении выбранной серии в контроле выбора серий
        /// </summary>
        void s_OnSelectedSeriesChanged(Series.ISeriesNode series)
        {
            paramList.Reload(series);
            ParentSelect.Reload(series);
            otherParamContol.Reload(series);
            
            // The previous area choice may not fit the new indicator, so it is cleared until a
            // parent is picked again.
            AreaControl.Clear();
            SelectedSeries = series;
        }

        /// <summary>
        /// Взять созданую серию
        /// </summary>
        public ChartSeries MakeSeries()
        {
            
            // Links the selected series to the chosen parent, reloads its options and sets which
            // OHLC value it reads. Then it wraps the series in a ChartSeries styled from
            // otherParamContol.
            OHLCFromType mode;
            Series.ISeriesNode parSeries = ParentSelect.GetSelectedParent(out mode);
            SelectedSeries.SetParent(parSeries);
            SelectedSeries.ReloadOption();
            SelectedSeries.OHLC = mode;

            return new ChartSeries(SelectedSeries)
                {
                    Style = otherParamContol.GetStyle(),
                    Color=otherParamContol.SelectedColor,
                    Color2=otherParamContol.SelectedColor2,
                    BandColor=otherParamContol.SelectedBandColor,
                    BandColor2=otherParamContol.SelectedBandColor2,
                    Thickness = (int)otherParamContol.SelectedThickness
                };
        }

        /// <summary>
        /// Клик по кнопке "создать"
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs only when a series with parameters is selected. With no selection,
            // the SelectedSeries access below throws, and the catch shows the fill-all-fields
            // message.
            if (SelectedSeries != null && SelectedSeries.Param != null)
            {
                if (!SelectedSeries.Param.ValidateData())
                { MessageBox.Show("Заполните поля правильно"); return; }

                if (SelectedSeries.GetType() == typeof(Series.PlanimertyWrapper))
                {
                    // For this wrapper the start period must be below the end period; equal values
                    // are rejected too. Values come from paramList, which holds the selected
                    // series.
                    if (paramList.Series.Param.GetParametr("Начальный период").GetInt() >= paramList.Series.Param.GetParametr("Конечный период").GetInt())
                    { MessageBox.Show("Конечный период должен быть больше начального!"); return; }
                }
            }

            try
            {
                ChartArea area = AreaControl.GetSelectedArea();

                // A single series goes through MakeSeries. A wrapper gets one ChartSeries for
                // itself plus one for each child.
                if (SelectedSeries.SingleSeries)
                {
                    // With no area chosen, a new chart is created for the series.
                    if (area == null)
                    {
                        
                        Manager.CreateNewChart(MakeSeries());
                        Manager.AllToCurrentModifier();
                    }
                    else
                    { 
                        area.AddIndicator(MakeSeries()); 
                    }
                }
                else
                {
                    if (area == null)
                    {
                        // Here the OHLC mode is set on the wrapper before its options are reloaded
                        // and its parent is set.
                        Series.Wrapper wrap = SelectedSeries as Series.Wrapper;

                        OHLCFromType mode;
                        Series.ISeriesNode parSeries = ParentSelect.GetSelectedParent(out mode);
                        wrap.OHLC = mode; wrap.ReloadOption();
                        wrap.SetParent(parSeries);

                        Series.ISeriesNode ind = wrap.Series[0];

                        // The children are parented to the wrapper, so they are computed from it
                        // rather than from the chosen parent.
                        wrap.SetParentToAll(wrap);

                        // The first child always uses style entry 0; the loop below starts at
                        // child 1.
                        ChartSeries series = new ChartSeries(ind)
                        {
                            Style = otherParamContol.Values[0].Style,
                            Color=otherParamContol.Values[0].Color,
                            Color2=otherParamContol.SelectedColor2,
                            BandColor=otherParamContol.SelectedBandColor,
                            BandColor2=otherParamContol.SelectedBandColor2,
                            Thickness = (int)otherParamContol.Values[0].Thikness
                        };

                        // A new chart titled with the wrapper's name becomes the target area.
                        area = Manager.CreateNewChart(wrap.Name);
                        Manager.AllToCurrentModifier();


                        // The wrapper's own series is drawn in BlueViolet and named after the
                        // wrapper.
                        ChartSeries wrapSeries = new ChartSeries(wrap)
                        {
                            Color = Colors.BlueViolet,
                            Name = wrap.Name
                        };

                        List<ChartSeries> cses = new List<ChartSeries>();

                        cses.Add(series);
                        for (int i = 1; i < wrap.Series.Count; i++)
                        {
                            Series.ISeriesNode s = wrap.Series[i];
                            // Children beyond the style entries fall back to entry 0. With 3
                            // children and 2 entries, child 2 uses entry 0.
                            int index = i >= otherParamContol.Values.Count ? 0 : i;
                            series = new ChartSeries(s)
                            {
                                Style = otherParamContol.Values[index].Style,
                                Color = otherParamContol.Values[index].Color,
                                Color2 = otherParamContol.SelectedColor2,
                                BandColor = otherParamContol.SelectedBandColor,
                                BandColor2 = otherParamContol.SelectedBandColor2,
                                Thickness = (int)otherParamContol.Values[index].Thikness
                            };
                            cses.Add(series);
                        }

                        area.AddIndicator(wrapSeries, cses);
                    }
                    else
                    {
                        // With an existing area, the OHLC mode is set on each child in the loop
                        // instead of on the wrapper.
                        Series.Wrapper wrap = SelectedSeries as Series.Wrapper;
                        wrap.ReloadOption();
                        OHLCFromType mode;
                        Series.ISeriesNode parSeries = ParentSelect.GetSelectedParent(out mode);
                        wrap.SetParent(parSeries);
                        wrap.SetParentToAll(wrap);

                        ChartSeries series;
                        List<ChartSeries> cses = new List<ChartSeries>();

                        ChartSeries wrapSeries = new ChartSeries(wrap)
                        {
                            Color = Colors.BlueViolet,
                            Name = wrap.Name
                        };

                        for (int i = 0; i < wrap.Series.Count; i++)
                        {
                            Series.ISeriesNode s = wrap.Series[i];
                            s.OHLC = mode;
                            int index = i >= otherParamContol.Values.Count ? 0 : i;
                            series = new ChartSeries(s)
                            {
                                Style = otherParamContol.Values[index].Style,
                                Color = otherParamContol.Values[index].Color,
                                Color2 = otherParamContol.SelectedColor2,
                                BandColor = otherParamContol.SelectedBandColor,
                                BandColor2 = otherParamContol.SelectedBandColor2,
                                Thickness = (int)otherParamContol.Values[index].Thikness
                            };
                            cses.Add(series);
                        }
                        area.AddIndicator(wrapSeries, cses);
                    }
                }
            }
            catch { MessageBox.Show("Заполните все поля"); return; }
            this.Close();
        }

        void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's absolute URI is handed to Process.Start. Marking the event handled stops
            // the window from navigating itself.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
