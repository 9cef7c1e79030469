/*
 * Builds a new matrix shaped like a by walking a's cells in column-major order and combining each
 * cell with b through a helper chosen by type. Methods that take a MatVal b (afr, agb, agl, agv,
 * ahf, ahp) pair cells at the same row and column. The others pair every cell with the one value
 * b. Each cell may be a NumVal or a MatVal, and each of the four type pairings has its own helper;
 * when one side is a matrix and the other a number, the matrix is always passed first. If a cell
 * or b has neither type, a fixed run of calls executes and the partly filled result is returned at
 * once.
 */
using Lorrevex;

static partial class Module1
{
	/// <summary>
	/// Applies scalar b to each cell of a. For a 2x2 a holding only NumVal cells and a NumVal b, sl
	/// runs four times, at (0,0), (1,0), (0,1) and (1,1), and each result lands in r at the same
	/// position.
	/// </summary>
	internal static Lorrevex.MatVal afo(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal afo_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		// Only a's dimensions size r. a itself is only read through GetAt, so the result is a
		// separate MatVal and the caller's matrix is not written here.
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		// Columns are the outer loop and rows the inner one, so the walk goes down each column
		// before moving right. If a has zero rows or zero columns, neither body runs, no helper is
		// called and an empty r comes back.
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				// The cell is held as object because a matrix may mix NumVal and MatVal cells; the
				// two as-casts below pick the branch.
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					// b is declared NumVal, so this cast fails only when b is null; a null b then
					// also fails the MatVal test below and takes the kw path.
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// A number cell with a number b goes to sl, with the cell first and b
						// second.
						value = sl(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							// kw runs on kx(2u) twice and then on kx(1u), and r is returned at
							// once. Cells not yet visited keep whatever the MatVal constructor
							// gave them: in a 2x3 a that stops at (0,2), four cells have been set.
							kw(kx(2u));
							kw(kx(2u));
							kw(kx(1u));
							return r;
						}
						// The matrix goes first and the cell's number second, the reverse of the
						// cell-then-b order used for sl.
						value = sj(bMat,elementNum);
					}
				}
				else
				{
					// A cell that is neither NumVal nor MatVal, null included, ends the walk on
					// the next lines.
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						// Only the kx(1u) call runs here, unlike the three calls made when b fails
						// its type tests.
						kw(kx(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// sk gets the cell's matrix and the scalar b. Whatever it returns is
						// stored as a single cell of r, so r can hold matrices as cells.
						value = sk(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							// Two calls run on this path, kx(2u) then kx(1u), before the early
							// return.
							kw(kx(2u));
							kw(kx(1u));
							return r;
						}
						value = si(elementMat,bMat);
					}
				}
				// Each position is written once, at the same row and column it was read from in a.
				r.SetAt(row,col,value);
			}
		}
		afo_ret = r;
		return afo_ret;
	}

	/// <summary>
	/// Combines a and b cell by cell. b is read only at a's indices, so its extra rows and columns
	/// are ignored. For example, a 2x2 a with a 3x3 b uses just b's top-left 2x2 block. A b smaller
	/// than a reaches GetAt with indices past its size.
	/// </summary>
	internal static Lorrevex.MatVal afr(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		Lorrevex.MatVal afr_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		// The result's shape comes from a alone; b's dimensions are never compared with it.
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				// b's cell is fetched before a's, so b.GetAt runs even for a cell of a that then
				// fails the type tests.
				object bElement = b.GetAt(row,col);
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					// The type test here is on b's cell at this position. A b that mixes NumVal
					// and MatVal cells can therefore send neighbouring cells to different helpers.
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// sp receives a's number first and b's number second.
						value = sp(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							// Same 2, 2, 1 call sequence as afo, but through ky and kz. r comes
							// back with the cells before this one filled.
							ky(kz(2u));
							ky(kz(2u));
							ky(kz(1u));
							return r;
						}
						// b's matrix cell goes first and a's number second.
						value = sn(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						// Reached when a's cell is neither type; b's cell was already read but is
						// not used.
						ky(kz(1u));
						return r;
					}
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// so receives a's matrix cell and b's number at the same position.
						value = so(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							ky(kz(2u));
							ky(kz(1u));
							return r;
						}
						// sm receives the two matrix cells found at this position in a and b.
						value = sm(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		afr_ret = r;
		return afr_ret;
	}

	/// <summary>
	/// Scalar-b counterpart of afr. It uses the same helpers sp, sn, so and sm and the same ky/kz
	/// calls, but b is one NumVal shared by every cell instead of a value taken from a matrix.
	/// </summary>
	internal static Lorrevex.MatVal afv(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal afv_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					// b is either a non-null NumVal for every cell or null for every cell, so this
					// test takes the same branch for the whole walk.
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						value = amk(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							alb(tu(2u));
							alb(tu(2u));
							alb(tu(1u));
							return r;
						}
						value = amj(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						alb(tu(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						value = sn(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							alb(tu(2u));
							alb(tu(1u));
							return r;
						}
						value = ami(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		afv_ret = r;
		return afv_ret;
	}

	internal static Lorrevex.MatVal afy(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal afy_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						value = sp(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							ky(kz(2u));
							ky(kz(2u));
							ky(kz(1u));
							return r;
						}
						// sn is the helper afr uses for a matrix with a number; here the matrix
						// slot gets bMat.
						value = sn(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						ky(kz(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// The scalar b is paired with each matrix cell through so, as afr does
						// with b's per-cell number.
						value = so(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							ky(kz(2u));
							ky(kz(1u));
							return r;
						}
						value = sm(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		afy_ret = r;
		return afy_ret;
	}

	/// <summary>
	/// Same cell-by-cell pairing as afr, but through st, sr, ss and sq, with la/lb calls on a type
	/// failure. agi uses this set of helpers with a scalar b.
	/// </summary>
	internal static Lorrevex.MatVal agb(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		Lorrevex.MatVal agb_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				// b is read first and at a's indices, so b needs at least a's rows and columns.
				object bElement = b.GetAt(row,col);
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// st: a's number with b's number.
						value = st(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							// la runs on lb(2u) twice and then on lb(1u); the cells filled before
							// this one stay in the returned r.
							la(lb(2u));
							la(lb(2u));
							la(lb(1u));
							return r;
						}
						// sr takes b's matrix first and a's number second.
						value = sr(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						la(lb(1u));
						return r;
					}
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// ss takes a's matrix cell and b's number.
						value = ss(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							la(lb(2u));
							la(lb(1u));
							return r;
						}
						// sq takes both matrix cells.
						value = sq(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		agb_ret = r;
		return agb_ret;
	}

	/// <summary>
	/// Uses a scalar b with its own number-number helper (amh), matrix-b helper (amg) and
	/// matrix-matrix helper (amf). A matrix cell with b goes to sr, the matrix-then-number helper
	/// of agb and agi. Type failures run ala/tt calls.
	/// </summary>
	internal static Lorrevex.MatVal agf(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal agf_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// amh gets the cell's number and b.
						value = amh(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							// Same 2, 2, 1 sequence, here through ala and tt.
							ala(tt(2u));
							ala(tt(2u));
							ala(tt(1u));
							return r;
						}
						value = amg(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						ala(tt(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// sr is shared with agb and agi; the cell's matrix fills its matrix slot.
						value = sr(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							ala(tt(2u));
							ala(tt(1u));
							return r;
						}
						// amf receives the cell's matrix and bMat.
						value = amf(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		agf_ret = r;
		return agf_ret;
	}

	/// <summary>
	/// agb's helpers st, sr, ss and sq and its la/lb calls, applied with one scalar b instead of a
	/// matrix of values.
	/// </summary>
	internal static Lorrevex.MatVal agi(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal agi_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// Every number cell meets the same b through st.
						value = st(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							la(lb(2u));
							la(lb(2u));
							la(lb(1u));
							return r;
						}
						value = sr(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						la(lb(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// ss gets each matrix cell with the shared b.
						value = ss(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							la(lb(2u));
							la(lb(1u));
							return r;
						}
						value = sq(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		agi_ret = r;
		return agi_ret;
	}

	/// <summary>
	/// Cell-by-cell pairing like afr and agb, through sx, sv, sw and su, with lc/ld calls on a type
	/// failure. ags applies the same helpers with a scalar b.
	/// </summary>
	internal static Lorrevex.MatVal agl(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		Lorrevex.MatVal agl_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				// b must cover a's rows and columns, since only a's dimensions drive the loops.
				object bElement = b.GetAt(row,col);
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// sx: a's number, then b's number.
						value = sx(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							// lc runs on ld(2u) twice and then on ld(1u) before the early return.
							lc(ld(2u));
							lc(ld(2u));
							lc(ld(1u));
							return r;
						}
						// sv: b's matrix cell first, a's number second.
						value = sv(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						lc(ld(1u));
						return r;
					}
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// sw: a's matrix cell with b's number.
						value = sw(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							lc(ld(2u));
							lc(ld(1u));
							return r;
						}
						// su: a's matrix cell with b's matrix cell.
						value = su(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		agl_ret = r;
		return agl_ret;
	}

	/// <summary>
	/// Scalar b with its own helpers ame, amd and amc. The matrix-cell-with-number case reuses sv
	/// from agl and ags, and type failures run akz/ts calls.
	/// </summary>
	internal static Lorrevex.MatVal agp(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal agp_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// ame gets the cell's number and b.
						value = ame(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							akz(ts(2u));
							akz(ts(2u));
							akz(ts(1u));
							return r;
						}
						value = amd(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						// One akz call on ts(1u) when the cell has neither type.
						akz(ts(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// sv is shared with agl and ags; here the cell's matrix takes the matrix
						// slot.
						value = sv(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							akz(ts(2u));
							akz(ts(1u));
							return r;
						}
						value = amc(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		agp_ret = r;
		return agp_ret;
	}

	/// <summary>
	/// agl's helpers and lc/ld calls applied with one scalar b shared across all cells.
	/// </summary>
	internal static Lorrevex.MatVal ags(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal ags_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// sx pairs each number cell with the same b.
						value = sx(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							lc(ld(2u));
							lc(ld(2u));
							lc(ld(1u));
							return r;
						}
						value = sv(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						lc(ld(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// sw takes each matrix cell with the shared b.
						value = sw(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							lc(ld(2u));
							lc(ld(1u));
							return r;
						}
						value = su(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		ags_ret = r;
		return ags_ret;
	}

	/// <summary>
	/// Cell-by-cell pairing through tb, sz, ta and sy, with le/lf calls on a type failure. ahc uses
	/// these helpers with a scalar b.
	/// </summary>
	internal static Lorrevex.MatVal agv(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		Lorrevex.MatVal agv_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				// b is indexed with a's row and column counts only.
				object bElement = b.GetAt(row,col);
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// tb: a's number, then b's number.
						value = tb(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							// le runs on lf(2u) twice and then on lf(1u); r returns with the cells
							// filled before this one.
							le(lf(2u));
							le(lf(2u));
							le(lf(1u));
							return r;
						}
						// sz: b's matrix cell first, a's number second.
						value = sz(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						le(lf(1u));
						return r;
					}
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// ta: a's matrix cell with b's number.
						value = ta(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							le(lf(2u));
							le(lf(1u));
							return r;
						}
						// sy: both matrix cells from the same position.
						value = sy(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		agv_ret = r;
		return agv_ret;
	}

	/// <summary>
	/// Scalar b with its own helpers amb, ama and alz. A matrix cell with b reuses sz, the
	/// matrix-then-number helper of agv and ahc, and type failures run aky/tr calls.
	/// </summary>
	internal static Lorrevex.MatVal agz(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal agz_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// amb gets the cell's number and b.
						value = amb(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							aky(tr(2u));
							aky(tr(2u));
							aky(tr(1u));
							return r;
						}
						value = ama(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						aky(tr(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// sz is shared with agv and ahc; the cell's matrix fills its matrix slot.
						value = sz(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							aky(tr(2u));
							aky(tr(1u));
							return r;
						}
						value = alz(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		agz_ret = r;
		return agz_ret;
	}

	/// <summary>
	/// agv's helpers tb, sz, ta and sy and its le/lf calls, applied with one scalar b.
	/// </summary>
	internal static Lorrevex.MatVal ahc(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal ahc_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						value = tb(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							le(lf(2u));
							le(lf(2u));
							le(lf(1u));
							return r;
						}
						value = sz(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						le(lf(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// ta takes each matrix cell with the shared b.
						value = ta(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							le(lf(2u));
							le(lf(1u));
							return r;
						}
						value = sy(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		ahc_ret = r;
		return ahc_ret;
	}

	/// <summary>
	/// Cell-by-cell pairing through tf, td, te and tc, with lg/lh calls on a type failure. ahm uses
	/// these helpers with a scalar b.
	/// </summary>
	internal static Lorrevex.MatVal ahf(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		Lorrevex.MatVal ahf_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				// As in the other matrix-b walks, b is read first and only at a's indices.
				object bElement = b.GetAt(row,col);
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// tf: a's number, then b's number.
						value = tf(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							// lg runs on lh(2u) twice and then on lh(1u) before r is returned
							// early.
							lg(lh(2u));
							lg(lh(2u));
							lg(lh(1u));
							return r;
						}
						// td: b's matrix cell first, a's number second.
						value = td(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						lg(lh(1u));
						return r;
					}
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// te: a's matrix cell with b's number.
						value = te(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							lg(lh(2u));
							lg(lh(1u));
							return r;
						}
						// tc: both matrix cells.
						value = tc(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		ahf_ret = r;
		return ahf_ret;
	}

	/// <summary>
	/// Scalar b with its own helpers aly, alx and alw. A matrix cell with b reuses td from ahf and
	/// ahm, and type failures run akx/tq calls.
	/// </summary>
	internal static Lorrevex.MatVal ahj(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal ahj_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// aly gets the cell's number and b.
						value = aly(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							akx(tq(2u));
							akx(tq(2u));
							akx(tq(1u));
							return r;
						}
						value = alx(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						akx(tq(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// td is shared with ahf and ahm; the cell's matrix fills its matrix slot.
						value = td(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							akx(tq(2u));
							akx(tq(1u));
							return r;
						}
						value = alw(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		ahj_ret = r;
		return ahj_ret;
	}

	/// <summary>
	/// ahf's helpers tf, td, te and tc and its lg/lh calls, applied with one scalar b.
	/// </summary>
	internal static Lorrevex.MatVal ahm(Lorrevex.MatVal a, Lorrevex.NumVal b)
	{
		Lorrevex.MatVal ahm_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						value = tf(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							lg(lh(2u));
							lg(lh(2u));
							lg(lh(1u));
							return r;
						}
						value = td(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						lg(lh(1u));
						return r;
					}
					Lorrevex.NumVal bNum = (object)b as Lorrevex.NumVal;
					if(bNum != null)
					{
						// te takes each matrix cell with the shared b.
						value = te(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = (object)b as Lorrevex.MatVal;
						if(bMat == null)
						{
							lg(lh(2u));
							lg(lh(1u));
							return r;
						}
						value = tc(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		ahm_ret = r;
		return ahm_ret;
	}

	/// <summary>
	/// Cell-by-cell pairing through tj, th, ti and tg, with li/lj calls on a type failure. b must
	/// have at least a's rows and columns.
	/// </summary>
	internal static Lorrevex.MatVal ahp(Lorrevex.MatVal a, Lorrevex.MatVal b)
	{
		Lorrevex.MatVal ahp_ret;
		int row = 0;
		int col = 0;
		Lorrevex.MatVal r = null;
		int nRow = 0;
		int nCol = 0;
		nRow = a.Data.m_rows;
		nCol = a.Data.m_cols;
		r = new Lorrevex.MatVal(nRow, nCol);
		for(col = 0; col < nCol; col = col + 1)
		{
			for(row = 0; row < nRow; row = row + 1)
			{
				object bElement = b.GetAt(row,col);
				object element = a.GetAt(row,col);
				object value;
				Lorrevex.NumVal elementNum = element as Lorrevex.NumVal;
				if(elementNum != null)
				{
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// tj: a's number, then b's number.
						value = tj(elementNum,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							// li runs on lj(2u) twice and then on lj(1u); the cells set so far
							// remain in the returned r.
							li(lj(2u));
							li(lj(2u));
							li(lj(1u));
							return r;
						}
						// th: b's matrix cell first, a's number second.
						value = th(bMat,elementNum);
					}
				}
				else
				{
					Lorrevex.MatVal elementMat = element as Lorrevex.MatVal;
					if(elementMat == null)
					{
						li(lj(1u));
						return r;
					}
					Lorrevex.NumVal bNum = bElement as Lorrevex.NumVal;
					if(bNum != null)
					{
						// ti: a's matrix cell with b's number.
						value = ti(elementMat,bNum);
					}
					else
					{
						Lorrevex.MatVal bMat = bElement as Lorrevex.MatVal;
						if(bMat == null)
						{
							li(lj(2u));
							li(lj(1u));
							return r;
						}
						// tg: both matrix cells from this position.
						value = tg(elementMat,bMat);
					}
				}
				r.SetAt(row,col,value);
			}
		}
		ahp_ret = r;
		return ahp_ret;
	}
}
