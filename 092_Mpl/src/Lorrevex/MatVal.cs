/*
 * Implements a column-major matrix value whose numbers live in a real array and an optional
 * parallel imaginary array, while any element that is not a plain number of the matrix's own
 * dimension sits in the m_parr hashtable, keyed by absolute array index, with its real slot
 * holding the PtrNan marker. Every access goes through m_offset and a column stride kept in
 * Data.RefCount, so column and submatrix views can share a parent's arrays; the Shared and
 * CopyOnWrite flags record this, and the functional update entry points copy through ReAllocate
 * instead of writing when the receiver is Immutable. Writes go through set_at and set: they store
 * raw numbers when the dimension matches m_dim and tag everything else, and Stretch grows capacity
 * first when needed. Several getters (RepHasPtrs, HasImag, IsUniform, IsUniformScalar) prune stale
 * or redundant tagged entries as a side effect, so even reading can change the representation.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using Mpl.Run;

namespace Lorrevex
{
#pragma warning disable 661,662

/////////////////////////////////////////////////////////////////////////////
//
// MatVal - matrix (array) values
//
// Matrices, also known as arrays, represent finite collections of mcd
// values.  Matlab conventions use column-major ordering; the integer
// indexing operations here are zero-based.
//
// The data components of a MatVal may have offsets in them, however, in order
// to support submatrices, or matrix ranges.  These ranges are implemented with
// structure-sharing, as the several data structures pointed to by the Data
// component may be shared by several MatVal structures, as long as user code
// does not directly introspect and manipulate them.
//
/////////////////////////////////////////////////////////////////////////////

[Serializable]
public sealed unsafe partial class MatVal : DimVal
{
	/////////////////////////////////////////////////////////////////////
	//
	// Data Segments and Representations
	//

	// Special moniker for pointer elements: has Sand flag
	public static double PtrNan;
        public static uint NanMask = 0x7ff80000;

	// We use a single struct to represent all the required properties
	// of matrices.
	public mat_val Data;

	// This is special for matrix objects -- an offset into the
	// array structures, in units of NumVal object -- not bytes.
	public int m_offset;
	// array of doubles, real part
	public double[] m_rarr;
	// a parallel array of doubles, imaginary part or null if real-valued
	public double[] m_iarr;
	// a parallel array of objects where nans occur or null if all real
	// This is a hash table of pointer index-object-value pairs
	public Hashtable m_parr;

	/// <summary>
	/// Rows and Cols are the logical size; the arrays may be longer, because Stretch over-allocates
	/// and views index into a larger parent's storage.
	/// </summary>
	public int Rows { get { return Data.m_rows; } }
	public int Cols { get { return Data.m_cols; } }
	/// <summary>
	/// RowStride reads Data.RefCount, which this class uses as the distance between the starts of
	/// consecutive columns: Index(r, c) is m_offset + r + RowStride * c. Anr returns the same
	/// field.
	/// </summary>
	public int RowStride { get { return Data.RefCount; } }
	public int Anr { get { return Data.RefCount; } }
	/// <summary>
	/// m_offset counts elements, not bytes; for a view built by the column or window constructors
	/// it is the parent's Index of the view's first cell.
	/// </summary>
	public int Offset { get { return m_offset; } }

	// Is it compactly
	public bool Packed { get { return Data.m_rows * Data.m_cols == m_rarr.Length; } }

	// Predicates used to dispatch on element representation.
	public bool HasPtrs { get { return m_parr != null && !IsUniformScalar; } }

	/// <summary>
	/// A key in m_parr goes stale when a raw setter later writes a plain number over its marked
	/// slot, because those setters never remove the key. This getter answers true at the first key
	/// whose slot still carries the marker; if there is none it clears and drops the table, so
	/// asking also tidies the matrix.
	/// </summary>
	public bool RepHasPtrs
	{
		get
		{
			if (m_parr == null)
			{ return false; }
			else
			{
				Hashtable pat = m_parr;
				foreach (int i in pat.Keys)
				{
					if (IsPtrNan(ref m_rarr[i]))
					{ return true; }
				}
				m_parr.Clear();
				m_parr = null;
				return false;
			}
		}
	}

	/// <summary>
	/// Scans every slot of m_iarr, including spare capacity and cells outside a view's window, and
	/// stops at the first nonzero. When all are zero the array is dropped, so later code treats the
	/// matrix as real and a later nonzero imaginary write allocates again through AllocImaginary.
	/// </summary>
	public bool HasImag
	{
		get
		{
			if (m_iarr == null) { return false; }
			for (int i = 0; i < m_iarr.Length; i++)
			{
				if (m_iarr[i] != 0.0)
				{ return true; }
			}
			// gratuitous optimization !!!
			m_iarr = null;
			return false;
		}
	}

	public override bool IsUniformDimOf(Dim d)
	{
		// Each tagged element must carry the queried unit d, otherwise the answer is false.
		// Only when every cell is such an element is d adopted as the matrix unit. In all other
		// cases the answer is a plain comparison of m_dim with d.
		if (m_parr != null)
		{
			// nptrs counts only live tagged cells that carry d; plain cells are not counted. The
			// adopting branch is reached only when all Rows * Cols cells are tagged with d, e.g. a
			// 2x2 holding four tagged values of unit d; with fewer, control falls through to the
			// comparison even if every tagged value matched.
			int nptrs = 0;
			foreach (DictionaryEntry de in m_parr)
			{
				int offset = (int) de.Key;
				if (IsPtrNan(ref m_rarr[offset]))
				{
					if (IsDimOf(de.Value, d)) { nptrs++; }
					else { return false; }
				}
			}
			if (nptrs == (Rows * Cols))
			{
				// gratuitous optimization !!!
				m_dim = d;
				return true;
			}
		}
		return Dim.Eq_b(m_dim, d);
	}

	/// <summary>
	/// Collects the dimension of each cell in column c: m_dim for plain slots and DimOf of the
	/// stored object for tagged ones. If any tagged element has a dimension for which
	/// Dim.NonScalar_b holds, the result is null. The column occupies Rows consecutive slots
	/// starting at Offset + c * RowStride.
	/// </summary>
	public Dim[] ColDimArray(int c)
	{
		Dim[] res = new Dim[Rows];
		int begin = Offset + c * RowStride;
		int end = begin + Rows;
		int j = 0;
		for (int i = begin; i < end; i++)
		{
			if (IsPtrNan(ref m_rarr[i]))
			{
				Dim di = DimVal.DimOf(m_parr[i]);
				if (Dim.NonScalar_b(di))
				{ return null; }
				res[j++] = di;
			}
			else { res[j++] = m_dim; }
		}
		return res;
	}

	/// <summary>
	/// Same as ColDimArray for row r, but the cells of a row are one stride apart: with Offset 0, r
	/// = 1, RowStride 3 and Cols 2 the loop visits slots 1 and 4 and stops at 7.
	/// </summary>
	public Dim[] RowDimArray(int r)
	{
		Dim[] res = new Dim[Cols];
		int begin = Offset + r;
		int stride = RowStride;
		int size = stride * Cols;
		int end = begin + size;
		int j = 0;
		for (int i = begin; i < end; i += stride)
		{
			if (IsPtrNan(ref m_rarr[i]))
			{
				Dim di = DimVal.DimOf(m_parr[i]);
				if (Dim.NonScalar_b(di)) { return null; }
				res[j++] = di;
			}
			else { res[j++] = m_dim; }
		}
		return res;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Mutation & Introspection Operations
	//

	public override bool IsDimless { get { return IsUniformScalar && Dim.Id_b(m_dim); } }

	// may invalidate self, but commits regardless
	public MatVal Canonicalize()
	{
		// Only a matrix with a pointer table has anything to fold. The boolean from
		// CanonicalizePtrs is ignored and the receiver is returned either way, possibly with a new
		// m_dim, no table, or, for a shared view, private arrays.
		if (m_parr != null)
		{ CanonicalizePtrs(); }
		return this;
	}

	/// <summary>
	/// True outright without a table; otherwise the answer comes from TidyPtrs, which may drop the
	/// table, change m_dim or write tagged numbers back as raw slots.
	/// </summary>
	public bool IsUniformScalar { get { return m_parr == null || IsUniformScalarPtrs(); } }

	/// <summary>
	/// Walks the live tagged entries and requires each to be a NumVal whose dimension agrees, by
	/// Dim.Eq_b, with a running dimension d that starts null and is refined by Dim.Eq after each
	/// match. A non-number or a disagreement returns false at once; otherwise the count and d go to
	/// TidyPtrs, which gives the answer.
	/// </summary>
	private bool IsUniformScalarPtrs()
	{
		int n = 0;
		Dim d = null;
		foreach (DictionaryEntry de in m_parr)
		{
			int offset = (int) de.Key;
			if (IsPtrNan(ref m_rarr[offset]))
			{
				NumVal no = de.Value as NumVal;
				if (no == null) { return false; }
                Dim id = no.m_dim;
				if (Dim.Eq_b(id, d))
				{
					d = Dim.Eq(id, d);
					++n;
				}
				else
				{
					return false;
				}
			}
		}
		return TidyPtrs(n, d);
	}

	////////////////////////////////////////////////////////////////
	//
	// Dimensional Inference Support
	//

	private bool CanonicalizePtrs()
	{
		// Unlike IsUniformScalarPtrs, a tagged NumVal whose dimension disagrees with the running d
		// is skipped rather than ending the scan, so only agreeing numbers are counted; a tagged
		// non-number still stops with false and leaves everything unchanged. A matrix whose m_dim
		// is Dim.string_dim is retyped to Dim.identity before the scan.
		if (m_dim == Dim.string_dim)
		{ m_dim = Dim.identity; }
		int n = 0;
	        Dim d = null;
		foreach (DictionaryEntry de in m_parr)
		{
			int offset = (int) de.Key;
			if (IsPtrNan(ref m_rarr[offset]))
			{
				NumVal no = de.Value as NumVal;
				if (no == null) { return false; }
                                Dim id = no.m_dim;
				if (Dim.Eq_b(id, d))
				{
					d = Dim.Eq(id, d);
					++n;
				}
			}
		}
		return TidyPtrs(n, d);
	}

	/// <summary>
	/// Decides from n agreeing tagged numbers of common dimension d. With n equal to 0 the table is
	/// dropped and the answer is true. With n equal to Rows * Cols every cell is such a number, so
	/// d becomes the matrix dimension and ReinsertPtrs writes the values back. If m_dim already
	/// agrees with d the two are merged the same way. Otherwise nothing changes and the answer is
	/// false.
	/// </summary>
	private bool TidyPtrs(int n, Dim d)
	{
		if (n == 0)
		{
			m_parr = null;
			return true;
		}
		if (n == (Rows * Cols))
		{
			m_dim = d;
			ReinsertPtrs();
			return true;
		}
		if (Dim.Eq_b(m_dim, d))
		{
			m_dim = Dim.Eq(m_dim, d);
			ReinsertPtrs();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Detaches the table and re-stores each live tagged value through set_at, which writes a
	/// NumVal matching the new m_dim as raw parts and tags the rest again. A shared view is not
	/// rewritten in place: it first takes packed private arrays at offset 0 with stride Rows,
	/// clears Shared, and converts each old key to its packed position.
	/// </summary>
	private void ReinsertPtrs()
	{
		if (Shared)
		{
			// The old real array is kept because the marker test must read the original slots,
			// which the packed copy has moved.
			double[] rarr = m_rarr;
			m_rarr = PackReal();
			m_iarr = PackImag();
			int anr = RowStride;
			int offset = m_offset;
			m_offset = 0;
			Data.RefCount = Rows;
			Shared = false;
			Hashtable parr = m_parr;
			m_parr = null;
			foreach (DictionaryEntry de in parr)
			{
				int off = (int) de.Key;
				if (IsPtrNan(ref rarr[off]))
				{
					// Worked example: stride 5, old offset 7, Rows 3 and key 13 give 6, then row 6
					// % 5 = 1 and column 6 / 5 = 1, so the packed index is 1 + 1 * 3 = 4.
					off -= offset;
					set_at((off % anr) + (off / anr) * Rows, de.Value);
				}
			}
		}
		else
		{
			Hashtable parr = m_parr;
			m_parr = null;
			foreach (DictionaryEntry de in parr)
			{
				int off = (int) de.Key;
				if (IsPtrNan(ref m_rarr[off]))
					set_at(off, de.Value);
			}
		}
	}

	/// <summary>
	/// Sets the dimension before canonicalizing, so a freshly packed column starts with its
	/// parent's dimension when its tagged values are folded.
	/// </summary>
	private MatVal dvm(Dim d)
	{
		m_dim = d;
		return Canonicalize();
	}

	/// <summary>
	/// A packed copy with identity dimension; tagged elements are recast through CastPtrs in the
	/// private constructor.
	/// </summary>
	public static MatVal StripDimension(MatVal m)
	{ return new MatVal(m, Dim.identity); }

	/// <summary>
	/// Returns m itself when IsUniform holds (which may already have tidied it); otherwise a packed
	/// copy in which every tagged number is re-stored against m.m_dim.
	/// </summary>
	public static MatVal AsUniform(MatVal m)
	{ return (m.IsUniform ? m : new MatVal(m, m.m_dim)); }

	public static MatVal AsDimless(MatVal m)
	{ return (m.IsDimless ? m : StripDimension(m)); }

	/// <summary>
	/// Uses the non-short-circuit &amp;, so IsPolymorphic is evaluated even when IsUniformScalar is
	/// false; a copy with null dimension is made unless both hold.
	/// </summary>
	public static MatVal AsPolymorphic(MatVal m)
	{
		if (!(m.IsUniformScalar & m.IsPolymorphic))
		{ return new MatVal(m, null); }
		return m;
	}

	/// <summary>
	/// The receiver is changed and returned, not copied. If d reports one UniformDim, only m_dim is
	/// replaced. Otherwise m_dim becomes identity and each cell whose d.dim(i, j) is not identity
	/// is re-stored as a tagged NumVal built from that cell's raw real part and, when present,
	/// imaginary part.
	/// </summary>
	public MatVal ApplyLinearDimension(MatDim d)
	{
		Dim dim = d.UniformDim;
		if (dim != null)
		{
			m_dim = dim;
			return this;
		}
		m_dim = Dim.identity;
		int rows = Rows;
		int cols = Cols;
		int idx;
		if (m_iarr == null)
		for (int i = 0; i < rows; i++)
		for (int j = 0; j < cols; j++)
		{
			dim = d.dim(i, j);
			if (dim != Dim.identity)
			{
				idx = Index(i, j);
				set_ptrs_at(idx, new NumVal(m_rarr[idx], 0.0, dim));
			}
		}
		else
		for (int i = 0; i < rows; i++)
		for (int j = 0; j < cols; j++)
		{
			dim = d.dim(i, j);
			if (dim != Dim.identity)
			{
				idx = Index(i, j);
				set_ptrs_at(idx, new NumVal(m_rarr[idx], m_iarr[idx], dim));
			}
		}
		return this;
	}

	/// <summary>
	/// Forwards unchanged to ApplyLinearDimension.
	/// </summary>
	public MatVal ApplyDimension(MatDim d) { return ApplyLinearDimension(d); }

	// A "crazy dimension" is one whose raison d'etre is dynamic probing to find
	// the correct dimension to use in some situations (like phase
	// retardation).
	private MatVal ApplyCrazyDimension(MatDim d) { return ApplyLinearDimension(d); }

	////////////////////////////////////////////////////////////////////////
	//
	// Client Interface
	//
	////////////////////////////////////////////////////////////////////////
	// Dimension Operations
	//

	public MatVal ApplyRowDimensions(Dim[] dims)
	{ return ApplyLinearDimension(MatDim.make(MatDim.RC.ROW, dims, Cols)); }

	public MatVal ApplyRowDimensions(Dim d1, Dim d2)
	{ return ApplyRowDimensions(new Dim[] { d1, d2 }); }

	/// <summary>
	/// Builds a column-wise MatDim from dims and Rows and applies it as ApplyLinearDimension does,
	/// so the receiver is modified.
	/// </summary>
	public MatVal ApplyColDimensions(Dim[] dims)
	{ return ApplyLinearDimension(MatDim.make(MatDim.RC.COL, dims, Rows)); }

	public MatVal ApplyColDimensions(Dim d1, Dim d2)
	{ return ApplyColDimensions(new Dim[] { d1, d2 }); }

	////////////////////////////////////////////////////////////////////////
	// Dim.cs wants these two guys.
	//
	public override DimVal SetDim(Dim d) { return new MatVal(this, d); }

	public override Dim PhysicalDimension { get { return UniformDimension; } }

	/// <summary>
	/// Callers get the single marker Dim.mixed_matrix_dim instead of per-cell dimensions when
	/// IsUniform fails; IsUniform may tidy the table before m_dim is read.
	/// </summary>
	public override Dim UniformDimension
	{
		get
		{
			if (!IsUniform)
			{ return Dim.mixed_matrix_dim; }
			return this.m_dim;
		}
	}

	public override MatDim MatrixDimension { get { return MatDim.make(this); } }

	public bool IsUniform { get { return m_parr == null || IsUniformPtrs(); } }

	/// <summary>
	/// Like IsUniformScalarPtrs, but any tagged object counts and its dimension comes from
	/// DimVal.DimOf, so strings or nested matrices can be part of a uniform matrix when their
	/// dimensions agree.
	/// </summary>
	private bool IsUniformPtrs()
	{
		int n = 0;
		Dim d = null;
		foreach (DictionaryEntry de in m_parr)
		{
			int offset = (int) de.Key;
			if (IsPtrNan(ref m_rarr[offset]))
			{
				Dim id = DimVal.DimOf(de.Value);
				if (Dim.Eq_b(id, d))
				{
					d = Dim.Eq(id, d);
					++n;
				}
				else
				{
					return false;
				}
			}
		}
		return TidyPtrs(n, d);
	}

	/// <summary>
	/// A MatVal answers the DimVal matrix query with itself.
	/// </summary>
	public override MatVal IsMatrix { get { return this; } }

	/// <summary>
	/// Tests only the column count: any N x 1, including 0 x 1, is a vector, and a 1 x N row is
	/// not.
	/// </summary>
	public bool IsVector { get { return Data.m_cols == 1; } }

	/// <summary>
	/// The non-short-circuit &amp; runs HasImag, and so may drop an all-zero imaginary array, even
	/// when IsUniformScalar is false.
	/// </summary>
	public bool IsRealMatrix { get { return IsUniformScalar & !HasImag; } }

	/// <summary>
	/// True when every live tagged element is a NumVal, whatever their dimensions; unlike
	/// IsUniformScalar it never rewrites the table.
	/// </summary>
	public bool IsScalarMatrix
	{
		get
		{
			if (m_parr == null) { return true; }
			foreach (DictionaryEntry de in m_parr)
			{
				int offset = (int) de.Key;
				if (IsPtrNan(ref m_rarr[offset]))
				{
					NumVal no = de.Value as NumVal;
					if (no == null) { return false; }
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Real means no nonzero imaginary slot and a zero imaginary part in every tagged number;
	/// tagged numbers may carry different dimensions here.
	/// </summary>
	public bool IsRealMatrixMixed
	{
		get
		{
			if (HasImag) { return false; }
			if (m_parr == null) { return true; }
			foreach (DictionaryEntry de in m_parr)
			{
				int offset = (int) de.Key;
				if (IsPtrNan(ref m_rarr[offset]))
				{
					NumVal no = de.Value as NumVal;
					if (no == null) { return false; }
					if (no.Data.ip != 0.0) { return false; }
				}
			}
			return true;
		}
	}

	public bool IsRealVector { get { return Data.m_cols == 1 && IsRealMatrix; } }

	/// <summary>
	/// The CopyOnWrite flag. mcd_set_1, mcd_set_2, extend_1, extend_2, Fill, mcd_setcolumn and
	/// mcd_setrow return a reallocated copy instead of writing when it is set; UpdateVectorElement,
	/// UpdateMatrixElement, mcd_upd_1, mcd_upd_2 and the set* methods ignore it.
	/// </summary>
	public bool Immutable
	{
		get { return ((Data.m_flags & Flags.CopyOnWrite) != 0); }
		set
		{
			if (value)
			{ Data.m_flags |= Flags.CopyOnWrite; }
			else
			{ Data.m_flags &= ~Flags.CopyOnWrite; }
		}
	}

	/// <summary>
	/// Marks a matrix whose arrays are also referenced by another MatVal; ReinsertPtrs packs
	/// private copies before rewriting when it is set.
	/// </summary>
	public bool Shared
	{
		get { return ((Data.m_flags & Flags.Shared) != 0); }
		set
		{
			if (value)
			{ Data.m_flags |= Flags.Shared; }
			else
			{ Data.m_flags &= ~Flags.Shared; }
		}
	}

	/// <summary>
	/// True only while Flags.JoeyBit is set and the matrix is still a real column vector; the
	/// setter only toggles the bit.
	/// </summary>
	public bool IsRange
	{
		get { return ((Data.m_flags & Flags.JoeyBit) != 0 && IsRealVector); }
		set
		{
			if (value)
			{ Data.m_flags |= Flags.JoeyBit; }
			else
			{ Data.m_flags &= ~Flags.JoeyBit; }
		}
	}

	/// <summary>
	/// Gated the same way as IsRange, on Flags.Integral.
	/// </summary>
	public bool IsIntegral
	{
		get { return ((Data.m_flags & Flags.Integral) != 0 && IsRealVector); }
		set
		{
			if (value)
			{ Data.m_flags |= Flags.Integral; }
			else
			{ Data.m_flags &= ~Flags.Integral; }
		}
	}

	/// <summary>
	/// Returns null instead of raising for non-matrices and anything failing IsRealVector.
	/// </summary>
	public static MatVal asRealVector(object mm)
	{
		MatVal m = mm as MatVal;
		if (m == null || !m.IsRealVector)
		{ return null; }
		return m;
	}

	/// <summary>
	/// These raise AppException with the caller's message m and argument number a when the shape
	/// test fails; asMatrix accepts every matrix.
	/// </summary>
	public override MatVal asVector(string m, uint a) { if (!IsVector) AppException.Raise(m, a); return this; }
	public override MatVal asRealVector(string m, uint a) { if (!IsRealVector) AppException.Raise(m, a); return this; }
	public override MatVal asMatrix(string m, uint a) { return this; }
	public override MatVal asRealMatrix(string m, uint a) { if (!IsRealMatrix) AppException.Raise(m, a); return this; }

	/// <summary>
	/// Shapes larger than the matrix raise; a smaller r by c returns the top-left block in
	/// column-major order through get_elements.
	/// </summary>
	public override object[] asTuple(uint r, uint c, uint handle)
	{
		if (r > Rows || c > Cols)
		{ AppException.Raise("incompatible shape", handle); }
		return get_elements(r, c);
	}

	/// <summary>
	/// Reports a failure against argument 0.
	/// </summary>
	public void assertRealVector() { assertRealVector(0); }

	public void assertRealVector(uint param) { if (!IsRealVector) AppException.Raise("must be real vector", param); }

	public void assertRealMatrix(uint param) { if (!IsRealMatrix) AppException.Raise("must be real", param); }

	/// <summary>
	/// Prints the size header and at most the first 10 rows; each row shows up to three cells,
	/// wider rows end with an ellipsis, and a matrix with no columns prints only the header.
	/// </summary>
	public override string ToString()
	{
		System.String s = "MatVal[" + Rows +","+ Cols + "]";
		int rmax = System.Math.Min(Rows, 10);
		for (int r = 0; r < rmax; r++)
		{
			switch (Cols)
			{
			case 0: { continue; }
			case 1: { s = s + "\n{ " + GetAt(r, 0) + " }"; continue; }
			case 2: { s = s + "\n{ " + GetAt(r, 0) + ", " + GetAt(r, 1) + " }"; continue; }
			case 3: { s = s + "\n{ " + GetAt(r, 0) + ", " + GetAt(r, 1) + ", " + GetAt(r, 2) + " }"; continue; }
			default: { s = s + "\n{ " + GetAt(r, 0) + ", " + GetAt(r, 1) + ", " + GetAt(r, 2) + ", ... }"; continue; }
			}
		}
		return s;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Equality Testing
	//
	// Two matrices are `equal' iff their rows and columns are equal in
	// number, and each object in corresponding positions are equal.
	public override bool Equals(object obj)
	{
		// Requires the exact same runtime type and shape, then compares cell by cell in
		// column-major order. Plain cells are loaded into the two scratch NumVal objects, refilled
		// for every cell, so each pair is compared before the next fetch; tagged cells yield their
		// stored object.
		if (obj == null || GetType() != obj.GetType()) { return false; }
		MatVal objm = (MatVal) obj;
		int rows = this.Data.m_rows;
		if (rows != objm.Data.m_rows) { return false; }
		int cols = this.Data.m_cols;
		if (cols != objm.Data.m_cols) { return false; }
		NumVal nvt = new NumVal();
		NumVal nvo = new NumVal();
		for (int j = 0; j < cols; j++)
		for (int i = 0; i < rows; i++)
			if (!get_2_na(nvt, i, j).Equals(objm.get_2_na(nvo, i, j)))
			{ return false; }
		return true;
	}

	/// <summary>
	/// Same walk as Equals, but obj only has to be a MatVal, and each pair is compared with
	/// NearlyEqual using the tolerance fuzz.
	/// </summary>
	public override bool nearly_equal(DimVal obj, double fuzz)
	{
		MatVal objm = obj as MatVal;
		if (objm == null) { return false; }
		int rows = this.Data.m_rows;
		if (rows != objm.Data.m_rows) { return false; }
		int cols = this.Data.m_cols;
		if (cols != objm.Data.m_cols) { return false; }
		NumVal nvt = new NumVal();
		NumVal nvo = new NumVal();
		for (int j = 0; j < cols; j++)
		for (int i = 0; i < rows; i++)
			if (!NearlyEqual(get_2_na(nvt, i, j), objm.get_2_na(nvo, i, j), fuzz))
			{ return false; }
		return true;
	}

	// Unbelievably, this hash function is *consistent* with Equals(),
	// so no maps will mess up a lot.
	public override int GetHashCode() { return Rows.GetHashCode() * 64 + Cols.GetHashCode(); }

	/////////////////////////////////////////////////////////////////////
	//
	// Constructors
	//
	static MatVal() { PtrNan = ThePtrNan(); }

	/////////////////////////////////////////////////////////////////////
	//
	// Dense Representations
	//

	public MatVal(int r, int c, bool imag, int anr)
	{
		// Arrays hold c * anr slots, so anr is the stride and should be at least r; the anr - r
		// spare slots per column are room for Stretch. The dimension is not set here.
		m_rarr = new double[c * anr];
		m_iarr = imag ? new double[c * anr] : null;
		m_parr = null;
		m_offset = 0;
		Data.m_rows = r;
		Data.m_cols = c;
		Data.RefCount = anr;
		Data.m_flags = Flags.ComplexSnan;
	}

	/// <summary>
	/// A column of r real cells with stride r; the next two give r x c, optionally with an
	/// imaginary array.
	/// </summary>
	public MatVal(int r) : this(r, 1, false, r) {}
	public MatVal(int r, int c) : this(r, c, false, r) {}
	public MatVal(int r, int c, bool imag) : this(r, c, imag, r) {}

	/// <summary>
	/// Adopts the given arrays and table as references without copying and starts with identity
	/// dimension. Packed compares Rows * Cols with rarr.Length, so r, c and anr must describe the
	/// supplied arrays.
	/// </summary>
	public MatVal(double[] rarr, double[] iarr, int r, int c, int anr, Hashtable ptrs, Flags flags, int offset)
	{
		m_dim = Dim.identity;
		m_rarr = rarr;
		m_iarr = iarr;
		m_parr = ptrs;
		m_offset = offset;
		Data.m_rows = r;
		Data.m_cols = c;
		Data.RefCount = anr;
		Data.m_flags = flags;
	}

	public MatVal(double[] rarr, double[] iarr, int r, int c, int anr, Hashtable ptrs) : this(rarr, iarr, r, c, anr, ptrs, Flags.ComplexSnan, 0) {}
	public MatVal(double[] rarr, double[] iarr, int r, int c, int anr) : this(rarr, iarr, r, c, anr, null, Flags.ComplexSnan, 0) {}
	public MatVal(double[] rarr, double[] iarr, int r, int c) : this(rarr, iarr, r, c, r, null, Flags.ComplexSnan, 0) {}
	public MatVal(double[] rarr, double[] iarr, int r) : this(rarr, iarr, r, 1, r, null, Flags.ComplexSnan, 0) {}
	/// <summary>
	/// Row count and stride both come from rarr.Length, so iarr is expected to be at least as long.
	/// </summary>
	public MatVal(double[] rarr, double[] iarr) : this(rarr, iarr, rarr.Length, 1, rarr.Length, null, Flags.ComplexSnan, 0) {}
	public MatVal(double[] rarr) : this(rarr, null, rarr.Length, 1, rarr.Length, null, Flags.ComplexSnan, 0) {}
	public MatVal() : this(null, null, 0, 0, 0, null, Flags.ComplexSnan, 0) {}

	/////////////////////////////////////////////////////////////////////
	//
	// From RngVal's
	//
	public MatVal(RngVal r) : this(r.Rsize)
	{
		// A column of r.Rsize cells filled from r.get(i), carrying the range's dimension and
		// flags; IsRange and IsIntegral then hold only while the result remains a real vector.
		IsRange = true;
		IsIntegral = r.Integral;
		m_dim = r.m_dim;
		for (int i = 0; i < r.Rsize; i++)
		{ m_rarr[i] = r.get(i); }
	}

	/// <summary>
	/// Both private range constructors build a RngVal first and expand it through the RngVal
	/// constructor.
	/// </summary>
	private MatVal(DimVal first, DimVal last) : this(RngVal.mkRange2(first, last)) {}
	private MatVal(DimVal first, DimVal next, DimVal last) : this(RngVal.mkRange3(first, next, last)) { }

	/////////////////////////////////////////////////////////////////////
	//
	// Built-in map operation
	//
	public static MatVal map(Mpl.Run.ResultFunc<object,object> f, DimVal collection)
	{
		// Results are pushed one at a time into an empty reserve of the right capacity, so Push's
		// dimension handling applies to each. A matrix input's shape is restored with Reshape:
		// mapping over a 2x3 matrix pushes 6 results and declares them 2x3. Other collections give
		// a column.
		int size = collection.Isize;
                MatVal res = reserve(size);
		for (int i = 0; i < size; i++)
		{ res.Push(f(collection.iterator_get(i))); }
                MatVal cm = collection as MatVal;
                if (cm != null) {
                    res = res.Reshape(cm.Rows, cm.Cols);
                }
		return res;
	}

	public static MatVal map(Function func, DimVal collection)
	{ return map(func.AsDelegate_1(), collection); }

	/// <summary>
	/// Builds an outer-product table: for each column value j every row value is paired with it,
	/// rows varying fastest, matching the column-major order Reshape(rsize, csize) then declares.
	/// With 2 row values and 3 column values f runs 6 times and cell (1, 2) is f(rvals[1],
	/// cvals[2]).
	/// </summary>
	public static MatVal map(Mpl.Run.ResultFunc<object,object,object> f, DimVal rvals, DimVal cvals)
	{
		int rsize = rvals.Isize;
		int csize = cvals.Isize;
                MatVal res = reserve(rsize * csize);
		for (int j = 0; j < csize; j++)
		{
			DimVal cval = cvals.iterator_get(j);
			for (int k = 0; k < rsize; k++)
			{ res.Push(f(rvals.iterator_get(k), cval)); }
		}
		return res.Reshape(rsize, csize);
	}

	public static MatVal map(Function func, DimVal rvals, DimVal cvals)
	{ return map(func.AsDelegate_2(), rvals, cvals); }

	/// <summary>
	/// Same iteration as map, but the results stay plain objects and no matrix is built.
	/// </summary>
	public static object[] mapv(Mpl.Run.ResultFunc<object,object> f, DimVal collection)
	{
		int size = collection.Isize;
		object[] os = new object[size];
		for (int i = 0; i < size; i++)
		{ os[i] = f(collection.iterator_get(i)); }
		return os;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Built-in as_object_vector
	//
	public static object[] as_object_vector(DimVal collection)
	{
		// Uses iterator_get, so a matrix is listed in column-major order.
		int size = collection.Isize;
		object[] os = new object[size];
		for (int i = 0; i < size; i++)
		{ os[i] = collection.iterator_get(i); }
		return os;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// mkRange2 mkRange3 consing unevaluated range syntax
	//
	public static object mkRange2(object first, object last)
	{ return new MatVal(first as DimVal, last as DimVal); }

	/// <summary>
	/// Arguments are passed on as DimVal, or as null when they are not one.
	/// </summary>
	public static object mkRange3(object first, object next, object last)
	{ return new MatVal(first as DimVal, next as DimVal, last as DimVal); }

	/////////////////////////////////////////////////////////////////////
	//
	// Copy Constructor, with possible sparseness removal
	//
	public MatVal(MatVal m) : this(
		m.PackReal(),
		m.PackImag(),
		m.Rows,
		m.Cols,
		m.Rows,
		null,
		Flags.ComplexSnan,
		0)
	{
		// The chained call already packed the arrays at offset 0 with stride Rows; only the
		// dimension and any live tagged entries remain to be carried over.
		m_dim = m.m_dim;
		if (m.RepHasPtrs)
		{ InitPtrs(m); }
	}

	/// <summary>
	/// When the source is Packed and, for more than one column, has this matrix's stride, its keys
	/// fit unchanged and the table is cloned. Otherwise each live entry is re-keyed through
	/// CopyPtrs, which stores it at this matrix's Index for the same row and column.
	/// </summary>
	private void InitPtrs(MatVal m)
	{
		if (m.Packed &&
			(Cols == 1 || RowStride == m.RowStride))
		{
			m_parr = (Hashtable) m.m_parr.Clone();
		}
		else
		{
			m_parr = new Hashtable();
			CopyPtrs(m);
		}
	}

	/// <summary>
	/// Packs like the copy constructor, but the new dimension is d and live tagged elements go
	/// through CastPtrs.
	/// </summary>
	private MatVal(MatVal m, Dim d) : this(
		m.PackReal(),
		m.PackImag(),
		m.Rows,
		m.Cols,
		m.Rows,
		null,
		Flags.ComplexSnan,
		0)
	{
		m_dim = d;
		if (m.RepHasPtrs)
		{ CastPtrs(m, d); }
	}

	/// <summary>
	/// Since m_dim already equals d, tagged numbers re-stored with d land as raw slots; other
	/// objects are converted with DimCast and stay tagged.
	/// </summary>
	private void CastPtrs(MatVal m, Dim d)
	{
		TransformPtrs(m, delegate(int r, int c, object val)
		{
			NumVal no = val as NumVal;
			int idx = Index(r, c);
			if (no != null)
			{ set(idx, no.Data.rp, no.Data.ip, d); }
			else
			{ set_ptrs(idx, DimCast(val, d)); }
		});
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Reallocate - throw away excess row baggage in submatrices
	//
	// extract a submatrix
	private MatVal(MatVal m, int r, int c) : this(
		m.CopyResize(m.m_rarr, r, c),
		(m.m_iarr == null ? null : m.CopyResize(m.m_iarr, r, c)),
		System.Math.Max(r, m.Rows),
		System.Math.Max(c, m.Cols))
	{
		// CopyResize copies the source into arrays with stride and column count at least the
		// requested ones; the logical size passed on is the larger of requested and current, which
		// realloc then resets to the source's size.
		m_dim = m.m_dim;
		if (m.RepHasPtrs)
		{ InitPtrs(m); }
	}

	/// <summary>
	/// Negative indices are clamped to 0 so capacity covers cell (i, j). Without a matrix the
	/// result is an empty 0 by j + 1 matrix with stride i + 1. With one, it is a copy that keeps
	/// the source's row and column counts: realloc of a 3x3 with (5, 1) gives a 3x3 with stride 6.
	/// </summary>
	public static MatVal realloc(object o, int i, int j)
	{
		MatVal m = o as MatVal;
		i = System.Math.Max(0, i);
		j = System.Math.Max(0, j);
		if (m == null)
		{ return new MatVal(0, j + 1, false, i + 1); }
		MatVal mm = new MatVal(m, i + 1, j + 1);
		mm.Data.m_rows = m.Data.m_rows;
		mm.Data.m_cols = m.Data.m_cols;
		return mm;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Matlab-conformant Array Accessors
	//
	// most efficient submatrix extractions (columns)
	private MatVal(MatVal m, int col) : this(m.m_rarr, m.m_iarr, m.Rows, 1, m.RowStride, null, Flags.StringTag, m.Index(0, col))
	{
		// The view reuses the parent's arrays from the parent's Index(0, col) with the parent's
		// stride, and both are flagged Shared. Its own table is built by TrimPtrs from the
		// parent's live entries in that column, under the same absolute keys.
		m_dim = m.m_dim;
		m.Shared = true;
		this.Shared = true;
		if (m.m_parr != null)
		{ TrimPtrs(m.m_parr); }
	}

	/// <summary>
	/// Scans the view's slots column by column and copies the entry of each marked slot from parr
	/// under the same key; the table is created only when a marked slot is found.
	/// </summary>
	private void TrimPtrs(Hashtable parr)
	{
		int rows = Rows;
		int cols = Cols;
		int anr = RowStride;
		for (int j = 0; j < cols; j++)
		{
			int offset = j * anr + m_offset;
			int until = offset + rows;
			for (int i = offset; i < until; i++)
			{
				if (IsPtrNan(ref m_rarr[i]))
				{
					if (m_parr == null) { m_parr = new Hashtable(); }
					m_parr[i] = parr[i];
				}
			}
		}
	}

	/// <summary>
	/// Raises against argument 1 for non-matrices and against argument 2 for a zero-based column
	/// outside 0..Cols-1.
	/// </summary>
	public static object mcd_column(object o, int i)
	{
		MatVal m = o as MatVal;
		if (m == null)
		{ AppException.Raise("must be array", 1); }
		if ((i < 0) || (i >= m.Cols))
		{ AppException.Raise("index out of bounds", 2); }
		return m.Column(i);
	}

	/// <summary>
	/// Only when both IsUniformScalar and Immutable hold is a shared view returned; otherwise the
	/// column is packed into fresh arrays with its tagged entries and canonicalized under the
	/// parent's dimension.
	/// </summary>
	public MatVal Column(int col)
	{
		MatVal m = (IsUniformScalar & Immutable) ?
			new MatVal(this, col) :
			new MatVal(PackReal(col), PackImag(col), this.Rows, 1, this.Rows, PackPtrs(col)).dvm(m_dim);
		return m;
	}

	/// <summary>
	/// A uniform scalar matrix copies the raw column; otherwise each cell goes through
	/// get_real_mixed, which unwraps tagged numbers and raises on tagged non-numbers.
	/// </summary>
	public double[] real_column(int col)
	{
		if (IsUniformScalar)
		{ return PackReal(col); }
		double[] res = new double[Rows];
		for (int i = 0; i < Rows; i++)
		{ res[i] = get_real_mixed(i, col); }
		return res;
	}

	/// <summary>
	/// Same checks as mcd_column, against the row count.
	/// </summary>
	public static object mcd_row(object o, int i)
	{
		MatVal m = o as MatVal;
		if (m == null)
		{ AppException.Raise("must be array", 1); }
		if ((i < 0) || (i >= m.Rows))
		{ AppException.Raise("index out of bounds", 2); }
		return m.Row(i);
	}

	/// <summary>
	/// A 1 x Cols window from SubMatrix, so it shares storage and freezes the receiver.
	/// </summary>
	public MatVal Row(int row)
	{ return SubMatrix((uint) row, (uint) (row + 1), 0, (uint) Cols); }

	// build a shared window around the existing matrix
	private MatVal(MatVal m, int r1, int r2, int c1, int c2) : this(m.m_rarr, m.m_iarr, r2 - r1, c2 - c1, m.RowStride, null, Flags.StringTag | Flags.Shared, m.Index(r1, c1))
	{
		// Covers rows r1..r2-1 and columns c1..c2-1 of m in place: same arrays and stride, offset
		// at m.Index(r1, c1). Tagged entries are copied into the window's own table, at window
		// coordinates, by SubMatrixPtrs.
		m_dim = m.m_dim;
		if (m.m_parr != null)
		{ SubMatrixPtrs(m, r1, r2, c1, c2); }
	}

	// most general submatrix extraction
	public MatVal SubMatrix(uint r1, uint r2, uint c1, uint c2)
	{
		// Accepts only non-empty ranges with exclusive upper bounds inside the matrix, e.g. (0, 2,
		// 1, 3) on a 2x3 matrix is its last two columns; anything else raises. The receiver is
		// made Immutable first, so the functional updates copy it instead of writing into storage
		// the window still reads.
		if ((r1 < r2) && (c1 < c2) && (r2 <= Rows) && (c2 <= Cols))
		{
			Immutable = true;
			return new MatVal(this, (int) r1, (int) r2, (int) c1, (int) c2);
		}
		AppException.Raise("index out of bounds", 1);
		return null;
	}

	// Create one of specified length, and populate it with objects,
	// pushing inbounds.
	public MatVal(object[] vals) : this(vals.Length, 1)
	{
		// Capacity is vals.Length; the row count is reset to 0 so PushRaw fills it again. Each
		// element goes through set_at, so numbers of another dimension and non-numbers are tagged.
		int n = vals.Length;
		Data.m_rows = 0;
		for (int i = 0; i < n; i++)
		{ this.PushRaw(vals[i]); }
	}

	public static MatVal MakeVector(object[] vals)
	{ return new MatVal(vals); }

	// Takes the magic value 0 as the nilValue.
	public static MatVal MakeVector0(object[] vals)
	{
		// Like MakeVector, but an element equal to NumVal.Zero is pushed as NumVal.ZeroId.
		int n = vals.Length;
		MatVal res = reserve(n);
		for (int i = 0; i < n; i++)
		{
			object o = vals[i];
			res.PushRaw((o == NumVal.Zero ? NumVal.ZeroId : o));
		}
		return res;
	}

	/// <summary>
	/// A column with capacity n and no rows; pushes fill it without reallocating until n is passed.
	/// </summary>
	public static MatVal reserve(int n)
	{
		MatVal joey = new MatVal(n);
		joey.Data.m_rows = 0;
		return joey;
	}

	/// <summary>
	/// Capacity for r x c with the row count at 0 and the column count left at c.
	/// </summary>
	public static MatVal reserve(int r, int c)
	{
		MatVal joey = new MatVal(r, c);
		joey.Data.m_rows = 0;
		return joey;
	}

	///////////////////////////////////////////////////////////////////
	//
	// Construction, and Incremental Vector Construction Support
	//
	public static MatVal Singleton(object o)
	{
		// The element goes through SetLinear, so its dimension is adopted or tagged by the usual
		// set rules.
		MatVal m = new MatVal(1);
		m.SetLinear(0, o);
		return m;
	}

	/// <summary>
	/// reserve gives exact capacity, so the unchecked PushRaw calls fit.
	/// </summary>
	public static MatVal Pair(object o1, object o2)
	{
		MatVal m = reserve(2);
		m.PushRaw(o1);
		m.PushRaw(o2);
		return m;
	}

	public static MatVal Triple(object o1, object o2, object o3)
	{
		MatVal m = reserve(3);
		m.PushRaw(o1);
		m.PushRaw(o2);
		m.PushRaw(o3);
		return m;
	}

	/// <summary>
	/// Appends through mcd_set_1 at index Rows, so it grows storage, raises for multi-column
	/// matrices, and returns a copy when the receiver is Immutable; callers must use the returned
	/// matrix.
	/// </summary>
	public MatVal Push(object o)
	{
		return mcd_set_1(Data.m_rows, o);
	}

	/// <summary>
	/// Writes slot Rows, without m_offset, after bumping the count and without growing, so capacity
	/// must already exist, as after reserve.
	/// </summary>
	public MatVal PushRaw(object o)
	{
		int idx = Data.m_rows++;
		set_at(idx, o);
		return this;
	}

	/// <summary>
	/// Stored as identity dimension; in a matrix of another dimension the value is tagged.
	/// </summary>
	public MatVal PushRaw(double re)
	{
		int idx = Data.m_rows++;
		set(idx, re, Dim.identity);
		return this;
	}

	public MatVal PushRaw(int re)
	{
		int idx = Data.m_rows++;
		set(idx, re, Dim.identity);
		return this;
	}

	/// <summary>
	/// Writes the raw value with no dimension check.
	/// </summary>
	public MatVal PushReal(double re)
	{
		int idx = Data.m_rows++;
		set(idx, re);
		return this;
	}

	/// <summary>
	/// Appends an argument of a vector function: the elements of a matrix column by column, or the
	/// value itself. It grows as Push does.
	/// </summary>
	public MatVal PushVectorArg(object o)
	{
		MatVal m = o as MatVal;
		if (m == null) { return Push(o); }
		// r is reassigned because each Push may return a copy of an Immutable receiver.
		MatVal r = this;
		for (int j = 0; j < m.Cols; j++)
		for (int i = 0; i < m.Rows; i++)
		{ r = r.Push(m.GetAt(i, j)); }
		return r;
	}

	/// <summary>
	/// Zeroes the real slot, and the imaginary one when that array exists.
	/// </summary>
	public MatVal PushZero()
	{
		int idx = Data.m_rows++;
		set(idx, 0.0);
		return this;
	}

	/// <summary>
	/// Returns the new row count, which is one past the written index.
	/// </summary>
	public int PushRawIndex(object o)
	{
		int idx = Data.m_rows++;
		set_at(idx, o);
		return Data.m_rows;
	}

	/// <summary>
	/// Gives a matrix with no dimension the identity one; an existing dimension is kept.
	/// </summary>
	private MatVal PromoteDim()
	{
		if (m_dim == null)
		{ m_dim = Dim.identity; }
		return this;
	}

	/// <summary>
	/// A matrix with no dimension takes the interned form of d.
	/// </summary>
	private MatVal PromoteDim(Dim d)
	{
		if (m_dim == null)
		{ m_dim = Dim.intern(d); }
		return this;
	}

	/// <summary>
	/// Every slot of an n-element column receives o: a NumVal as raw real and imaginary parts,
	/// anything else as a tagged entry.
	/// </summary>
	public static MatVal Replicate(object o, int n)
	{ return new MatVal(n).FillThis(o, 0, 1, n).PromoteDim(); }

	/// <summary>
	/// Reinterprets the first r * c slots as r x c with stride r; nothing moves, so the data must
	/// already be contiguous from index 0, as after pushes into a reserve.
	/// </summary>
	public MatVal Reshape(int r, int c)
	{
		Data.m_rows = r;
                Data.RefCount = r;
		Data.m_cols = c;
		return PromoteDim();
	}

	/// <summary>
	/// Makes the pushed elements a column vector; unlike SetShape the unused reserve stays out.
	/// </summary>
	public MatVal SetShape1()
	{
		Data.m_cols = 1;
		return PromoteDim();
	}

	/// <summary>
	/// Exposes the whole capacity: rows become the stride, so after 3 pushes into reserve(4) the
	/// column has 4 rows, the last one unwritten.
	/// </summary>
	public MatVal SetShape()
	{
		Data.m_rows = Data.RefCount;
		return PromoteDim();
	}

	// expression = expression ( index, index ) dynamic dispatch interface
	public override object DynCall(object b) { return mcd_get_1((uint)(b as DimVal).asInt(1)); }
	/// <summary>
	/// Each argument must be a DimVal convertible by asInt; 1 and 2 are the argument numbers for
	/// errors, and mcd_get_2 checks the bounds.
	/// </summary>
	public override object DynCall(object b, object c) { return mcd_get_2((uint)(b as DimVal).asInt(1), (uint)(c as DimVal).asInt(2)); }

	/////////////////////////////////////////////////////////////////////
	//
	// indexing into matrices
	//
	public static object mcd_get_1(object m, object i)
	{
		// Type errors name argument 1 for the matrix and 2 for the index.
		MatVal mm = m as MatVal;
		NumVal i1 = i as NumVal;
		if (mm == null) { AppException.Raise("must be vector", 1); }
		if (i1 == null) { AppException.Raise("must be integer", 2); }
		return mm.mcd_get_1((uint) i1.asInt("must be integer", 2));
	}

	// language implementation interface
	public override object matrix_get_1(int i) { return mcd_get_1((uint) i); }
	public override object matrix_get_2(int i, int j) { return mcd_get_2((uint) i, (uint) j); }

	/// <summary>
	/// The cell count, used by map and mapv as the iteration length.
	/// </summary>
	public override int Isize { get { return Rows * Cols; } }

	/// <summary>
	/// Column-major: with 3 rows, n = 7 is row 1, column 2.
	/// </summary>
	public override DimVal iterator_get(int n) { return (DimVal) mcd_get_2((uint) (n % Rows), (uint) (n / Rows)); }

	/// <summary>
	/// A negative i becomes a large uint and fails the bounds check in mcd_get_1.
	/// </summary>
	public static object mcd_getm_1(object m, int i)
	{
		MatVal mm = m as MatVal;
		if (mm == null) { AppException.Raise("must be vector", 1); }
		return mm.mcd_get_1((uint) (i));
	}

	/// <summary>
	/// Only single-column matrices accept one index; the unsigned compare also rejects negatives
	/// converted by callers.
	/// </summary>
	public object mcd_get_1(uint i)
	{
		if (Data.m_cols != 1)
		{ AppException.Raise("must be vector", 1); }
		if (i >= Data.m_rows)
		{ AppException.Raise("index out of bounds", 2); }
		return GetLinear((int) i);
	}

	public static object mcd_getm_2(object m, int i, int j)
	{
		MatVal mm = m as MatVal;
		if (mm == null) { AppException.Raise("must be matrix", 1); }
		return mm.mcd_get_2((uint) i, (uint) j);
	}

	/// <summary>
	/// Both indices are bounds-checked before the absolute index is formed.
	/// </summary>
	public object mcd_get_2(uint i, uint j)
	{
		if (i >= Data.m_rows)
		{ AppException.Raise("index out of bounds", 2); }
		if (j >= Data.m_cols)
		{ AppException.Raise("index out of bounds", 3); }
		return get_at((int) i + m_offset + (int) j * Data.RefCount);
	}

	/// <summary>
	/// Does no bounds check of its own; asTuple checks r and c first. Order is column-major.
	/// </summary>
	public object[] get_elements(uint r, uint c)
	{
		int i = 0;
		object[] vals = new object[r * c];
		for (int j = 0; j < c; j++)
		{
			for (int k = 0; k < r; k++)
			{ vals[i++] = GetAt(k, j); }
		}
		return vals;
	}

	public object[] get_elements() { return get_elements((uint) Rows, (uint) Cols); }

	/////////////////////////////////////////////////////////////////////
	//
	// indexing into matrices
	//
	public object mcd_get_1(int i) { return mcd_get_1((uint) i); }
	public object mcd_get_2(int i, int j) { return mcd_get_2((uint) i, (uint) j); }
	public object IndexedElement(int i) { return mcd_get_1((uint) i); }
	public object IndexedElementAt(int i, int j) { return mcd_get_2((uint) i, (uint) j); }

	/////////////////////////////////////////////////////////////////////
	//
	// Indexing Operations -- offset manipulations for sharing implementation
	//
	public int Index(int r) { return r + m_offset; }
	/// <summary>
	/// Worked example with offset 4 and stride 5: Index(2, 3) is 4 + 2 + 15 = 21, and RowOf(21) =
	/// 17 % 5 = 2, ColOf(21) = 17 / 5 = 3.
	/// </summary>
	public int Index(int r, int c) { return m_offset + r + RowStride * c; }
	public int RowOf(int idx) { return (idx - m_offset) % RowStride; }
	public int ColOf(int idx) { return (idx - m_offset) / RowStride; }

	/// <summary>
	/// Adds only the offset, so i past Rows runs into the next column; it is the column-major
	/// linear index only when the stride equals Rows.
	/// </summary>
	public object GetLinear(int i) { return get_at(i + m_offset); }
	public object GetAt(int i, int j) { return get_at(i + m_offset + j * Data.RefCount); }
	public object aref_2(int i, int j) { return GetAt(i, j); }
	/// <summary>
	/// The setter converts through AsCell and writes with no bounds or Immutable check.
	/// </summary>
	public object this[int i, int j] { get { return GetAt(i, j); } set { SetAt(i, j, AsCell(value)); } }

	/// <summary>
	/// These accessors add the offset but check no bounds.
	/// </summary>
	public Dim get_1_dim(int i) { return get_dim(i + m_offset); }
	public Dim get_2_dim(int i, int j) { return get_dim(i + m_offset + j * Data.RefCount); }

	public MatDim get_1_matdim(int i) { return get_matdim(i + m_offset); }
	public MatDim get_2_matdim(int i, int j) { return get_matdim(i + m_offset + j * Data.RefCount); }

	public object get_1_ptr(int i) { return get_ptr(i + m_offset); }
	public object get_2_ptr(int i, int j) { return get_ptr(i + m_offset + j * Data.RefCount); }
	public object get_1_na(NumVal n, int i) { return get_na(n, i + m_offset); }
	public object get_2_na(NumVal n, int i, int j) { return get_na(n, i + m_offset + j * Data.RefCount); }

	/// <summary>
	/// A marked slot with a stored object returns that object. A marked slot without an entry is
	/// overwritten with an ordinary NaN, so later reads see a plain number. Plain slots yield a new
	/// NumVal with the matrix dimension and an imaginary part of 0 when there is no imaginary
	/// array.
	/// </summary>
	private object get_at(int idx)
	{
		double rp = m_rarr[idx];
		if (IsPtrNan(ref rp))
		{
			if (m_parr != null)
			{
				object po = m_parr[idx];
				if (po != null) { return po; }
			}
			rp = m_rarr[idx] = double.NaN;
		}
		return new NumVal(rp, (m_iarr == null ? 0.0 : m_iarr[idx]), m_dim);
	}

	/// <summary>
	/// A marked slot takes the dimension of its stored object through DimOf.
	/// </summary>
	private Dim get_dim(int idx)
	{
		if (!IsPtrNan(ref m_rarr[idx]))
		{ return m_dim; }
		return DimVal.DimOf(m_parr[idx]);
	}

	public MatDim get_matdim(int idx)
	{
		if (!IsPtrNan(ref m_rarr[idx]))
		{ return MatDim.make(m_dim); }
		return DimVal.MatDimOf(m_parr[idx]);
	}

	/// <summary>
	/// Fills the caller's NumVal as scratch instead of allocating, which is why Equals keeps one
	/// per side; tagged slots return the stored object.
	/// </summary>
	private object get_na(NumVal n, int idx)
	{
		double rp = m_rarr[idx];
		if (IsPtrNan(ref rp))
		{ return m_parr[idx]; }
		n.Data.rp = rp;
		n.Data.ip = (m_iarr == null ? 0.0 : m_iarr[idx]);
		return n.dv(m_dim);
	}

	/// <summary>
	/// Null for plain slots and for marked slots without a table.
	/// </summary>
	private object get_ptr(int idx)
	{
		double rp = m_rarr[idx];
		if (!IsPtrNan(ref rp))
		{ return null; }
		if (m_parr == null)
		{ return null; }
		return m_parr[idx];
	}



        /////////////////////////////////////////////////////////////////////
        //
        // Real parts and such
        //
        public double get_real(int i)       { return m_rarr[i + m_offset]; }
        /// <summary>
        /// Raw array reads: a tagged cell yields the marker NaN, not its stored value, and get_imag
        /// needs an imaginary array.
        /// </summary>
        public double get_real(int i, int j){ return m_rarr[i + m_offset + j * Data.RefCount]; }

        public double get_imag(int i)       { return m_iarr[i + m_offset]; }
        public double get_imag(int i, int j){ return m_iarr[i + m_offset + j * Data.RefCount]; }

        /// <summary>
        /// Absolute indices; no offset is added.
        /// </summary>
        public double get_real_raw(int idx) { return m_rarr[idx]; }
        public double get_imag_raw(int idx) { return m_iarr[idx]; }

        public double get_real_mixed(int i) { return get_real_mixed_raw(i + m_offset); }
        public double get_real_mixed(int i, int j) { return get_real_mixed_raw(Index(i, j)); }
        /// <summary>
        /// Unwraps a tagged NumVal's real part and raises when a tagged cell is not a number.
        /// </summary>
        public double get_real_mixed_raw(int i)
        {
            double r = m_rarr[i];
            if (IsPtrNan(ref r))
            {
                NumVal n = m_parr[i] as NumVal;
                if (n == null) { AppException.Raise("non number value found in real argument"); }
                return n.Data.rp;
            }
            return r;
        }

	/////////////////////////////////////////////////////////////////////
	//
	// Functional Matrix Update Support.
	//
	public override MatVal extend_1(int i)
	{
		// Only grows; an Immutable receiver yields a copy from ReAllocate with room for index i.
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		if (Data.m_cols > 1)
		{ AppException.Raise("must be vector", 1); }
		if (Immutable)
		{ return ReAllocate(i + 1); }
		Stretch(i + 1);
		return this;
	}

	/// <summary>
	/// Dispatches through DimVal.matrix_set_1, so non-matrix targets use their own implementation.
	/// </summary>
	public static MatVal mcd_setm_1(object o, int i, object v)
	{ return (o as DimVal).matrix_set_1(i, v); }

	/// <summary>
	/// The functional update path: an Immutable receiver is copied with room for index i and the
	/// value written into the copy, leaving the original intact; otherwise the receiver grows with
	/// Stretch and is written in place. Callers must use the result either way.
	/// </summary>
	public MatVal mcd_set_1(int i, object v)
	{
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		if (Data.m_cols > 1)
		{ AppException.Raise("must be vector", 1); }
		if (Immutable)
		{
			MatVal mm = ReAllocate(i + 1);
			mm.SetLinear(i, v);
			return mm;
		}
		Stretch(i + 1);
		set_at(i + m_offset, v);
		return this;
	}

	/// <summary>
	/// The same in-place write, without the vector or Immutable checks.
	/// </summary>
	public MatVal UpdateVectorElement(int i, object v)
	{
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		Stretch(i + 1);
		set_at(i + m_offset, v);
		return this;
	}

	/// <summary>
	/// Writes a number of identity dimension in place, growing as needed.
	/// </summary>
	public MatVal mcd_upd_1(int i, double re)
	{
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		Stretch(i + 1);
		set(i + m_offset, re, Dim.identity);
		return this;
	}

	public static MatVal mcd_setm_2(object o, int i, int j, object v)
	{ return (o as DimVal).matrix_set_2(i, j, v); }

	/// <summary>
	/// Like extend_1 for a cell (i, j).
	/// </summary>
	public override MatVal extend_2(int i, int j)
	{
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		if (j < 0)
		{ AppException.Raise("index out of bounds", 3); }
		if (Immutable)
		{ return ReAllocate(i + 1, j + 1); }
		Stretch(i + 1, j + 1);
		return this;
	}

	/// <summary>
	/// Two-index version of mcd_set_1, with the same copy rule for Immutable receivers.
	/// </summary>
	public MatVal mcd_set_2(int i, int j, object v)
	{
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		if (j < 0)
		{ AppException.Raise("index out of bounds", 3); }
		if (Immutable)
		{
			MatVal m = ReAllocate(i + 1, j + 1);
			m.SetAt(i, j, v);
			return m;
		}
		Stretch(i + 1, j + 1);
		set_at(Index(i, j), v);
		return this;
	}

	public MatVal UpdateMatrixElement(int i, int j, object v)
	{
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		if (j < 0)
		{ AppException.Raise("index out of bounds", 3); }
		Stretch(i + 1, j + 1);
		set_at(Index(i, j), v);
		return this;
	}

	public MatVal mcd_upd_2(int i, int j, double re)
	{
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		if (j < 0)
		{ AppException.Raise("index out of bounds", 3); }
		Stretch(i + 1, j + 1);
		set(Index(i, j), re, Dim.identity);
		return this;
	}

	/// <summary>
	/// A non-matrix target yields a fresh matrix with the value's row count and i + 1 columns; an
	/// Immutable one is copied with room for the column. A non-matrix value is wrapped as a 1x1
	/// first.
	/// </summary>
	public static MatVal mcd_setcolumn(object o, int i, object v)
	{
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		MatVal m = o as MatVal;
		if (m == null)
		{
			MatVal w = v as MatVal;
			if (w == null) { w = MatVal.Singleton(v); }
			int rows = w.Rows;
			MatVal mm = new MatVal(rows, i + 1);
			mm.setcolumn(i, w);
			return mm;
		}
		if (m.Immutable)
		{
			MatVal wk = v as MatVal;
			if (wk == null) { wk = MatVal.Singleton(v); }
			int rows = wk.Rows;
			MatVal mm = m.ReAllocate(rows, i + 1);
			mm.setcolumn(i, wk);
			return mm;
		}
		m.setcolumn(i, v);
		return m;
	}

	/// <summary>
	/// The value must be a column. Setting column 4 of a 3x2 with a 3-element vector stretches it
	/// to 3x5 before the copy.
	/// </summary>
	public MatVal setcolumn(int i, object o)
	{
		MatVal m = o as MatVal;
		if (m == null) { m = MatVal.Singleton(o); }
		int rows = m.Rows;
		if (!m.IsVector)
		{ AppException.Raise("must be vector", 2); }
		Stretch(rows, i + 1);
		setcol(i, m);
		return this;
	}

	/// <summary>
	/// The bulk copy is used only when the dimensions are equal or this matrix has none; otherwise
	/// each cell is re-stored through setmatrix_ptrs at rows from 0 in column i.
	/// </summary>
	unsafe public void setcol(int i, MatVal v)
	{
		if (v.m_dim != m_dim)
		{
			if (m_dim == null)
			{ m_dim = v.m_dim; }
			else
			{
				setmatrix_ptrs(0, i, v);
				return;
			}
		}
		int n = v.Rows;
		int m_idx = m_offset + i * Data.RefCount;
		Copy(v.m_rarr, v.m_offset, m_rarr, m_idx, n);
		// A real source clears any imaginary parts left in the target column; a complex source
		// forces an imaginary array.
		if (v.m_iarr == null)
		{
			if (m_iarr != null)
			{ FillArr(m_iarr, 0.0, m_idx, 1, n); }
		}
		else
		{
			if (m_iarr == null) { AllocImaginary(); }
			Copy(v.m_iarr, v.m_offset, m_iarr, m_idx, n);
		}
		if (v.RepHasPtrs)
		{
			if (m_parr == null) { m_parr = new Hashtable(); }
			// Tagged entries are copied only where the copied slot carries the marker, read from
			// the source at its own absolute index, j plus its offset.
			for (int j = 0; j < n; j++)
			{
				if (IsPtrNan(ref m_rarr[j + m_idx]))
				{ m_parr[m_idx + j] = v.m_parr[j + v.m_offset]; }
			}
		}
	}

	/// <summary>
	/// Same pattern as mcd_setcolumn, sizing the new or copied matrix by the value's column count.
	/// </summary>
	public static MatVal mcd_setrow(object o, int i, object v)
	{
		if (i < 0)
		{ AppException.Raise("index out of bounds", 2); }
		MatVal m = o as MatVal;
		if (m == null)
		{
			MatVal w = v as MatVal;
			if (w == null) { w = Singleton(v); }
			int cols = w.Cols;
			MatVal mm = new MatVal(i + 1, cols);
			mm.setrow(i, w);
			return mm;
		}
		if (m.Immutable)
		{
			MatVal wk = v as MatVal;
			if (wk == null) { wk = Singleton(v); }
			int cols = wk.Cols;
			MatVal mm = m.ReAllocate(i + 1, cols);
			mm.setrow(i, wk);
			return mm;
		}
		m.setrow(i, v);
		return m;
	}

	/// <summary>
	/// Writes at (i, 0) through setblock, so a matrix value is placed as a whole block, not just
	/// one row.
	/// </summary>
	public MatVal setrow(int i, object o) { return setblock(i, 0, o); }

	/// <summary>
	/// A non-matrix value sets one cell; a matrix value stretches the receiver to cover the block
	/// starting at (i, j) and is copied by setmatrix.
	/// </summary>
	unsafe public MatVal setblock(int i, int j, object v)
	{
		MatVal matr = v as MatVal;
		if (matr == null)
		{
			Stretch(i + 1, j + 1);
			SetAt(i, j, v);
		}
		else
		{
			Stretch(i + matr.Rows, j + matr.Cols);
			setmatrix(i, j, matr);
		}
		return this;
	}

	/// <summary>
	/// Copies column by column, each side stepping by its own stride, since a source view's stride
	/// may differ from this matrix's; tagged entries follow through AssignPtrs at the shifted
	/// position.
	/// </summary>
	unsafe private void setmatrix(int i, int j, MatVal v)
	{
		if (v.m_dim != m_dim)
		{
			if (m_dim == null)
			{ m_dim = v.m_dim; }
			else
			{
				setmatrix_ptrs(i, j, v);
				return;
			}
		}
		int vrows = v.Rows;
		int vcols = v.Cols;
		int t_anr = RowStride;
		int v_anr = v.RowStride;
		int m_idx = m_offset + i + j * t_anr;
		int v_idx = v.m_offset;
		if (v.m_iarr != null && m_iarr == null)
		{ AllocImaginary(); }
		for (int j1 = 0; j1 < vcols; j1++)
		{
			Copy(v.m_rarr, v_idx, m_rarr, m_idx, vrows);
			if (v.m_iarr == null)
			{
				if (m_iarr != null)
				{ FillArr(m_iarr, 0.0, m_idx, 1, vrows); };
			}
			else
			{ Copy(v.m_iarr, v_idx, m_iarr, m_idx, vrows); }
			v_idx += v_anr;
			m_idx += t_anr;
		}
		if (v.RepHasPtrs)
		{ AssignPtrs(v, i, j); }
	}

	/// <summary>
	/// Cell by cell through GetAt and SetAt, so each value is re-stored against this matrix's
	/// dimension and tagged where it differs.
	/// </summary>
	private void setmatrix_ptrs(int ii, int jj, MatVal v)
	{
		int rows = v.Rows;
		int cols = v.Cols;
		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < cols; j++)
			{ SetAt(i + ii, j + jj, v.GetAt(i, j)); }
		}
	}

	/////////////////////////////////////////////////////////////////////
	//
	// ReAllocations -- brute
	//
	public static MatVal ReAlloc(object o, int r)
	{
		// Non-matrices yield a fresh zeroed column of r rows.
		MatVal m = o as MatVal;
		if (m != null) { return m.ReAllocate(r); }
		return new MatVal(r);
	}

	public static MatVal ReAlloc(object o, int r, int c)
	{
		MatVal m = o as MatVal;
		if (m != null) { return m.ReAllocate(r, c); }
		return new MatVal(r, c);
	}

	// along r
	public MatVal ReAllocate(int r)
	{ return new MatVal(this, System.Math.Max(r, Rows), 1); }

	// along r, c
	public MatVal ReAllocate(int r, int c)
	{ return new MatVal(this, System.Math.Max(r, Rows), System.Math.Max(c, Cols)); }

	/////////////////////////////////////////////////////////////////////
	//
	// General Element Setting Operations
	//
	public void SetLinear(int i, object x) { set_at(i + m_offset, x); }
	/// <summary>
	/// SetAt adds the offset and stride but checks no bounds.
	/// </summary>
	public void SetAt(int i, int j, object x) { set_at(Index(i, j), x); }

	/// <summary>
	/// NumVals take the numeric path; every other object is tagged.
	/// </summary>
	private void set_at(int idx, object x)
	{
		NumVal cv = x as NumVal;
		if (cv != null) { set(idx, cv); }
		else { set_ptrs(idx, x); }
	}

	public void set_1(int i, double re, Dim d) { set(i + m_offset, re, d); }
	public void set_2(int i, int j, double re, Dim d) { set(Index(i, j), re, d); }
	public void set_1(int i, double re, double im, Dim d) { set(i + m_offset, re, im, d); }
	public void set_2(int i, int j, double re, double im, Dim d) { set(Index(i, j), re, im, d); }

	/// <summary>
	/// A matrix with no dimension adopts the first dimension written. When d differs from an
	/// existing m_dim, is not null, and Dim.IsSpecial(d) is false, the value is stored as a tagged
	/// NumVal; e.g. a value of dimension B written into a matrix of dimension A is tagged.
	/// Otherwise it is stored raw.
	/// </summary>
	private void set(int idx, double re, Dim d)
	{
		if (d != m_dim && !Dim.IsSpecial(d))
		{
			if (m_dim == null)
			{ m_dim = d; }
			else
			if (d != null)
			{
				set_ptrs_at(idx, new NumVal(re, 0.0, d));
				return;
			}
		}
		set(idx, re);
	}

	/// <summary>
	/// With an imaginary array present, its slot is zeroed so the cell becomes real.
	/// </summary>
	private void set(int idx, double re)
	{
		if (m_iarr == null)
		{ set_at(idx, re); }
		else
		{
			set_at(idx, re, 0.0);
		}
	}

	private void set(int offset, double re, double im, Dim d)
	{
		if (d != m_dim && !Dim.IsSpecial(d))
		{
			if (m_dim == null)
			{ m_dim = d; }
			else
			if (d != null)
			{
				set_ptrs_at(offset, new NumVal(re, im, d));
				return;
			}
		}
		set(offset, re, im);
	}

	/// <summary>
	/// The imaginary array is allocated only when the first nonzero imaginary part arrives.
	/// </summary>
	private void set(int offset, double re, double im)
	{
		if (m_iarr == null)
		{
			if (im == 0.0)
			{ set_at(offset, re); }
			else
			{
				AllocImaginary();
				set_at(offset, re, im);
			}
		}
		else
		{
			set_at(offset, re, im);
		}
	}

	/// <summary>
	/// Follows the same dimension rule as set(idx, re, d); a matching number with a zero imaginary
	/// part never allocates an imaginary array.
	/// </summary>
	private void set(int offset, NumVal x)
	{
		if (x.m_dim != m_dim && !Dim.IsSpecial(x.m_dim))
		{
			if (m_dim == null)
			{ m_dim = x.m_dim; }
			else
			{
				set_ptrs_at(offset, x);
				return;
			}
		}
		if (m_iarr == null)
		{
			if (x.Data.ip == 0.0)
			{
				set_at(offset, x.Data.rp);
				return;
			}
			AllocImaginary();
		}
		set_at(offset, x.Data.rp, x.Data.ip);
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Setting Pointers
	//
	public void set_ptrs_1(int i, object p)
	{ set_ptrs_2(i, 0, p); }

	public void set_ptrs_2(int i, int j, object p)
	{ set_ptrs(Index(i, j), p); }

	/// <summary>
	/// Strings are wrapped as StrVal. A matrix that is this one, or holds it somewhere in its
	/// tagged elements, is replaced by a copy so no matrix holds itself; the stored matrix is
	/// frozen so later functional updates through it copy instead of writing.
	/// </summary>
	private void set_ptrs(int off, object p)
	{
		string s = p as string;
		if (s != null)
		{ p = new StrVal(s); }
		MatVal pm = p as MatVal;
		if (pm != null)
		{
			if (pm == this || pm.contains(this))
				p = pm = new MatVal(pm);
			pm.Immutable = true;
		}
		set_ptrs_at(off, p);
	}

	/// <summary>
	/// Compares by reference and recurses into nested matrices' tables; stale keys are included,
	/// since slots are not checked.
	/// </summary>
	public bool contains(object p)
	{
		if (m_parr != null)
		{
			foreach (DictionaryEntry de in m_parr)
			{
				if (de.Value == p) { return true; }
				MatVal mv = de.Value as MatVal;
				if (mv != null && mv.contains(p)) { return true; }
			}
		}
		return false;
	}

	/// <summary>
	/// Takes an absolute index, and stores NumVal.NotNoValue(p) rather than p.
	/// </summary>
	private void set_ptrs_2_raw(int off, object p)
	{
		if (m_parr == null)
		{ m_parr = new Hashtable(); }
		// just because we set it to nan does not mean get_at
		// must return nan !!!
		m_parr[off] = NumVal.NotNoValue(p);
		m_rarr[off] = PtrNan;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Array Value Manipulation
	//
	public void set_2i(int i, int j, double imag)
	{
		// Allocates the imaginary array on demand before writing.
		if (m_iarr == null)
		{ AllocImaginary(); }
		m_iarr[Index(i, j)] = imag;
	}

	// destructive updates to data arrays
	public void set_1(int i, double r) { set_at(i + m_offset, r); }
	public void set_2(int i, int j, double r) { set_at(Index(i, j), r); }

	/// <summary>
	/// Raw writes leave any old m_parr key in place; readers trust a key only while its slot
	/// carries the marker.
	/// </summary>
	private void set_at(int off, double re) { m_rarr[off] = re; }
	private void set_at(int off, double re, double im) { m_rarr[off] = re; m_iarr[off] = im; }

	/// <summary>
	/// The real slot is overwritten with the marker; an existing imaginary slot is left as it was.
	/// </summary>
	private void set_ptrs_at(int off, object p)
	{
		if (m_parr == null)
		{ m_parr = new Hashtable(); }
		m_parr[off] = p;
		m_rarr[off] = PtrNan;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Matrix Vectorization
	//
	struct arg_desc
	{
		/// <summary>
		/// Records the argument position a matrix came from, so FetchInto can replace that argument
		/// with one cell.
		/// </summary>
		public int m_pos;
		public MatVal Matrix;

		public void FetchInto(object[] args, int i, int j) { args[m_pos] = Matrix.GetAt(i, j); }
	}

	/// <summary>
	/// Applies f element by element over every matrix argument, which must all have the same shape;
	/// other arguments are passed unchanged to each call. With no matrix argument f is applied once
	/// and its result returned directly.
	/// </summary>
	public static object vectorize(Function f, object[] args)
	{
		int nargs = args.Length;
		arg_desc[] lsts = null;
		int nmats = 0;
		int rows = 0;
		int cols = 0;

		f.AssertFullApp(nargs);
		for (int i = 0; i < nargs; i++)
		{
			MatVal arg = args[i] as MatVal;
			if (arg != null)
			{
				if (nmats == 0)
				{
					// Sized from the first matrix's position to the end, which is enough because
					// each later argument adds at most one entry.
					lsts = new arg_desc[nargs - i];
					rows = arg.Rows;
					cols = arg.Cols;
				}
				else if (rows != arg.Rows || cols != arg.Cols)
				{
					AppException.Raise("unequal matrix dimensions");
				}
				lsts[nmats].Matrix = arg;
				lsts[nmats].m_pos = i;
				nmats++;
			}
		}
		if (nmats == 0)
		{ return f.Apply(args); }
		else
		{
			MatVal res = new MatVal(rows, cols);
			for (int j = 0; j < cols; j++)
			{
				for (int i = 0; i < rows; i++)
				{
					for (int n = 0; n < nmats; n++)
					{ lsts[n].FetchInto(args, i, j); }
					// args is overwritten in place with cells, so the caller's array ends up
					// holding the last cells fetched.
					res.SetAt(i, j, f.Apply(args));
				}
			}
			return res;
		}
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Matrix Transposition
	//
	public MatVal Transpose()
	{
		// Packs transposed arrays, keeps the dimension, and re-keys tagged entries with rows and
		// columns swapped.
		MatVal m = new MatVal(TransposeReal(), TransposeImag(), Cols, Rows);
		m.m_dim = this.m_dim;
		m.TransposePtrs(this);
		return m;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Matrix Init Ops For Range Constructors
	//
	public MatVal Fill(object v, int init, int incr, int n)
	{
		// last is one past the final written index; for incr of 0 or less only init + 1 is
		// reserved. Example: init 2, incr 3, n 4 writes 2, 5, 8, 11 and stretches to 12.
		int last = (incr > 0 ? init + incr * (n - 1) : init) + 1;
		if (Immutable)
		{
			MatVal m = ReAllocate(last);
			return m.FillThis(v, init, incr, n);
		}
		Stretch(last);
		return FillThis(v, init, incr, n);
	}

	/// <summary>
	/// NumVals are written as raw parts, other objects are tagged at each filled slot.
	/// </summary>
	private MatVal FillThis(object o, int init, int incr, int n)
	{
		NumVal p = o as NumVal;
		if (p != null)
		{ return FillThis(p, init, incr, n); }
		return FillThisPtrs(o, init, incr, n);
	}

	/// <summary>
	/// Writes raw parts without a dimension check; a nonzero imaginary part allocates the imaginary
	/// array first.
	/// </summary>
	private MatVal FillThis(NumVal x, int init, int incr, int n)
	{
		int idx = init + m_offset;
		if (m_iarr == null)
		{
			if (x.Data.ip == 0.0)
			{
				FillArr(m_rarr, x.Data.rp, idx, incr, n);
				return this;
			}
			AllocImaginary();
		}
		FillArr(m_rarr, x.Data.rp, idx, incr, n);
		FillArr(m_iarr, x.Data.ip, idx, incr, n);
		return this;
	}

	private MatVal FillThisPtrs(object p, int init, int incr, int n)
	{
		int idx = init + m_offset;
		for (int i = 0; i < n; i++)
		{
			set_ptrs_at(idx, p);
			idx += incr;
		}
		return this;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Explicit Freezing Of A Matrix
	//
	public override DimVal asImmutable()
	{
		// Freezes the receiver itself rather than copying it.
		this.Immutable = true;
		return this;
	}

	public MatVal Fix()
	{
		this.Immutable = true;
		return this;
	}

	/// <summary>
	/// Non-matrices yield null.
	/// </summary>
	public static MatVal Fix(object o)
	{
		MatVal m = o as MatVal;
		if (m != null) { return m.Fix(); }
		return null;
	}

	// may invalidate the receiver
	public override DimVal asResult()
	{
		// A packed receiver is canonicalized in place; otherwise a packed copy is made first. A
		// missing dimension is settled by Dim.FixDimension and the result is frozen.
		MatVal m = (Packed ? this : new MatVal(this)).Canonicalize();
		if (m.m_dim == null) { m.m_dim = Dim.FixDimension(m.m_dim); }
		return m.Fix();
	}

	// may invalidate the receiver
	public static object FixForExport(object o)
	{
		// Non-DimVals pass through; a matrix is frozen without canonicalizing, other DimVals go
		// through asResult.
		DimVal d = o as DimVal;
		if (d == null)
		{ return o; }
		if (d.m_dim == null)
		{ d.m_dim = Dim.FixDimension(d.m_dim); }
		MatVal m = o as MatVal;
		return (m != null ? m.Fix() : d.asResult());
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Ptr-NaN introspection
	//
	public static bool IsPtrNan(ref double r)
	{
		// Reads the second 32-bit word of the double in memory and tests for -1; the marker is a
		// NaN, and NaN never compares equal, so a bit test is the only way to recognize it.
		fixed (double* p = &r)
		{
			int* b_ = (int*) p;
			return (*(b_ + 1) == -1);
		}
	}

	/// <summary>
	/// Sets both 32-bit halves to -1, giving an all-ones bit pattern, which is a NaN under IEEE
	/// 754.
	/// </summary>
	public static double ThePtrNan() { double d; double* b = &d; *b = 0; int* b_ = (int*) b; *b_ = -1; *(b_+1) = -1; return *b; }

	private bool IsPtrNan(int r, int c)
	{ return IsPtrNan(ref m_rarr[Index(r, c)]); }

	/////////////////////////////////////////////////////////////////////
	//
	// Other Array-element Setting Operations
	//
	public void AllocImaginary()
	{ m_iarr = new double[m_rarr.Length]; }

	/// <summary>
	/// Adopts the given array without checking its length against the real array.
	/// </summary>
	public void AllocImaginary(double[] iarr)
	{ m_iarr = iarr; }

	/// <summary>
	/// Writes n values at init, init + incr, and so on; incr of 1 uses a simple contiguous loop.
	/// </summary>
	private static void FillArr(double[] arr, double v, int init, int incr, int n)
	{
		if (incr == 1)
		{
			int last = init + n;
			for (int i = init; i < last; i++) { arr[i] = v; }
		}
		else
		{
			int idx = init;
			for (int i = 0; i < n; i++)
			{
				arr[idx] = v;
				idx += incr;
			}
		}
	}

	/// <summary>
	/// Reads each column contiguously and writes it as a row of the packed result: in a 2x3 source
	/// cell (1, 2) goes to 2 + 1 * 3 = 5, which is row 2, column 1 of the 3x2 result.
	/// </summary>
	private double[] TransposeArr(double[] arr)
	{
		int rows = Rows;
		int cols = Cols;
		int anr = RowStride;
		int off = Offset;
		double[] tarr = new double[rows * cols];
		for (int j = 0; j < cols; j++)
		{
			int t_idx = j;
			int r_idx = (off + j * anr);
			for (int i = 0; i < rows; i++)
			{
				tarr[t_idx] = arr[r_idx++];
				t_idx += cols;
			}
		}
		return tarr;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Array Packing - copy offset to nonsharing representation
	//
	private static void Copy(double[] src, int src_offset, double[] dst, int dst_offset, int n)
	{
		// Marshal.Copy copies from a managed array into the pinned destination; zero or negative
		// counts copy nothing and never pin.
		if (n > 0)
		{
			fixed (double* p = &dst[dst_offset])
			{ Marshal.Copy(src, src_offset, (IntPtr) (void *) p, n); }
		}
	}

	/// <summary>
	/// When the stride equals Rows the columns are contiguous and one copy of Rows * Cols suffices;
	/// otherwise each column is copied separately to stride Rows.
	/// </summary>
	unsafe private double[] Pack(double[] arr)
	{
		int rows = Rows;
		int cols = Cols;
		int anr = RowStride;
		int offset = Offset;
		double[] tarr = new double[rows * cols];
		if (anr == rows)
		{ Copy(arr, offset, tarr, 0, (rows * cols)); }
		else
		{
			for (int j = 0; j < cols; j++)
			{ Copy(arr, (offset + (anr * j)), tarr, (rows * j), rows); }
		}
		return tarr;
	}

	/// <summary>
	/// Copies the r1..r2-1 by c1..c2-1 block into a packed array of dr * dc slots, column by
	/// column.
	/// </summary>
	private double[] Pack(double[] arr, int r1, int r2, int c1, int c2)
	{
		int anr = RowStride;
		int idx = Offset + r1 + (anr * c1);
		int dr = r2 - r1; // target rows
		int dc = c2 - c1; // target cols
		double[] tarr = new double[dr * dc];
		for (int j = 0; j < dc; j++)
		{
			Copy(arr, (idx + (anr * j)), tarr, (dr * j), dr);
		}
		return tarr;
	}

	// get one column index c of the matrix
	unsafe private double[] Pack(double[] arr, int c)
	{
		// Copies column c's Rows slots into a new array.
		int rows = Rows;
		double[] tarr = new double[rows];
		Copy(arr, (Offset + (RowStride * c)), tarr, 0, rows);
		return tarr;
	}

	// Convert everything to objects, somewhat more for runtime
	// than pure speed.
	public object[] PackObjects(int offset)
	{
		// The first offset slots are left null for the caller to fill; cells follow in
		// column-major order.
		int rows = this.Rows;
		int cols = this.Cols;
		object[] oarr = new object[rows * cols + offset];
		int i = offset;
		for (int j = 0; j < cols; j++)
		{
			for (int k = 0; k < rows; k++)
			{ oarr[i++] = this.GetAt(k, j); }
		}
		return oarr;
	}

	public object[] PackObjects() { return PackObjects(0); }

	/////////////////////////////////////////////////////////////////////
	//
	// Stretch row-dimension after filling.
	//
	void Stretch(int n)
	{
		// Grows a column: capacity becomes the larger of n and twice the stride, e.g. stride 4 and
		// Stretch(5) gives 8, and only the first Rows values are copied across.
		if (n > Data.m_rows)
		{
			if (n > Data.RefCount)
			{
				int nr = System.Math.Max(n, 2 * Data.RefCount);
				m_rarr = Resize(m_rarr, nr);
				m_iarr = (m_iarr == null ? null : Resize(m_iarr, nr));
				Data.RefCount = nr;
			}
			Data.m_rows = n;
		}
	}

	/// <summary>
	/// Grows columns first: when c * stride fits in the current array only the column count
	/// changes; otherwise arrays are rebuilt with stride max(r, Rows), tagged keys re-keyed to it,
	/// and the method returns. Rows are then grown up to the doubled stride, capped at 1024 * 1024
	/// * 16 / columns.
	/// </summary>
	void Stretch(int r, int c)
	{
		if (c > Data.m_cols)
		{
			if (m_rarr == null || (c * Data.RefCount) <= m_rarr.Length)
			{
				// speed hack -- no zeroing necessary
				Data.m_cols = c;
			}
			else
			{
				// anr must agree with r else m_parr messed up
				int nr = System.Math.Max(r, Rows);
				// Tagged keys encode the stride, so they are re-keyed whenever it changes.
				if (m_parr != null && nr != Data.RefCount)
				{ m_parr = ResizePtrs(nr, m_offset); }
				m_rarr = Resize(m_rarr, nr, c);
				m_iarr = (m_iarr == null ? null : Resize(m_iarr, nr, c));
				Data.m_rows = nr;
				Data.m_cols = c;
				Data.RefCount = nr;
				return;
			}
		}
		if (r > Data.m_rows)
		{
			if (r > Data.RefCount)
			{
				int nc = System.Math.Max(c, Cols);
				// limit chunks of memory allocation
				int nr = System.Math.Max(r,
					System.Math.Min(2 * Data.RefCount,
						(1024 * 1024 * 16) / (nc == 0 ? 1 : nc)));
				if (m_parr != null)
				{ m_parr = ResizePtrs(nr, m_offset); }
				m_rarr = Resize(m_rarr, nr, nc);
				m_iarr = (m_iarr == null ? null : Resize(m_iarr, nr, nc));
				Data.m_cols = nc;
				Data.RefCount = nr;
			}
			Data.m_rows = r;
		}
	}

	/// <summary>
	/// Only the old rows of each new column are filled with fill; rows added by Stretch keep
	/// whatever the resize left there.
	/// </summary>
	public void StretchWithColumnFill(int r, int c, DimVal fill) {
	    int cols = Cols, rows = Rows;
            Stretch(r, c);
	    for (int i = cols; i < c; ++i) {
		for (int j = 0; j < rows; ++j) {
		    SetAt(j, i, fill);
		}
	    }
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Raw Matrix Arg Extraction (all go via PackReal)
	//
	unsafe private double[] Resize(double[] arr, int nr)
	{
		// The new array has nr slots; the first Rows values are copied from Offset to index 0.
		double[] tarr = new double[nr];
		Copy(arr, Offset, tarr, 0, Rows);
		return tarr;
	}

	/// <summary>
	/// Never shrinks: each size is at least the current one.
	/// </summary>
	private double[] CopyResize(double[] arr, int nr, int nc)
	{ return Resize(arr, System.Math.Max(nr, Rows), System.Math.Max(nc, Cols)); }

	/// <summary>
	/// When the new stride equals the old one the used columns are copied in one block; otherwise
	/// each column's Rows values go to its new start nr * j.
	/// </summary>
	unsafe private double[] Resize(double[] arr, int nr, int nc)
	{
		int rows = Rows;
		int cols = Cols;
		int anr = RowStride;
		int offset = Offset;
		double[] tarr = new double[nr * nc];
		if (nr == anr)
		{ Copy(arr, offset, tarr, 0, nr * cols); }
		else
		{
			for (int j = 0; j < cols; j++)
			{
				Copy(arr, offset + (anr * j), tarr, nr * j, rows);
			}
		}
		return tarr;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Packed Extraction Ops.
	//
	public double[] PackReal() { return Pack(m_rarr); }
	public double[] PackReal(int c) { return Pack(m_rarr, c); }
	public double[] PackReal(int r1, int r2, int c1, int c2) { return Pack(m_rarr, r1, r2, c1, c2); }
	public double[] PackImag() { return (m_iarr != null ? Pack(m_iarr) : null); }
	public double[] PackImag(int c) { return (m_iarr != null ? Pack(m_iarr, c) : null); }
	public double[] PackImag(int r1, int r2, int c1, int c2) { return (m_iarr != null ? Pack(m_iarr, r1, r2, c1, c2) : null); }
	public double[] TransposeReal() { return TransposeArr(m_rarr); }
	public double[] TransposeImag() { return (m_iarr != null ? TransposeArr(m_iarr) : null); }

	/////////////////////////////////////////////////////////////////////
	//
	// Ptr-array Raw Arg Extraction
	//
	private Hashtable PackPtrs(int c) { return PackPtrs(0, Rows, c, c + 1); }
	/// <summary>
	/// Re-keys the live tagged entries in the block to packed coordinates (i - r1) + (j - c1) * dr;
	/// returns null when there are none.
	/// </summary>
	private Hashtable PackPtrs(int r1, int r2, int c1, int c2)
	{
		if (m_parr != null)
		{
			int dr = r2 - r1; // target rows
			bool any = false;
			Hashtable res = new Hashtable();
			for (int j = c1; j < c2; j++)
			{
				for (int i = r1; i < r2; i++)
				{
					if (IsPtrNan(i, j))
					{
						res[(i - r1) + ((j - c1) * dr)] = m_parr[Index(i, j)];
						any = true;
					}
				}
			}
			if (!any) { return null; }
			return res;
		}
		else
		{ return null; }
	}

	/////////////////////////////////////////////////////////////////////
	//
	// Ptr Matrix Element Iteration and Reuse
	//
	public void IteratePtrs(PtrDelegate ProcessPtr)
	{
		// Calls ProcessPtr with the row, column and object of every live tagged entry, skipping
		// stale keys.
		if (m_parr != null)
		{
			foreach (DictionaryEntry de in m_parr)
			{
				int offset = (int) de.Key;
				if (IsPtrNan(ref m_rarr[offset]))
				{
					int r = RowOf(offset);
					int c = ColOf(offset);
					ProcessPtr(r, c, de.Value);
				}
			}
		}
	}

	/// <summary>
	/// Ensures this matrix has a table, feeds every live entry of m to op, and drops the table
	/// again if op stored nothing.
	/// </summary>
	public void TransformPtrs(MatVal m, PtrDelegate op)
	{
		if (m.RepHasPtrs)
		{
			if (m_parr == null) { m_parr = new Hashtable(); }
			m.IteratePtrs(op);
			if (m_parr.Count == 0) { m_parr = null; }
		}
		return;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// SubMatrixPtrs
	//
	class TrimSubMatrixPtrs
	{
		private MatVal m_m;
		private int m_r1;
		private int m_r2;
		private int m_c1;
		private int m_c2;

		public TrimSubMatrixPtrs(MatVal m, int r1, int r2, int c1, int c2) { m_m = m; m_r1 = r1; m_r2 = r2; m_c1 = c1; m_c2 = c2; }

		/// <summary>
		/// Keeps entries inside the window and shifts them to window coordinates; the rest are
		/// ignored.
		/// </summary>
		public void set_submatrix_ptrs(int i, int j, object v)
		{
			if (m_r1 <= i && i < m_r2 && m_c1 <= j && j < m_c2)
			{ m_m.set_ptrs_2(i - m_r1, j - m_c1, v); }
		}
	}

	private void SubMatrixPtrs(MatVal m, int r1, int r2, int c1, int c2)
	{ this.TransformPtrs(m, (new TrimSubMatrixPtrs(this, r1, r2, c1, c2)).set_submatrix_ptrs); }

	/////////////////////////////////////////////////////////////////////
	//
	// AssignMatrixPtrs
	//
	class AssignMatrixPtrs
	{
		private MatVal m_m;
		private int m_r;
		private int m_c;

		public AssignMatrixPtrs(MatVal m, int r, int c) { m_m = m; m_r = r; m_c = c; }

		/// <summary>
		/// Shifts each entry by the block origin (m_r, m_c) in the target.
		/// </summary>
		public void assign_matrix_ptrs(int i, int j, object v)
		{ m_m.set_ptrs_2(i + m_r, j + m_c, v); }
	}

	private void AssignPtrs(MatVal m, int r, int c)
	{ TransformPtrs(m, (new AssignMatrixPtrs(this, r, c)).assign_matrix_ptrs); }

	/////////////////////////////////////////////////////////////////////
	//
	// ResizePtrs
	//
	class ResizeMatrixPtrs
	{
		private Hashtable m_parr;
		private int m_anr;
		private int m_off;

		public ResizeMatrixPtrs(Hashtable parr, int anr, int off) { m_parr = parr; m_anr = anr; m_off = off; }

		/// <summary>
		/// Re-keys an entry with the new stride and offset: row 1, column 2, stride 8, offset 0
		/// gives key 17.
		/// </summary>
		public void resize_matrix_ptrs(int i, int j, object v)
		{ m_parr[m_off + i + j * m_anr] = v; }
	}

	/// <summary>
	/// Returns null rather than an empty table when nothing was re-keyed.
	/// </summary>
	private Hashtable ResizePtrs(int anr, int off)
	{
		Hashtable narr = new Hashtable();
		ResizeMatrixPtrs www = new ResizeMatrixPtrs(narr, anr, off);
		IteratePtrs(www.resize_matrix_ptrs);
		if (narr.Count <= 0) { return null; }
		return narr;
	}

	/////////////////////////////////////////////////////////////////////
	//
	// TransposePtrs
	//
	private void set_ptrs_2_transpose(int i, int j, object o) { set_ptrs_2(j, i, o); }

	/// <summary>
	/// Each live entry of m is stored with its row and column swapped.
	/// </summary>
	public void TransposePtrs(MatVal m)
	{ TransformPtrs(m, (set_ptrs_2_transpose)); }

	/////////////////////////////////////////////////////////////////////
	//
	// ReversePtrs
	//
	private void set_ptrs_2_reverse(int i, int j, object o) { set_ptrs_2(Rows - 1 - i, j, o); }

	/// <summary>
	/// Rows are mirrored: with 4 rows an entry in row 0 goes to row 3.
	/// </summary>
	public void ReversePtrs(MatVal m) { TransformPtrs(m, (set_ptrs_2_reverse)); }

	/// <summary>
	/// Stores each live entry of m at the same row and column in this matrix.
	/// </summary>
	public void CopyPtrs(MatVal m) { TransformPtrs(m, (set_ptrs_2)); }


        //////////////////////////////////////////////////////////////////////
        //
        // MatVal arithmetic operations
        //
	/// <summary>
	/// Divides every element in place by scalar, as Utilities.ScaleVector does; pointer elements
	/// are replaced by their quotient through Utilities.Divide.
	/// </summary>
	public MatVal Scale(double scalar)
	{
		// Walks every slot of the real array, spare capacity included. Tagged entries are divided
		// through Utilities.Divide and keep the marker; plain slots are divided in place, so
		// scalar 0 follows IEEE rules and gives infinities or NaN.
		for (int idx = 0; idx < m_rarr.Length; idx++)
		{
			if (IsPtrNan(ref m_rarr[idx]))
			{
				if (m_parr != null && m_parr[idx] != null)
				{ m_parr[idx] = Utilities.Divide(m_parr[idx], scalar); }
				continue;
			}
			m_rarr[idx] /= scalar;
			if (m_iarr != null) { m_iarr[idx] /= scalar; }
		}
		return this;
	}

	/// <summary>
	/// Divides in place only for a packed, mutable matrix; otherwise a packed copy is scaled and
	/// the operand is left untouched.
	/// </summary>
	public static MatVal operator /(MatVal matrix, double scalar)
	{
		if (matrix.Packed && !matrix.Immutable)
		{ return matrix.Scale(scalar); }
		else
		{ return new MatVal(matrix).Scale(scalar); }
	}
}

}
