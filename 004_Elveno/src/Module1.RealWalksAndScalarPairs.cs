/*
 * Evaluates real special functions element by element over matrices, and evaluates two-argument
 * functions on scalar and column-vector operands. Every one-argument walker (td through uu) runs
 * the same loop. It reads x's backing array a column at a time from m_offset, jumps between column
 * starts by m_anr, calls its function with a zero imaginary part, raises on an infinite real
 * result and writes a packed result of x's shape. The scalar pairs take the result unit from a,
 * call the function with b before a, and raise if either part of the result is infinite. The
 * MatVal overloads check only that operands are single columns, and for two vectors that their row
 * counts match, before handing off.
 */
using Mpl.Run;
using Lorrevex;

internal partial class Module1
{
	/// <summary>
	/// Maps BesselY0Scaled over every element of x and returns a new dense real matrix of the same shape. x may
	/// be a view into a larger column-major array, so reading follows x's stride while writing is
	/// packed.
	/// </summary>
	internal static MatVal td(MatVal x)
	{
		// rows is both the length of each packed output column and the step by which columnEnd
		// advances, so a 3x4 input gives output columns at target 0, 3, 6 and 9.
		int rows = x.Data.m_rows;
		int source, target;
		// count is zero when either dimension is zero; the loop is then skipped, values is never
		// indexed, and an empty rows-by-cols real matrix is returned.
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		// The loop reads values[source] before testing any bound, so without this guard an empty
		// input would still read one element.
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			// columnEnd is the target index just past the current column; reaching it means the
			// walk must move to the next column.
			columnEnd = rows;
			// Reading starts at m_offset, not at zero, because x's elements may begin part-way
			// into m_rarr.
			source = x.m_offset;
			num_val output, input;
			// Both structs start zeroed so that no field is read uninitialised when they are
			// passed by ref.
			input = default(num_val);
			output = default(num_val);
			// ip is set only once. Each pass reassigns just rp, so every element is passed to BesselY0Scaled
			// as a value with a zero imaginary part.
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// output is the same struct on every pass and only its rp is read afterwards, so
				// any imaginary part the function leaves there is dropped.
				BesselY0Scaled(ref output, ref input);
				// Only infinity raises; a NaN from the function passes this test and is stored in
				// the result unchanged.
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				// Writing is dense: target runs 0, 1, 2, ... with no gaps, unlike source.
				result[target] = output.rp;
				target++;
				// This test runs after every write, and its inner branch fires only at a column
				// boundary.
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						// The last element written ends the walk here, so source is never advanced
						// past the final column.
						break;
					}
					columnEnd += rows;
					// Adding m_anr - rows, after source has already advanced by rows, puts source
					// m_anr past the start of the previous column; with rows 3, m_anr 5 and
					// m_offset 2 the reads are 2, 3, 4, then 7, 8, 9.
					source += x.Data.m_anr - rows;
				}
			}
		}
		// The column count is taken from x. The null second array makes the result
		// real-only.
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same strided walk and checks as td, applying BesselY1Scaled to each element.
	/// </summary>
	internal static MatVal te(MatVal x)
	{
		// The layout logic is identical to td; only the function called per element differs.
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// BesselY1Scaled receives a real argument, since input.ip was fixed at 0.0 before
				// the loop.
				BesselY1Scaled(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					// When m_anr equals rows the step adds zero and the input is read
					// contiguously; for example rows 2 and m_anr 2 read 0, 1, 2, 3 from an offset
					// of 0.
					source += x.Data.m_anr - rows;
				}
			}
		}
		// The shape matches x, so a 1xN input gives a 1xN result with one column per element.
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselY0.
	/// </summary>
	internal static MatVal tj(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		// A 0xN or Nx0 input skips straight to the return with a zero-length array.
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				BesselY0(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					// The raise comes before the store, so no infinite value from BesselY0 is ever
					// written to result.
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselY1.
	/// </summary>
	internal static MatVal tk(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		// As in td, an empty input never touches m_rarr.
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				BesselY1(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				// Only the real part of BesselY1's output reaches the matrix.
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselI0Scaled.
	/// </summary>
	internal static MatVal tp(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		// The same count guard as td protects the read-first loop.
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				BesselI0Scaled(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					// A NaN from BesselI0Scaled is not caught here and ends up in result.
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					// Moves source from the end of one column to the start of the next within
					// m_rarr.
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselI1Scaled.
	/// </summary>
	internal static MatVal tq(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				BesselI1Scaled(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					// An infinite BesselI1Scaled value raises here; any other value, NaN included,
					// is stored.
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselI0.
	/// </summary>
	internal static MatVal tv(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// BesselI0 gets a real argument; any imaginary part it writes into output is
				// ignored.
				BesselI0(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					// The same column jump as td: the gap between columns in m_rarr is m_anr -
					// rows elements.
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselI1.
	/// </summary>
	internal static MatVal tw(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				BesselI1(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					// The infinity check covers rp alone, since rp is the only part stored.
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselK0Scaled.
	/// </summary>
	internal static MatVal tx(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// input.rp is replaced on each pass while input.ip stays 0.0.
				BesselK0Scaled(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					// For a single-column input the loop ends at the first boundary, so this step
					// is never reached.
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselK1Scaled.
	/// </summary>
	internal static MatVal ty(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				BesselK1Scaled(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					// A raise here stops the walk with result only partly filled.
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselK0.
	/// </summary>
	internal static MatVal ud(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// BesselK0 is called once per element in column order.
				BesselK0(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					// Source skips the m_anr - rows entries of m_rarr that lie between the end of
					// one column and the start of the next.
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying BesselK1.
	/// </summary>
	internal static MatVal ue(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				BesselK1(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					// The same infinity-only check as td, applied to BesselK1's real part.
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying AiryAi.
	/// </summary>
	internal static MatVal un(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// AiryAi sees each element as a real value with a zero imaginary part.
				AiryAi(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					// The next column starts m_anr entries past the start of the previous one in
					// m_rarr.
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying AiryAiPrime.
	/// </summary>
	internal static MatVal uo(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// output carries over between passes; only its rp is read after each AiryAiPrime
				// call.
				AiryAiPrime(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying AiryAiScaled.
	/// </summary>
	internal static MatVal up(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// AiryAiScaled is applied in the same column order as the packed output.
				AiryAiScaled(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying AiryAiPrimeScaled.
	/// </summary>
	internal static MatVal uq(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// Each element is read once, so each output entry matches exactly one input entry.
				AiryAiPrimeScaled(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying AiryBi.
	/// </summary>
	internal static MatVal ur(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// AiryBi's imaginary output is not inspected or kept.
				AiryBi(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying AiryBiPrime.
	/// </summary>
	internal static MatVal us(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// As in td, input.ip is 0.0 for every AiryBiPrime call.
				AiryBiPrime(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying AiryBiScaled.
	/// </summary>
	internal static MatVal ut(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				AiryBiScaled(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					// An infinite AiryBiScaled value raises before it can be stored.
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					source += x.Data.m_anr - rows;
				}
			}
		}
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Same as td, applying AiryBiPrimeScaled.
	/// </summary>
	internal static MatVal uu(MatVal x)
	{
		int rows = x.Data.m_rows;
		int source, target;
		int count = x.Data.m_cols * rows;
		int columnEnd;
		double[] result = new double[count];
		if (count != 0)
		{
			double[] values = x.m_rarr;
			target = 0;
			columnEnd = rows;
			source = x.m_offset;
			num_val output, input;
			input = default(num_val);
			output = default(num_val);
			input.ip = 0.0;
			while (true)
			{
				input.rp = values[source];
				source++;
				// AiryBiPrimeScaled is the last one-argument function walked here; the loop shape
				// is the same as in td.
				AiryBiPrimeScaled(ref output, ref input);
				if (double.IsInfinity(output.rp))
				{
					AppException.Raise("floating point error");
				}
				result[target] = output.rp;
				target++;
				if (target >= columnEnd)
				{
					if (target >= count)
					{
						break;
					}
					columnEnd += rows;
					// The column jump matches td's, so any strided layout td accepts is read the
					// same way here.
					source += x.Data.m_anr - rows;
				}
			}
		}
		// The result owns a fresh array and never aliases x's m_rarr.
		return new MatVal(result, null, rows, x.Data.m_cols);
	}
	/// <summary>
	/// Combines two scalars with BesselJScaledOfOrder. The result takes its unit from a, and b's unit goes through
	/// Dim.Id only when it is not the identity.
	/// </summary>
	internal static NumVal vj(NumVal a, NumVal b)
	{
		// A fresh NumVal is created so that its Data can be passed by ref as the output slot.
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		// The test is by reference, so a unit that equals the identity but is a different instance
		// still goes through Dim.Id.
		if (!object.ReferenceEquals(rightDim, Dim.identity))
		{
			Dim.Id(rightDim, 1u);
		}

        // An identity unit on a is kept as that same instance; otherwise the result unit is
        // whatever Dim.Id returns for a with 2u.
        result.m_dim = ((object.ReferenceEquals(leftDim, Dim.identity)) ? leftDim : Dim.Id(leftDim, 2u));
		// b is passed before a, so BesselJScaledOfOrder receives the operands in reverse order of this method's
		// parameters.
		BesselJScaledOfOrder(ref result.Data, ref b.Data, ref a.Data);
		// The non-short-circuit | evaluates both tests, and either infinite part raises; a NaN
		// part does not.
		if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}
	/// <summary>
	/// Rejects a matrix a that does not have exactly one column; b is a scalar and is passed on to
	/// wz with no shape check.
	/// </summary>
	internal static MatVal vk(MatVal a, NumVal b)
	{
		// Only the column count is tested, so a column with zero rows still passes.
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		return wz(a, b);
	}
	/// <summary>
	/// Requires both operands to be single columns with the same number of rows before xa combines
	/// them.
	/// </summary>
	internal static MatVal vl(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		// Compared only after both column checks have passed, so this is a test of vector length.
		if (a.Data.m_rows != b.Data.m_rows)
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return xa(a, b);
	}
	/// <summary>
	/// Same unit handling and infinity check as vj, combining with BesselJOfOrder.
	/// </summary>
	internal static NumVal vm(NumVal a, NumVal b)
	{
		// Same pattern as vj: result.Data is filled by the function through ref.
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		if (!object.ReferenceEquals(rightDim, Dim.identity))
		{
			Dim.Id(rightDim, 1u);
		}
        result.m_dim = ((object.ReferenceEquals(leftDim, Dim.identity)) ? leftDim : Dim.Id(leftDim, 2u));
		// As in vj, b comes before a in the call to BesselJOfOrder.
		BesselJOfOrder(ref result.Data, ref b.Data, ref a.Data);
		// Either an infinite real part or an infinite imaginary part raises.
		if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}
	/// <summary>
	/// Single-column check on a only, then xb.
	/// </summary>
	internal static MatVal vn(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		return xb(a, b);
	}
	/// <summary>
	/// a and b must both be single columns of equal length before xc is called.
	/// </summary>
	internal static MatVal vo(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return xc(a, b);
	}
	/// <summary>
	/// Same as vj, combining with BesselYScaledOfOrder.
	/// </summary>
	internal static NumVal vp(NumVal a, NumVal b)
	{
		// Fresh output scalar for BesselYScaledOfOrder.
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		if (!object.ReferenceEquals(rightDim, Dim.identity))
		{
			Dim.Id(rightDim, 1u);
		}

        // An identity unit on a is passed through as the same instance, with no call to Dim.Id.
        result.m_dim = ((object.ReferenceEquals(leftDim, Dim.identity)) ? leftDim : Dim.Id(leftDim, 2u));
		BesselYScaledOfOrder(ref result.Data, ref b.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}
	/// <summary>
	/// Single-column check on a, then xd.
	/// </summary>
	internal static MatVal vq(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		return xd(a, b);
	}
	/// <summary>
	/// Both operands must be single columns of equal length before xe.
	/// </summary>
	internal static MatVal vr(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return xe(a, b);
	}
	/// <summary>
	/// Same as vj, combining with BesselYOfOrder.
	/// </summary>
	internal static NumVal vs(NumVal a, NumVal b)
	{
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		if (!object.ReferenceEquals(rightDim, Dim.identity))
		{
			Dim.Id(rightDim, 1u);
		}

        result.m_dim = ((object.ReferenceEquals(leftDim, Dim.identity)) ? leftDim : Dim.Id(leftDim, 2u));
		// BesselYOfOrder gets b before a, as in vj.
		BesselYOfOrder(ref result.Data, ref b.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}
	/// <summary>
	/// Single-column check on a, then xf.
	/// </summary>
	internal static MatVal vt(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		return xf(a, b);
	}
	/// <summary>
	/// Both operands must be single columns of equal length before xg.
	/// </summary>
	internal static MatVal vu(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return xg(a, b);
	}
	/// <summary>
	/// Same as vj, combining with SphericalBesselJOfOrder.
	/// </summary>
	internal static NumVal vv(NumVal a, NumVal b)
	{
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		if (!object.ReferenceEquals(rightDim, Dim.identity))
		{
			Dim.Id(rightDim, 1u);
		}

        result.m_dim = ((object.ReferenceEquals(leftDim, Dim.identity)) ? leftDim : Dim.Id(leftDim, 2u));
		// SphericalBesselJOfOrder writes into result.Data through ref, with b passed before a.
		SphericalBesselJOfOrder(ref result.Data, ref b.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}
	/// <summary>
	/// Single-column check on a, then xh.
	/// </summary>
	internal static MatVal vw(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		return xh(a, b);
	}
	/// <summary>
	/// Both operands must be single columns of equal length before xi.
	/// </summary>
	internal static MatVal vx(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return xi(a, b);
	}
	/// <summary>
	/// Same as vj, combining with SphericalBesselYOfOrder.
	/// </summary>
	internal static NumVal vy(NumVal a, NumVal b)
	{
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		if (!object.ReferenceEquals(rightDim, Dim.identity))
		{
			Dim.Id(rightDim, 1u);
		}

        result.m_dim = ((object.ReferenceEquals(leftDim, Dim.identity)) ? leftDim : Dim.Id(leftDim, 2u));
		// b before a, then the same infinity check on both parts.
		SphericalBesselYOfOrder(ref result.Data, ref b.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}
	/// <summary>
	/// Single-column check on a, then xj.
	/// </summary>
	internal static MatVal vz(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		return xj(a, b);
	}
	/// <summary>
	/// Both operands must be single columns of equal length before xk.
	/// </summary>
	internal static MatVal wa(MatVal a, MatVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 1u);
		}
		if (b.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		if (a.Data.m_rows != b.Data.m_rows)
		{
			AppException.Raise("array size mismatch", uint.MaxValue);
		}
		return xk(a, b);
	}
	/// <summary>
	/// Same as vj, combining with BesselIScaledOfOrder.
	/// </summary>
	internal static NumVal wb(NumVal a, NumVal b)
	{
		NumVal result = new NumVal();
		Dim rightDim = b.m_dim;
		Dim leftDim = a.m_dim;
		if (!object.ReferenceEquals(rightDim, Dim.identity))
		{
			Dim.Id(rightDim, 1u);
		}

        result.m_dim = ((object.ReferenceEquals(leftDim, Dim.identity)) ? leftDim : Dim.Id(leftDim, 2u));
		// BesselIScaledOfOrder receives b before a, as in vj.
		BesselIScaledOfOrder(ref result.Data, ref b.Data, ref a.Data);
		if (double.IsInfinity(result.Data.ip) | double.IsInfinity(result.Data.rp))
		{
			AppException.Raise("floating point error");
		}
		return result;
	}
	/// <summary>
	/// Only a's column count is checked before xl; b is a scalar and has no shape to check.
	/// </summary>
	internal static MatVal wc(MatVal a, NumVal b)
	{
		if (a.Data.m_cols != 1)
		{
			AppException.Raise("must be vector", 2u);
		}
		return xl(a, b);
	}
}
