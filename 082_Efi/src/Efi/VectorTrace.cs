using Lorrevex;
using Mpl.Run;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Efi
{
	/****************************************
     * Name: VectorTrace
     * Desc: Single x, multiple y coordinates
     ***************************************/
	internal class VectorTrace : Trace
	{
		#region Constructor
		public VectorTrace (Trace.Spec spec, Dim xDim, Dim yDim) :
		  base (spec, xDim, yDim)
		{
			enumerator = PointEnumerator (spec.reserved);
		}
		#endregion

		#region Methods
		public override void Process (Engine engine, int currentTrace)
		{
			engine.ProcessTrace (this, currentTrace);
		}

		static void Fill (object [] array, object item)
		{
			for (int i = 0; i < array.Length; i++)
			{
				array [i] = item;
			}
		}

		/// <summary>
		/// A scalar x or y is repeated to match the row count of the other matrix; if either result
		/// is neither a scalar nor a matrix, nothing is produced.
		/// </summary>
		IEnumerator<Pair<object>> PointEnumerator (object argument)
		{
			object x = Util.Evaluate (lambdaX, argument);
			object y = Util.Evaluate (lambdaY, argument);

			//"simple" case
			var xScalar = x as NumVal;
			var yScalar = y as NumVal;
			var xMatrix = x as MatVal;
			var yMatrix = y as MatVal;

			if (xScalar != null && yScalar != null)
			{
				yield return new Pair<object> (xScalar, yScalar);
			}
			else if ((xScalar != null || xMatrix != null) && (yScalar != null || yMatrix != null))
			{
				//unpack multi-element trace arguments into matrices
				if (xScalar != null)
				{
					object [] xTemp = new object [yMatrix.Rows];
					Fill (xTemp, xScalar);
					xMatrix = new MatVal (xTemp);
				}
				else if (yScalar != null)
				{
					object [] yTemp = new object [xMatrix.Rows];
					Fill (yTemp, yScalar);
					yMatrix = new MatVal (yTemp);
				}

				//one row (curve) in the matrix (=> several y traces) share the same x coordinate
				int xCols = xMatrix.Cols;	// # of columns
				int yCols = yMatrix.Cols;   // # of columns
				// Only rows present in both matrices are plotted; extra rows in the longer one are
				// dropped.
				int yRows = Math.Min (xMatrix.Rows, yMatrix.Rows); // # of curves
				// E.g. 3 y columns of 5 rows give 3 * (5 + 1) = 18 pairs, counting one break
				// marker after each column.
				this.Size = yCols * (yRows + 1); // we output #curves per y column + a curve break to denote each column end

				for (int c = 0; c < yCols; ++c)
				{
					//in case we have two matrices with different # of columns we wrap around pardon returned by a lambda call
					//by using the min of both values
					int xCol = Math.Min (xCols - 1, c);

					//by default we responsd for each row with the beginning of a new curve (new trace)
					for (int curve = 0; curve < yRows; curve++)
					{
						//return next point of the curve
						x = xMatrix.get (curve, xCol); ;
						y = yMatrix.get (curve, c);
						yield return new Pair<object> (x, y);
					}

					//if we reached here we report an end of the current trace -> start a new trace
					yield return new Pair<object> (Efi.Util.VAL_NEG_MARKER, Efi.Util.VAL_NEG_MARKER);
				}
			}
		}
		#endregion
	}
}
