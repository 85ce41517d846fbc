// Stand-in for Abt.Controls.SciChart.Visuals.RenderableSeries: series that hold their data series,
// style values and visibility, and answer hit tests. Nothing is drawn.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Abt.Controls.SciChart.Model.DataSeries;

namespace Abt.Controls.SciChart.Visuals.RenderableSeries
{
    public interface IRenderableSeries
    {
        IDataSeries DataSeries { get; set; }
        bool IsVisible { get; set; }
    }

    public abstract class BaseRenderableSeries : Control, IRenderableSeries
    {
        IDataSeries dataSeries;
        bool isVisible = true;

        protected BaseRenderableSeries()
        {
            StrokeThickness = 1;
            AntiAliasing = true;
        }

        /// <summary>A change of the data series or of its points makes the surface render again.</summary>
        public IDataSeries DataSeries
        {
            get { return dataSeries; }
            set
            {
                var old = dataSeries as IPointSource;
                if (old != null)
                    old.DataChanged -= Data_Changed;
                dataSeries = value;
                var data = value as IPointSource;
                if (data != null)
                    data.DataChanged += Data_Changed;
                Data_Changed(this, EventArgs.Empty);
            }
        }

        public new bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                Data_Changed(this, EventArgs.Empty);
            }
        }

        public Color SeriesColor { get; set; }
        public int StrokeThickness { get; set; }
        public bool AntiAliasing { get; set; }
        public ControlTemplate PointMarkerTemplate { get; set; }

        internal SciChartSurface ParentSurface { get; set; }

        void Data_Changed(object sender, EventArgs e)
        {
            if (ParentSurface != null)
                ParentSurface.InvalidateElement();
        }

        /// <summary>
        /// The point nearest to the X of a pixel point on the plot area. IsHit tells whether the
        /// pixel lies over a point of the series; the values are those of the nearest point.
        /// </summary>
        public HitTestInfo HitTest(Point point, bool interpolate)
        {
            var data = dataSeries as IPointSource;
            var info = new HitTestInfo();
            if (data == null || ParentSurface == null || ParentSurface.XAxis == null || data.Count == 0)
                return info;
            var calc = ParentSurface.XAxis.GetCurrentCoordinateCalculator();
            double position = calc == null ? 0 : calc.GetDataValue(point.X);
            int index = (int)Math.Round(position);
            // In this stub IsHit depends only on two things: the rounded X index falls inside the
            // data, and the value there is not NaN. The pixel's Y is ignored, whereas SciChart
            // also measures how far the pixel lies from the drawn series.
            info.IsHit = index >= 0 && index < data.Count;
            index = Math.Max(0, Math.Min(data.Count - 1, index));
            info.DataSeriesIndex = index;
            info.DataSeriesType = data.DataSeriesType;
            info.XValue = data.GetX(index);
            info.YValue = data.GetY(data.Columns == 4 ? 3 : 0, index);
            if (data.Columns == 4)
            {
                info.OpenValue = data.GetY(0, index);
                info.HighValue = data.GetY(1, index);
                info.LowValue = data.GetY(2, index);
                info.CloseValue = data.GetY(3, index);
                info.IsHit &= !double.IsNaN((double)info.CloseValue);
            }
            else
                info.IsHit &= !double.IsNaN((double)info.YValue);
            return info;
        }
    }

    public class FastCandlestickRenderableSeries : BaseRenderableSeries
    {
        public Brush UpBodyBrush { get; set; }
        public Brush DownBodyBrush { get; set; }
        public Color UpWickColor { get; set; }
        public Color DownWickColor { get; set; }
    }

    public class FastOhlcRenderableSeries : BaseRenderableSeries
    {
        public Color UpWickColor { get; set; }
        public Color DownWickColor { get; set; }
    }

    public class FastColumnRenderableSeries : BaseRenderableSeries
    {
        public Brush FillBrush { get; set; }
    }

    public class FastMountainRenderableSeries : BaseRenderableSeries
    {
        public Brush AreaBrush { get; set; }
    }

    public class FastLineRenderableSeries : BaseRenderableSeries
    {
    }

    public class XyScatterRenderableSeries : BaseRenderableSeries
    {
    }

    public class FastBandRenderableSeries : BaseRenderableSeries
    {
        public Color Series1Color { get; set; }
        public Color BandUpColor { get; set; }
        public Color BandDownColor { get; set; }
    }
}
