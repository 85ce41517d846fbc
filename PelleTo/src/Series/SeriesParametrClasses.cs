/*
 * One named, typed indicator setting kept as a string, with typed views parsed from it. The
 * getters reparse Value on every call, so the string is what counts and the cached numbers are
 * used only when a parse fails.
 */
using System;

namespace PelleTo.Series
{
    [Serializable]
	public class SeriesParametr
	{
		int IntValue;
        double DoubleValue;
        MovingAvaregeType MAType;
		public string Name {get;set;}
		public SeriesParametrType Type { get; set; }
        public string Value { get; set; }
        
		
		/// <summary>
		/// Value is stored even when parsing fails; Int and Double then return false and keep the
		/// old number. An MAType string other than EMA, SMA or WMA leaves the type unchanged but
		/// still returns true.
		/// </summary>
		public bool SetValue(string v)
		{
			Value=v;
			double d=0;
			int i=0;
			switch(Type)
			{
				case(SeriesParametrType.Double):
					{
						if(Double.TryParse(Value,out d))
						{
						DoubleValue=d;
						return true;
						}
						else
						return false;
					}
				case(SeriesParametrType.Int):
					{
						if(int.TryParse(Value,out i))
						{
						IntValue=i;
						return true;
						}
						else
						return false;
					}
                case (SeriesParametrType.MAType):
                    {
                        if (Value == "EMA") { MAType = MovingAvaregeType.EMA; return true; }
                        if (Value == "SMA") { MAType = MovingAvaregeType.SMA; return true; }
                        if (Value == "WMA") { MAType = MovingAvaregeType.WMA; return true; }

                        break;
                    }
				
			}
            return true;
		}
		public int GetInt()
		{
			int i=0;
			// If Value does not parse, or Type is not Int, the last stored number is returned, or
			// 0 if none was ever stored.
			if((Type ==SeriesParametrType.Int)&&int.TryParse(Value,out i))
			{
                IntValue = i;
			}
			return IntValue;
		}
		public double GetDouble()
		{
			double d=0;
			if(Type ==SeriesParametrType.Double&&Double.TryParse(Value,out d))
			{
                DoubleValue = d;
			}
			return DoubleValue;
		}
        public MovingAvaregeType GetMAType()
        {
            // An unknown string leaves MAType at its previous value, which starts as the enum's
            // default.
            if (Type == SeriesParametrType.MAType)
            {
                 if (Value == "EMA") { MAType = MovingAvaregeType.EMA; }
                 if (Value == "SMA") { MAType = MovingAvaregeType.SMA; }
                 if (Value == "WMA") { MAType = MovingAvaregeType.WMA; }
            }
            return MAType;
        }
		
		private SeriesParametr()
		{}
		public SeriesParametr(string name,SeriesParametrType type)
		{
			Name=name;
			Type=type;
		}
        /// <summary>
        /// The cached numbers are not copied; GetInt and GetDouble rebuild them from Value.
        /// </summary>
        public SeriesParametr(SeriesParametr par)
        {
            Name = par.Name;
            Type = par.Type;
            if (Type == SeriesParametrType.MAType)
            {
                MAType = par.MAType;
            }
            Value = par.Value;
        }
	}
}
