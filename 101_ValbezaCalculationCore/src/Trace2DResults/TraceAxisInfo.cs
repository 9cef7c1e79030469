using System.Collections.Generic;
using System.Linq;

namespace Valbeza.Calculation.Core.Trace2DResults
{
    /// <summary>
    /// Contains simple trace axis info - min and max values and units.  Resolution in: PLT-2510.
    /// </summary>
    public class TraceAxisInfo : ITraceAxisInfo
    {
        public TraceAxisInfo(double min, double max, IEnumerable<Unit> units)
        {
            // The units are copied into a list, so a null sequence throws here.
            Units = units.ToList();
            Min = min;
            Max = max;
        }

        public double Max { get; private set; }
        public double Min { get; private set; }
        public IList<Unit> Units { get; private set; }
    }
}
