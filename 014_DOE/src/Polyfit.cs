/*
 * Fits polynomial response models to a designed experiment: a factor matrix, optionally with a
 * header row and two leading label columns, and an observation matrix whose per-run averages form
 * the right-hand side. fitfull or fituser builds m_polymat, whose column 0 holds coefficients and
 * whose other columns hold each term's exponent per factor. dofitting then sorts the terms, builds
 * the design matrix and solves it by linear least squares or by Fitting.polylmfit, and setDim
 * gives each coefficient a unit. When every monomial is fitted, the factors may be centered and
 * scaled first; unscale_polymat later rewrites the coefficients in raw factor terms, either when
 * polyMat is read or before statistics are built. evalPoly evaluates the model, getFitStatistics
 * builds coefficient, ANOVA and run-diagnostic tables, and Multidfit fits a user function instead
 * of a polynomial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lorrevex;
using Mpl;
using Mpl.Run;
using Efi;

namespace DOE
{
	/// <summary>
	/// Holds the design data for one factor matrix and observation set; each fit call replaces the
	/// term matrix, the design matrices and the scaling stored here.
	/// </summary>
	public class Polyfit : DoeAnlyz
	{
		/// <summary>
		/// Pairs a term label with its highest single-factor exponent so that StrngCompare can sort
		/// the terms.
		/// </summary>
		public class TermInfo
		{
			public string label;
			public int hi_pwr;
			public TermInfo(string t, int n)
			{
				label = t; hi_pwr = n;
			}
		}

		/// <summary>
		/// Orders terms for display: null and empty labels first, then Intercept, then shorter
		/// labels, then the lower highest single power, then plain string order. Because a label
		/// repeats a factor letter once per power, a shorter label means a lower total degree.
		/// Example: AB and AA both have length 2, but AB's highest power is 1 and AA's is 2, so AB
		/// comes first.
		/// </summary>
		public class StrngCompare : IComparer<TermInfo>
		{
			public StrngCompare()
			{ }
			public int Compare(TermInfo x_, TermInfo y_)
			{
				String x = x_.label, y = y_.label;
				if (x == null && y == null) return 0;
				if (x == null) return -1;
				if (y == null) return 1;
				if (x.Equals("") && y.Equals("")) return 0;
				if (x.Equals("")) return -1;
				if (y.Equals("")) return -1;
				if (x.Equals("Intercept") && y.Equals("Intercept")) return 0;
				if (x.Equals("Intercept")) return -1;
				if (y.Equals("Intercept")) return 1;
				if (x.Length > y.Length) return 1;
				if (x.Length < y.Length) return -1;
				if (x_.hi_pwr < y_.hi_pwr) return -1;
				if (x_.hi_pwr > y_.hi_pwr) return 1;
				return String.Compare(x, y);
			}
		}

		/// <summary>
		/// Reading this property has a side effect. It converts scaled coefficients back to raw
		/// factor units and turns scaling off, so later evalPoly calls work on raw factor values.
		/// </summary>
		public MatVal polyMat
		{ get { unscale_polymat(); return m_polymat; } }
		/// <summary>
		/// Acts only while scaling is on. Column 0 is saved first because StripDimension drops the
		/// per-coefficient units. UnScale then rewrites column 0 numerically, and the saved units
		/// are put back row by row. Clearing the flag makes a second call do nothing.
		/// </summary>
		private void unscale_polymat()
		{
			if (m_IsScaleOn) {
				MatVal slicedMat = m_polymat.Column(0);
				m_polymat = MatVal.StripDimension(m_polymat);
				UnScale();
				m_IsScaleOn = false;
				// put back the dimensions
				for (int i = 0; i < m_polymat.Rows; ++i) {
					NumVal n = slicedMat[i] as NumVal;
					double rp = m_polymat.get_real(i, 0);
					m_polymat[i, 0] = new NumVal(rp, 0.0, n.m_dim);
				}
			}
		}

		/// <summary>
		/// Read by constructLHS, evalPoly and unscale_polymat. fitfull keeps whatever value is set
		/// here, fituser turns it on when the term set is complete, and an LM fit turns it off.
		/// </summary>
		public bool scaling
		{
			get { return m_IsScaleOn; }
			set { m_IsScaleOn = value; }
		}

		/// <summary>
		/// The setter caps the tolerance at 1e-5, so 1e-3 becomes 1e-5 while 1e-8 is kept. The
		/// value is passed to the LM fit and to Multidfit.
		/// </summary>
		public double tol
		{
			get { return m_tol; }
			set {
				m_tol = value;
				if (m_tol > 1e-5) m_tol = 1e-5;
			}
		}

		/// <summary>
		/// LS solves the linear least-squares system with lsolve; LM hands the raw factors and the
		/// term matrix to Fitting.polylmfit.
		/// </summary>
		public enum m_fittype { LS, LM };

		/// <summary>
		/// Sets m_A, m_nfacts, m_nruns, m_Adim, m_Y and m_RHS, which the fitting and statistics
		/// code all read; the constructor calls this first.
		/// </summary>
		private void CheckDmatType(MatVal A, MatVal Y)
		{
			// A string in the top-left cell marks a labeled table: the header row and the first
			// two columns are dropped, so a 5x5 input yields 4 runs of 3 factors.
			StrVal lbl = A[0, 0] as StrVal;
			if (lbl != null) {
				m_nfacts = A.Cols - 2;
				m_nruns = A.Rows - 1;
				m_A = A.SubMatrix(1, (uint)A.Rows, 2, (uint)A.Cols);
			}
			else
			{
				m_nfacts = A.Cols;
				m_nruns = A.Rows;
				m_A = A;
			}
            // Factor units come either from one shared unit copied to every factor or, for mixed
            // units, from the first run's row.
            if (m_A.IsUniformScalar)
            {
                m_Adim = new Dim[m_A.Cols];
                for (int i = 0; i < m_A.Cols; ++i) m_Adim[i] = m_A.m_dim;
            }
            else
            {
                m_Adim = m_A.RowDimArray(0);
            }
			// Y must have one row per run of the stripped factor matrix, not of the raw input.
			if (m_A.Rows != Y.Rows)
				AppException.Raise("must have same number of runs", 2);
			m_Y = Y;
			bool _2;
			if (!analyzeObservations(out _2))
				AppException.Raise("must have at least one observation per run", 2);

			// The right-hand side holds each run's average from m_runInfo, so several observation
			// columns in Y collapse to one value per run; it carries Y's unit, m_Ydim.
			double[] tmp_rhs = new double[m_nruns];
			for (int i = 0; i < m_nruns; ++i) tmp_rhs[i] = m_runInfo[i].m_avg;
			m_RHS = new MatVal(tmp_rhs);
			m_RHS.m_dim = m_Ydim;
		}

		/// <summary>
		/// m_nterms is the row count of m_polymat, and m_hpwr is the highest total degree over its
		/// terms. sortPolyMat keeps m_TermLabel in the same row order as m_polymat.
		/// </summary>
		private int m_nterms, m_hpwr;
		private string[] m_TermLabel;
		/// <summary>
		/// In m_polymat, column 0 holds coefficients and columns 1..m_nfacts hold exponents. m_LHS
		/// is the design matrix used for solving, possibly on scaled factors. m_LHS_ns is always on
		/// raw factors and is the same object as m_LHS when scaling is off.
		/// </summary>
		private MatVal m_polymat, m_RHS, m_LHS, m_LHS_ns;
		private Dim[] m_Adim;
		private bool m_IsScaleOn, m_ConstTerm;
		/// <summary>
		/// One double[] {mean, std} per factor, filled by getScaling.
		/// </summary>
		private System.Array m_scale;
		private double m_tol;
		/// <summary>
		/// Scratch buffer of m_nfacts factor values, reused by every evalPoly call.
		/// </summary>
		private double[] m_work;

		/// <summary>
		/// Sorting comes first so that m_TermLabel, the rows of m_polymat and the columns of the
		/// design matrix share one order. Scaling must be computed before constructLHS, which reads
		/// m_scale.
		/// </summary>
		private void dofitting(m_fittype ftyp)
		{
			sortPolyMat(m_polymat);
			if (ftyp == m_fittype.LS) {
				if (m_IsScaleOn) getScaling();
				constructLHS();
				MatVal ans = Efi.IntelMKL.lsolve(m_LHS, m_RHS) as MatVal;
				setDim(ans);
			}
			else if (ftyp == m_fittype.LM)
			{
				// The LM path fits on unscaled factors; constructLHS still runs so that the
				// statistics have a design matrix.
				m_IsScaleOn = false;
				constructLHS();
				MatVal ans = Fitting.polylmfit(m_tol, m_A, m_RHS, m_polymat);
				setDim(ans);
			}
		}

        /// <summary>
        /// m_work is sized only after CheckDmatType has set m_nfacts. m_ConstTerm starts true,
        /// matching the intercept row that fitfull and the string form of fituser include.
        /// </summary>
        public Polyfit(MatVal A, MatVal Y)
        {
            CheckDmatType(A, Y);
            m_work = new double[m_nfacts];
            m_tol = 1e-7;
            m_IsScaleOn = false;
            m_ConstTerm = true;
        }

		/// <summary>
		/// Fits the terms given as rows of P. Column 0 is ignored and later overwritten with
		/// coefficients; columns 1 onward are exponents per factor. A term's degree is the sum of
		/// its exponents, any all-zero row counts as the constant term, and m_hpwr is the largest
		/// degree, at least 1.
		/// </summary>
		public void fituser(MatVal P, m_fittype ftyp)
		{
			m_polymat = P;
			m_nterms = P.Rows;
			m_ConstTerm = false;
			m_hpwr = 1;
			for (int i = 0; i < m_nterms; ++i) {
				int degree = 0;
				for (int j = 0; j < m_nfacts; ++j) {
					NumVal n = m_polymat[i, j + 1] as NumVal;
					degree += (int)n.Data.rp;
				}
				if (degree == 0) m_ConstTerm = true;
				m_hpwr = Math.Max(m_hpwr, degree);
			}
			verify_unique_gens();
			// Scaling is enabled when the term count equals the number of monomials up to m_hpwr.
			// With duplicates rejected and non-negative integer exponents, this means every
			// monomial is present, which UnScale needs in order to find each term it looks up.
			if (m_nterms == NumCumulativeMonomials(m_nfacts, m_hpwr))
				m_IsScaleOn = true;
			dofitting(ftyp);
		}

		/// <summary>
		/// Builds the term matrix from a generator string whose entries are separated by spaces,
		/// commas, tabs, colons or semicolons and uppercased before validation. Row 0 is the
		/// intercept, so m_nterms is one more than the number of generators.
		/// </summary>
		public void fituser(string polyterms, m_fittype ftyp)
		{
			string[] gens = polyterms.Split(new string[] { " ", ",", "\t", ":", ";" }, StringSplitOptions.RemoveEmptyEntries);
			int k = 0;
			foreach (string s in gens) gens[k++] = s.ToUpper();
			if (!m_utils.verifyGens(m_nfacts, gens)) AppException.Raise("invalid term", 3);
			m_nterms = gens.Length + 1;
			m_polymat = new MatVal(m_nterms, m_nfacts + 1);
			Array.Clear(m_polymat.m_rarr, 0, m_polymat.m_rarr.Length);
			// The 1.0 in column 0 is only a placeholder; setDim later writes the fitted
			// coefficient there.
			m_polymat[0, 0] = 1.0;
			m_hpwr = 1;
			// Each factor index returned for a generator adds one to that factor's exponent, so a
			// repeated index raises the power. For example, indices 0, 0, 1 give exponents 2 and
			// 1, and the index count, 3, is the term's degree.
			for (k = 1; k < m_nterms; ++k) {
				int[] indices;
				m_utils.getGenIndices(gens[k - 1], out indices);
				m_hpwr = Math.Max(m_hpwr, indices.Length);
				for (int i = 0; i < indices.Length; ++i) {
					double val = m_polymat.get_real(k, indices[i] + 1);
					m_polymat[k, indices[i] + 1] = val + 1;
					m_polymat[k, 0] = 1.0;
				}
			}
			verify_unique_gens();
			if (m_nterms == NumCumulativeMonomials(m_nfacts, m_hpwr))
				m_IsScaleOn = true;
			dofitting(ftyp);
		}

		/// <summary>
		/// Raises when two rows have identical exponents for every factor. Elements are read
		/// straight from column-major storage, where row i of column c sits at m_offset + i +
		/// c*Anr; diffCount counts the factors whose exponents match.
		/// </summary>
		private void verify_unique_gens()
		{
			int[] degrees = new int[m_nfacts];
			for (int i = 0; i < m_nterms; ++i) {
				for(int j=0; j<m_nfacts; ++j)
					degrees[j] = (int) m_polymat.m_rarr[m_polymat.m_offset + i + (j + 1) * m_polymat.Anr];
				for (int next = i + 1; next < m_nterms; ++next) {
					int diffCount = 0;
					for (int j = 0; j < m_nfacts; ++j) {
						if (degrees[j] ==
                            (int)m_polymat.m_rarr[m_polymat.m_offset + next + (j + 1) * m_polymat.Anr])
							++diffCount;
					}
					if (diffCount == m_nfacts)
						AppException.Raise("duplicate terms not allowed", 3);
				}
			}
		}

		/// <summary>
		/// Fits every monomial of total degree up to degree; 2 factors at degree 2 give 6 terms.
		/// The exponent columns must be zeroed first, because CreateCumulativeMonomials only adds
		/// to them.
		/// </summary>
		public void fitfull(int degree, m_fittype ftyp)
		{
			m_nterms = NumCumulativeMonomials(m_nfacts, degree);
			m_hpwr = degree;
			m_polymat = new MatVal(m_nterms, m_nfacts + 1);
			Array.Clear(m_polymat.m_rarr, 0, m_polymat.m_rarr.Length);
            CreateCumulativeMonomials(0, m_nfacts, degree);
			dofitting(ftyp);
		}

		/// <summary>
		/// Returns C(nVars+degree, degree), the number of monomials of total degree at most degree,
		/// by forming (nVars+1)...(nVars+degree)/degree! in floating point. For nVars 2 and degree
		/// 2: 1/2 times 3*2 times 4/2 gives 6.
		/// </summary>
		private int NumCumulativeMonomials(int nVars, int degree)
		{
			double num = 1.0;
			if (1 == degree) return nVars + 1;
			for (int k = 1; k <= degree; ++k) num *= k;
			num = 1.0 / num;
			for (int k = nVars + degree - 1; k >= nVars; --k) num *= k;
			num *= ((double)(nVars + degree)) / nVars;
			// Rounding to the nearest integer absorbs floating-point error.
			return (int)(num + 0.5);
		}

        /// <summary>
        /// Recursively fills the exponent columns for factors 1..nVars in the block of rows
        /// starting at row, using C(n+d,d) = C(n+d-1,d-1) + C(n+d-1,d). The first rowInc rows get
        /// one more power of factor nVars and are then filled with the monomials of degree at most
        /// d-1. The remaining rows get the monomials of degree at most d in the first nVars-1
        /// factors. For 2 factors at degree 2, the rows become AB, BB, B, 1, A, AA. Always returns
        /// 0.
        /// </summary>
        private int CreateCumulativeMonomials(int row, int nVars, int degree)
		{
			int rowInc = NumCumulativeMonomials(nVars, degree - 1);
			if (1 == nVars) {
				for (int k = 0; k <= degree; ++k) {
					int indx = k + row + m_polymat.m_offset + m_polymat.Anr;
                    m_polymat.m_rarr[indx] += k;
				}
				return 0;
			}
			// For degree 1, the first nVars rows get one factor each, and the block's last row
			// stays all zero as the constant term.
			if (1 == degree) {
				for (int k = 0; k < nVars; ++k) {
					int indx = k + row + m_polymat.m_offset + (k + 1) * m_polymat.Anr;
                    m_polymat.m_rarr[indx] += 1.0;
				}
				return 0;
			}
			// Adds rather than assigns, so powers placed by outer recursion levels are kept.
			for (int k = 0; k < rowInc; ++k) {
				int indx = k + row + m_polymat.m_offset + nVars * m_polymat.Anr;
                m_polymat.m_rarr[indx] += 1.0;
			}
			CreateCumulativeMonomials(row, nVars, degree - 1);
			CreateCumulativeMonomials(row + rowInc, nVars - 1, degree);
			return 0;
		}

		/// <summary>
		/// Each entry is the product over factors of the run's value raised to the term's exponent.
		/// Only positive exponents contribute, so a zero exponent needs no 0^0. With scaling on,
		/// m_LHS uses (x - mean)/std while m_LHS_ns gets raw values for the statistics.
		/// </summary>
		private void constructLHS()
		{
			m_LHS = new MatVal(m_nruns, m_nterms);
			m_LHS.m_dim = Dim.identity;
			if (m_IsScaleOn) {
				m_LHS_ns = new MatVal(m_nruns, m_nterms);
				m_LHS_ns.m_dim = Dim.identity;
			}
			else m_LHS_ns = m_LHS;
			double[] vals = new double[m_nfacts];
			for (int i = 0; i < m_nruns; ++i) {
				int k = 0;
				for (int j = 0; j < m_nfacts; ++j) {
					NumVal n = m_A[i, j] as NumVal;
					vals[k++] = n.Data.rp;
				}
				for (int j = 0; j < m_nterms; ++j) {
					double prod = 1.0, prod_ns = 1.0;
					for (int k2 = 0; k2 < m_nfacts; ++k2) {
						NumVal n = m_polymat[j, k2 + 1] as NumVal;
						double pwr = n.Data.rp;
						if (pwr > 0.0) {
							if (m_IsScaleOn) {
								double[] ms = m_scale.GetValue(k2) as double[];
								// centered & scaled
								prod *= Math.Pow((vals[k2] - ms[0]) / ms[1], pwr);
								// not centered or scaled
								prod_ns *= Math.Pow(vals[k2], pwr);
							}
							else {
								prod *= Math.Pow(vals[k2], pwr);
							}
						}
					}
					m_LHS[i, j] = prod;
					if (m_IsScaleOn) m_LHS_ns[i, j] = prod_ns;
				}
			}
		}

		/// <summary>
		/// Gives each coefficient the unit of Y divided by its term's unit, so that coefficient
		/// times term has Y's unit. For example, a term A^2 with A in seconds and Y in meters gives
		/// meters per second squared. The raw solution values are read from coef's storage starting
		/// at its offset.
		/// </summary>
		private void setDim(MatVal coef)
		{
			int start = coef.m_offset;
			m_polymat.m_dim = Dim.identity;
			for (int i = 0; i < m_nterms; ++i) {
				Dim ndim = Dim.identity;
				for (int j = 0; j < m_nfacts; ++j) {
					NumVal n = m_polymat[i, j + 1] as NumVal;
					double pwr = n.Data.rp;
					if (pwr > 0.0)
						ndim = Dim.Mult(ndim, Dim.Pwr(m_Adim[j], pwr));
				}
				ndim = Dim.Div(m_Ydim, ndim);
				m_polymat[i, 0] = new NumVal(coef.m_rarr[i + start], 0.0, ndim);
			}
		}

		/// <summary>
		/// A scalar argument is accepted only when there is one factor; otherwise a vector of
		/// m_nfacts values is required. Each value's unit must equal that factor's unit, and the
		/// values go into m_work. While scaling is on, the sum uses centered and scaled values,
		/// because the coefficients are then still in scaled form. Unscaled example: intercept 2
		/// and A coefficient 3 at A = 4 give 14.
		/// </summary>
		public NumVal evalPoly(object arg)
		{
			NumVal args = arg as NumVal;
			if (args != null) {
				if (m_nfacts > 1)
					AppException.Raise("must be real vector", 1);
				m_work[0] = args.asReal();
				if (!Dim.Eq_b(args.m_dim, m_Adim[0]))
					AppException.Raise("unexpected dimension", 1);
			}
            else {
                MatVal vec = Utl.as_vector(arg, 1);
                if (!vec.IsRealMatrixMixed)
                    AppException.Raise("must be real vector", 1);
                if (vec.Rows != m_nfacts)
                    AppException.Raise("wrong size vector", 1);
                Dim[] vdims = null;
                if (vec.IsUniformScalar) {
                    vdims = new Dim[vec.Rows];
                    for (int j = 0; j < vec.Rows; ++j)
                        vdims[j] = vec.m_dim;
                }
                else vdims = vec.ColDimArray(0);
                for (int i = 0; i < m_nfacts; ++i) {
                    NumVal n = vec[i] as NumVal;
                    m_work[i] = n.Data.rp;
                    if (!Dim.Eq_b(vdims[i], m_Adim[i]))
                        AppException.Raise("unexpected dimension", 1);
                }
            }
			double ans = 0.0;
			for (int i = 0; i < m_nterms; ++i) {
				NumVal n = m_polymat[i, 0] as NumVal;
				double pr = n.Data.rp;
				for (int j = 0; j < m_nfacts; ++j) {
					n = m_polymat[i, j + 1] as NumVal;
					double pwr = n.Data.rp;
					if (pwr > 0.0) {
						if (m_IsScaleOn) {
							double[] ms = m_scale.GetValue(j) as double[];
							pr *= Math.Pow((m_work[j] - ms[0]) / ms[1], pwr);
						}
						else {
							pr *= Math.Pow(m_work[j], pwr);
						}
					}
				}
				ans += pr;
			}
			return new NumVal(ans, 0.0, m_Ydim);
		}

		/// <summary>
		/// Stores each factor's mean and population standard deviation, dividing by m_nruns. Values
		/// 1, 2, 3 give mean 2 and std sqrt(2/3), about 0.816.
		/// </summary>
		private void getScaling()
		{
			m_scale = Array.CreateInstance(typeof(double[]), m_nfacts);
			NumVal[] factRows = new NumVal[m_nruns];
			for (int i = 0; i < m_nfacts; ++i) {
				double mean = 0.0;
				for (int j = 0; j < m_nruns; ++j) {
					factRows[j] = m_A[j, i] as NumVal;
					if (factRows[j] == null)
						AppException.Raise("must be real matrix", 1);
					mean += factRows[j].Data.rp;
				}
				mean /= m_nruns;
				double std = 0.0;
				for (int j = 0; j < m_nruns; ++j) {
					double tmp = factRows[j].Data.rp - mean;
					std += tmp * tmp;
				}
				std = Math.Sqrt(std / m_nruns);
                // The 0.01 floor keeps a constant factor from producing a zero divisor in (x -
                // mean)/std.
                if (std < 0.01) std = 0.01;
				m_scale.SetValue(new double[] { mean, std }, i);
			}
		}

		// used for scaling back: see "Statistical Intervals" by Hahn & Meeker. (Wiley, 1991)
		private int CoefIndex(int[] R, int[] S, int var_index)
		{
			for (int i = 0; i < m_nterms; ++i) {
				int j;
				for (j = 0; j < m_nfacts; ++j) {
					int indx = m_polymat.m_offset + i + (j + 1) * m_polymat.Anr;
                    if (m_polymat.m_rarr[indx] != R[j] + (j < var_index ? S[j] : 0))
						break;
				}
				if (j == m_nfacts) return i;
			}
			return -1;
		}

		/// <summary>
		/// computes sum_{k=var_index}^{m_nfacts} (C(r_k+deg_remainder,r_k) b_k)
		/// where b_k = -mean_k/std_k
		/// this is a recursive function, where at the base case it uses the
		/// index found from the coefficient_index function to directly obtain
		/// the monomial value without looping over every variable again. Without
		/// recursion we would only revert back to looping over every variable,
		/// including those with degree = 0
		/// </summary>
		private double SumTail(int[] R, int[] S, int deg_remainder, int var_index)
		{
			// Base case: S is fixed for the factors before var_index, and entries at or beyond
			// var_index are ignored even if left over from earlier iterations. The scaled
			// coefficient found is multiplied, per factor, by b^S * C(R+S, S), built one step at a
			// time as b*(R+k)/k.
			if (deg_remainder == 0 || var_index >= m_nfacts) {
				int indx = CoefIndex(R, S, var_index);
				if (indx == -1) AppException.Raise("internal error");
				double val = m_polymat.m_rarr[m_polymat.m_offset + indx];
				for (int i = 0; i < var_index; ++i) {
					double[] ms = m_scale.GetValue(i) as double[];
					double b = -(ms[0] / ms[1]);
					for (int k = 1; k <= S[i]; ++k)
						val *= (b * (R[i] + k)) / k;
				}
				return val;
			}
			double ans = 0.0;
			// Distributes the remaining degree: factor var_index takes k extra powers and the rest
			// goes to later factors. S is modified in place and shared across the recursion.
			for (int k = 0; k <= deg_remainder; ++k) {
				S[var_index] = k;
				ans += SumTail(R, S, deg_remainder - k, var_index + 1);
			}
			return ans;
		}

		/// <summary>
		/// Converts coefficients of the model in z = (x - mean)/std into coefficients in raw x.
		/// Writing z = x/std + b with b = -mean/std and expanding, the raw coefficient for
		/// exponents R is std^-R times SumTail over all higher terms. Example: one factor with mean
		/// 2, std 0.5 and scaled model 1 + 3z gives raw intercept 1 + 3*(-4) = -11 and slope 3/0.5
		/// = 6; at x = 2 both forms give 1.
		/// </summary>
		private void UnScale()
		{
			double[] tnew = new double[m_nterms];
			int[] r = new int[m_nfacts];
			int[] s = new int[m_nfacts];
			for (int j = 0; j < m_nfacts; ++j) s[j] = 0;
			for (int i = 0; i < m_nterms; ++i) {
				for (int j = 0; j < m_nfacts; ++j) {
					int indx = m_polymat.m_offset + i + (j + 1) * m_polymat.Anr;
                    r[j] = (int)m_polymat.m_rarr[indx];
				}
				int sum_r = 0;
				double pdt = 1;
				//for every variable
				for (int j = 0; j < m_nfacts; ++j) {
					double[] ms = m_scale.GetValue(j) as double[];
					// pdt accumulates (1/std)^power over the factors.
					double factor = 1 / ms[1];
					int power = r[j];
					sum_r += power;
					for (int k = 0; k < power; ++k)
						pdt *= factor;
				}
				// m_hpwr - sum_r bounds how many extra powers a higher term can carry.
				tnew[i] = pdt * SumTail(r, s, m_hpwr - sum_r, 0);
			}
			// The new coefficients are written only after all are computed, because SumTail reads
			// the old scaled coefficients of other rows.
			for (int i = 0; i < m_nterms; ++i)
                m_polymat.m_rarr[m_polymat.m_offset + i] = tnew[i];
		}

		/// <summary>
		/// Fits a user function F(x, P) to the per-run averages, starting from parameters P. F is
		/// first called on the first run's factors as a column vector, to check that it returns a
		/// real scalar with Y's unit. An index-out-of-bounds error there is reported as a
		/// wrong-size vector. Units are stripped for the fit, and each result gets the unit of the
		/// matching starting parameter.
		/// </summary>
		public MatVal Multidfit(MatVal P, Mpl.Run.Function F)
		{
			MatVal vec = m_A.Row(0);
			NumVal retval = null;
			try {
				retval = F.Call(vec.Transpose(), P) as NumVal;
			} catch (AppException exc) {
				if (exc.Message.Equals("index out of bounds"))
					AppException.Raise("wrong size vector", 3);
				else
					throw exc;
			}
			if (retval == null || retval.Data.ip != 0.0)
				AppException.Raise("function eval not pure real", 4);
			if (!Dim.Eq_b(m_Ydim, retval.m_dim))
				AppException.Raise("unit mismatch with function return", 2);
			MatVal P_ans = Fitting.multidfit(m_tol, MatVal.StripDimension(m_A),
                MatVal.StripDimension(m_RHS),
                MatVal.StripDimension(P), F);
			for (int i = 0; i < P.Rows; ++i) {
				NumVal ne = P[i] as NumVal;
				P_ans[i] = new NumVal(P_ans.m_rarr[i + P_ans.m_offset], 0.0, ne.m_dim);
			}
			return P_ans;
		}

		/// <summary>
		/// Builds a label per row by repeating each factor letter once per power, with Intercept
		/// for an all-zero row. It then sorts the labels with StrngCompare and reorders the rows of
		/// P and m_TermLabel to match. For example, rows B, Intercept, AA, A end up as Intercept,
		/// A, B, AA.
		/// </summary>
		private void sortPolyMat(MatVal P)
		{
			List<TermInfo> T = new List<TermInfo>();
			m_TermLabel = new string[P.Rows];
			int nTerms = P.Rows, CompLen = P.Cols - 1;
			string tname, key;
			int max_pwr;
			for (int i = 0; i < nTerms; ++i) {
				tname = ""; max_pwr = 0;
				for (int j = 0; j < CompLen; ++j) {
					int pwr = (P[i, j + 1] as NumVal).asInt();
					max_pwr = Math.Max(max_pwr, pwr);
					if (pwr > 0) {
						key = m_utils.icharMap[j];
						for (int k = 0; k < pwr; ++k)
							tname += key;
					}
				}
				if (tname == "") tname = "Intercept";
				T.Add(new TermInfo(tname, max_pwr));
				m_TermLabel[i] = tname;
			}
			StrngCompare myComparer = new StrngCompare();
			T.Sort(myComparer);
			// For each position i, the row carrying the i-th sorted label is searched for from i
			// onward and swapped into place with all its columns; rows before i are already final.
			for (int i = 0; i < nTerms; ++i) {
				for (int j = i; j < nTerms; ++j) {
					if (m_TermLabel[j].Equals(T[i].label) && i != j) {
						string tmp = m_TermLabel[j];
						m_TermLabel[j] = m_TermLabel[i];
						m_TermLabel[i] = tmp;
						for (int k = 0; k < P.Cols; ++k) {
							object tobj = P[i, k];
							P[i, k] = P[j, k];
							P[j, k] = tobj;
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns the coefficient table with only terms and coefficients filled; the statistic
		/// columns are NaN. With unscale false the coefficients are shown as they stand. A cip of
		/// 0.95 gives headers such as "95% CI Low".
		/// </summary>
		public MatVal getFitc(double cip, bool unscale)
		{
			if(unscale) unscale_polymat();
			MatVal retval = new MatVal(m_nterms + 1, 8);
			retval.m_dim = Dim.identity;
			retval[0, 0] = new StrVal("Term");
			retval[0, 1] = new StrVal("Coefficient");
			retval[0, 2] = new StrVal("Std Error");
			retval[0, 3] = new StrVal(cip * 100.0 + "% CI Low");
			retval[0, 4] = new StrVal(cip * 100.0 + "% CI High");
			retval[0, 5] = new StrVal("VIF");
			retval[0, 6] = new StrVal("T");
			retval[0, 7] = new StrVal("P");
			for (int k = 0; k < m_nterms; ++k)
				retval[k + 1, 0] = new StrVal(m_TermLabel[k]);
			for (int k = 0; k < m_nterms; ++k)
				retval[k + 1, 1] = m_polymat[k, 0];
			for(int i=0; i<m_nterms; ++i)
				for (int k = 2; k < 8; ++k)
					retval[i + 1, k] = Double.NaN;
			return retval;
		}

		/// <summary>
		/// Full statistics need more runs than terms. In coefficient-only mode, too few runs or a
		/// singular X'X fall back to getFitc instead.
		/// </summary>
		public MatVal getFitStatistics(double cip, bool coeffOnly)
		{
            if (coeffOnly) {
                if (m_nruns <= m_nterms) return getFitc(cip, true);
            }
            else if (m_nruns <= m_nterms)
                AppException.Raise("too few points to compute valid stats");
            double[] y_pred, res;
            res = new double[m_nruns]; y_pred = new double[m_nruns];
            // Residuals are taken before unscaling. evalPoly gives the same predictions either
            // way, since it applies scaling only while the coefficients are still scaled.
            getResiduals(y_pred, res);
            // Unscaling makes the coefficients match the raw design m_LHS_ns used by every matrix
            // below.
            unscale_polymat();
            MatVal X_tr = Efi.Matrix.transpose(m_LHS_ns) as MatVal;
            MatVal X_inv = null;
            try {
                X_inv = Efi.Matrix.inv(Efi.Matrix.mult(X_tr, m_LHS_ns) as MatVal) as MatVal;
            }
            catch (AppException) {
                if (coeffOnly) return getFitc(cip, false);
                else AppException.Raise("found singularity computing stats. try polyfitc to get coefficients");
            }
			MatVal coeffMat = MatVal.mcd_column(m_polymat, 0) as MatVal;
			MatVal coeff_v_ = MatVal.StripDimension(coeffMat.Transpose());
			MatVal Y_rv_ = m_RHS.Transpose();
			// An n-by-n matrix of ones, so Y' J Y equals the square of the sum of Y.
			MatVal ones = new MatVal(m_nruns, m_nruns);
			ones.m_dim = Dim.identity;
			for (int i = 0; i < m_nruns * m_nruns; ++i)
				ones.m_rarr[i] = 1.0;
			double temp1, temp2, yy;
			// temp1 = t(C)*t(X)*Y
			temp1 = ((DimVal)(Efi.Matrix.mult(Efi.Matrix.mult(coeff_v_, X_tr), m_RHS) as MatVal)[0]).asReal();
			// temp2 is the correction n*mean^2 and yy is Y'Y. For Y = 1, 2, 3: temp2 = 36/3 = 12
			// and yy = 14, so ss_total = 2.
			temp2 = ((DimVal)(Efi.Matrix.mult(Efi.Matrix.mult(Y_rv_, ones), m_RHS) as MatVal)[0]).asReal() / m_nruns;
			yy = ((DimVal)(Efi.Matrix.mult(Y_rv_, m_RHS) as MatVal)[0]).asReal();
			double ss_model = temp1 - temp2;
			double ss_error = yy - temp1;
			double ss_total = yy - temp2;
			// Error degrees of freedom are n - p, with or without a constant term.
			int R_dof = m_nterms - (m_ConstTerm ? 1 : 0), E_dof = m_nruns - m_nterms, T_dof = m_nruns - 1;
			double R_mse = ss_model / R_dof, E_mse = ss_error / E_dof;
			// Rsq is the model's share of the corrected total; the next lines replace some
			// out-of-range values with 0.
			double Rsq = ss_model / ss_total, Rsq_adj = 1.0 - E_mse * T_dof / ss_total;
			if (Rsq > 1.0) Rsq = 0;
			if (Rsq_adj > Rsq) Rsq_adj = 0;
			if (Rsq_adj < 0) Rsq_adj = 0;
			// make the list-based coefficients table
			MatVal Coeff = new MatVal(m_nterms + 1, 8);
			Coeff.m_dim = Dim.identity;
			Coeff[0, 0] = new StrVal("Term");
			Coeff[0, 1] = new StrVal("Coefficient");
			Coeff[0, 2] = new StrVal("Std Error");
			Coeff[0, 3] = new StrVal(cip * 100.0 + "% CI Low");
			Coeff[0, 4] = new StrVal(cip * 100.0 + "% CI High");
			Coeff[0, 5] = new StrVal("VIF");
			Coeff[0, 6] = new StrVal("T");
			Coeff[0, 7] = new StrVal("P");
			for (int i = 0; i < m_nterms; ++i)
				Coeff[i + 1, 0] = new StrVal(m_TermLabel[i]);
			for (int i = 0; i < m_nterms; ++i)
				Coeff[i + 1, 1] = m_polymat[i, 0];
			double alpha = 1.0 - cip;
			// Two-sided critical t value with n - p degrees of freedom; a cip of 0.95 asks for the
			// 0.975 quantile.
			double t_alph = (Efi.Statistics.Qt(new NumVal(1.0 - alpha / 2.0), new NumVal(m_nruns - m_nterms)) as NumVal).asReal();
			for (int i = 0; i < m_nterms; ++i) {
				// The standard error comes from the diagonal of (X'X)^-1 times the error mean
				// square. A zero standard error leaves t at Double.MaxValue and p at 0.
				double stdErr = Math.Sqrt(X_inv.get_real_mixed(i, i) * E_mse);
				double t_obs = Double.MaxValue;
				double p_val = 0.0;
				if (stdErr > 0.0) {
					t_obs = (coeffMat.get_real_mixed(i) / stdErr);
					p_val = 2.0 * (1.0 - (Efi.Statistics.Pt(new NumVal(Math.Abs(t_obs)), new NumVal(E_dof)) as NumVal).asReal());
				}
				double coef = coeffMat.get_real_mixed(i);
				double ci_lb = coef - t_alph * stdErr;
				double ci_ub = coef + t_alph * stdErr;
				NumVal n = m_polymat[i, 0] as NumVal;
				Coeff[i + 1, 2] = new NumVal(stdErr, 0.0, Dim.Div(m_Ydim, n.m_dim));
				Coeff[i + 1, 3] = new NumVal(ci_lb, 0.0, n.m_dim);
				Coeff[i + 1, 4] = new NumVal(ci_ub, 0.0, n.m_dim);
				Coeff[i + 1, 6] = t_obs;
				Coeff[i + 1, 7] = p_val;
			}
			// variance inflation factors
			MatVal LHS_tmp = null;
			// Each term's VIF is 1/(1 - R2) from regressing its column on all the other columns.
			// The intercept, which is row 0 after sorting, gets NaN when present. An R2 of 1 or
			// more is reported as Double.MaxValue.
			for (int i = 0; i < m_nterms; ++i) {
				if (m_ConstTerm && i == 0) Coeff[i + 1, 5] = Double.NaN;
				else {
					// The other columns are taken by dropping column i: a right slice for the
					// first column, a left slice for the last, and otherwise both sides joined
					// with augment.
					if (i == 0) LHS_tmp = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 1, (uint)m_nterms);
					else if (i == m_nterms - 1) LHS_tmp = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 0, (uint)(m_nterms - 1));
					else {
						MatVal left_p = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 0, (uint)i);
						MatVal right_p = m_LHS_ns.SubMatrix(0, (uint)m_nruns, (uint)(i + 1), (uint)m_nterms);
						LHS_tmp = Efi.Matrix.augment(new object[] { left_p, right_p }) as MatVal;
					}
					MatVal c_tmp = m_LHS_ns.Column(i);
					MatVal t_c = Efi.IntelMKL.lsolve(LHS_tmp, c_tmp) as MatVal;
					MatVal t_t = t_c.Transpose();
					MatVal c_tr = c_tmp.Transpose();
					MatVal tr = Efi.Matrix.transpose(LHS_tmp) as MatVal;
					// SSErr_with = t(t_c)*_T(_2X)*c_tmp
					double SSErr_w = ((DimVal)(Efi.Matrix.mult(Efi.Matrix.mult(t_t, tr), c_tmp) as MatVal)[0]).asReal();
					// SSTot_with = t(c_tmp)*ones*c_tmp/n
					double SSTot_w = ((DimVal)(Efi.Matrix.mult(Efi.Matrix.mult(c_tr, ones), c_tmp) as MatVal)[0]).asReal() / m_nruns;
					// SSTot_without = t(c_tmp)*c_tmp
					double SSTot_wo = ((DimVal)(Efi.Matrix.mult(c_tr, c_tmp) as MatVal)[0]).asReal();
					// SSRegr is the corrected regression sum of squares and SSErr_wo the column's
					// corrected total, so their ratio is the R2. A column with zero corrected
					// total keeps R2 at 1.
					double SSRegr = SSErr_w - SSTot_w;
					double SSErr_wo = SSTot_wo - SSTot_w;
					double tol = 1;
					if (SSErr_wo != 0) tol = SSRegr / SSErr_wo;
					if (tol >= 1.0)
						Coeff[i + 1, 5] = Double.MaxValue;
					else
						Coeff[i + 1, 5] = 1.0 / (1.0 - tol);
				}
			}
			if (coeffOnly) return Coeff;
			// ANOVA table -- extra sum of squares
			// Source	SS	Df	MS	F	P
			Dim tss_dim = Dim.Mult(m_Ydim, m_Ydim);
			int r = m_nterms - (m_ConstTerm ? 1 : 0);
			// The rows are the header, Regression, one per non-intercept term, Residual, Lack of
			// Fit, Pure Error and Total, giving 6 + r rows.
			MatVal ANOVA = new MatVal(6 + r, 6);
			ANOVA.m_dim = Dim.identity;
			ANOVA[0, 0] = new StrVal("Source");
			ANOVA[1, 0] = new StrVal("Regression");
			if (m_ConstTerm) {
				for (int i = 1; i < m_nterms; ++i)
					ANOVA[i + 1, 0] = m_TermLabel[i];
			}
			else {
				for (int i = 0; i < m_nterms; ++i)
					ANOVA[i + 2, 0] = m_TermLabel[i];
			}
			ANOVA[2 + r, 0] = new StrVal("Residual");
			ANOVA[3 + r, 0] = new StrVal("Lack of Fit");
			ANOVA[4 + r, 0] = new StrVal("Pure Error");
			ANOVA[5 + r, 0] = new StrVal("Total");
			ANOVA[0, 1] = new StrVal("SSE");
			ANOVA[0, 2] = new StrVal("DF");
			ANOVA[0, 3] = new StrVal("MSE");
			ANOVA[0, 4] = new StrVal("F");
			ANOVA[0, 5] = new StrVal("P");
			ANOVA[1, 1] = new NumVal(ss_model, 0.0, tss_dim);
			ANOVA[1, 2] = new NumVal((double)R_dof);
			ANOVA[1, 3] = new NumVal(R_mse, 0.0, tss_dim);
			// With a zero error mean square, the F value stays Double.MaxValue and its p value
			// stays 0.
			double f_model = Double.MaxValue, f_pval = 0.0;
			if (E_mse > 0.0) {
				f_model = R_mse / E_mse;
				f_pval = 1.0 - (Efi.Statistics.PF(new NumVal(f_model),
                    new NumVal(R_dof), new NumVal(E_dof)) as NumVal).asReal();
			}
			ANOVA[1, 4] = f_model;
			ANOVA[1, 5] = f_pval;
			// Each non-intercept term gets a one-degree-of-freedom extra sum of squares: the full
			// model's b'X'Y minus that of the model refitted without the term. MSx holds
			// SSx/E_mse, the F ratio, and with one degree of freedom the SS also fills the
			// mean-square column.
			for (int i = 0; i < m_nterms; ++i) {
				if (m_ConstTerm && i == 0) continue;
				if (i == 0) LHS_tmp = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 1, (uint)m_nterms);
				else if (i == m_nterms - 1) LHS_tmp = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 0, (uint)(m_nterms - 1));
				else {
					MatVal left_p = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 0, (uint)i);
					MatVal right_p = m_LHS_ns.SubMatrix(0, (uint)m_nruns, (uint)(i + 1), (uint)m_nterms);
					LHS_tmp = Efi.Matrix.augment(new object[] { left_p, right_p }) as MatVal;
				}
				MatVal lhs_s = Efi.IntelMKL.lsolve(LHS_tmp, m_RHS) as MatVal;
				MatVal lhs_s_v = lhs_s.Transpose();
				MatVal lhs_tr = LHS_tmp.Transpose();
				double SSE_r = ((DimVal)(Efi.Matrix.mult(Efi.Matrix.mult(lhs_s_v, lhs_tr), m_RHS) as MatVal)[0]).asReal();
				double SSx = temp1 - SSE_r;
				double MSx = Double.MaxValue, fx = 0.0;
				if (E_mse > 0.0) {
					MSx = SSx / E_mse;
					fx = 1.0 - (Efi.Statistics.PF(new NumVal(MSx), new NumVal(1), new NumVal(E_dof)) as NumVal).asReal();
				}
				// ix maps term i to its ANOVA row so that the intercept takes no row.
				int ix = (m_ConstTerm ? i - 1 : i);
				ANOVA[ix + 2, 1] = new NumVal(SSx, 0.0, tss_dim);
				ANOVA[ix + 2, 2] = new NumVal(1.0);
				ANOVA[ix + 2, 3] = new NumVal(SSx, 0.0, tss_dim);
				ANOVA[ix + 2, 4] = MSx;
				ANOVA[ix + 2, 5] = fx;
			}
			ANOVA[2 + r, 1] = new NumVal(ss_error, 0.0, tss_dim);
			ANOVA[2 + r, 2] = new NumVal((double) E_dof);
			ANOVA[2 + r, 3] = new NumVal(E_mse, 0.0, tss_dim);
			ANOVA[2 + r, 4] = Double.NaN;
			ANOVA[2 + r, 5] = Double.NaN;
			int DofPE = 0;
			double PE_mse = 0.0;
			// Lack of fit is the residual SS minus pure error, with E_dof minus the pure-error
			// degrees of freedom; when that count is not positive, both stay 0.
			double PE = get_SS_PE(out DofPE);
			if (DofPE > 0) PE_mse = PE / DofPE;
			double LOF = 0.0, LOF_mse = 0.0;
			int DofLOF = E_dof - DofPE;
			if (DofLOF > 0) {
				LOF = ss_error - PE;
				LOF_mse = LOF / DofLOF;
			}
			else
				DofLOF = 0;
			ANOVA[3 + r, 1] = new NumVal(LOF, 0.0, tss_dim);
			ANOVA[3 + r, 2] = new NumVal((double)DofLOF);
			ANOVA[3 + r, 3] = new NumVal(LOF_mse, 0.0, tss_dim);
			ANOVA[3 + r, 4] = Double.NaN;
			ANOVA[3 + r, 5] = Double.NaN;
			ANOVA[4 + r, 1] = new NumVal(PE, 0.0, tss_dim);
			ANOVA[4 + r, 2] = new NumVal((double)DofPE);
			ANOVA[4 + r, 3] = new NumVal(PE_mse, 0.0, tss_dim);
			ANOVA[4 + r, 4] = Double.NaN;
			ANOVA[4 + r, 5] = Double.NaN;
			ANOVA[5 + r, 1] = new NumVal(ss_total, 0.0, tss_dim);
			ANOVA[5 + r, 2] = new NumVal((double)T_dof);
			ANOVA[5 + r, 3] = Double.NaN;
			ANOVA[5 + r, 4] = Double.NaN;
			ANOVA[5 + r, 5] = Double.NaN;
			// build the full diagnostics table
			MatVal DiagTab = new MatVal(m_nruns + 1, 9);
			DiagTab.m_dim = Dim.identity;
			DiagTab[0, 0] = new StrVal("Run");
			DiagTab[0, 1] = new StrVal("Observed");
			DiagTab[0, 2] = new StrVal("Predicted");
			DiagTab[0, 3] = new StrVal("Residual");
			DiagTab[0, 4] = new StrVal("Leverage");
			DiagTab[0, 5] = new StrVal("Studentized R.");
			DiagTab[0, 6] = new StrVal("R-Student");
			DiagTab[0, 7] = new StrVal("Cook's Dis.");
			DiagTab[0, 8] = new StrVal("DFFITS");
			// Hat matrix X (X'X)^-1 X'; its diagonal gives each run's leverage.
			MatVal hat = Efi.Matrix.mult(m_LHS_ns, X_inv) as MatVal;
			hat = Efi.Matrix.mult(hat, X_tr) as MatVal;
			double sqrtMSE = Math.Sqrt(E_mse);
			double PRESS, mean_square_res, Durbin_Watson;
			PRESS = mean_square_res = Durbin_Watson = 0.0;
			for (int i = 0; i < m_nruns; ++i) {
				double h_ii = hat.get_real_mixed(i, i);
				double res2 = res[i] * res[i];
				// PRESS uses the deleted residual e/(1-h).
				double PRESSj = res[i] / (1.0 - h_ii);
				PRESS += PRESSj * PRESSj;
				double res_std, res_stu, cook_d, dffit;
				res_std = res_stu = cook_d = dffit = 0.0;
				if (E_mse > 0.0) {
					res_std = res[i] / Math.Pow((1.0 - h_ii) * E_mse, 0.5);
					// regarding following calc. of MSE_i & dffit,
					// see pp.90 & 97 of Seber & Lee book
					double MSE_i = ((m_nruns - m_nterms)*E_mse - (res2 / (1.0 - h_ii))) / (m_nruns - m_nterms - 1);
					if (m_nruns - m_nterms - 1 > 0)
						res_stu = res[i] / Math.Pow((1 - h_ii) * MSE_i, 0.5);
					// Cook's distance is e^2 h / (p MSE (1-h)^2).
					cook_d = res2 * h_ii / (E_mse * m_nterms * (1 - h_ii) * (1 - h_ii));
					dffit = res[i] * Math.Pow((m_nruns - m_nterms - 1) / (ss_error * (1 - h_ii) - res2), 0.5) * Math.Pow(h_ii / (1 - h_ii), 0.5);
				}
				mean_square_res += res2;
				// Durbin-Watson sums the squared differences of consecutive residuals in run order
				// and is divided by the residual sum of squares after the loop.
				if (i > 0) Durbin_Watson += (res[i] - res[i - 1]) * (res[i] - res[i - 1]);
				DiagTab[i + 1, 0] = (double)i;
				DiagTab[i + 1, 1] = new NumVal(m_RHS.get_real_mixed(i), 0.0, m_Ydim);
				DiagTab[i + 1, 2] = new NumVal(y_pred[i], 0.0, m_Ydim);
				DiagTab[i + 1, 3] = new NumVal(res[i], 0.0, m_Ydim);
				DiagTab[i + 1, 4] = h_ii;
				DiagTab[i + 1, 5] = res_std;
				DiagTab[i + 1, 6] = res_stu;
				DiagTab[i + 1, 7] = cook_d;
				DiagTab[i + 1, 8] = dffit;
			}
			Durbin_Watson /= mean_square_res;
			// Predicted R2 is 1 - PRESS/SST, floored at 0.
			double predictedR2 = 1.0 - PRESS / ss_total;
			if (predictedR2 < 0.0) predictedR2 = 0.0;
			// assemble the overall regression analysis in a single matrix
			MatVal outMat = new MatVal(10, 2);
			outMat.m_dim = Dim.identity;

			outMat[0, 0] = new StrVal("Regression Analysis");
			outMat[1, 0] = new StrVal("Standard Deviation");
			outMat[2, 0] = new StrVal("R2");
			outMat[3, 0] = new StrVal("Adjusted R2");
			outMat[4, 0] = new StrVal("Predicted R2");
			outMat[5, 0] = new StrVal("PRESS");
			outMat[6, 0] = new StrVal("Durbin-Watson");
			outMat[7, 0] = new StrVal("Coefficients");
			outMat[8, 0] = new StrVal("ANOVA");
			outMat[9, 0] = new StrVal("Diagnostics");
			outMat[0, 1] = new StrVal("Value");
			outMat[1, 1] = new NumVal(sqrtMSE, 0.0, m_Ydim);
			outMat[2, 1] = Rsq;
			outMat[3, 1] = Rsq_adj;
			outMat[4, 1] = predictedR2;
			outMat[5, 1] = new NumVal(PRESS, 0.0, tss_dim);
			outMat[6, 1] = Durbin_Watson;
			outMat[7, 1] = Coeff;
			outMat[8, 1] = ANOVA;
			outMat[9, 1] = DiagTab;
			return outMat;
		}

		/// <summary>
		/// Evaluates the fitted polynomial at each run's factor settings; the residual is the run's
		/// average observation minus the prediction.
		/// </summary>
		private void getResiduals(double[] y_pred, double[] res)
		{
			MatVal x = new MatVal(m_nfacts);
			for (int i = 0; i < m_nruns; ++i) {
				for (int j = 0; j < m_nfacts; ++j)
					x[j] = m_A[i, j];
				y_pred[i] = evalPoly(x).asReal();
				res[i] = m_RHS.get_real_mixed(i) - y_pred[i];
			}
		}

		/// <summary>
		/// Pure-error SS compares each observation with the mean of its group of runs from
		/// FindDuplicates. When Y has several columns, runs in no group are compared with their own
		/// average instead. NaN observations are skipped. With no groups and one Y column, the
		/// result is 0 with 0 degrees of freedom.
		/// </summary>
		private double get_SS_PE(out int dof_pe)
		{
			ArrayList dupLst = FindDuplicates(m_A);
			double PESS = 0;
			dof_pe = 0;
			if (dupLst.Count == 0 && m_Y.Cols == 1) return PESS;
			bool[] aryRuns = new bool[m_nruns];
			for (int i=0; i<m_nruns; ++i) aryRuns[i] = false;
			int totrep = 0;
			if (dupLst.Count > 0) {
				for (int i = 0; i < dupLst.Count; ++i) {
					List<int> dupRuns = (List<int>)dupLst[i];
					totrep += dupRuns.Count;
					double rowMean = 0.0;
					foreach (int x in dupRuns) {
						aryRuns[x] = true;
						rowMean += m_RHS.get_real_mixed(x);
					}
					// The group mean is the mean of the runs' averages, not of the raw
					// observations.
					rowMean /= dupRuns.Count;
					foreach (int x in dupRuns)
						for (int j = 0; j < m_Y.Cols; ++j) {
							double yy = m_Y.get_real_mixed(x, j);
							if (!Double.IsNaN(yy))
								PESS += (yy - rowMean) * (yy - rowMean);
						}
				}
			}
			// dof_lof counts the distinct settings: 4 runs with runs 0 and 1 identical give 4 - 2
			// + 1 = 3. dof_pe is m_nobsrv minus that count.
			int dof_lof = m_nruns - totrep + dupLst.Count;
			dof_pe = m_nobsrv - dof_lof;
			if (m_Y.Cols > 1) {
				for (int i = 0; i < m_nruns; ++i)
					if (!aryRuns[i]) {
						for (int j = 0; j < m_Y.Cols; ++j) {
							double yy = m_Y.get_real_mixed(i, j);
							if (!Double.IsNaN(yy)) {
								double fv = m_RHS.get_real_mixed(i);
                                PESS += (yy - fv) * (yy - fv);
							}
						}
					}
			}
			return PESS;
		}
	}
}
