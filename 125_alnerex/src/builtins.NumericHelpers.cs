using System;
using System.Collections.Generic;
using System.Globalization;
using utl=utl_mgd;
namespace alnerex {

  public partial class StandardBuiltins {
    /// <summary>
    /// The numeric value of a number (or numeric text) as a double; nil gives 0.
    /// </summary>
    internal static double to_double(object a) {
      return Convert.ToDouble(a, CultureInfo.InvariantCulture);
    }
  }

partial class PlusFunction {
		/// <summary>
		/// Integer sum when every argument is an int (b set), else b stays false. With the
		/// multiplier -1 the first of several arguments is taken as is and the rest subtracted,
		/// and a single argument is negated: (- 5 3) gives 2, (- 5) gives -5.
		/// </summary>
		private int isum(object[] args, ref bool b) {
			int sum=0;
			for (int k=0; k < args.Length; k++) {
				if (!(args[k] is int)) {
					return 0;
				}
				int v=(int) args[k];
				sum += (k == 0 && args.Length > 1) ? v : m_multiplier * v;
			}
			b=true;
			return sum;
		}
		/// <summary>
		/// The same sum in floating point, for arguments that are not all ints.
		/// </summary>
		private double fsum(object[] args) {
			double sum=0.0;
			for (int k=0; k < args.Length; k++) {
				double v=StandardBuiltins.to_double(args[k]);
				sum += (k == 0 && args.Length > 1) ? v : m_multiplier * v;
			}
			return sum;
		}
	}

partial class _fcomparer {
		/// <summary>
		/// The Lisp function's result as the comparison: negative, zero or positive.
		/// </summary>
		public int Compare(object x, object y) {
			return Convert.ToInt32(f.Invoke2(x, y));
		}
	}
}
