using System.Collections.Generic;
using Mpl.Run;
using Lorrevex;
namespace Efi {
    // - holds plot state (a Trace[] + stats) for one Engine instance
    // - iterates the Trace.Point list, building Pair<double>'s to be fed 
    //	 into the graphics program, and computing statistics along
    //		(via AxisStats)
    // - stuffs it all into the return value, so that the calling program can 
    //	 do what it need to do with data on the way back
    internal class Engine {
        public readonly int origin;
        public readonly PlotOptions options;
        public readonly AxisOptions X;	// x axis options
        public readonly AxisOptions Y;	// y axis options
        static readonly double AXIS_FUZZ = 0.001; // fuzz for seting +/- limits
        private Trace[] traces = new Trace[0];	// traces arg
        private AxisStats xStats = new AxisStats();    // results, for x axis
        private YAxisStats yStats = new YAxisStats();  // results, for y axis
        private bool bHasGoodPoint; // set if any points fell in our plot

        // SETUP FUNCTIONS

        // constructor: stores the option arguments and the origin
        public Engine( PlotOptions popt, AxisOptions xopt, AxisOptions yopt, int orig ) {
            X = xopt;
            Y = yopt;
            this.options = popt;
            this.origin = orig;
        }



        /// <summary>
        /// Pulls equal min and max apart so the axis never has a zero span. Only limits that are
        /// "auto" move; an explicit limit is never changed here.
        /// </summary>
        void MakeLimitsDifferent( AxisOptions options, ref double minV, ref double maxV ) {
            // If both min & max are "auto", make them different
            if ( options.isULAuto() && options.isLLAuto() ) {
                // Both limits auto and equal at zero: a symmetric -1..1 range is used, since
                // scaling zero by the fuzz would leave the two limits equal.
                if ( minV == 0.0 ) { // special case, zero
                    minV = -1; maxV = 1;
                } else if ( minV < 0.0 ) { // min is negative
                    // A negative value grows in magnitude when scaled up, so minV moves down and
                    // maxV moves up; e.g. -5 becomes -5.005 and -4.995.
                    minV = (1.0 + AXIS_FUZZ) * minV;
                    maxV = (1.0 - AXIS_FUZZ) * maxV;
                } else { // min is positive
                    // A positive value: e.g. 5 becomes 4.995 and 5.005, a 0.1% gap either side.
                    minV = (1.0 - AXIS_FUZZ) * minV;
                    maxV = (1.0 + AXIS_FUZZ) * maxV;
                }
            } else if ( options.isULAuto() ) { // only UL is "auto"
                if ( minV == 0.0 ) { // special case, zero
                    maxV = 1;
                } else { // non-zero
                    // The gap is a fraction of |minV|, so it keeps the same size whatever the
                    // sign; e.g. minV = -200 raises maxV by 0.2.
                    maxV += AXIS_FUZZ * (minV < 0.0 ? -(minV) : minV);
                }
            } else if ( options.isLLAuto() ) { // only LL is "auto" 
                if ( maxV == 0.0 ) { // special case, zero
                    // The lower limit is the one that moves here, so the zero case checks maxV
                    // instead of minV.
                    minV = -1;
                } else { // non-zero
                    minV -= AXIS_FUZZ * (maxV < 0.0 ? -(maxV) : maxV);
                }
            }
        }

        /// <summary>
        /// Picks the lower and upper limits for one axis: an explicit user value, else the
        /// outlier-resistant QP value, else the raw data min/max. With equalScales an auto limit is
        /// left as Util.MARKER.
        /// </summary>
        void ScaleAxis( AxisOptions axis, AxisStats stats, bool equalScales ) {
            double mn = 0.0, mx = 0.0;
            // determine all the upper/lower limits
            if ( axis.isULAuto() ) {
                // With equal scales this limit is left as a marker rather than a value.
                if ( equalScales ) {
                    mx = Util.MARKER;
                }
                else if ( Util.MARKER == stats.QPmax ) { // QP == marker means there was no QP
                    mx = stats.max;    // so use data value instead
                } else {
                    mx = stats.QPmax;
                }
            } else { // user gave an explicit value for upper limit
                mx = axis.ul;
            }
            // repeat for the L sides
            if ( axis.isLLAuto() ) {
                if ( equalScales ) {
                    mn = Util.MARKER;
                }
                else if ( Util.MARKER == stats.QPmin ) {
                    mn = stats.min;
                } else {
                    mn = stats.QPmin;
                }
            } else {
                mn = axis.ll;
            }

            // MODIFY LIMITS, if necessary to allow a "gap" in scaling 
            if ( Util.FuzzyEquals( mn, mx ) && !( mn == Util.MARKER && mx == Util.MARKER ) ) {
                MakeLimitsDifferent( axis, ref mn, ref mx );
            }

            // store the lower/upper limits
            stats.lowerLimit = mn;
            stats.upperLimit = mx;
        }

