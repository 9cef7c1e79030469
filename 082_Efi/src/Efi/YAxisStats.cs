using Lorrevex;
using Mpl.Run;

namespace Efi
{
    /****************************************
     * Name: YAxisStats 
     * Desc: Calculate cumulative stats on an Y-axis
     ***************************************/
    class YAxisStats : AxisStats
    {
        //The number of Y-traces associated with this axis.
        public int traces;
        public double median;
        /*
         * NOTE:
         The point of interest is the point on the FIRST trace
         that is either minimum or maximum.
        */
        public int nmin1;
        /// <summary>
        /// On the first trace, records the index of the point where a new y minimum or maximum
        /// appears.
        /// </summary>
        public double nmax1;

        public double SQmin = Util.MARKER;
        public double SQmax = Util.MARKER;
        public double dataQPmin = Util.MARKER;
        public double dataQPmax = Util.MARKER;

        public override void Adjust (double x, double y, int nCurrentTrace, int nCurrentPoint)
        {

            // Compared before base.Adjust updates min1/max1, so the comparison is against the
            // previous extremes.
            if (nCurrentTrace == 0)
            {
                if (y < min1)
                {
                    nmin1 = nCurrentPoint;
                }
                if (y > max1)
                {
                    nmax1 = nCurrentPoint;
                }

            }
            // base.Adjust reads its first argument as the value, so y goes first.
            base.Adjust (y, x, nCurrentTrace, nCurrentPoint);
        }
    }
}
