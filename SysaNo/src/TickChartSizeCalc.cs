/*
 * Keeps an exponential moving average of trade quantities, seeded from the last 100 trades or
 * fewer under the trade list's read lock; baseVol never drops below 1.
 */
using System;

namespace SysaNo
{
    class TickChartSizeCalc
    {
        const float K = 0.02f;
        float val;
        public float baseVol { get { return Math.Max( val, 1 ); } }

        public TickChartSizeCalc( AllTradesList atl )
        {
            atl.Rwlocker.EnterReadLock();
            try
            {
                int len = Math.Min( 100, atl.Count );
                for ( int index = atl.Count - len; index < atl.Count; ++index )
                {
                    Recalc( atl[ index ].Quantity );
                }
            }
            finally
            {
                atl.Rwlocker.ExitReadLock();
            }
        }

        // можно вызывать чаще

        public void Recalc( float vol )
        {
            // A non-positive average takes the volume as is; after that each volume weighs 2%: 10
            // then 60 gives 9.8 + 1.2 = 11.
            if ( val <= 0 ) { val = vol; return; }
            val = val * ( 1 - K ) + vol * K;
        }
    }
}
