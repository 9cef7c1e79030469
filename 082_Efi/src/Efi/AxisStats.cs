using Lorrevex;
using Mpl.Run;
using System;

namespace Efi
{
    /****************************************
     * Name: AxisStats 
     * Desc: Calculate cumulative stats on an axis
     ***************************************/
    class AxisStats
    {
        //The sum of all elements of the array labels is the intersecting area of this axis.
        //The ith element represents the intersecting area of the ith trace with all previous 
        //traces.
        public string [] labels;
        public double min = double.PositiveInfinity;
        public double max = double.NegativeInfinity;
        public double min1 = double.PositiveInfinity;
        public double max1 = double.NegativeInfinity;

        //The lower limit of this axis is the lower limit of the traces intersecting area and this axis.
        public double lowerLimit;
        public double upperLimit;
        public double marker1;
        public double marker2;

        //QuickTrace properties
        public double QPmin = Util.MARKER;
        public double QPmax = Util.MARKER;

        public virtual void Adjust (double x, double y, int nCurrentTrace, int nCurrentPoint)
        {
            min = Math.Min (x, min);
            max = Math.Max (x, max);
            if (nCurrentTrace == 0)
            {
                //only Cartesian types
                min1 = Math.Min (x, min1);
                max1 = Math.Max (x, max1);
            }
        }

        /// <summary>
        /// Changes a and returns it; b is left unchanged.
        /// </summary>
        public static AxisStats Merge (AxisStats a, AxisStats b)
        {
            a.lowerLimit = Math.Min (a.lowerLimit, b.lowerLimit);
            a.upperLimit = Math.Max (a.upperLimit, b.upperLimit);
            a.QPmin = Math.Min (a.QPmin, b.QPmin);
            a.QPmax = Math.Max (a.QPmax, b.QPmax);
            a.min = Math.Min (a.min, b.min);
            a.max = Math.Max (a.max, b.max);
            a.min1 = Math.Min (a.min1, b.min1);
            a.max1 = Math.Max (a.max1, b.max1);
            return a;
        }

    }
}
