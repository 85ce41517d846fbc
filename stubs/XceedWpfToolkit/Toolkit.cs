// Stand-in for the WPF toolkit of namespace Xceed.Wpf.Toolkit (not served here).
// Only what PelleTo uses: ColorPicker, IntegerUpDown and ColorItem, reachable from XAML
// through the toolkit's XAML namespace. ColorPicker is a drop-down of its AvailableColors and
// IntegerUpDown a text box that takes whole numbers.
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class ColorItem
    {
        public ColorItem(Color color, string name)
        {
            Color = color;
            Name = name;
        }

        public Color Color { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? Color.ToString() : Name;
        }
    }

    /// <summary>
    /// Derives from ComboBox in this stub and only lists AvailableColors, unlike the toolkit's
    /// ColorPicker, a control of its own with standard and recent colour lists and an advanced
    /// colour canvas.
    /// </summary>
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        ObservableCollection<ColorItem> availableColors;

        public ColorPicker()
        {
            // Without a palette of its own the picker offers the named WPF colours.
            AvailableColors = new ObservableCollection<ColorItem>(typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Select(p => new ColorItem((Color)p.GetValue(null, null), p.Name)));
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ObservableCollection<ColorItem> AvailableColors
        {
            get { return availableColors; }
            set
            {
                availableColors = value;
                ItemsSource = value;
            }
        }

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var item = SelectedItem as ColorItem;
            if (item != null)
                SelectedColor = item.Color;
        }
    }

    /// <summary>
    /// A plain TextBox in this stub, with no spin buttons and no Minimum, Maximum or Increment,
    /// unlike the toolkit's IntegerUpDown; Value follows typed whole numbers only.
    /// </summary>
    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (IntegerUpDown)d;
            string text = e.NewValue == null ? "" : e.NewValue.ToString();
            if (box.Text != text)
                box.Text = text;
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            int v;
            if (int.TryParse(Text, out v))
                Value = v;
            else if (Text.Trim() == "")
                Value = null;
        }
    }
}
