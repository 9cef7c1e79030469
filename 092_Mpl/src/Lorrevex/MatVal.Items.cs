using Mpl.Run;

namespace Lorrevex
{
	// Cell access in the other forms that the design-of-experiments and plot libraries (014_DOE,
	// 082_Efi) use beside this[int, int].
	public sealed unsafe partial class MatVal
	{
		public object this[uint i, uint j] { get { return GetAt((int)i, (int)j); } set { SetAt((int)i, (int)j, AsCell(value)); } }
		/// <summary>
		/// Element i in column-major order, as GetLinear and SetLinear.
		/// </summary>
		public object this[int i] { get { return GetLinear(i); } set { SetLinear(i, AsCell(value)); } }
		/// <summary>
		/// Sets cell (i, j) to the real number re with the unit written, as set_2 does.
		/// </summary>
		public Dim this[uint i, uint j, double re] { set { set_2((int)i, (int)j, re, value); } }

		/// <summary>
		/// A cell written through an indexer or set: a double or an int is stored as a number and a string as a
		/// StrVal, anything else as it is.
		/// </summary>
		private static object AsCell(object value)
		{
			if (value is double) return new NumVal((double)value);
			if (value is int) return new NumVal((int)value);
			string s = value as string;
			if (s != null) return new StrVal(s);
			return value;
		}

		// The names that 082_Efi uses for GetLinear, GetAt and SetLinear.
		public object get(int i) { return GetLinear(i); }
		public object get(int i, int j) { return GetAt(i, j); }
		public void set(int i, object x) { SetLinear(i, AsCell(x)); }

		/// <summary>
		/// Makes the matrix dimensionless and returns the unit it had (the mixed-matrix marker
		/// when its cells have different units, which they then keep).
		/// </summary>
		public Dim DivideByDefaultDimension()
		{
			Dim d = UniformDimension;
			m_dim = Dim.identity;
			return d;
		}

		/// <summary>
		/// The real part of element i in column-major order, as get_real_mixed; a cell that is
		/// not a number raises the error with the given handle.
		/// </summary>
		public double get_real_mixed_handle(int i, uint handle)
		{
			NumVal n = GetLinear(i) as NumVal;
			if (n == null) { AppException.Raise("must be real", uint.MaxValue, handle); }
			return n.Data.rp;
		}

		// The names that 014_DOE uses for GetAt, SetAt, set_1 and get_2_dim.
		public object get___(int i, int j) { return GetAt(i, j); }
		public void set___(int i, int j, object x) { SetAt(i, j, x); }
		public void set___(int i, double re) { set_1(i, re); }
		public Dim get_unit(int i, int j) { return get_2_dim(i, j); }
	}
}