        /*
         * Subroutine to statistically "fix" outlying points
         * this is for force-fit equal-limit plots
         * and for semilog x plots
         */
        void FixOutliers() {
            // First pass counts every point so the buffers are sized for the worst case; nValues
            // then counts only points with no marker coordinate, and only that prefix of the
            // buffers is passed on.
            int nPoints = 0;
            foreach ( Trace t in traces ) {
                nPoints += t.Points.Count;
            }
            double[] yvalsTemp = new double[nPoints];
            double[] xvalsTemp = new double[nPoints];
            int nValues = 0;
            foreach ( Trace t in traces ) {
                foreach ( Pair<double> p in t.Points ) {
                    // A point is left out when either coordinate is a marker, so the x and y
                    // buffers stay paired index for index.
                    if ( p.y != Util.NEG_MARKER &&
                       p.y != Util.MARKER &&
                       p.x != Util.NEG_MARKER &&
                       p.x != Util.MARKER ) {
                        xvalsTemp[nValues] = p.x;
                        yvalsTemp[nValues] = p.y;
                        nValues++;
                    }
                }
            }
            // The y outlier limits and the median are always computed into the data* fields; they
            // are copied into QPmin/QPmax only when the y axis is autoscaled.
            Util.FixOutliers( yvalsTemp, nValues, ref yStats.dataQPmin, ref yStats.dataQPmax, out yStats.median );
            if ( Y.isAutoscale() ) {
                yStats.QPmin = yStats.dataQPmin;
                yStats.QPmax = yStats.dataQPmax;
            }
            if ( X.isAutoscale() ) {
                Util.FixOutliers( xvalsTemp, nValues, ref xStats.QPmin, ref xStats.QPmax );
            }
        }



        /// <summary>
        /// Outliers must be fixed first, because ScaleAxis reads the QP limits that FixOutliers
        /// produces.
        /// </summary>
        void ScalePlot() {
            FixOutliers();

            // For polar plots x is not scaled here, and y is always scaled with the equalScales
            // flag passed through. For non-polar equal-scale plots neither axis is scaled here.
            if ( !options.isPolar() ) {  // for polar, we want a shortcut to equalizing the X and Y limits
                ScaleAxis( X, xStats, false );
            }
            if ( options.isPolar() || !options.equalScales() ) {
                ScaleAxis( Y, yStats, options.equalScales() );
            }
        }




        // PRIMARY ENTRY POINT FOR PROCESSING DATA POINTS
        bool ProcessPoint( double x, double y , int nCurrentTrace) {
            // When a point is rejected the stats stay untouched, so min/max only ever reflect
            // points that were stored.
            if ( !traces[nCurrentTrace].AddPoint( x, y, X, Y ) ) { // tell trace to add point to p data structure(under certain conditions) 
                return false; // returns false if point is cropped (by log axis, pos-x data, or explicit limits argument)
            }
            // The point was just appended, so its index is the last one; the stats keep it along
            // with the trace number.
            int nPoint = traces[nCurrentTrace].Points.Count - 1;
            xStats.Adjust( x, y, nCurrentTrace, nPoint );
            yStats.Adjust( x, y, nCurrentTrace, nPoint );
            return true;
        }



