/*
 * Replaces the coded levels of a design matrix with values supplied by the caller. The constructor
 * indexes each factor's distinct levels without response statistics. coded2Real then reads one row
 * of Vals per factor, taking column 0 as the new header and column i+1 as the value for level i,
 * and writes the results into a copy of the matrix.
 */
using Mpl.Run;

namespace DOE
{
	internal class DoeLabel : DoeAnlyz
	{
		public DoeLabel(Lorrevex.MatVal A)
		{
			m_A = A;
			m_nfacts = A.Cols - 2;
			// Row 0 holds headers, and columns 0 and 1 hold run and block, hence the offsets.
			m_nruns = A.Rows - 1;
			setupMainFactors (false);
		}

		public Lorrevex.MatVal coded2Real (Lorrevex.MatVal Vals)
		{
			check_vals(Vals);
			Lorrevex.MatVal ret = new Lorrevex.MatVal(m_A);
			if (m_nfacts > Vals.Rows)
				AppException.Raise("missing factor label", 2U);
			for(int f = 0; f < m_nfacts; f++)
			{
				DoeAnlyz.FactorInfo finfo = (DoeAnlyz.FactorInfo)m_factorInfo.GetValue(f);
				string s = Vals[f,0] as string;
				if (s == null)
					AppException.Raise("factor label must be a string", 2U);
				ret[0, f+2] = s;
				for(int r = 0; r < m_nruns; r++)
				{
					//find the right run/level
					int l = finfo.m_runlev[r];
					// For numeric columns, level indices rise with the coded setting, so for
					// settings -1 and 1, -1 reads Vals column 1 and 1 reads column 2.
					if (l+1 >= Vals.Cols)
						AppException.Raise("missing level value", 2U);
					object o = Vals[f, l+1];
					Lorrevex.NumVal n = o as Lorrevex.NumVal;
					if (n != null)
					{
						// A number whose real or imaginary part is NaN counts as a missing level.
						if (System.Double.IsNaN(n.Data.rp) || System.Double.IsNaN(n.Data.ip))
							AppException.Raise("missing or invalid level value", 2U);
					}
					else if (!(o is string))
						AppException.Raise("invalid level value", 2U);
					ret[r+1, f+2] = o;
				}
			}
			
			return ret;
		}


		private void check_vals (Lorrevex.MatVal Vals)
		{
			if (m_nfacts > Vals.Rows)
				AppException.Raise("missing factor label", 2U);
			for(int f = 0; f < m_nfacts; f++)
			{
				DoeAnlyz.FactorInfo finfo = (DoeAnlyz.FactorInfo)m_factorInfo.GetValue(f);
				// Vals needs one column more than the level count, because column 0 holds the
				// label.
				if (Vals.Cols <= finfo.m_nlevels)
					AppException.Raise("missing level value", 2U);
				for(int r = 0; r < finfo.m_nlevels; r++)
				{
					object o = Vals[f, r+1];
					if (!(o is string || o is Lorrevex.NumVal))
						AppException.Raise("invalid level value", 2U);
				}
			}
		}
	}

}
