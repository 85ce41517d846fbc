/*
 * Shows one editor row per series parameter in stackPanel: a combo box row for MAType parameters
 * and a text box row for all others. CopyAndReload binds the rows to a new SeriesParametrList
 * built from the node's Param, which Validate then checks; Reload binds them to the node's own
 * parameter list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelleTo.Series;

namespace PelleTo
{
    /// <summary>
    /// Interaction logic for ParamList.xaml
    /// </summary>
    public partial class ParamList : UserControl
    {
        public ISeriesNode Series;
        public SeriesParametrList SelectedParamList { get; set; }
        public ParamList(ISeriesNode ser)
        {
            InitializeComponent();
        }

        public void CopyAndReload(ISeriesNode ser)
        {
            Series = ser;
            stackPanel.Children.Clear();
            SelectedParamList = new SeriesParametrList(ser.Param);
            if (SelectedParamList != null)
            {
                foreach (SeriesParametr item in SelectedParamList.ParameterList)
                {
                    if (item.Type != SeriesParametrType.MAType)
                    {
                        LabelTextBox box = new LabelTextBox(item);

                        stackPanel.Children.Add(box);
                    }
                    else
                    {
                        LabelComboBox box = new LabelComboBox(item);

                        stackPanel.Children.Add(box);
                    }
                }
            }
        }

        /// <summary>
        /// SelectedParamList is set only by CopyAndReload, so that call must come first; after
        /// Reload alone this checks whatever list an earlier CopyAndReload left, or fails if there
        /// was none.
        /// </summary>
        public bool Validate()
        { 
            return SelectedParamList.ValidateData();
        }

        /// <summary>
        /// A null node leaves the panel empty with Series null; a node without Param also gives an
        /// empty panel.
        /// </summary>
        public void Reload(ISeriesNode ser)
        {
            Series = ser;
            stackPanel.Children.Clear();
            if (ser == null)
                return;
            if (ser.Param != null)
            {
                foreach (SeriesParametr item in ser.Param.ParameterList)
                {
                    if (item.Type != SeriesParametrType.MAType)
                    {
                        LabelTextBox box = new LabelTextBox(item);

                        stackPanel.Children.Add(box);
                    }
                    else
                    {
                        LabelComboBox box = new LabelComboBox(item);

                        stackPanel.Children.Add(box);
                    }
                }
            }
        }
    }
}