        /// <summary>
        /// Turns one raw point into plot coordinates. A category axis does not use the data value:
        /// the point's position in the trace, offset by origin, becomes the coordinate, and the raw
        /// value becomes the label text.
        /// </summary>
        private void GetCoordinates( int nCurrentTrace, Pair<object> args, out double x, out double y ) {
            Trace trace = traces[nCurrentTrace];
            int nPoint = trace.Points.Count;
            // handle category case - assign indexed x values
            if ( X.isCategory() ) {
                // Labels come from the first trace only; other traces reuse the same indexed
                // positions.
                if ( nCurrentTrace == 0 ) { // copy label content once
                    if ( xStats.labels == null ) { // lazy allocation
                        // The label array has trace.Size slots, and nPoint is the count of points
                        // already stored, so the slot index stays within the number of stored
                        // points.
                        xStats.labels = new string[trace.Size]; // only "size" points, not duplicates
                    }
                    // ToString is called on args.x, so a null value here throws.
                    xStats.labels[nPoint] = args.x.ToString();
                }
                x = origin + nPoint;
            } else {
                x = trace.CheckValueX( args.x );
            }

            // handle category case - assign indexed y values
            if ( Y.isCategory() ) {
                if ( nCurrentTrace == 0 ) { // copy label content once
                    if ( yStats.labels == null ) { // lazy allocation
                        yStats.labels = new string[trace.Size]; // only "size" points, not duplicates
                    }
                    yStats.labels[nPoint] = args.y.ToString();
                }
                y = origin + nPoint;    // assign indexed y values
            } else {
                y = trace.CheckValueY( args.y );
            }
        }

        public int ProcessTrace( Trace trace, int nCurrentTrace ) {
            int n = 0;
            foreach ( Pair<object> p in trace ) {
                double x;
                double y;
                GetCoordinates( nCurrentTrace, p, out x, out y );
                if ( ProcessPoint( x, y, nCurrentTrace)) {
                    n++;
                }
            }

            // Accumulates across traces; one trace with at least one kept point is enough for the
            // plot to go on.
            bHasGoodPoint |= n > 0;
            return n;
        }

        public bool Run(object[] yTraces, int[] args, object[] xlimits, object[] ylimits) {
            Dim xOut = null;
            // All four limit checks for an axis share one Dim, which is then handed to every trace
            // created for that axis.
            X.ll = Util.CheckLimit(xlimits[0], X.isLLAuto(), ref xOut);
            X.ul = Util.CheckLimit(xlimits[1], X.isULAuto(), ref xOut);
            xStats.marker1 = Util.CheckLimit(xlimits[2], X.isM1Auto(), ref xOut);
            xStats.marker2 = Util.CheckLimit(xlimits[3], X.isM2Auto(), ref xOut);

            Dim yOut = null;
            Y.ll = Util.CheckLimit(ylimits[0], Y.isLLAuto(), ref yOut);
            Y.ul = Util.CheckLimit(ylimits[1], Y.isULAuto(), ref yOut);
            yStats.marker1 = Util.CheckLimit(ylimits[2], Y.isM1Auto(), ref yOut);
            yStats.marker2 = Util.CheckLimit(ylimits[3], Y.isM2Auto(), ref yOut);

            int n = yTraces.Length;
            yStats.traces = n;
            traces = new Trace[n];
            bHasGoodPoint = false;
            for (int i = 0; i < n; i++) {
                // args and yTraces are indexed together, so args must be at least as long as
                // yTraces.
                traces[i] = Trace.Create((Trace.Spec)yTraces[i], args[i], xOut, yOut);
                traces[i].Process(this, i);
            }
            // if no legit data, toss exception here
            if (!bHasGoodPoint) {
                // Raised before ScalePlot, so scaling never runs without data.
                AppException.Raise("NoPointsToPlot");
            }

            ScalePlot();

            // restore explicit ll/ul limits
            if (X.ll != Util.MARKER) {
                xStats.lowerLimit = X.ll;
            }
            if (X.ul != Util.MARKER) {
                xStats.upperLimit = X.ul;
            }
            if (Y.ll != Util.MARKER) {
                yStats.lowerLimit = Y.ll;
            }
            if (Y.ul != Util.MARKER) {
                yStats.upperLimit = Y.ul;
            }

            // An error is raised just above when no point was kept, so this always returns true.
            return bHasGoodPoint;
        }

