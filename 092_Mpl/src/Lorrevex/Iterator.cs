/*
 * Turns runtime values into cursors. first() reads the current element, and next() advances,
 * returning the same iterator or null once the values are exhausted. forValue picks a matrix,
 * range or scalar walker by the value's runtime type. SeqIterator chains several iterators end to
 * end.
 */
using System;
using Mpl.Run;

namespace Lorrevex {
public abstract class Iterator 
{
/* abstract */
	public abstract object first ();
	public abstract Iterator next ();

	/* static */
	public static object it_incr (object ignore, Iterator it) {
		object result = it.first();
		it.next();
		return result;
    }

	public static Iterator forRange(double init, double incr, int count)
	  { return forRange(RngVal.IncrRange(init, incr, count, Dim.identity)); }

	public static Iterator forRange(double init, double end)
	  { return forRange(RngVal.Range(init, end)); }

	public static Iterator forRange(double init, double next, double end)
	  { return forRange(RngVal.Range(init, next, end, Dim.identity)); }

	public static Iterator forRange(DimVal init, DimVal next, DimVal end)
	  { return forRange(RngVal.mkRange3(init, next, end)); }

	public static Iterator forRange(DimVal init, DimVal end)
	  { return forRange(RngVal.mkRange2(init, end)); }

	public static Iterator forRange(RngVal r)
	  { return new RangeIterator(r); }

	public static Iterator forValues(Iterator[] its)
	  { return new SeqIterator(its); }

	/* here on the assumption that seqeq argument types are correct */
	public static Iterator forValue(object o)
	{
		// A matrix with zero rows or zero columns gives null instead of an iterator; any other
		// non-range value becomes a one-element iterator.
		MatVal m = o as MatVal;
		if (m != null) {
			if (m.Rows <= 0 || m.Cols <= 0)
				return null;
			return new MatrixIterator(m);
		}
		RngVal r = o as RngVal;
		if (r != null)
			return forRange(r);
		return new ScalarIterator(o);
    }

/* for sub-classes */
	public class SeqIterator : Iterator {
		private Iterator[] m_its;
		private int m_curr;

		public SeqIterator(Iterator[] its) {
			m_curr = 0;
			m_its = its;
		}

		public override object first()
		  { return m_its[m_curr].first(); }

		/// <summary>
		/// When the current sub-iterator runs out, this moves on to the next one: for scalar
		/// iterators a and b it yields a, then b, then null once m_curr reaches 2.
		/// </summary>
		public override Iterator next()
		{
			if (m_its[m_curr].next() == null)
				m_curr++;
			if (m_curr >= m_its.Length)
				return null;
			return this;
		}
	} /* end SeqIterator */

	public class ScalarIterator : Iterator {
		private object m_init;

		public ScalarIterator(object init)
		  { m_init = init; }

		public override object first()
		  { return m_init; }

		public override Iterator next()
		  { return null; }
	} /* end ScalarIterator */

	public class MatrixIterator : Iterator {
		MatVal m_mat;
		int m_row, m_col;

		public MatrixIterator (MatVal mat) {
			m_mat = mat;
			m_row = 0;
			m_col = 0;
		}

		public override object first()
		  { return m_mat.GetAt(m_row, m_col); }

		/// <summary>
		/// Walks column by column, with the row index running fastest and wrapping to 0, so a 2x2
		/// matrix yields (0,0), (1,0), (0,1), (1,1) and then null.
		/// </summary>
		public override Iterator next() {
			if ((++m_row) >= m_mat.Data.m_rows)
				if ((++m_col) >= m_mat.Data.m_cols)
				    return null;
				else m_row = 0;
			return this;
		}
	} /* end MatrixIterator */
} /* end Iterator */

public class RangeIterator : Iterator {
	RngVal m_rng;
	int m_it, m_n;

	public RangeIterator (RngVal r) {
		m_rng = r;
		m_it = 0;
		m_n = m_rng.Rsize;
	}

	public override object first()
	  { return ri_first(); }
	public object ri_first()
	  { return m_rng.range_get(m_it); }

	public override Iterator next()
	  { return ri_next(); }
	/// <summary>
	/// Indexes run from 0 to Rsize-1: with Rsize 3, the values at 0, 1 and 2 are read, and the
	/// third call returns null.
	/// </summary>
	public Iterator ri_next() {
		if ((++m_it) >= m_n)
			return null;
		return this;
	}
} /* end RangeIterator */
} /* end namespace */
