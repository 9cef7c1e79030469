using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Wpf;

namespace Valbeza.Calculation.Core.Trace2DResults
{
    /// <summary>
    /// Turns engine result vectors into flat point lists for plot traces, with NaN points used as
    /// breaks between groups so a trace does not join them.
    /// </summary>
    public static class TraceResultAnalyzer
    {
        /// <summary>
        /// Collects only the meaningful strings of every vector, in vector order, so label i lines
        /// up with index i produced by StringVectorToIndices with running offsets.
        /// </summary>
        public static string[] GetLabels(IList<IStringListResultNode> vectors)
        {
            var availableLabelsCount = vectors.Sum(vec => vec.MeaningfulValuesCount);
            if (DebugTools.DevAssert(availableLabelsCount != 0).Failed)
            {
                //Means an {indices : strings} that doesn't have any meaningful values,
                //or being called with a set of IStringListResultNode to begin with.
                return null;
            }

            // Sized from MeaningfulValuesCount, so that count must agree with IsMeaningfulValue or
            // the writes below overrun or leave nulls.
            var result = new string[availableLabelsCount];
            var idx = 0;

            foreach (var vec in vectors)
            {
                foreach (var str in vec.List)
                {
                    if (vec.IsMeaningfulValue(str))
                    {
                        result[idx++] = str;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Pairs x and y element by element up to the shorter list; NaN points are kept as breaks.
        /// Returns true only if at least one point is not NaN.
        /// </summary>
        public static bool AddOneDataSegment(IList<Point> pointsList, IList<double> xData, IList<double> yData,
            bool ensureTrailingNaN)
        {
            if (xData == null || yData == null)
            {
                return false;
            }

            var lastGoodIndex = -1;
            int count = System.Math.Min(xData.Count, yData.Count);
            for (var pointIndex = 0; pointIndex < count; pointIndex++)
            {
                var point = new Point(xData[pointIndex], yData[pointIndex]);
                pointsList.Add(point);
                if (!point.IsNaN())
                {
                    lastGoodIndex = pointIndex;
                }
            }

            // A separator is added only when the segment ends on a real point; if it already ends
            // in NaN the trace is broken there anyway.
            if (ensureTrailingNaN && lastGoodIndex == count - 1)
            {
                pointsList.Add(new Point(double.NaN, double.NaN));
            }

            return lastGoodIndex != -1;
        }

        /// <summary>
        /// Column of points at one fixed x, as used for boxes. Runs of NaN in y collapse to a
        /// single NaN point, e.g. y = {1, NaN, NaN, 2} gives (x,1), (x,NaN), (x,2).
        /// </summary>
        private static bool AddOneDataSegment(IList<Point> pointsList, double xCoordinate, IList<double> yData,
            bool ensureTrailingNaN)
        {
            if (double.IsNaN(xCoordinate) || yData == null)
            {
                return false;
            }

            var lastGoodIndex = -1;
            var lastGroupEndIndex = -1;
            int segmentCount = yData.Count;
            for (var pointIndex = 0; pointIndex < segmentCount; pointIndex++)
            {
                double yCoordinate = yData[pointIndex];
                var point = new Point(xCoordinate, yCoordinate);
                if (!double.IsNaN(yCoordinate))
                {
                    lastGoodIndex = pointIndex;
                    pointsList.Add(point);
                }
                else
                {
                    // Only the first NaN of a run is emitted, because each later one continues
                    // from the NaN at the index just before it.
                    if (lastGroupEndIndex != pointIndex - 1)
                    {
                        pointsList.Add(point);
                    }

                    lastGroupEndIndex = pointIndex;
                }
            }

            if (ensureTrailingNaN && lastGoodIndex == segmentCount - 1)
                //if we've got trailing NaN - will skip. Must - to avoid connecting to the next segment, if any.
            {
                pointsList.Add(new Point(double.NaN, double.NaN));
            }

            return lastGoodIndex != -1;
        }

        /// <summary>
        /// Maps each meaningful string to its running position plus offset and every other entry to
        /// NaN, e.g. {"a", "", "b"} with offset 3 gives {3, NaN, 4} when only "a" and "b" are
        /// meaningful.
        /// </summary>
        private static IList<double> StringVectorToIndices(IStringListResultNode strData, int offset = 0)
        {
            IList<double> res = new List<double>(strData.Count);

            var i = 0;
            foreach (var str in strData.List)
            {
                // The counter moves only on meaningful values, so indices stay dense and match the
                // order of GetLabels.
                res.Add(strData.IsMeaningfulValue(str) ? offset + i++ : double.NaN);
            }

            return res;
        }

        #region separate data into groups and build points

        public static IList<IList<double>> ToDoubleDataList(this IVectorListResultNode result)
        {
            var resList = new List<IList<double>>(result.Count);
            var strOffset = 0;
            foreach (var vect in result.Vectors)
            {
                var doubleVect = vect as IDoubleListResultNode;
                var strVect = vect as IStringListResultNode;
                if (doubleVect != null)
                {
                    resList.Add(doubleVect.List);
                }
                else if (strVect != null)
                {
                    //Strings need special handling: the actual data is indices of meaningful values,
                    //NaN otherwise, so we will have "holes" in places where there is no data.
                    var indData = StringVectorToIndices(strVect, strOffset);
                    resList.Add(indData);
                    // The offset grows by the number of meaningful entries only, so indices of
                    // later string vectors follow on from earlier ones and match GetLabels.
                    strOffset += strVect.MeaningfulValuesCount;
                }
                else
                {
                    DebugTools.FailAssertion();
                }
            }

            return resList;
        }


        /// <summary>
        /// Pairs the i-th x group with the i-th y group; when one side has fewer groups its last
        /// group is reused, e.g. 1 x group with 3 y groups shares x across all three. Both lists
        /// must be non-empty.
        /// </summary>
        public static bool BuildPointsForWaterfall(IList<Point> pointsList, IList<IList<double>> xData,
            IList<IList<double>> yData)
        {
            var lastGoodIndex = -1;
            var maxXIndex = xData.Count - 1;
            var maxYIndex = yData.Count - 1;
            // Max of the last indices, so the loop covers every group on the longer side.
            var iterationCount = System.Math.Max(maxXIndex, maxYIndex);
            for (var i = 0; i <= iterationCount; i++)
            {
                var xSegment = xData[System.Math.Min(i, maxXIndex)];
                var ySegment = yData[System.Math.Min(i, maxYIndex)];
                if (AddOneDataSegment(pointsList, xSegment, ySegment,
                    i < iterationCount)) //To avoid connecting to the next group.
                {
                    lastGoodIndex = i;
                }
            }

            return lastGoodIndex != -1;
        }

        /// <summary>
        /// One box per index up to the shorter of xValues and yData; an entry with NaN x or null y
        /// is skipped without a separator.
        /// </summary>
        public static bool BuildPointsForBoxes(IList<Point> pointsList, IList<double> xValues,
            IList<IList<double>> yData)
        {
            var lastGoodIndex = -1;
            var maxIndex = System.Math.Min(xValues.Count, yData.Count) - 1;
            for (var i = 0; i <= maxIndex; i++)
            {
                var xCoordinate = xValues[i];
                var xSegment = yData[i];
                if (double.IsNaN(xCoordinate) || xSegment == null)
                {
                    continue;
                }

                if (AddOneDataSegment(pointsList, xCoordinate, xSegment,
                    i < maxIndex)) //To avoid connecting to the next group.
                {
                    lastGoodIndex = i;
                }
            }

            return lastGoodIndex != -1;
        }

        #endregion

        /// <summary>
        /// Builds a set of tuples (x, y1, y2, ...) from a set of vectors.
        /// Any NaN value is excluded from the result.
        /// Each tuple in the resulting list is followed by a NaN point to separate it from the others.
        /// </summary>
        /// <returns>True if any point was added, false otherwise</returns>
        public static bool BuildTuplesOfPoints(
            IList<Point> pointsList,
            IList<double> xVector,
            IList<double>[] yVectors,
            IList<double> xOffsets = null)
        {
            // The return value compares against the starting count because pointsList may already
            // hold points from earlier calls.
            var startingCount = pointsList.Count;
            //Cut data to the size of the shortest of the vectors, "Errors" and "Effects".
            int count = System.Math.Min(yVectors.Min(vec => vec != null ? vec.Count : 0), xVector.Count);

            //in place tmp storage for x values in case of Errors type.
            double[] tmpXStore = null;

            // With offsets, y vector k is drawn at x plus xOffsets[k]; vectors past the end of
            // xOffsets keep a zero offset from the fresh array.
            if (xOffsets != null)
            {
                //we have to come up with x coordinate for each y vector
                tmpXStore = new double[yVectors.Length];
                var maxIndex = System.Math.Min(tmpXStore.Length, xOffsets.Count);
                for (var i = 0; i < maxIndex; i++)
                {
                    tmpXStore[i] = xOffsets[i];
                }
            }

            for (var valueIndex = 0; valueIndex < count; valueIndex++)
            {
                var xValue = xVector[valueIndex];
                if (double.IsNaN(xValue))
                    //It's an error, but just ignore. It's highly unlikely to happen anyway.
                {
                    continue;
                }

                var lastGoodIndex = -1;
                for (var listIndex = 0; listIndex < yVectors.Length; listIndex++)
                {
                    var yVector = yVectors[listIndex];
                    // Every y vector must be non-null here: a null one gives count 0 above, so
                    // this loop then never runs.
                    var yValue = yVector[valueIndex];
                    if (double.IsNaN(yValue))
                    {
                        continue;
                    }

                    var newPt = new Point(xValue, yValue);
                    if (tmpXStore != null)
                    {
                        newPt.X += tmpXStore[listIndex];
                    }

                    pointsList.Add(newPt);

                    lastGoodIndex = listIndex;
                }

                if (lastGoodIndex != -1)
                {
                    //Want to separate the tuple from others
                    pointsList.Add(new Point(double.NaN, double.NaN));
                }
            }

            return startingCount < pointsList.Count;
        }
    }
}
