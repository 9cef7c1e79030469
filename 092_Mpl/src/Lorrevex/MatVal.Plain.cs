using System;
using System.Collections.Generic;
using Mpl.Run;

namespace Lorrevex
{
	public enum MatAxis
	{
		MatAxisRow,
		MatAxisColumn
	}

	/// <summary>
	/// The kind of one matrix cell as the automation layer (001) sorts cells into plain data.
	/// </summary>
	public enum ElementType
	{
		TYPE_REAL,     // a real number without unit
		TYPE_NUMBER,   // a real number with a unit
		TYPE_COMPLEX,  // a number whose imaginary part is above the threshold
		TYPE_STRING,
		TYPE_ERROR,    // not a value, or an error held in the cell
		TYPE_EMPTY,    // a NaN cell
		TYPE_OTHER     // nested matrix, function, symbolic expression...
	}

	// Row and column access by cell kind, for Mathcad.Automation.MatrixValueProxy.GetPlainData.
	public sealed unsafe partial class MatVal
	{
		private IEnumerable<int> axis_indices(MatAxis a, int n)
		{
			if (a == MatAxis.MatAxisRow)
				for (int j = 0; j < Cols; j++) yield return Index(n, j);
			else
				for (int i = 0; i < Rows; i++) yield return Index(i, n);
		}

		/// <summary>
		/// A complex part counts as zero when it is zero or, with a threshold given, when its size
		/// relative to the real part is at most the threshold (NaN: no threshold).
		/// </summary>
		private static bool is_real(double rp, double ip, double threshold)
		{
			return ip == 0.0 || Math.Abs(ip) <= threshold * Math.Abs(rp);
		}

		private ElementType element_type(int idx, double threshold)
		{
			double rp = m_rarr[idx];
			if (IsPtrNan(ref rp))
			{
				object o = m_parr == null ? null : m_parr[idx];
				NumVal num = o as NumVal;
				if (num != null)
				{
					if (double.IsNaN(num.Data.rp)) return ElementType.TYPE_EMPTY;
					if (!is_real(num.Data.rp, num.Data.ip, threshold)) return ElementType.TYPE_COMPLEX;
					return Dim.Id_b(num.m_dim) ? ElementType.TYPE_REAL : ElementType.TYPE_NUMBER;
				}
				if (o == null) return ElementType.TYPE_EMPTY;
				if (o is StrVal || o is string) return ElementType.TYPE_STRING;
				if (o is NotAVal || o is Exception) return ElementType.TYPE_ERROR;
				return ElementType.TYPE_OTHER;
			}
			if (double.IsNaN(rp)) return ElementType.TYPE_EMPTY;
			if (!is_real(rp, m_iarr == null ? 0.0 : m_iarr[idx], threshold)) return ElementType.TYPE_COMPLEX;
			return Dim.Id_b(m_dim) ? ElementType.TYPE_REAL : ElementType.TYPE_NUMBER;
		}

		// The real part of a number cell divided by scale; NaN for any other cell.
		private double element_double(int idx, double scale)
		{
			double rp = m_rarr[idx];
			if (IsPtrNan(ref rp))
			{
				NumVal num = m_parr == null ? null : m_parr[idx] as NumVal;
				return num == null ? double.NaN : num.Data.rp / scale;
			}
			return rp / scale;
		}

		public IEnumerable<ElementType> element_types(MatAxis a, int n, double threshold)
		{
			foreach (int idx in axis_indices(a, n)) yield return element_type(idx, threshold);
		}

		public IEnumerable<double> get_doubles(MatAxis a, int n, double threshold, double scale)
		{
			foreach (int idx in axis_indices(a, n)) yield return element_double(idx, scale);
		}

		/// <summary>
		/// The objects held by pointer cells; null for number cells.
		/// </summary>
		public IEnumerable<object> get_ptrs(MatAxis a, int n)
		{
			foreach (int idx in axis_indices(a, n)) yield return get_ptr(idx);
		}

		/// <summary>
		/// Numbers as scaled doubles, errors and empty cells as NaN, other cells as the objects
		/// they hold.
		/// </summary>
		public IEnumerable<object> get_data(MatAxis a, int n, double threshold, double scale)
		{
			foreach (int idx in axis_indices(a, n))
			{
				switch (element_type(idx, threshold))
				{
					case ElementType.TYPE_REAL:
					case ElementType.TYPE_NUMBER:
					case ElementType.TYPE_ERROR:
					case ElementType.TYPE_EMPTY:
						yield return element_double(idx, scale);
						break;
					default:
						yield return get_ptr(idx) ?? get_at(idx);
						break;
				}
			}
		}
	}
}