        static MatVal CreatePointsVector(List<Pair<double>> points) {
            // Flattened as x0,y0,x1,y1,...; two doubles per point.
            double[] points_out = new double[points.Count * 2];
            for ( int i = 0; i < points.Count; i++ ) {
                points_out[2 * i] = points[i].x;
                points_out[2 * i + 1] = points[i].y;
            }
            return new MatVal( points_out );
        }

        static MatVal CreateTraceVector( Trace trace ) {
            // The trace vector layout is [name or 0.0, x dim, y dim, points].
            var result = new MatVal( 4 );
            QuickTrace? qtrace = trace as QuickTrace;
            if ( qtrace != null) {
                result[0] = qtrace.Name;
            } else {
                result[0] = 0.0;
            }
            result[1] = new NumVal().dv( trace.DimX ); 
            result[2] = new NumVal().dv( trace.DimY );
            result[3] = CreatePointsVector( trace.Points );
            return result;
        }

        static MatVal CreateStatsVector( AxisStats stats ) {
            double[] ystats = null;
            // The y stats vector extends the x layout, with the same first 11 slots followed by
            // extra y-only fields in a fixed order that consumers read by position.
            if (stats is YAxisStats) {
                YAxisStats yStats = (YAxisStats)stats;
                // yStats into scalars, for output
                ystats = new double[] { 0.0,     // element zero, no name
                                             yStats.lowerLimit, yStats.upperLimit,
                                             yStats.marker1, yStats.marker2,
                                             yStats.min, yStats.max,
                                             yStats.min1, yStats.max1,
                                             yStats.QPmin, yStats.QPmax, yStats.traces, yStats.SQmin, yStats.SQmax, yStats.median,
                                             yStats.dataQPmin, yStats.dataQPmax, yStats.nmin1, yStats.nmax1
                };
            } else {
                ystats = new double[] { 0.0,     // element zero, no name
                                             stats.lowerLimit, stats.upperLimit,
                                             stats.marker1, stats.marker2,
                                             stats.min, stats.max,
                                             stats.min1, stats.max1,
                                             stats.QPmin, stats.QPmax
                };
            }
            MatVal result = new MatVal( ystats );
            // Slot 0 holds the label vector when labels exist and 0.0 otherwise; the 0.0
            // placeholder written in the array is always replaced.
            if ( stats.labels != null) {
                result[0] = new MatVal( stats.labels );
            } else {
                result[0] = 0.0;
            }
            return result;
        }

        public static MatVal CreateOutput( Engine yPlot, Engine y2Plot ) {
            int nTraces = yPlot.traces.Length;
            int nTraces2 = y2Plot.traces.Length;
            int nTotal = nTraces + nTraces2;
            MatVal trace_outs = new MatVal( nTotal );
            for ( int i = 0; i < nTotal; i++ ) {
                // The y and y2 traces are packed into one list, y traces first, so an index at or
                // past nTraces refers to the y2 engine.
                Trace trace = i < nTraces ? yPlot.traces[i] : y2Plot.traces[i - nTraces];
                trace_outs[i] = CreateTraceVector( trace );
            }
            // if the user gave x1 style for r/h trace, then we need to "merge" x
            // stats from each Engine.. note that we assume that xStats is the same
            // except for limits! should be true, because x scale is same.
            AxisStats xStats = yPlot.xStats; // default to YPlot limits
            // The stats are merged only when the second engine has traces; otherwise an empty y2
            // engine could change the x stats.
            if (y2Plot.traces.Length > 0) {
                xStats = AxisStats.Merge( yPlot.xStats, y2Plot.xStats );
            }
            // convert numeric limits into correct variant data type; pass through
            // marker flags.
            MatVal xout, yout, yout2;
            xout = CreateStatsVector( xStats );
            yout = CreateStatsVector( yPlot.yStats );
            yout2 = CreateStatsVector( y2Plot.yStats );
            // The output layout is [x stats, y stats, y2 stats, traces].
            MatVal result = new MatVal( 4 );
            result[0] = xout;
            result[1] = yout;
            result[2] = yout2;
            result[3] = trace_outs;
            return result;
        }
    }
}
