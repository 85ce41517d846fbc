/*
 * Base node of a tree of price and indicator series. Each node turns its parent's candle list into
 * its own Data through F, one index at a time. UpdateData computes a node and then hands its Data
 * to each child, so a whole chain refreshes from the root down. Clear and ChangeName walk the same
 * tree. Subclasses override F, and override ReloadOption to read their parameters.
 */
using System;
using System.Collections.Generic;
using TradingCoreLib;

namespace PelleTo.Series
{
    public class ISeriesNode:IIndicator //Элемент цепочки ISeries
    {
		public OHLCFromType OHLC;
		public SeriesParametrList Param;//список параметров индикатора
        public string Name { get; set; }//Имя отображаемое в графике
        List<ISeriesNode> children;//Потомки(дочерние элементы) цепочки ISeries
        public List<ISeriesNode> Children { get { return children; } protected set { children = value; } }
        public int futureOffset=0;
		public bool leading=false,trailing=false,band=false;
		protected List<Candle> data;
        protected ISeriesNode parent;
        bool isOHLCEnabled;
        public bool IsOHLCEnabled { get { return isOHLCEnabled; } protected set { isOHLCEnabled = value; } }
        /// <summary>
        /// Returns the stored list itself, so code that changes that list changes this node's
        /// values.
        /// </summary>
        public List<Candle> Data
        {
            get { return data; }
        }

		


		public ISeriesNode Parent { get { return parent; } set { parent = value; } }
        /// <summary>
        /// Links both ways and appends the parent's ID in brackets to the name, or the parent's
        /// Name when the parent is the price series: an SMA under price becomes "SMA(Price)". A
        /// null parent leaves the node unlinked.
        /// </summary>
        public void SetParent(ISeriesNode p)
        {
            if (p != null)
            {
                parent = p;
                p.children.Add(this);
                
                if (p.IndicatorID != "Price") 
                {
                    Name += "(" + p.IndicatorID+")";
                }
                else
                    Name += "(" + p.Name+ ")";
            }
        }
       
        public virtual void ReloadOption()
        { }
        
        public void RemoveChild(ISeriesNode s)
        {
            Children.Remove(s);
        }
        public void CalculateData(List<Candle> alldatafromparent)
        {
			
            // When Data is empty, last is -1, so nothing is recomputed and the loop fills from 0.
            int last = Data.Count - 1;

            if (alldatafromparent.Count >= 0)
            {
				if(Data.Count>0){
                // The last stored value is recomputed because the newest parent candle may have
                // changed; for example, 50 stored values and 52 parent candles recompute index 49
                // and then add 50 and 51.
                Data[last] = F(alldatafromparent, last);
				}
                for (int i = last+1; i < alldatafromparent.Count; i++)
                {
                    {
                        Candle tempC = F(alldatafromparent, i);
                        Data.Add(tempC);
                    }
                }
            }
        }
        /// <summary>
        /// The base returns null; each concrete series supplies its own calculation.
        /// </summary>
        public virtual Candle F(List<Candle> parentdata, int index)
        {
            return null;
        }

        public virtual void Reset()
        {
            
        }
        public void UpdateData(List<Candle> alldata)
        {
            CalculateData(alldata);
            foreach (var child in children)
            {
                // Children receive this node's Data, not the list this node was given.
                child.UpdateData(data);
            }
        }
        public virtual void Clear()
        {
            Data.Clear();
            foreach (var child in children)
            {
                child.Clear();
            }
        }

		/// <summary>
		/// Any value other than High, Open or Low reads Close.
		/// </summary>
		protected double GetOHLC(Candle p)
		{
			switch(OHLC)
			{
				case OHLCFromType.High:
				{return p.High;}
				case OHLCFromType.Open:
				{return p.Open;}
				case OHLCFromType.Low:
				{return p.Low;}
				default:
					return p.Close;
			}
		}
		
        private Candle GetCandle(int index2)
        {
            try
            {
                return data[index2];
            }
            catch (Exception)
            {
                return null;
            }
        }

        public ISeriesNode() //Конструктор
        {
            data = new List<Candle>();
            children = new List<ISeriesNode>();
            OHLC = OHLCFromType.Close;
            DrawInArea = AvailableDrawInAreaType.ParentOrPrivateArea;
        }

        /// <summary>
        /// Called with no parentname, it renames this node and passes the old name down. Children
        /// then replace that text inside their own names, and the same replacement goes on to
        /// deeper levels: renaming "Price" to "X" turns "SMA(Price)" into "SMA(X)".
        /// </summary>
        public void ChangeName(string value, string parentname = null)
        {
            if (parentname != null)
            {
                if (Name.Contains(parentname))
                {
                    string name = Name.Replace(parentname, value);
                    Name = name;
                }
            }
            else
            {
                parentname = Name;
                Name = value;
            }
            foreach (var child in children)
            {
                child.ChangeName(value, parentname);
            }

        }
    }
    /// <summary>
    /// Root of a chain: it passes the parent candles through unchanged, so its Data holds the same
    /// candle objects as the input.
    /// </summary>
    class PriceSeries : ISeriesNode
    {
        public override Candle F(List<Candle> parentdata, int index)
        {
            return parentdata[index];
        }

        public PriceSeries()
		{
			 Name="Price";
            IndicatorID = "Price";
            IsOHLCEnabled = true;
            SingleSeries = true;
            DrawInArea = AvailableDrawInAreaType.PrivateArea;
		}
    }
}
