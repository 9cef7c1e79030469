using Lorrevex;
using Mpl.Run;
using System.Collections;
using System.Collections.Generic;

namespace Efi
{
    /****************************************
     * Name: Trace
     * Desc: one curve of a plot: the (x, y)
     *       values its lambdas give, the points
     *       kept for drawing and the axis units
     ***************************************/
    abstract class Trace : IEnumerable<Pair<object>>
    {
        /// <summary>
        /// A trace as the worksheet asks for it (Plot.maketrace): its kind, its argument (the
        /// plot variable's name for a quick trace, the ranges for a range trace, the argument
        /// of the lambdas for a vector trace), the x and y lambdas and the argument positions
        /// reported with their errors.
        /// </summary>
        public class Spec
        {
            // The numbers that 065_MiviDor passes: 0 vector, 1 range, 2 quick.
            public enum TraceType { Vector = 0, Range = 1, Quick = 2 }

            public readonly TraceType type;
            public readonly object reserved;
            public readonly Function lambdaX;
            public readonly Function lambdaY;
            public readonly int xtag;
            public readonly int ytag;

            public Spec (TraceType type, object x, Function lambdax, Function lambday, int xtag, int ytag)
            {
                this.type = type;
                this.reserved = x;
                this.lambdaX = lambdax;
                this.lambdaY = lambday;
                this.xtag = xtag;
                this.ytag = ytag;
            }
        }

        protected Function lambdaX;
        protected Function lambdaY;
        protected IEnumerator<Pair<object>> enumerator;
        readonly int xtag;
        readonly int ytag;

        /// <summary>
        /// Number of points the trace gives, as far as it is known before they are read.
        /// </summary>
        public int Size { get; protected set; }
        /// <summary>
        /// The points kept for drawing, curve breaks (NEG_MARKER) included.
        /// </summary>
        public readonly List<Pair<double>> Points = new List<Pair<double>> ();
        public Dim DimX;
        public Dim DimY;

        protected Trace (Spec spec, Dim xDim, Dim yDim)
        {
            lambdaX = spec.lambdaX;
            lambdaY = spec.lambdaY;
            xtag = spec.xtag;
            ytag = spec.ytag;
            DimX = xDim;
            DimY = yDim;
        }

        /// <summary>
        /// param is the trace's entry in the plot's trace parameters; for a quick trace, nonzero
        /// means that x is a function of the plot variable too (parametric).
        /// </summary>
        public static Trace Create (Spec spec, int param, Dim xDim, Dim yDim)
        {
            switch (spec.type)
            {
                case Spec.TraceType.Quick:
                    return new QuickTrace (spec, xDim, yDim, param != 0);
                case Spec.TraceType.Range:
                    return new RangeTrace (spec, xDim, yDim);
                default:
                    return new VectorTrace (spec, xDim, yDim);
            }
        }

        public abstract void Process (Engine engine, int currentTrace);

        /// <summary>
        /// The x value as a double in the trace's x unit; a unit that differs from the ones seen
        /// before raises an error at the x argument.
        /// </summary>
        public double CheckValueX (object x)
        {
            return Util.CheckValue (x, xtag, ref DimX);
        }

        public double CheckValueY (object y)
        {
            return Util.CheckValue (y, ytag, ref DimY);
        }

        /// <summary>
        /// Keeps every point, so that breaks stay in the curve: a coordinate that can't be drawn
        /// (a failed evaluation, NaN, infinite, or not positive on a log axis) is kept as
        /// NEG_MARKER. Returns true only for a drawable point inside the explicit axis limits,
        /// the points that count for the axis statistics.
        /// </summary>
        public virtual bool AddPoint (double x, double y, AxisOptions X, AxisOptions Y)
        {
            bool badX = Util.IsBad (x, X.isLog ());
            bool badY = Util.IsBad (y, Y.isLog ());
            Points.Add (new Pair<double> (badX ? Util.NEG_MARKER : x, badY ? Util.NEG_MARKER : y));
            return !badX && !badY && InLimits (x, X) && InLimits (y, Y);
        }

        static bool InLimits (double v, AxisOptions axis)
        {
            if (axis.ll != Util.MARKER && axis.ul != Util.MARKER)
            {
                double lo = System.Math.Min (axis.ll, axis.ul);
                double hi = System.Math.Max (axis.ll, axis.ul);
                return v >= lo && v <= hi;
            }
            if (axis.ll != Util.MARKER)
                return v >= axis.ll;
            if (axis.ul != Util.MARKER)
                return v <= axis.ul;
            return true;
        }

        public IEnumerator<Pair<object>> GetEnumerator ()
        {
            return enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator ()
        {
            return enumerator;
        }
    }
}
