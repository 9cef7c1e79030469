/*
 * Turns runtime values into short display text for debug formatting. formatValue picks the form by
 * runtime type: numbers use their own ToString, strings are quoted, functions become "function",
 * ranges become "start..end" text, and matrices get a header with their size followed by a
 * shortened element list. formatVector, formatMatrix and formatRow call back into formatValue with
 * condensed set, so a matrix held inside another prints only its size. Long lists keep their first
 * entries and their last, with "..." between. Any other value type ends in ArgumentException.
 */
using System;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
	internal static class DebugFormat
	{
		internal static bool IsString(object value)
		{
			return value is string;
		}

		internal static void Raise(string message, uint code)
		{
			AppException.Raise(message, code);
		}

		/// <summary>
		/// Succeeds only for a NumVal, leaving ret untouched otherwise.
		/// </summary>
		internal static bool AsScalar(object value, ref NumVal ret)
		{
			NumVal num = value as NumVal;
			if (num == null)
			{
				return false;
			}
			ret = num;
			return true;
		}

		internal static bool AsString(object value, ref string ret)
		{
			string str = value as string;
			if (str == null)
			{
				return false;
			}
			ret = str;
			return true;
		}

		/// <summary>
		/// Only reached for matrices with more than one column. Two or three columns print in full;
		/// from four on, only the first two and the last are shown, so a row of 1,2,3,4 prints as
		/// "[1, 2, ..., 4]".
		/// </summary>
		internal static string formatRow(MatVal mat, Lorrevex.Type subtype, int row)
		{
			switch (mat.Cols)
			{
				case 2:
					return string.Format("[{0}, {1}]",
						formatValue(mat.GetAt(row, 0), subtype, true),
						formatValue(mat.GetAt(row, 1), subtype, true));
				case 3:
					return string.Format("[{0}, {1}, {2}]",
						formatValue(mat.GetAt(row, 0), subtype, true),
						formatValue(mat.GetAt(row, 1), subtype, true),
						formatValue(mat.GetAt(row, 2), subtype, true));
			}
			return string.Format("[{0}, {1}, ..., {2}]",
				formatValue(mat.GetAt(row, 0), subtype, true),
				formatValue(mat.GetAt(row, 1), subtype, true),
				formatValue(mat.GetAt(row, mat.Cols - 1), subtype, true));
		}

		/// <summary>
		/// Rows shorten more sharply than columns: one or two rows print in full, and from three
		/// rows on only the first and last rows are kept, so a 3x4 matrix prints as "[[a, b, ...,
		/// d], ..., [i, j, ..., l]]".
		/// </summary>
		internal static string formatMatrix(MatVal mat, Lorrevex.Type type)
		{
			// A type rooted at 'M' passes its first parameter to the elements; any other type is
			// passed down as it is.
			Lorrevex.Type subtype = type.Root == 'M' ? type[0] : type;
			switch (mat.Rows)
			{
				case 1:
					return string.Format("[{0}]", formatRow(mat, subtype, 0));
				case 2:
					return string.Format("[{0}, {1}]", formatRow(mat, subtype, 0), formatRow(mat, subtype, 1));
			}
			return string.Format("[{0}, ..., {1}]", formatRow(mat, subtype, 0), formatRow(mat, subtype, mat.Rows - 1));
		}

		/// <summary>
		/// Reads a one-column matrix through its linear index; five elements v0..v4 print as "[v0,
		/// v1, ..., v4]".
		/// </summary>
		internal static string formatVector(MatVal mat, Lorrevex.Type type)
		{
			Lorrevex.Type subtype = type.Root == 'M' ? type[0] : type;
			switch (mat.Rows)
			{
				case 1:
					return string.Format("[{0}]",
						formatValue(mat.GetLinear(0), subtype, true));
				case 2:
					return string.Format("[{0}, {1}]",
						formatValue(mat.GetLinear(0), subtype, true),
						formatValue(mat.GetLinear(1), subtype, true));
				case 3:
					return string.Format("[{0}, {1}, {2}]",
						formatValue(mat.GetLinear(0), subtype, true),
						formatValue(mat.GetLinear(1), subtype, true),
						formatValue(mat.GetLinear(2), subtype, true));
			}
			return string.Format("[{0}, {1}, ..., {2}]",
				formatValue(mat.GetLinear(0), subtype, true),
				formatValue(mat.GetLinear(1), subtype, true),
				formatValue(mat.GetLinear(mat.Rows - 1), subtype, true));
		}

		/// <summary>
		/// When condensed is false, a matrix prints with its full header; element calls pass true,
		/// which stops nesting after one level.
		/// </summary>
		internal static string formatValue(object arg, Lorrevex.Type type, bool condensed)
		{
			NumVal num = arg as NumVal;
			if (num != null)
			{
				return num.ToString();
			}
			MatVal mat = arg as MatVal;
			if (mat != null)
			{
				if (condensed)
				{
					// The doubled braces print literal braces, giving "{3}" for a three-element
					// vector and "{3,4}" for a 3x4 matrix.
					string fmt = mat.Cols == 1 ? "{{{0}}}" : "{{{0},{1}}}";
					return string.Format(fmt, mat.Rows, mat.Cols);
				}
				if (mat.Cols == 1)
				{
					// A full five-element vector reads "vector{5} [v0, v1, ..., v4]".
					return string.Format("vector{{{0}}} {1}", mat.Rows, formatVector(mat, type));
				}
				return string.Format("matrix{{{0},{1}}} {2}", mat.Rows, mat.Cols, formatMatrix(mat, type));
			}
			string str = arg as string;
			if (str != null)
			{
				return string.Format("\"{0}\"", str);
			}
			if (arg is Function)
			{
				return "function";
			}
			Mpl.Range range = arg as Mpl.Range;
			if (range != null)
			{
				NumVal end = null;
				// The end value must be a NumVal, otherwise Raise reports "must be scalar".
				if (!AsScalar(range.Iterator, ref end))
				{
					Raise("must be scalar", uint.MaxValue);
				}
				// Mpl.Range (063) holds the fields in order: the start, the step (its second field,
				// named Stop there) and the end value (its fourth, named Iterator there). A step of 1
				// is omitted, giving "1..10", while a step of 2 from 1 gives "1,3..10".
				if (range.Stop == 1d)
				{
					return string.Format("{0}..{1}", range.Start, end.Real);
				}
				return string.Format("{0},{1}..{2}", range.Start, range.Stop + range.Start, end.Real);
			}
			// Values of any type not handled above are rejected here, which stops the whole format
			// call.
			throw new ArgumentException();
		}
	}
}
