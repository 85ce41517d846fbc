/*
 * Keeps user-drawn annotations fixed to dates on a category (bar-index) X axis, and draws a price
 * marker, a price line and buy/sell trade arrows over a SciChart surface. Save and AddAnnotation
 * record each annotation's two ends as DateTime values, and the surface's Rendered event converts
 * those dates back to bar indices. Annotations whose dates map to index 0 are hidden and parked
 * until their start date maps to a positive index again. The map of visible annotations is emptied
 * after every render, so Save or AddAnnotation must run before the render that should reposition
 * those annotations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Model.DataSeries;
using System.Windows;
using System.Windows.Shapes;
using BrataTia.ApplicationMessaging;
using System.Windows.Controls;
using PelleTo.Templates;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Numerics.CoordinateCalculators;

namespace PelleTo
{
	public class AnnotationMaster
	{
		/// <summary>
		/// Annotation to the dates it should stay at; filled by Save and AddAnnotation, read and
		/// then cleared at the end of every surface_Rendered call.
		/// </summary>
		Dictionary<IAnnotation, AnnotationPair> visibleAnnotations = new Dictionary<IAnnotation, AnnotationPair>();
		/// <summary>
		/// Annotations hidden because a stored date mapped to index 0; unlike the visible map, kept
		/// across renders until reshown.
		/// </summary>
		Dictionary<IAnnotation, AnnotationPair> invisibleAnnotations = new Dictionary<IAnnotation, AnnotationPair>();

		private ToolTip ttrade = new ToolTip();
		/// <summary>
		/// Arrow i belongs to the i-th trade mark in trade-time order, so arrows are reused by
		/// position.
		/// </summary>
		public List<Path> tradeIndicators = new List<Path>();

		SciChartSurface parentSurface;
		public MainDataManager DataManager;

		/// <summary>
		/// Tells surface_Rendered to reposition annotations; if the calculator is unavailable the
		/// handler returns early, leaving this set and skipping price and trade drawing.
		/// </summary>
		bool needToRecount;

		public AxisMarkerAnnotation PriceMarker;
		public HorizontalLineAnnotation PriceLine;

		/// <summary>
		/// Applied only to trade arrows created after it is set.
		/// </summary>
		public Visibility tradesVisible;

		public AnnotationMaster(SciChartSurface surf)
		{
			parentSurface = surf;
			needToRecount = false;

			parentSurface.Rendered += new EventHandler<EventArgs>(surface_Rendered);
		}

		public void Save()
		{
			// The direct cast throws for a non-category axis; that is caught and reported, and
			// nothing is recorded.
			ICategoryCoordinateCalculator calc = null;
			try
			{
				calc = (ICategoryCoordinateCalculator)parentSurface.XAxis.GetCurrentCoordinateCalculator();
				if (calc == null)
				{
					needToRecount = false;
					return;
				}
			}
			catch (Exception ex)
			{
				new ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков AnnotationMaster.(public void Save()). \n "
					+ ex.ToString()
					+ "\n\n Значение Calc: \n" + (calc == null ? "null" : calc.ToString())).Send();
				needToRecount = false;
				return;
			}

			// Records only editable, shown annotations not already saved; their X values are bar
			// indices, e.g. X1 = 12 is stored as the date of bar 12.
			foreach (AnnotationBase annot in parentSurface.Annotations)
			{
				if (annot.IsEditable && !annot.IsHidden && !visibleAnnotations.ContainsKey(annot))
				{
					AnnotationPair pair = new AnnotationPair();
					pair.X1 = calc.TransformIndexToData(Convert.ToInt32(annot.X1));
					pair.X2 = calc.TransformIndexToData(Convert.ToInt32(annot.X2));
					
					visibleAnnotations.Add(annot, pair);
				}
			}
			needToRecount = true;
		}

		/// <summary>
		/// Takes dates directly; adding an annotation already in the visible map throws from
		/// Dictionary.Add.
		/// </summary>
		public void AddAnnotation(DateTime x1, DateTime x2, IAnnotation annotation, ChartArea parent)
		{
			AnnotationPair pair = new AnnotationPair();
			pair.X1 = x1;
			pair.X2 = x2;

			visibleAnnotations.Add(annotation, pair);
			parent.ChartControl.Annotations.Add(annotation);
		}

		/// <summary>
		/// Runs the render handler at once with null arguments instead of waiting for the next
		/// render.
		/// </summary>
		public void Recalc()
		{
			needToRecount = true;
			surface_Rendered(null, null);
		}


		private void surface_Rendered(object sender, EventArgs e)
		{
			if (needToRecount)
			{
				ICategoryCoordinateCalculator calc = null;
				try
				{
					// Unlike Save, uses "as", so a non-category axis gives null and the early
					// return below.
					calc = parentSurface.XAxis.GetCurrentCoordinateCalculator() as ICategoryCoordinateCalculator;
				}
				catch { }
				if (calc == null)
				{
					return;
				}
				foreach (AnnotationBase annot in parentSurface.Annotations)
				{
					if (invisibleAnnotations.ContainsKey(annot))
					{
						AnnotationPair tmp = invisibleAnnotations[annot];
						
						try
						{
							int index1 = calc.TransformDataToIndex(tmp.X1);
							int index2 = calc.TransformDataToIndex(tmp.X2);

							// Only the start index is tested: if a stored date first maps to 0 and
							// later, after more bars load, to 37, the annotation is moved there
							// and shown.
							if (index1 > 0)
							{
								invisibleAnnotations.Remove(annot);
								annot.X1 = index1;
								annot.X2 = index2;
								annot.Show();
							}
						}
						catch (Exception ex)
						{
							string calcstr = "\n\n Значение Calc: " + (calc == null ? "null" : calc.ToString());
							if (tmp != null)
							{
								calcstr += "\n tmp.X1: " + tmp.X1.ToString() + " , tmp.X2: " + tmp.X2.ToString();
							}
							else
							{
								calcstr += "\ntmp is null!!";
							}
							new ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (void surface_Rendered(object sender, EventArgs e)). \n "
								+ ex.ToString() +
								calcstr).Send();
						}
						
					}
					else if (visibleAnnotations.ContainsKey(annot))
					{
						AnnotationPair tmp = visibleAnnotations[annot];
						try
						{
							int index1 = calc.TransformDataToIndex(tmp.X1);
							int index2 = calc.TransformDataToIndex(tmp.X2);

							// Either end at index 0 hides the annotation and moves it to the
							// invisible map.
							if (index1 == 0 || index2 == 0)
							{
								annot.Hide();
								invisibleAnnotations.Add(annot, tmp);
							}
							else
							{
								annot.X1 = index1;
								annot.X2 = index2;
							}
						}
						catch (Exception ex)
						{
							string calcstr = "\n\n Значение Calc: \n" + (calc == null ? "null" : calc.ToString());
							if (tmp != null)
							{
								calcstr += "\n tmp.X1: " + tmp.X1.ToString() + " , tmp.X2: " + tmp.X2.ToString();
							}
							else
							{
								calcstr += "\ntmp is null!!";
							}
							new ApplicationExceptionMessage("PelleTo", "Ошибка в модуле графиков (void surface_Rendered(object sender, EventArgs e)). \n "
								+ ex.ToString() +
								calcstr).Send();
						}
					}
				}
				needToRecount = false;
			}
			// Runs on every render, so visible annotations are repositioned only in the pass right
			// after they were saved or added.
			visibleAnnotations.Clear();

			try
			{
				DrawPrice();
				DrawTrades();
			}
			catch { }
		}

		private void DrawPrice()
		{
			// Needs a non-empty first series; PriceLine is used whenever PriceMarker is set.
			if (PriceMarker != null && parentSurface.RenderableSeries[0].DataSeries.Count > 0)
			{
				Canvas.SetTop(PriceMarker, parentSurface.YAxes.First().GetCoordinate(PriceMarker.Y1) - PriceMarker.VerticalOffset);

				// Added to the axis canvas once; later renders only move it.
				if (!parentSurface.YAxes[0].ModifierAxisCanvas.Children.Contains(PriceMarker))
				{
					parentSurface.YAxes[0].ModifierAxisCanvas.Children.Add(PriceMarker);
				}

				Canvas.SetTop(PriceLine, parentSurface.YAxes.First().GetCoordinate(PriceLine.Y1) - 5);

				if (!parentSurface.ModifierSurface.Children.Contains(PriceLine))
				{
					parentSurface.ModifierSurface.Children.Add(PriceLine);
				}
			}
		}

		private void DrawTrades()
		{
			if (DataManager != null && parentSurface.RenderableSeries[0].DataSeries.Count > 0)
			{
				// Sorted by trade time so index i lines up with arrow i.
				List<MarkInfo> tInfo = DataManager.markInfos.Values.OrderBy(m => m.tradeTime).ToList();

				// The recount flag removes every arrow and its handlers so the list is rebuilt
				// from scratch; the flag is reset here.
				if (DataManager.recount)
				{
					foreach (Path path in tradeIndicators)
					{
						path.MouseEnter -= path_MouseEnter;
						path.MouseLeave -= path_MouseLeave;
						if (parentSurface.ModifierSurface.Children.Contains(path))
						{
							parentSurface.ModifierSurface.Children.Remove(path);
						}
					}
					tradeIndicators.Clear();
					DataManager.recount = false;
				}
				// Creates arrows only for new marks: with 3 arrows and 5 marks, two are made, a
				// buy arrow when buySell is "B" and a sell arrow otherwise.
				if (tradeIndicators.Count < tInfo.Count)
				{
					for (int i = tradeIndicators.Count; i < tInfo.Count; i++)
					{
						Path path = tInfo[i].buySell == "B" ? TemplateFactory.BuyArrowTemplate() : TemplateFactory.SellArrowTemplate();
						path.Visibility = tradesVisible;
						path.MouseEnter += new System.Windows.Input.MouseEventHandler(path_MouseEnter);
						path.MouseLeave += new System.Windows.Input.MouseEventHandler(path_MouseLeave);
						tradeIndicators.Add(path);
					}
				}
				for (int i = 0; i < tInfo.Count; i++)
				{
					tradeIndicators[i].DataContext = tInfo[i].DataContext;
					Canvas.SetTop(tradeIndicators[i], parentSurface.YAxes.First().GetCoordinate(tInfo[i].price));
					// Floors the trade time to the start of its timeframe bucket in seconds: with
					// TimeFrame 60, 10:15:42 becomes 10:15:00; a zero TimeFrame throws and is
					// swallowed by the caller.
					long time = tInfo[i].tradeTime.Ticks / TimeSpan.TicksPerSecond / (int)DataManager.TimeFrame * (int)DataManager.TimeFrame * TimeSpan.TicksPerSecond;
					DateTime datetime = new DateTime(time);
					Canvas.SetLeft(tradeIndicators[i], parentSurface.XAxis.GetCoordinate(datetime));

					if (!parentSurface.ModifierSurface.Children.Contains(tradeIndicators[i]))
					{
						parentSurface.ModifierSurface.Children.Add(tradeIndicators[i]);
					}
				}
			}
		}

		void path_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			ttrade.IsOpen = false;
		}

		/// <summary>
		/// One shared tooltip shows the hovered arrow's DataContext text.
		/// </summary>
		void path_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			ttrade.Content = ((Path)sender).DataContext.ToString();
			ttrade.IsOpen = true;
		}

	}

	/// <summary>
	/// The dates of an annotation's two X ends.
	/// </summary>
	class AnnotationPair
	{
		DateTime x1;
		DateTime x2;

		public DateTime X1
		{
			get
			{
				return x1;
			}
			set
			{
				x1 = value;
			}
		}
		public DateTime X2
		{
			get
			{
				return x2;
			}
			set
			{
				x2 = value;
			}
		}
	}

}
