/*
 * Mirrors the tree of series nodes, rooted at the price chart's first series, as serializable
 * records. Each record holds a node's colours, thickness, style, parameters and the chart area it
 * is drawn in. FillElement recurses depth-first over each node's Children, using FindChartSeries
 * to find the displayed ChartSeries whose look it copies. Save and Load convert the tree to XML
 * and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Media;
using System.Xml.Serialization;
using PelleTo.Series;

namespace PelleTo
{
	[Serializable]
	public class TreeElement
	{
		public List<TreeElement> Children { get; set; }
		
		public Color Color { get; set; }
		public Color Color2 { get; set; }

		public Color BandColor { get; set; }
		public Color BandColor2 { get; set; }
		public int Thickness { get; set; }

		public int AreaIndex { get; set; }

		public string IndicatorID { get; set; }
		public ViewSeriesStyle Style { get; set; }

		public SeriesParametrList Parameters { get; set; }
		public OHLCFromType OHLC { get; set; }

		public void FillElement(FunctionalityMaster master)
		{
			FillElement(master, master.PriceChart.Series[0].DataNode, this);
		}

		/// <summary>
		/// Colours, thickness, style and area come from the displayed ChartSeries, while Parameters
		/// and OHLC are read from the node itself.
		/// </summary>
		private void FillElement(FunctionalityMaster master, ISeriesNode series, TreeElement element)
		{
			int seriesNumber;
			ChartSeries currentSeries = FindChartSeries(master, series, out seriesNumber);

			element.Color = currentSeries.Color;
			element.Color2 = currentSeries.Color2;
			element.BandColor = currentSeries.BandColor;
			element.BandColor2 = currentSeries.BandColor2;
			element.Thickness = currentSeries.Thickness;
			element.IndicatorID = currentSeries.DataNode.IndicatorID;
			element.AreaIndex = seriesNumber;
			element.Style = currentSeries.Style;
			element.Parameters = series.Param;
			element.OHLC = series.OHLC;

			foreach (var child in series.Children)
			{
				TreeElement newElement = new TreeElement();
				FillElement(master, child, newElement);
				element.Children.Add(newElement);
			}
		}

		/// <summary>
		/// Secondary charts are searched before the price chart. With SecondaryCharts [A, B], a
		/// series found in B returns 2, because the counter starts at 1 and grows after each chart
		/// searched; a match in the price chart gives 0. A node shown nowhere gets the index of its
		/// Area in SecondaryCharts plus 1, or 0 if that Area is not among them, and a new
		/// ChartSeries built from the node supplies its colours.
		/// </summary>
		private ChartSeries FindChartSeries(FunctionalityMaster master, ISeriesNode series, out int seriesNumber)
		{
			seriesNumber = 1;
			foreach (var area in master.SecondaryCharts)
			{
				foreach (var chartSeries in area.Series)
				if (chartSeries.DataNode == series)
					return chartSeries;
				seriesNumber++;
			}

			foreach (var chartSeries in master.PriceChart.Series)
			if (chartSeries.DataNode == series)
			{
				seriesNumber = 0;
				return chartSeries;
			}

			seriesNumber = master.SecondaryCharts.IndexOf(series.Area);
			if (seriesNumber >= 0)
				seriesNumber++;
			else
				seriesNumber = 0;

			return new ChartSeries(series);
		}

		public string Save()
		{
			var m_objStream = new MemoryStream();  
			var s = new XmlSerializer(typeof(TreeElement));  
			s.Serialize(m_objStream, this);  
			var m_objByte = m_objStream.GetBuffer();
			return Encoding.UTF8.GetString(m_objByte).TrimEnd('\0');
		}

		/// <summary>
		/// Properties are copied one by one from the freshly deserialized instance, so a new
		/// property must be added here as well.
		/// </summary>
		public void Load(string xmlConfiguration)
		{
			var memStream = new MemoryStream(Encoding.UTF8.GetBytes(xmlConfiguration));
			var deserializer = new XmlSerializer(typeof(TreeElement));
			var deserialized = deserializer.Deserialize(memStream) as TreeElement;

			AreaIndex = deserialized.AreaIndex;
			Children = deserialized.Children;
			Color = deserialized.Color;
			Color2 = deserialized.Color2;
			BandColor = deserialized.BandColor;
			BandColor2 = deserialized.BandColor2;
			IndicatorID = deserialized.IndicatorID;
			Style = deserialized.Style;
			Thickness = deserialized.Thickness;
			Parameters = deserialized.Parameters;
			OHLC = deserialized.OHLC;
		}

		public TreeElement()
		{
			Children = new List<TreeElement>();
		}
	}
}
