/*
 * Maps an average type to a new series of that kind, EMA, SMA or WMA; each call returns a fresh
 * instance with no parent.
 */
namespace PelleTo.Series
{
    static class MovingAvaregeFactory
    {
        public static ISeriesNode Get(MovingAvaregeType type)
        {
            switch(type)
            {
                case (MovingAvaregeType.EMA):
                    {
                        return new EMASeries();
                    }
                case (MovingAvaregeType.SMA):
                    {
                        return new SMASeries();
                    }
                case (MovingAvaregeType.WMA):
                    {
                        return new WMASeries();
                    }
                default:
                    {
                        // Any other type yields null; most callers here set its Param right away,
                        // so they need one of the three types.
                        return null;
                    }
            }
        }
    }
}
