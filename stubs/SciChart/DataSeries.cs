// Stand-in for Abt.Controls.SciChart.Model.DataSeries: data series that keep their points.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Abt.Controls.SciChart.Model.DataSeries
{
    public enum DataSeriesType
    {
        Xy,
        Xyy,
        Ohlc
    }

    public interface IDataSeries
    {
        int Count { get; }
        DataSeriesType DataSeriesType { get; }
    }

    /// <summary>What the surface reads from any data series, whatever its point types.</summary>
    internal interface IPointSource : IDataSeries
    {
        event EventHandler DataChanged;
        int Columns { get; }
        IComparable GetX(int index);
        double GetY(int column, int index);
    }

    /// <summary>
    /// Points as parallel lists of X values and Y columns (1 for Xy, 2 for Xyy, 4 for Ohlc:
    /// open, high, low, close). Every change is announced to the surface that shows the series.
    /// </summary>
    public abstract class DataSeriesBase<TX, TY> : IPointSource where TX : IComparable where TY : IComparable
    {
        internal readonly List<TX> XValues = new List<TX>();
        internal readonly List<TY>[] YColumns;
        internal event EventHandler DataChanged;

        protected DataSeriesBase(int columns)
        {
            YColumns = Enumerable.Range(0, columns).Select(i => new List<TY>()).ToArray();
        }

        public int Count { get { return XValues.Count; } }

        event EventHandler IPointSource.DataChanged
        {
            add { DataChanged += value; }
            remove { DataChanged -= value; }
        }

        int IPointSource.Columns { get { return YColumns.Length; } }

        IComparable IPointSource.GetX(int index) { return XValues[index]; }

        double IPointSource.GetY(int column, int index)
        {
            object v = YColumns[column][index];
            return v == null ? double.NaN : Convert.ToDouble(v);
        }
        public abstract DataSeriesType DataSeriesType { get; }

        public void Clear()
        {
            XValues.Clear();
            foreach (var c in YColumns)
                c.Clear();
            OnChanged();
        }

        protected void AppendPoint(TX x, params TY[] y)
        {
            XValues.Add(x);
            for (int i = 0; i < YColumns.Length; i++)
                YColumns[i].Add(y[i]);
            OnChanged();
        }

        protected void AppendPoints(IEnumerable<TX> x, params IEnumerable<TY>[] y)
        {
            XValues.AddRange(x);
            for (int i = 0; i < YColumns.Length; i++)
                YColumns[i].AddRange(y[i]);
            OnChanged();
        }

        /// <summary>Rewrites the values of the last point with this X; an unknown X changes nothing.</summary>
        protected void UpdatePoint(TX x, params TY[] y)
        {
            int index = XValues.LastIndexOf(x);
            if (index < 0)
                return;
            for (int i = 0; i < YColumns.Length; i++)
                YColumns[i][index] = y[i];
            OnChanged();
        }

        void OnChanged()
        {
            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }
    }

    public class XyDataSeries<TX, TY> : DataSeriesBase<TX, TY> where TX : IComparable where TY : IComparable
    {
        public XyDataSeries() : base(1) { }

        public override DataSeriesType DataSeriesType { get { return DataSeriesType.Xy; } }

        public void Append(TX x, TY y) { AppendPoint(x, y); }
        public void Append(IEnumerable<TX> x, IEnumerable<TY> y) { AppendPoints(x, y); }
        public void Update(TX x, TY y) { UpdatePoint(x, y); }
    }

    public class XyyDataSeries<TX, TY> : DataSeriesBase<TX, TY> where TX : IComparable where TY : IComparable
    {
        public XyyDataSeries() : base(2) { }

        public override DataSeriesType DataSeriesType { get { return DataSeriesType.Xyy; } }

        public void Append(TX x, TY y, TY y1) { AppendPoint(x, y, y1); }
        public void Append(IEnumerable<TX> x, IEnumerable<TY> y, IEnumerable<TY> y1) { AppendPoints(x, y, y1); }
        public void Update(TX x, TY y, TY y1) { UpdatePoint(x, y, y1); }
    }

    public class OhlcDataSeries<TX, TY> : DataSeriesBase<TX, TY> where TX : IComparable where TY : IComparable
    {
        public OhlcDataSeries() : base(4) { }

        public override DataSeriesType DataSeriesType { get { return DataSeriesType.Ohlc; } }

        public void Append(TX x, TY open, TY high, TY low, TY close) { AppendPoint(x, open, high, low, close); }

        public void Append(IEnumerable<TX> x, IEnumerable<TY> open, IEnumerable<TY> high, IEnumerable<TY> low, IEnumerable<TY> close)
        {
            AppendPoints(x, open, high, low, close);
        }

        public void Update(TX x, TY open, TY high, TY low, TY close) { UpdatePoint(x, open, high, low, close); }
    }
}
