/*
 * Captures the chart window's layout, control selections, series tree and per-area annotations
 * into one object, and converts that object to an XML string and back. SerializeMaster.Fill reads
 * the window and the FunctionalityMaster. It builds a TreeElement for the series and one
 * AreaElement per chart area: the price chart at index 0, then each secondary chart at 1, 2 and so
 * on. Save runs XmlSerializer over the filled object, and Load copies a parsed one onto this
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Media;
using PelleTo.Series;

namespace PelleTo
{
	[Serializable]
	public struct SThickness
	{
		public double Top;
		public double Bottom;
		public double Left;
		public double Right;

		/// <summary>
		/// Arguments run top, bottom, left, right, unlike Thickness(left, top, right, bottom); the
		/// conversion to Thickness below puts them back in that order.
		/// </summary>
		public SThickness(double top, double bottom, double left, double right)
		{
			Top = top;
			Bottom = bottom;
			Left = left;
			Right = right;
		}

		public SThickness(Thickness thickness) : this(thickness.Top, thickness.Bottom, thickness.Left, thickness.Right)
		{
		}

		public static implicit operator SThickness(Thickness thickness)
		{
			return new SThickness(thickness);
		}

		public static implicit operator Thickness(SThickness thickness)
		{
			return new Thickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
		}
	}

	[Serializable]
	public struct Colour
	{
		public byte A;
		public byte R;
		public byte G;
		public byte B;

		public Colour(byte a, byte r, byte g, byte b)
		{
			A = a;
			R = r;
			G = g;
			B = b;
		}

		public Colour(Color color) : this(color.A, color.R, color.G, color.B)
		{
		}

		public static implicit operator Colour(Color color)
		{
			return new Colour(color);
		}

		/// <summary>
		/// Only the four byte channels are kept, and FromArgb rebuilds the Color from them.
		/// </summary>
		public static implicit operator Color(Colour colour)
		{
			return Color.FromArgb(colour.A, colour.R, colour.G, colour.B);
		}
	}

	[Serializable]
	public class AreaElement
	{
		public int indexInAreaList { get; set; }
		public List<AnnotationElement> Annotations { get; set; }

		public string Name { get; set; }
		public double Height { get; set; }

		/// <summary>
		/// Appends to Annotations without clearing it, so a second call on one instance lists each
		/// editable annotation again; Height keeps its earlier value when the area has fewer than
		/// two rows.
		/// </summary>
		public void Fill(ChartArea area, int index)
		{
			Name = area.Name;
			// Row 1 is read only when the area has that row.
			if (area.RowList.Count > 1)
				Height = area.RowList[1].ActualHeight;

			foreach (var ann in area.ChartControl.Annotations)
			if (ann.IsEditable)
				Annotations.Add(new AnnotationElement(ann));

			indexInAreaList = index;
		}

		public AreaElement()
		{
			Annotations = new List<AnnotationElement>();
		}
	}

	[Serializable]
	public class SerializeMaster
	{
		public TreeElement Tree { get; set; }
		public List<AreaElement> Areas { get; set; }

		public double SecondaryGridHeight { get; set; }
		public double MainChartAreaHeight { get; set; }

		public double WindowHeight { get; set; }
		public double WindowWidth { get; set; }
		public double WindowLeft { get; set; }
		public double WindowTop  { get; set; }
		public System.Windows.WindowState WindowState  { get; set; }
		
		public ChartCreateParams ChartParams { get; set; }
		public ModifierType Modifier { get; set; }		

		public bool? TradesCheckBoxChecked { get; set; }
        public System.Windows.Visibility priceLineVisible { get; set; }

		public int ThemeIndex { get; set; }
		public int TimeFrameIndex { get; set; }
		public int PriceChartStyleIndex { get; set; }

		public bool ToolBarCollapsed { get; set; }
		public bool ScrollCollapsed { get; set; }


		public void Fill(FunctionalityMaster funcMaster, PelleToWindow window)
		{
			ThemeIndex = window.ThemeCheckBox.SelectedIndex;
			TimeFrameIndex = window.comboTimeFrame.SelectedIndex;
			PriceChartStyleIndex = window.PriceSeriesType.SelectedIndex;
			ChartParams = window.ChartParams;

			WindowHeight = window.Height;
			WindowWidth = window.Width;
			WindowLeft = window.Left;
			WindowTop = window.Top;
			WindowState = window.WindowState;
			ScrollCollapsed = window.ScrollCollapsableSplitter.IsCollapsed;
			ToolBarCollapsed = window.ToolBarCollapsableSplitter.IsCollapsed;

			Modifier = funcMaster.CurrentModifier;
			TradesCheckBoxChecked = window.TradesCheckBox.IsChecked;

            priceLineVisible = funcMaster.PriceChart.PriceLine.Visibility;

			// Walks the series tree from the price chart's first series, which must exist.
			Tree.FillElement(funcMaster);

			AreaElement area = new AreaElement();
			area.Fill(funcMaster.PriceChart, 0);
			Areas.Add(area);

			// Secondary areas are numbered from 1 in SecondaryCharts order, the same numbers
			// TreeElement gives to series shown in those charts.
			int index = 1;
			// MainGrid needs at least five row definitions, or this indexer throws
			// ArgumentOutOfRangeException.
			MainChartAreaHeight = funcMaster.MainGrid.RowDefinitions[2].ActualHeight;
			SecondaryGridHeight = funcMaster.MainGrid.RowDefinitions[4].ActualHeight;

			foreach (var el in funcMaster.SecondaryCharts)
			{
				area = new AreaElement();
				area.Fill(el, index++);
				Areas.Add(area);
			}
		}

		/// <summary>
		/// GetBuffer returns the whole internal buffer, which is zero-filled past the written
		/// length; TrimEnd('\0') strips those trailing characters after decoding.
		/// </summary>
		public string Save()
		{
			var m_objStream = new MemoryStream();  
			var s = new XmlSerializer(typeof(SerializeMaster));  
			s.Serialize(m_objStream, this);  
			var m_objByte = m_objStream.GetBuffer();
			return Encoding.UTF8.GetString(m_objByte).TrimEnd('\0');
		}

		/// <summary>
		/// Deserialize builds a new object, so its properties are copied one by one onto this
		/// instance; a property added to the class is restored only once it is listed here.
		/// Malformed XML makes Deserialize throw InvalidOperationException.
		/// </summary>
		public void Load(string xmlConfiguration)
		{	
			var memStream = new MemoryStream(Encoding.UTF8.GetBytes(xmlConfiguration));
			var deserializer = new XmlSerializer(typeof(SerializeMaster));
			var deserialized = deserializer.Deserialize(memStream) as SerializeMaster;

			Areas = deserialized.Areas;
			Tree = deserialized.Tree;
			SecondaryGridHeight = deserialized.SecondaryGridHeight;
			MainChartAreaHeight = deserialized.MainChartAreaHeight;

			WindowHeight = deserialized.WindowHeight;
			WindowWidth = deserialized.WindowWidth;
			WindowLeft = deserialized.WindowLeft;
			WindowTop  = deserialized.WindowTop;
			ScrollCollapsed = deserialized.ScrollCollapsed;
			ToolBarCollapsed = deserialized.ToolBarCollapsed;
			WindowState  = deserialized.WindowState;

			ThemeIndex = deserialized.ThemeIndex;
			TimeFrameIndex = deserialized.TimeFrameIndex;
			ChartParams = deserialized.ChartParams;
			PriceChartStyleIndex = deserialized.PriceChartStyleIndex;

			Modifier = deserialized.Modifier;
			TradesCheckBoxChecked = deserialized.TradesCheckBoxChecked;

            priceLineVisible = deserialized.priceLineVisible;
		}

		/// <summary>
		/// Tree and Areas start non-null because Fill adds to them.
		/// </summary>
		public SerializeMaster()
		{
			Tree = new TreeElement();
			Areas = new List<AreaElement>();
		}
	}
}
