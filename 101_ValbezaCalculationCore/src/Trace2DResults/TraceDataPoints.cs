/*
 * Pairs the range and result vector lists of a trace. The two-argument constructor rejects a null
 * list, and the parameterless one leaves both null, which is when IsEmpty reports true.
 */
namespace Valbeza.Calculation.Core.Trace2DResults
{
    public class TraceDataPoints : ITraceDataPoints
    {
        public TraceDataPoints(IVectorListResultNode rangeVectors, IVectorListResultNode resultVectors)
        {
            if (rangeVectors == null ||
                resultVectors == null)
            {
                throw new System.ArgumentNullException();
            }

            RangePoints = rangeVectors;
            ResultPoints = resultVectors;
        }

        public TraceDataPoints()
        {
        }

        public IVectorListResultNode RangePoints { get; private set; }
        public IVectorListResultNode ResultPoints { get; private set; }
        public bool IsEmpty => ResultPoints == null && RangePoints == null;
    }
}
