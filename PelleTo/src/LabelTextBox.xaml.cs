/*
 * Edits one series parameter as free text, labelled with its name and prefilled with its current
 * value. Each edit is passed to SetValue; on success the box gets a thin black border and the
 * error label is cleared, and on failure it gets a thick red border and a format error message.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace PelleTo
{
    /// <summary>
    /// Логика взаимодействия для LabelTextBox.xaml
    /// </summary>
    public partial class LabelTextBox : UserControl
    {
        PelleTo.Series.SeriesParametr Param;
        public LabelTextBox(PelleTo.Series.SeriesParametr param)
        {
            Param = param;
            InitializeComponent();
            label.Content = param.Name;
            textBox.Text = param.Value;
            // The handler is attached after the prefill, so the initial text is not validated.
            textBox.TextChanged += new TextChangedEventHandler(textBox_TextChanged);
        }

        void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Param.SetValue(textBox.Text))
            {
                textBox.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
                Errorlabel.Content = "";
                textBox.BorderThickness = new Thickness(1, 1, 1, 1);
            }
            else
            {
                textBox.BorderBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
                textBox.BorderThickness = new Thickness(2, 2, 2, 2);
                Errorlabel.Content = "Неправильный формат";
            }
        }
    }
}
