/*
 * Holds, for one chart area, a list of elements that each pair a main series with optional child
 * series. It builds a vertical StackPanel or a TreeViewItem from them, passes colour changes to
 * every element and re-raises each element's remove and collapse events as its own.
 */
using PelleTo.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelleTo
{
	public class SeriesListViewPanel
	{
		public List<SeriesListViewPanelElement> SeriesList;

		private ChartArea parentArea;

		public event RemoveSeriesDelegate OnSeriesRemove;
		public event CollapsedChanged CollapsedButtonClick;

		/// <summary>
		/// Last colour from SetColor, also given to elements added later.
		/// </summary>
		private Color CurrentColor;


		public void SetColor(Color stroke)
		{
			CurrentColor = stroke;
			foreach (SeriesListViewPanelElement elem in SeriesList)
			{
				elem.Stroke = stroke;
			}
		}

		public StackPanel GetPanel(Style buttonStyle)
		{
			StackPanel panel = new StackPanel();
			panel.Orientation = Orientation.Vertical;
			foreach (SeriesListViewPanelElement elment in SeriesList)
			{
				panel.Children.Add(elment.GetSeriesPanel(buttonStyle));
			}
			return panel;
		}


		/// <summary>
		/// Removes only the first element whose Contains accepts the series; does nothing if none
		/// does.
		/// </summary>
		public void RemoveSeries(ChartSeries serToRemove)
		{
			Predicate<SeriesListViewPanelElement> parentFind = delegate(SeriesListViewPanelElement x) { return x.Contains(serToRemove); };
			int index = SeriesList.FindIndex(parentFind);
			if (index >= 0)
			{
				SeriesList.RemoveAt(index);
			}
		}

		/// <summary>
		/// A null Children list leaves the element with just its main series.
		/// </summary>
		public void AddSeries(ChartSeries singleOrMainSeries, List<ChartSeries> Children = null)
		{
			SeriesListViewPanelElement newElemnt = new SeriesListViewPanelElement(parentArea);

			newElemnt.SetMainSeries(singleOrMainSeries);

			if (Children != null)
			{
				foreach (ChartSeries ser in Children)
				{
					newElemnt.AddChildSeries(ser);
				}
			}

			// Subscribing here lets the panel re-raise element events to its own listeners.
			newElemnt.CollapsedButtonClick += newElemnt_CollapsedButtonClick;
			newElemnt.OnSeriesRemove += newElemnt_OnSeriesRemove;
			newElemnt.Stroke = this.CurrentColor;
			SeriesList.Add(newElemnt);
		}

		/// <summary>
		/// Forwards the element's sender area unchanged; ignored when nobody subscribes.
		/// </summary>
		void newElemnt_OnSeriesRemove(ChartArea sender, ChartSeries sertoremove)
		{
			if (OnSeriesRemove != null)
			{
				OnSeriesRemove(sender, sertoremove);
			}
		}

		void newElemnt_CollapsedButtonClick()
		{
			if (CollapsedButtonClick != null)
			{
				CollapsedButtonClick();
			}
		}


		/// <summary>
		/// Elements returning null are left out, so the item may have no children under the area's
		/// name.
		/// </summary>
		public TreeViewItem GetTreeViewItem(PelleTo.Series.ISeriesNode indicatorSeries)
		{
			TreeViewItem ret = new TreeViewItem();
			ret.Header = parentArea.Name;
			foreach (SeriesListViewPanelElement elem in SeriesList)
			{
				TreeViewItem item = elem.GetTreeViewItem(indicatorSeries);
				if (item != null)
				{
					ret.Items.Add(item);
				}
			}
			return ret;
		}

		/// <summary>
		/// The area is handed to every element made in AddSeries.
		/// </summary>
		public SeriesListViewPanel(ChartArea area)
		{
			parentArea = area;
			SeriesList = new List<SeriesListViewPanelElement>();
		}

	}
}
