/*
 * Edits one series parameter through a combo box labelled with the parameter name. For MAType
 * parameters it lists the names of MovingAvaregeType and preselects the one equal to the current
 * value. Every later choice is written back as text through SetValue.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace PelleTo
{
    /// <summary>
    /// Логика взаимодействия для LabelComboBox.xaml
    /// </summary>
    public partial class LabelComboBox : UserControl
    {

        PelleTo.Series.SeriesParametr Param;
        public LabelComboBox(PelleTo.Series.SeriesParametr param)
        {
            InitializeComponent();
            Param = param;
            label.Content = param.Name;
            if (param.Type == PelleTo.Series.SeriesParametrType.MAType)
            {
                foreach (string t in Enum.GetNames(typeof(PelleTo.Series.MovingAvaregeType)))
                {
                    comboBox.Items.Add(t);
                }
                // The match is exact string equality, so an unmatched value falls back to the
                // first name.
                if (comboBox.Items.Contains(param.Value))
                    comboBox.SelectedIndex = comboBox.Items.IndexOf(param.Value);
                else
                    comboBox.SelectedIndex = 0;
            }
            else
                comboBox.SelectedIndex = 0;
            // Subscribing after the initial selection keeps that preselection from calling
            // SetValue.
            comboBox.SelectionChanged += new SelectionChangedEventHandler(textBox_SelectionChanged);
        }

        void textBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox t = sender as ComboBox;
            Param.SetValue(t.SelectedValue.ToString());
        }
    }
}
