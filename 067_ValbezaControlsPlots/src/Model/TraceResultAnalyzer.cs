using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Plots.Model
{
	/// <summary>
	/// Methods useful for points list preparation based on set of vectors.
	/// </summary>
	internal static class TraceResultAnalyzer
	{
		/// <summary>
		/// Collects only the meaningful values of every vector, in vector order, into one flat
		/// array sized by the sum of their MeaningfulValuesCount.
		/// </summary>
		public static string[] GetLabels(IList<IStringListResultNode> vectors)
		{
			var size = vectors.Sum(vec => vec.MeaningfulValuesCount);
			// With no meaningful value in any vector the assertion fails and null is returned
			// instead of an empty array.
			if (DebugTools.DevAssert(size != 0, null).Failed)
			{
				return null; // caller should make sure empty vectors are advised, as labels should not be empty
			}

			var labels = new string[size];
			var index = 0;
			foreach (var vec in vectors)
			{
				foreach (var str in vec.List)
				{
					if (vec.IsMeaningfulValue(str))
					{
						labels[index++] = str;
					}
				}
			}

			return labels;
		}

		/// <summary>
		/// Adds one Points List Segment based on given data points.
		/// </summary>
		public static bool AddOneDataSegment(IList<Point> pointsList, IList<double> xData, IList<double> yData,
											bool ensureTrailingNaN)
		{
			if (xData == null || yData == null)
			{
				return false;
			}

			var lastMeaningfulIndex = -1;

			// Points are paired by index, so the longer list's extra values are dropped.
			var minCount = Math.Min(xData.Count, yData.Count);
			for (var i = 0; i < minCount; ++i)
			{
				var point = new Point(xData[i], yData[i]);
				pointsList.Add(point);
				if (!point.IsNaN())
				{
					lastMeaningfulIndex = i;
				}
			}

			// finally check whether the segment should be followed by trailing NaN:
			if (ensureTrailingNaN && lastMeaningfulIndex == minCount - 1)
			{
				pointsList.Add(new Point(double.NaN, double.NaN));
			}

			// return true only when at least one point is not NaN
			return lastMeaningfulIndex != -1;
		}

		/// <summary>
		/// Adds one data segment for boxes, where only one x value is used,
		/// whereas y can be for the whole vector in one step. NaNs are
		/// not added, as they build divisors between boxes on the X axis.
		/// Plain lines are added in place of NaN values.
		/// </summary>
		private static bool AddOneDataSegment(IList<Point> pointsList, double xCoordinate, IList<double> yData,
											bool ensureTrailingNaN)
		{
			if (double.IsNaN(xCoordinate) || yData == null)
			{
				return false;
			}

			var lastMeaningfulIndex = -1;
			var lastNaNIndex = -1;

			var yCount = yData.Count;
			for (var iY = 0; iY < yCount; iY++)
			{
				var yCoord = yData[iY];
				var point = new Point(xCoordinate, yCoord);
				if (!double.IsNaN(yCoord))
				{
					lastMeaningfulIndex = iY;
					pointsList.Add(point);
				}
				else
				{
					// Only the first NaN of a run is added, so a run of missing values turns into
					// a single break and never a chain of them.
					if (lastNaNIndex != iY - 1)
					{
						pointsList.Add(point);
					}
					lastNaNIndex = iY;
				}
			}

			// As in the line version, the NaN break is appended only when the last y value is
			// meaningful.
			if (ensureTrailingNaN && lastMeaningfulIndex == yCount - 1)
			{
				pointsList.Add(new Point(double.NaN, double.NaN));
			}

			// return true only when at least one point is not NaN
			return lastMeaningfulIndex != -1;
		}

		/// <summary>
		/// For string vectors the corresponding indices are generated.
		/// </summary>
		private static IList<double> StringVectorToIndices(IStringListResultNode strData, int offset = 0)
		{
			// Meaningful strings get consecutive numbers starting at offset and other strings get
			// NaN. For example, with offset 3 and values a, (none), b the result is 3, NaN, 4.
			var ret = new List<double>(strData.Count);
			var i = 0;
			foreach (var str in strData.List)
			{
				ret.Add(strData.IsMeaningfulValue(str) ? offset + i++ : double.NaN);
			}
			return ret;
		}

		/// <summary>
		/// Reads data from the result into a list of double lists. String vectors
		/// are auto-converted into indices (i.e. cnt * 1, cnt * 2, cnt * 3 etc.).
		/// </summary>
		public static IList<IList<double>> ToDoubleDataList(IVectorListResultNode result)
		{
			var dataList = new List<IList<double>>(result.Count);
			var offset = 0;
			foreach (var vector in result.Vectors)
			{
				var doubleVector = vector as IDoubleListResultNode;
				var stringVector = vector as IStringListResultNode;
				if (doubleVector != null)
				{
					dataList.Add(doubleVector.List);
				}
				else if (stringVector != null)
				{
					// The offset carries on across string vectors, so two string vectors of 3 and
					// 2 entries are numbered 0..2 and 3..4. It grows by the meaningful value count,
					// NaN entries excluded.
					var indices = TraceResultAnalyzer.StringVectorToIndices(stringVector, offset);
					dataList.Add(indices);
					offset += stringVector.MeaningfulValuesCount;
				}
				else
				{
					DebugTools.FailAssertion();
				}
			}
			return dataList;
		}

		/// <summary>
		/// Builds data points for waterfall.
		/// </summary>
		public static bool BuildPointsForWaterfall(IList<Point> pointsList, IList<IList<double>> xData, IList<IList<double>> yData)
		{
			var lastMeaningfulIndex = -1;
			var lastXIndex = xData.Count - 1;
			var lastYIndex = yData.Count - 1;
			// When one side has fewer vectors, its last vector is reused for the remaining
			// indices. For example, 1 x vector and 3 y vectors pair x0 with y0, y1 and y2.
			var lastIndex = Math.Max(lastXIndex, lastYIndex);
			for (var iVector = 0; iVector <= lastIndex; iVector++)
			{
				// First or many ?
				var xVector = xData[Math.Min(iVector, lastXIndex)];
				var yVector = yData[Math.Min(iVector, lastYIndex)];

				// Every segment except the last asks for a trailing NaN, which keeps consecutive
				// vectors from being joined into one line.
				if (AddOneDataSegment(pointsList, xVector, yVector, iVector < lastIndex))
				{
					lastMeaningfulIndex = iVector;
				}
			}

			// return true only when at least one point is not NaN
			return lastMeaningfulIndex != -1;
		}

		/// <summary>
		/// Builds data points for boxes.
		/// </summary>
		public static bool BuildPointsForBoxes(IList<Point> pointsList, IList<double> xValues, IList<IList<double>> yData)
		{
			var lastMeaningfulIndex = -1;
			// Only as many boxes as both lists allow are built, one x coordinate per y vector.
			var lastIndex = Math.Min(xValues.Count, yData.Count) - 1;
			for (var iVector = 0; iVector <= lastIndex; iVector++)
			{
				var xCoord = xValues[iVector];
				var yVector = yData[iVector];

				// A box with a NaN x or a null y vector is skipped, and the others are still
				// built.
				if (!double.IsNaN(xCoord) && yVector != null
					&& AddOneDataSegment(pointsList, xCoord, yVector, iVector < lastIndex))
				{
					lastMeaningfulIndex = iVector;
				}
			}

			// return true only when at least one point is not NaN
			return lastMeaningfulIndex != -1;
		}

		/// <summary>
		/// Builds tuples of points or the vectors; the number of added points
		/// is the minimum of the number of points in the vectors.
		/// </summary>
		public static bool BuildTuplesOfPoints(IList<Point> pointsList, IList<double> xVector, IList<double>[] yVectors,
												IList<double> xOffsets = null)
		{
			// The count is taken first so that the result reports whether this call added any
			// point.
			var pointListCount = pointsList.Count;

			// A null y vector makes the minimum 0, so nothing is added at all.
			var pointsCount = Math.Min(yVectors.Min(vec => vec != null ? vec.Count : 0), xVector.Count);
			double[] offsets = null;
			if (xOffsets != null)
			{
				// Offsets missing for later y vectors stay 0, and extra offsets are ignored.
				offsets = new double[yVectors.Length];
				for (int i = 0, len = Math.Min(offsets.Length, xOffsets.Count); i < len; i++)
				{
					offsets[i] = xOffsets[i];
				}
			}
			for (var iElem = 0; iElem < pointsCount; iElem++)
			{
				var x = xVector[iElem];
				if (double.IsNaN(x))
				{
					continue;
				}
				var anyPointAdded = false;
				for (var iVec = 0; iVec < yVectors.Length; iVec++)
				{
					var vector = yVectors[iVec];
					var value = vector[iElem];
					if (double.IsNaN(value))
					{
						continue;
					}
					var xValue = x;
					if (offsets != null)
					{
						xValue += offsets[iVec];
					}
					pointsList.Add(new Point(xValue, value));
					anyPointAdded = true;
				}
				if (anyPointAdded)
				{
					// Each group of points sharing one x is closed with a NaN break, but only when
					// the group is not empty.
					pointsList.Add(new Point(double.NaN, double.NaN));
				}
			}

			return pointListCount < pointsList.Count;
		}


	}
}
