/*
 * Shows a dialog that edits one chart series. The constructor builds a parameter editor and a
 * style editor from the series' data node and places them side by side in row 1 of MainGrid.
 * Saving first validates the parameters and then takes one of two paths. For most indicators the
 * node gets the new parameters in place, its child series are re-linked and restyled, and its data
 * is recomputed and redrawn. For the one indicator ID tested in the save handler, the series is
 * removed from the area, rebuilt with fresh ChartSeries objects for it and its children, and added
 * back as a new indicator. Both paths end by reloading the area's series list panel and closing
 * the window.
 */
using PelleTo.Series;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PelleTo
{   
    public partial class IndicatorOptionsWindow : Window
    {
        /// <summary>
        /// Parameter editor; its SelectedParamList becomes the node's Param on save.
        /// </summary>
        ParamList paramList;
        /// <summary>
        /// Style editor whose Values holds one entry per drawn line; entry 0 always styles the main
        /// series.
        /// </summary>
        OtherParamContol otherParamContol;
        ChartArea parentArea;

        ChartSeries SelectedSeries;
        
        /// <summary>
        /// The node's Param is reassigned only in the save handler, so the constructor only fills
        /// the editors.
        /// </summary>
        public IndicatorOptionsWindow(ChartSeries series, ChartArea area) {
            InitializeComponent();
            this.Title = series.Name;
            this.SelectedSeries = series;
            this.parentArea = area;
            paramList = new ParamList(series.DataNode);
            paramList.CopyAndReload(series.DataNode);
            otherParamContol = new OtherParamContol();
            otherParamContol.Reload(series.DataNode, area);

            Grid.SetRow(paramList, 1);
            Grid.SetRow(otherParamContol, 1);

            Grid.SetColumn(paramList, 0);
            Grid.SetColumn(otherParamContol, 1);

            MainGrid.Children.Add(paramList);
            MainGrid.Children.Add(otherParamContol);
        }

        /// <summary>
        /// Each failed check shows a message and returns with the window still open, before
        /// anything on the node is touched.
        /// </summary>
        private void SaveSettingsButton_Click(object sender, RoutedEventArgs e) {
            if (!paramList.Validate()) {
                MessageBox.Show("Неправильно введены параметры");
                return;
            }
            // The type is compared exactly, so subclasses of PlanimertyWrapper skip this check; a
            // start of 10 with an end of 10 is rejected because the end must be strictly greater.
            if (this.SelectedSeries.DataNode.GetType() == typeof(PlanimertyWrapper)
                && paramList.SelectedParamList.GetParametr("Начальный период").GetInt() >= paramList.SelectedParamList.GetParametr("Конечный период").GetInt()) {
                MessageBox.Show("Конечный период должен быть больше начального!");
                return;
            }

            if (!(this.SelectedSeries.DataNode.IndicatorID == "Планиметрия")) {
                Wrapper wrapper = this.SelectedSeries.DataNode as Wrapper;
                SelectedSeries.DataNode.Param = paramList.SelectedParamList;

                // The child nodes are captured before OverrideOptionts, so each old node can later
                // be passed to ChangeSeriesNode together with the node now at the same index.
                List<ISeriesNode> oldChildNodes = new List<ISeriesNode>();
                if (wrapper != null) {
                    for (int i = 0; i < wrapper.Series.Count; i++)
                    {
                        oldChildNodes.Add(wrapper.Series[i]);
                    }
                }

                if (wrapper != null)
                {
                    wrapper.OverrideOptionts();
                }
                else {
                    SelectedSeries.DataNode.ReloadOption();
                }

                parentArea.ChangeSeriesStyle(SelectedSeries.DataNode, new ChartSeries() { Style = otherParamContol.Values[0].Style, Color = otherParamContol.Values[0].Color, Color2 = otherParamContol.SelectedColor2,
                BandColor = otherParamContol.SelectedBandColor, BandColor2 = otherParamContol.SelectedBandColor2, Thickness = (int)otherParamContol.Values[0].Thikness});

                if (wrapper != null)
                {
                    for (int i = 0; i < wrapper.Series.Count; i++)
                    {
                        // When there are more child series than style entries, the extra children
                        // reuse entry 0; three children and two entries give indices 0, 1 and 0.
                        int paramInd = i >= otherParamContol.Values.Count ? 0 : i;
                        ISeriesNode node = wrapper.Series[i];
                        ChartSeries style = new ChartSeries() { Style = otherParamContol.Values[paramInd].Style, Color = otherParamContol.Values[paramInd].Color, Color2 = otherParamContol.SelectedColor2,
                                    BandColor = otherParamContol.SelectedBandColor, BandColor2 = otherParamContol.SelectedBandColor2, Thickness = (int)otherParamContol.Values[paramInd].Thikness};
                        parentArea.ChangeSeriesNode(oldChildNodes[i], node);
                        parentArea.ChangeSeriesStyle(node, style);
                    }
                }
                // The node is cleared and then recomputed from its parent's data, so the redraw
                // shows values for the new parameters.
                SelectedSeries.DataNode.Clear();
                SelectedSeries.DataNode.UpdateData(SelectedSeries.DataNode.Parent.Data);
                parentArea.RedrawSeriesAndChildren(SelectedSeries);
            }
            else {
                // The parent is captured before the series is removed from the area and is
                // attached again to the rebuilt wrapper below.
                ISeriesNode parent = this.SelectedSeries.DataNode.Parent;
                this.parentArea.SeriesPanel_OnSeriesRemove(this.parentArea, this.SelectedSeries);
                SelectedSeries.DataNode.Param = this.paramList.SelectedParamList;
                SelectedSeries.DataNode.ReloadOption();
                SelectedSeries.DataNode.Clear();
                SelectedSeries.DataNode.UpdateData(SelectedSeries.DataNode.Parent.Data);
                // This branch treats the node as a Wrapper; it is linked back to the saved parent
                // before new ChartSeries objects are made for it and its children.
                Wrapper pwrapper = this.SelectedSeries.DataNode as Wrapper;
                pwrapper.SetParent(parent);
                pwrapper.SetParentToAll(pwrapper);
                ChartSeries mainChartSeries = new ChartSeries(pwrapper) { Name = pwrapper.Name };
                List<ChartSeries> childChartSeries = new List<ChartSeries>();
                for (int i = 0; i < pwrapper.Series.Count; i++)
                {
                    // The same fallback to style entry 0 as in the other branch.
                    int paramInd = i >= otherParamContol.Values.Count ? 0 : i;
                    ChartSeries ser = new ChartSeries(pwrapper.Series[i]) { Style = otherParamContol.Values[paramInd].Style, Color = otherParamContol.Values[paramInd].Color, Color2 = otherParamContol.SelectedColor2, 
                                    BandColor = otherParamContol.SelectedBandColor, BandColor2 = otherParamContol.SelectedBandColor2, Thickness = (int)otherParamContol.Values[paramInd].Thikness};
                        childChartSeries.Add(ser);
                }
                this.parentArea.AddIndicator(mainChartSeries, childChartSeries);
            }
            parentArea.ReloadSeriesListPanel();
            this.Close();
        }
    }
}
