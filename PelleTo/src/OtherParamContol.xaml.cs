/*
 * Edits the display settings of one or more chart series: a style, a line thickness and up to four
 * colours. A Reload overload fills Values with one settings object per series and puts the series
 * names into SeriesPicker at matching indexes. Picking a series makes that entry CurrentSeries and
 * loads its fields into the style box, colour pickers and thickness control. The change handlers
 * then write each later edit straight back into CurrentSeries, so callers read the results from
 * Values. Band series also show the extra colour pickers and the Band style; other series hide
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using PelleTo.Series;

namespace PelleTo
{
    /// <summary>
    /// Interaction logic for OtherParamContol.xaml
    /// </summary>
    public partial class OtherParamContol : UserControl
    {
        public OtherParamContol()
        {
            InitializeComponent();
            // The five style entries are added in this order, so index 0 is Line, which later code
            // falls back to; the Band entry is later found by its Name text when it is added or
            // removed per series.
            var item = new OtherParamControlStyleItem()
            {
                Name = "Line",
                Style = ViewSeriesStyle.Line
            };
            StyleComboBox.Items.Add(item);
            Styles.Add(item);
            item = new OtherParamControlStyleItem()
            {
                Name = "Mountain",
                Style = ViewSeriesStyle.Mountain
            };
            StyleComboBox.Items.Add(item);
            Styles.Add(item);
            item = new OtherParamControlStyleItem()
            {
                Name = "Column",
                Style = ViewSeriesStyle.Column
            };
            StyleComboBox.Items.Add(item);
            Styles.Add(item);
            item = new OtherParamControlStyleItem()
            {
                Name = "Scatter",
                Style = ViewSeriesStyle.Scatter
            };
            StyleComboBox.Items.Add(item);
            Styles.Add(item);

            item = new OtherParamControlStyleItem()
            {
                Name = "Band",
                Style = ViewSeriesStyle.Band
            };
            StyleComboBox.Items.Add(item);
            Styles.Add(item);
            
            // CurrentSeries is still null here, so the style handler this selection raises writes
            // nothing.
            StyleComboBox.SelectedIndex = 0;

            Loaded += new RoutedEventHandler(OtherParamContol_Loaded);
        }

        /// <summary>
        /// Builds two palettes by walking round the colour wheel in six loops of 30-unit steps,
        /// each loop moving one channel while the other two keep their last values. The first walk,
        /// at full alpha, starts at red (255,0,0), raises blue, lowers red, raises green, lowers
        /// blue, raises red and lowers green, giving 8+8+8+8+8+7 = 47 colours. Pickers 2 and 3
        /// share that one collection; pickers 4 and 5 share a second one built by the same loops at
        /// alpha 60.
        /// </summary>
        void OtherParamContol_Loaded(object sender, RoutedEventArgs e)
        {
            System.Collections.ObjectModel.ObservableCollection<Xceed.Wpf.Toolkit.ColorItem> availableColors =
              new System.Collections.ObjectModel.ObservableCollection<Xceed.Wpf.Toolkit.ColorItem>();

            byte R = 255;
            byte G = 0;
            byte B = 0;

            // A loop counter keeps the value that failed its test, and the next loop uses it: this
            // loop leaves B at 240, the next leaves R at 15.
            for (B = 0; B < 220; B += 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 255 }, ""));
            }
            for (R = 255; R > 30; R -= 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 255 }, ""));
            }
            for (G = 0; G < 220; G += 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 255 }, ""));
            }
            for (B = 255; B > 30; B -= 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 255 }, ""));
            }
            for (R = 0; R < 220; R += 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 255 }, ""));
            }
            // This loop stops above 61, so it gives 7 colours (255 down to 75) where the others
            // give 8.
            for (G = 255; G > 61; G -= 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 255 }, ""));
            }

            ColorPicker2.AvailableColors = availableColors;
            ColorPicker3.AvailableColors = availableColors;

            // This walk begins from the channel values the first one ended on (R=240, G=45, B=15),
            // so its first sixteen entries have green 45 instead of 0 and its first eight have red
            // 240 instead of 255; from the green loop on, the colours match the first palette
            // apart from alpha.
            availableColors = new System.Collections.ObjectModel.ObservableCollection<Xceed.Wpf.Toolkit.ColorItem>();

            for (B = 0; B < 220; B += 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 60 }, ""));
            }
            for (R = 255; R > 30; R -= 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 60 }, ""));
            }
            for (G = 0; G < 220; G += 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 60 }, ""));
            }
            for (B = 255; B > 30; B -= 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 60 }, ""));
            }
            for (R = 0; R < 220; R += 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 60 }, ""));
            }
            for (G = 255; G > 61; G -= 30)
            {
                availableColors.Add(new Xceed.Wpf.Toolkit.ColorItem(new System.Windows.Media.Color() { R = R, G = G, B = B, A = 60 }, ""));
            }
            
            ColorPicker4.AvailableColors = availableColors;
            ColorPicker5.AvailableColors = availableColors;
        }

        /// <summary>
        /// The four colour properties each read their picker's current colour; the change handlers
        /// copy them into CurrentSeries.
        /// </summary>
        public System.Windows.Media.Color SelectedColor
        {
            get { return ColorPicker2.SelectedColor; }
        }

        public System.Windows.Media.Color SelectedColor2
        {
            get { return ColorPicker3.SelectedColor; }
        }

        public System.Windows.Media.Color SelectedBandColor
        {
            get { return ColorPicker4.SelectedColor; }
        }

        public System.Windows.Media.Color SelectedBandColor2
        {
            get { return ColorPicker5.SelectedColor; }
        }

        /// <summary>
        /// An empty thickness box reads as 1, the same as the default thickness in
        /// OtherParamControlValues.
        /// </summary>
        public double SelectedThickness
        {
            get
            {
                if (numericalUpDownUserControl1.Value.HasValue)
                    return (double)numericalUpDownUserControl1.Value.Value;
                else
                    return 1;
            }
        }

        /// <summary>
        /// SelectedItem is dereferenced, so this throws when nothing is selected; the constructor
        /// selects index 0 so there is a selection from the start.
        /// </summary>
        public ViewSeriesStyle GetStyle()
        {
            return ((OtherParamControlStyleItem)StyleComboBox.SelectedItem).Style;
        }

        /// <summary>
        /// The Values entry being edited; null until SeriesPicker first selects a series, and every
        /// change handler checks for that before writing.
        /// </summary>
        OtherParamControlValues CurrentSeries;

        private List<OtherParamControlStyleItem> Styles = new List<OtherParamControlStyleItem>();
        /// <summary>
        /// Entry i belongs to item i of SeriesPicker; Reload clears and fills both together, and
        /// SeriesPicker_SelectionChanged indexes this list by the picker's SelectedIndex.
        /// </summary>
        public List<OtherParamControlValues> Values = new List<OtherParamControlValues>();

        /// <summary>
        /// Reads the current settings of the series shown in area. Only Color, Thickness, Style and
        /// the band flag are copied, so Color2 and both band colours keep the
        /// OtherParamControlValues defaults. A node that is neither single-series nor a Wrapper
        /// returns with both lists empty and no selection made.
        /// </summary>
        public void Reload(ISeriesNode node, ChartArea area)
        {
            // Clearing the items drops the selection; the SelectionChanged handler returns early
            // on an empty list, so it never indexes Values while it is being cleared.
            SeriesPicker.Items.Clear();
            Values.Clear();

            if (node.SingleSeries)
            {
                ChartSeries cs = area.FindSeriesByNode(node);
                Values.Add(new OtherParamControlValues() { Color = cs.Color, Thikness = cs.Thickness, Style = cs.Style, IsBand = cs.DataNode.band });

                SeriesPicker.Items.Add(node.Name);
                SeriesPicker.IsEnabled = false;

            }
            else
            {
                Wrapper w = node as Wrapper;
                if (w == null)
                    return;

                // A Wrapper with several series gets one entry per child, in w.Series order, and
                // an enabled picker; with one series it is listed under the wrapper's own name and
                // the picker is disabled.
                if (w.NumberOfSeries > 1)
                {
                    foreach (ISeriesNode n in w.Series)
                    {
                        ChartSeries cs = area.FindSeriesByNode(n);
                        Values.Add(new OtherParamControlValues() { Color = cs.Color, Thikness = cs.Thickness, Style = cs.Style, IsBand = cs.DataNode.band });

                        SeriesPicker.Items.Add(n.Name);
                    }
                    SeriesPicker.IsEnabled = true;

                }
                else
                {
                    try
                    {
                        ChartSeries cs = area.FindSeriesByNode(w.Series[0]);
                        Values.Add(new OtherParamControlValues() { Color = cs.Color, Thikness = cs.Thickness, Style = cs.Style, IsBand = cs.DataNode.band });

                        SeriesPicker.Items.Add(w.Name);
                        SeriesPicker.IsEnabled = false;
                    }
                    catch (Exception e)
                    {
                        // A failure in finding or reading the first series is sent as an
                        // application exception message instead of propagating, and Reload still
                        // goes on to select index 0.
                        BrataTia.ApplicationMessaging.ApplicationExceptionMessage mess =
                            new BrataTia.ApplicationMessaging.ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (public void Reload(ISeriesNode node, ChartArea area)). \n " + e.ToString());
                        mess.Send();
                    }

                }

            }

            // Selecting index 0 runs SeriesPicker_SelectionChanged, which loads the first entry
            // into the editors.
            SeriesPicker.SelectedIndex = 0;
        }

        /// <summary>
        /// Takes the settings from the standard style table by series name rather than from a
        /// chart. Each entry is a new object filled from the returned one, so edits change Values
        /// and not the object GetStyle returned. Only the several-series branch copies Color2 and
        /// the band colours; the other branches leave them at the class defaults.
        /// </summary>
        public void Reload(ISeriesNode node)
        {
            SeriesPicker.Items.Clear();
            Values.Clear();

            if (node == null)
                return;

            if (node.SingleSeries)
            {
                OtherParamControlValues cs = StandartViewSeriesStyle.GetStyle(node.Name);
                Values.Add(new OtherParamControlValues() { Color = cs.Color, Thikness = cs.Thikness, Style = cs.Style, IsBand = cs.IsBand });

                SeriesPicker.Items.Add(node.Name);
                SeriesPicker.IsEnabled = false;

            }
            else
            {
                Wrapper w = node as Wrapper;
                if (w == null)
                    return;

                if (w.NumberOfSeries > 1)
                {
                    foreach (ISeriesNode n in w.Series)
                    {
                        OtherParamControlValues cs = StandartViewSeriesStyle.GetStyle(n.Name);
                        Values.Add(new OtherParamControlValues() { Color = cs.Color, Color2 = cs.Color2, BandColor = cs.BandColor, BandColor2 = cs.BandColor2, Thikness = cs.Thikness, Style = cs.Style, IsBand = cs.IsBand });

                        SeriesPicker.Items.Add(n.Name);
                    }
                    SeriesPicker.IsEnabled = true;

                }
                else
                {
                    OtherParamControlValues cs = StandartViewSeriesStyle.GetStyle(w.Name);
                    Values.Add(new OtherParamControlValues() { Color = cs.Color, Thikness = cs.Thikness, Style = cs.Style, IsBand = cs.IsBand });
                    SeriesPicker.Items.Add(w.Name);
                    SeriesPicker.IsEnabled = false;
                }

            }

            SeriesPicker.SelectedIndex = 0;
        }

        /// <summary>
        /// CurrentSeries is switched before the editors are set, so the change events those
        /// assignments raise write into the newly selected entry and not the previous one.
        /// </summary>
        private void SeriesPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            if (SeriesPicker.Items.Count == 0)
                return;

            CurrentSeries = Values[box.SelectedIndex];

            ColorPicker2.SelectedColor = CurrentSeries.Color;
            ColorPicker3.SelectedColor = CurrentSeries.Color2;
            ColorPicker4.SelectedColor = CurrentSeries.BandColor;
            ColorPicker5.SelectedColor = CurrentSeries.BandColor2;
            // The cast to int drops any fraction, so a thickness of 2.5 is shown as 2.
            numericalUpDownUserControl1.Value = (int)CurrentSeries.Thikness;

            if (CurrentSeries.IsBand)
            {
                OtherParamControlStyleItem item = new OtherParamControlStyleItem()
                {
                    Name = "Band",
                    Style = ViewSeriesStyle.Band
                };
                // A Band entry is added only when the list has none yet.
                if (!StyleComboBox.Items.OfType<OtherParamControlStyleItem>().Any(i => i.Name == "Band"))
                    StyleComboBox.Items.Add(item);
                // Band series show the second line colour and both band colour pickers with their
                // labels.
                ColorPicker3.Visibility = Visibility.Visible;
                ColorPicker4.Visibility = Visibility.Visible;
                ColorPicker5.Visibility = Visibility.Visible;
                label4.Visibility = Visibility.Visible;
                label5.Visibility = Visibility.Visible;
                label6.Visibility = Visibility.Visible;

            }
            else
            {
                // The loop breaks right after removing Band, because going on enumerating
                // StyleComboBox.Items after changing it would fail.
                foreach (OtherParamControlStyleItem i in StyleComboBox.Items)
                {
                    if (i.Name == "Band")
                    {
                        // Select index 0 first so the selection is not on the item being removed.
                        // That selection change writes Line into CurrentSeries.Style, so the
                        // stored style is kept aside and put back after the removal.
                        ViewSeriesStyle storedStyle = CurrentSeries.Style;
                        StyleComboBox.SelectedIndex = 0;
                        StyleComboBox.Items.Remove(i);
                        CurrentSeries.Style = storedStyle;
                        break;
                    }
                }
                // Hidden, not Collapsed, so the hidden pickers and labels keep their layout space.
                ColorPicker3.Visibility = Visibility.Hidden;
                ColorPicker4.Visibility = Visibility.Hidden;
                ColorPicker5.Visibility = Visibility.Hidden;
                label4.Visibility = Visibility.Hidden;
                label5.Visibility = Visibility.Hidden;
                label6.Visibility = Visibility.Hidden;
            }

            // Finds the entry whose Style matches the series; with no match item2 stays 0 and Line
            // is shown.
            int item2 = 0;
            foreach (OtherParamControlStyleItem c in StyleComboBox.Items)
            {
                if (c.Style == CurrentSeries.Style)
                {
                    item2 = StyleComboBox.Items.IndexOf(c);
                    break;
                }
            }
            StyleComboBox.SelectedIndex = item2;
            
        }

        /// <summary>
        /// Each handler here copies one editor value into CurrentSeries and does nothing before a
        /// series has been selected.
        /// </summary>
        private void numericalUpDownUserControl1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (CurrentSeries != null)
                CurrentSeries.Thikness = SelectedThickness;

        }

        /// <summary>
        /// Also runs when SeriesPicker_SelectionChanged moves the style selection, writing the
        /// shown style into the entry.
        /// </summary>
        private void StyleComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CurrentSeries != null)
                CurrentSeries.Style = GetStyle();
        }

        private void ColorPicker2_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (CurrentSeries != null)
                CurrentSeries.Color = SelectedColor;
        }

        private void ColorPicker3_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (CurrentSeries != null)
                CurrentSeries.Color2 = SelectedColor2;
        }

        private void ColorPicker4_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (CurrentSeries != null)
                CurrentSeries.BandColor = SelectedBandColor;
        }

        private void ColorPicker5_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (CurrentSeries != null)
                CurrentSeries.BandColor2 = SelectedBandColor2;
        }
    }

    /// <summary>
    /// One series' display settings. The initial values are what a Reload branch leaves in any
    /// field it does not copy: red and blue lines, and SandyBrown and Brown band fills at alpha 60
    /// of 255.
    /// </summary>
    public class OtherParamControlValues
    {
        public bool IsBand = false;
        public System.Windows.Media.Color Color = System.Windows.Media.Colors.Red;
        public System.Windows.Media.Color Color2 = System.Windows.Media.Colors.Blue;
        public System.Windows.Media.Color BandColor = System.Windows.Media.Color.FromArgb(60, Colors.SandyBrown.R, Colors.SandyBrown.G, Colors.SandyBrown.B);
        public System.Windows.Media.Color BandColor2 = System.Windows.Media.Color.FromArgb(60, Colors.Brown.R, Colors.Brown.G, Colors.Brown.B);
        public double Thikness = 1;
        public ViewSeriesStyle Style;
    }

    public class OtherParamControlStyleItem
    {
        /// <summary>
        /// The ComboBox shows this text for the item, and the Band entry is found by this Name when
        /// it is added or removed.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public string Name;
        public ViewSeriesStyle Style { get; set; }
    }
}
