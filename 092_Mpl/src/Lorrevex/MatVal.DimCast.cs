namespace Lorrevex
{
	// The unit casts of matrices that compiled modules call (111's op_mdimcast and op_mdimcast1).
	public sealed partial class MatVal
	{
		/// <summary>
		/// value with the units d describes: a matrix is copied and given them element by element,
		/// a scalar takes the first; anything else is returned as it is.
		/// </summary>
		public static object MDimCast(object value, MatDim d)
		{
			MatVal m = value as MatVal;
			if (m != null)
			{ return new MatVal(m).ApplyDimension(d); }
			return DimCast(value, d.dim(0, 0));
		}

		/// <summary>A rows x cols matrix of zeros in the units of unit.</summary>
		public static MatVal MatCreateDim(object rows, object cols, object unit)
		{
			int r = (int)((NumVal)rows).Real, c = (int)((NumVal)cols).Real;
			if (r < 1) { Mpl.Run.AppException.Raise("must be positive integer", 2); }
			if (c < 1) { Mpl.Run.AppException.Raise("must be positive integer", 3); }
			MatVal m = new MatVal(r, c);
			m.SetDim(DimOf(unit));
			return m;
		}
	}
}
