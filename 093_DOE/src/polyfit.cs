using Mpl;
using Mpl.Run;
using Lorrevex;
using Efi;
using System;
using System.Collections.Generic;
using System.Collections;
using dbg = System.Diagnostics.Debug;

namespace DOE
{
	/// <summary>
	/// Polynomial least-squares fit over the factor columns of a design matrix. Each row of
	/// m_polymat is one term: column 0 holds the coefficient and columns 1..m_nfacts hold the power
	/// of each factor in that term.
	/// </summary>
	public class Polyfit : DoeAnlyz
	{
        private int m_nterms;
        private int m_hpwr;
        public enum m_fittype { LS = 0, LM };
        private string[] m_TermLabel;
        private MatVal m_polymat;
        private MatVal m_RHS;
        private MatVal m_LHS;
        private MatVal m_LHS_ns;
        private bool m_IsScaleOn;
        private bool m_IsUnscaled;
        private bool m_ConstTerm;
        private Array m_scale;
        private double m_tol;
        private double[] m_work;

        public class TermInfo
        {
            public string label;
            public int hi_pwr;
            public TermInfo(string t, int n)
            {
                label = t; 
                hi_pwr = n;
            }
        }
        // Compares two terms first by using their labels, if the labels are equal, 
        // we compare them using higgest power
        public class StrngCompare : IComparer<TermInfo>
        {
            public StrngCompare()
            { }

            public int Compare(TermInfo x_, TermInfo y_)
            {
                string x = x_.label;
                string y = y_.label;

                if(x == null && y == null) return 0;
                if(x == null) return -1;
                if(y == null) return 1;

                if(x.Equals(string.Empty) && y.Equals(string.Empty)) return 0;
                if(x.Equals(string.Empty)) return -1;
                // When y is empty and x is not, this still returns -1, not 1.
                if(y.Equals(string.Empty)) return -1;

                if(x.Equals("Intercept") && y.Equals("Intercept")) return 0;
                if(x.Equals("Intercept")) return -1;
                if(y.Equals("Intercept")) return 1;

                if(x.Length > y.Length) return 1;
                if(x.Length < y.Length) return -1;

                if(x_.hi_pwr < y_.hi_pwr) return -1;
                if(x_.hi_pwr > y_.hi_pwr) return 1;

                return String.Compare(x, y);
            }
        }

        // after fitting only get the polynomial coefficient matrix, if user set scale option true,
        // need to unscale the polynomial here
        public MatVal polyMat
        {
            get
            {
                // Unscaling rewrites m_polymat in place, once per fit.
                unscale_polymat();
                return m_polymat;
            }
        }
        // function to unscale the polynomial coefficent when scaling is on. 
		private void unscale_polymat()
		{
			if(m_IsScaleOn && !m_IsUnscaled)
			{
				UnScale();
				m_IsUnscaled = true;
			
				for (int t = 0; t < m_polymat.Rows; t++)
				{
					double c = m_polymat.get_real(t, 0);
					m_polymat[t, 0] = c;
				}
			} 
		}
        public bool scaling
        {
            get { return m_IsScaleOn; }
            set { m_IsScaleOn = value; }
        }
        public double tol
        {
            get { return m_tol; }
            set
            {
                m_tol = value;
                 // for the multidfit function, set maximum value that can send to the gsl_ls
                if (m_tol > 1e-5) m_tol = 1e-5;
            }
        }
		
		// Ensures that the A and Y is in the right format, also set some values
		// Since this is pure least square fitting, we need to match the matrix number of 
		// columns with polynomial number of columns-1. 
		private void CheckDmatType(MatVal A, MatVal Y)
		{  	
			// A string in the top-left cell marks a labelled matrix: row 0 is a header and the
			// first two columns are skipped, so factors start at column 2.
			if (A[0, 0] is string)
			{
				m_nfacts = A.Cols - 2;
				m_nruns = A.Rows - 1;
				m_A = A.SubMatrix((uint)1, (uint)A.Rows, (uint)2, (uint)A.Cols);
			}
			else
			{
				m_nfacts = A.Cols;
				m_nruns = A.Rows;
				m_A = A;
			}
			if (m_A.Rows != Y.Rows)
				AppException.Raise("must have same number of runs", 2u);
			m_Y = Y;
			
			// analyzeObservations fills m_runInfo. The right-hand side is the per-run average
			// response, so replicated columns of Y collapse to one value per run.
			bool hasObservations;
			if (!analyzeObservations(out hasObservations))
				AppException.Raise("must have at least one observation per run", 2u);
			
			double[] avgs = new double[m_nruns];
			for (int j = 0; j < m_nruns; j++)
				avgs[j] = m_runInfo[j].m_avg;
			m_RHS = new MatVal(avgs);
		}
		
        // This function makes the least square fitting according to the given degree of polynomial
         private void dofitting(m_fittype ftyp)
        {
			// Sorting must come before the LHS is built so design columns, coefficients and
			// m_TermLabel share one order.
			sortPolyMat(m_polymat);
            if (ftyp == m_fittype.LS)
            {
                // Scaling stats must exist before constructLHS, which reads m_scale when scaling
                // is on.
                if (m_IsScaleOn) getScaling();
				constructLHS();
				MatVal b = IntelMKL.lsolve(m_LHS, m_RHS) as MatVal;
				// The solver result may be a view into a larger buffer, so coefficients are read
				// from m_offset onward.
				int offset = b.m_offset;

                for (int i = 0; i < m_nterms; i++)
                {
                    m_polymat[i, 0] = new NumVal(b.m_rarr[i + offset]);
                }
                m_IsUnscaled = false;
            }
        }

        // default constructor to initilize the variables, need two mcd matrices.
        public Polyfit(MatVal A, MatVal Y)
        {
            CheckDmatType(A, Y);
            m_work = new double[m_nfacts];
            // Default tolerance 1e-7. The tol setter clamps larger values to 1e-5, but this direct
            // assignment bypasses it.
            m_tol = 1e-7; // this tolewence we are setting according to GSL-multi-fitting reccomendations.
            m_IsScaleOn = false;
            m_ConstTerm = true; // Default it assumes the constant term.
        }
		/*
         * Description:  Solves Ax = y for x given Nxp matrix A and Nx1 vector y
         *  where p is the number of parameters in x of a user defined 
         *  polynomials. This fit uses ordinary least square method to solve
         *  the linear equation.
         * Inputs: 
         *   MatVal P, a polynomial coefficient matrix from the user, ex: [1,1,0; 0.1,0,1]
         *              columns mean the degree of variables and rows are number of terms.
         *   m_fittype type(LS,LM) {Least square, Levenburg-Marquardt}
         * Results:
         *   Computes polynomial coefficients
         */
        public void fituser (MatVal P, m_fittype ftyp)
        {
            m_polymat = P;
            m_nterms = P.Rows; 
            // m_ConstTerm is recomputed from the matrix: it becomes true only if some row has all
            // powers zero.
            m_ConstTerm = false;
            m_hpwr = 1;
            for (int ip = 0; ip < m_nterms; ip++)
            {
                int sum = 0;
                for (int iv = 0; iv < m_nfacts; iv++) {
                    // Column 0 is skipped here; only columns 1..m_nfacts are read as powers and
                    // truncated to int.
                    NumVal val = m_polymat[ip, iv + 1] as NumVal;
                    sum += (int)(val.Data.rp); 
                }
                if (sum == 0) m_ConstTerm = true;
                m_hpwr = Math.Max(m_hpwr, sum); // keep track of highest power.
            }
            verify_unique_gens();
            // Scaling turns on only when the term count equals the full monomial count for the
            // highest power. UnScale relies on every lower-order term existing to receive the
            // expanded parts.
            m_IsScaleOn = m_nterms == NumCumulativeMonomials(m_nfacts, m_hpwr);
            dofitting(ftyp);

        }

        /*
         * Description:  Solves Ax = y for x given Nxp matrix A and Nx1 vector y
         *  where p is the number of parameters in x of a user defined
         *  polynomials. This fit uses ordinary least square method to solve
         *  the linear equation.
         * Inputs:
         *   string polyterm,String type terms, ex: "X1 X3 X5" or "X1^2 X3^2 X5^2"
         *   m_fittype type(LS,LM) {Least square, Levenburg-Marquardt}
         * Results:
         *   Computes polynomial coefficients
         */
        public void fituser (string polyterms, m_fittype ftyp)
        {
            // Terms can be separated by space, comma, tab, colon or semicolon. Empty pieces are
            // dropped, so repeated separators are harmless.
            string[] terms = polyterms.Split(new char[] { ' ', ',', '\t', ':', ';' }, StringSplitOptions.RemoveEmptyEntries);
			// allow lower case entries
			int n = 0;
			foreach (string s in terms)
				terms[n++] = s.ToUpper();
            if (!m_utils.verifyGens(m_nfacts, terms))
                AppException.Raise("invalid term", 3u);

            // One extra row is reserved for the intercept, which always sits in row 0 with all
            // powers zero.
            m_nterms = terms.Length + 1;
			m_polymat = new MatVal(m_nterms, m_nfacts + 1);
            Array.Clear(m_polymat.m_rarr, 0, m_polymat.m_rarr.Length);
            m_polymat[0, 0] = 1.0;
            m_hpwr = 1;
            for (int i = 1; i < m_nterms; i++)
            {
                int[] ind;
                m_utils.getGenIndices(terms[i - 1], out ind);
                // The highest power is the number of factor indices in the term. For example,
                // "X1^2 X3" style terms that map to indices {0,0,2} give 3.
                m_hpwr = Math.Max(m_hpwr, ind.Length); // keep track of highest power.
                for (int j = 0; j < ind.Length; j++)
                {
                    double value = m_polymat.get_real(i, ind[j] + 1);
                    // Each occurrence of a factor index raises its power by one, so a repeated
                    // index gives a squared factor. Column 0 is set to 1 only as a nonzero
                    // placeholder until fitting overwrites it.
                    m_polymat[i, ind[j] + 1] = value + 1;
                    m_polymat[i, 0] = 1.0;
                }
            }
           verify_unique_gens();
            m_IsScaleOn = m_nterms == NumCumulativeMonomials(m_nfacts, m_hpwr);
            dofitting(ftyp);
        }
        /// <summary>
        /// Raises an error when two rows have identical power vectors in every factor column. This
        /// is an O(nterms^2 * nfacts) scan over the column-major buffer at offset + row + col*Anr.
        /// </summary>
        private void verify_unique_gens()
        {
            int[] hold = new int[m_nfacts];
            for (int i = 0; i < m_nterms; i++)
            {
                for (int j = 0; j < m_nfacts; j++)
                    hold[j] = (int)m_polymat.m_rarr[m_polymat.m_offset + i + (j + 1) * m_polymat.Anr];

                // check all other gens
                for (int k = i + 1; k < m_nterms; k++)
                {
                    int flag = 0;
                    for (int j = 0; j < m_nfacts; j++)
                    {
                        if (hold[j] == (int)m_polymat.m_rarr[m_polymat.m_offset + k + (j + 1) * m_polymat.Anr])
                            flag++;
                    }

                    if (flag == m_nfacts)
                        AppException.Raise("duplicate terms not allowed", 3u);
                }
            }
        }
        // This function is to make a polynomial matrix from the given degree and then fit the given data.
        // For this method only we will get the scale option.
        public void fitfull(int degree, m_fittype ftyp)
        {
            // A full polynomial of this degree includes every monomial of total degree <= degree.
            m_nterms = NumCumulativeMonomials(m_nfacts, degree);
            m_hpwr = degree;
            m_polymat = new MatVal(m_nterms, m_nfacts + 1);
            Array.Clear(m_polymat.m_rarr, 0, m_polymat.m_rarr.Length);
            // The buffer was cleared first because the generator adds to existing entries rather
            // than assigning them.
            CreateCumulativeMonomials(0, m_nfacts, degree);
            dofitting(ftyp);
        }
        // Given number of vars and the polynomial degree, returns number of terms with all combinations of all variables. 
        private int NumCumulativeMonomials(int nVars, int degree)
        {
            int i;
            double num = 1.0;
            if (1 == degree) return nVars + 1;
            for (i = 1; i <= degree; i++) num *= i;
            num = 1 / num;
            for (i = nVars + degree - 1; i >= nVars; i--) num *= i;
            num *= (double)(nVars + degree) / (double)nVars;
            // Adding 0.5 before truncating rounds away floating-point error from the product of
            // fractions.
            return (int)(num + 0.5);
        }
        // This method recursively creates user defined P matrix with combinations of all degrees and variables.
        private int CreateCumulativeMonomials(int row, int nVars, int degree)
        {
            // Number of rows in the first block, where factor nVars carries at least one power.
            int pwrAtThisDegree = NumCumulativeMonomials(nVars, degree - 1);
            int i;
           
            if (1 == nVars)
            {
                for (i = 0; i <= degree; i++)
                {
                    // With one factor, rows row..row+degree get powers 0..degree in column 1.
                    int itemp = i + row + m_polymat.m_offset + m_polymat.Anr;
                    m_polymat.m_rarr[itemp] = m_polymat.m_rarr[itemp] + i;
                }
                return 0;
            }
            if (1 == degree)
            {
                for (i = 0; i < nVars; i++)
                {
                    // At degree 1, row row+i gets power 1 in factor column i+1. Row row+nVars, the
                    // constant, keeps all zeros.
                    int itemp = i + row + m_polymat.m_offset + (1 + i) * m_polymat.Anr;
                    m_polymat.m_rarr[itemp] = m_polymat.m_rarr[itemp] + 1.0;
                }
                return 0;
            }
            for (i = 0; i < pwrAtThisDegree; i++)
            {
                int itemp = i + row + m_polymat.m_offset + nVars * m_polymat.Anr;
                m_polymat.m_rarr[itemp] = m_polymat.m_rarr[itemp] + 1.0;
            }
            CreateCumulativeMonomials(row, nVars, degree - 1);
            CreateCumulativeMonomials(row + pwrAtThisDegree, nVars - 1, degree);
            return 0;
        }
        // this function computes left hand side of linear equation. ex: Ax=y here we
        // lhs_ns is evaluated only when the user set scaling option, else it is same as the m_LHS
        private void constructLHS()
        {
            // Setup LHS.
            m_LHS = new MatVal(m_nruns, m_nterms);
            if (m_IsScaleOn)
                m_LHS_ns = new MatVal(m_nruns, m_nterms);
            else
                m_LHS_ns = m_LHS;
			double[] rp = new double[m_nfacts];
			for (int i = 0; i < m_nruns; i++)
			{
				int pt = 0;
				for (int k = 0; k < m_nfacts; k++)
				{
					NumVal val = m_A[i, k] as NumVal;
					rp[pt++] = val.Data.rp;
				}
				for (int j = 0; j < m_nterms; j++)
				{
					double value = 1.0, value_ns = 1.0;
					for (int k = 0; k < m_nfacts; k++)
					{
						double pwr = (m_polymat[j, k + 1] as NumVal).Data.rp;
						// A zero power contributes a factor of 1, so it is skipped. This also
						// avoids Math.Pow(0,0) paths.
						if (pwr > 0)
						{
							if (m_IsScaleOn)
							{
								double[] s = m_scale.GetValue(k) as double[];
								// Scaled factor = (x - mean) / std, with mean and std from
								// getScaling.
								value *= Math.Pow((rp[k] - s[0]) / s[1], pwr);
								value_ns *= Math.Pow(rp[k], pwr);
							}
							else
								value *= Math.Pow(rp[k], pwr);
						}
					}
					m_LHS[i, j] = value;
					if (m_IsScaleOn)
						m_LHS_ns[i, j] = value_ns;
				}
			}
        }
		// interface for evaluating current polynomial
		public NumVal evalPoly(object arg)
		{
			NumVal num = arg as NumVal;
			if (num != null)
			{
				if (m_nfacts > 1)
					AppException.Raise("must be real vector", 1u);
				m_work[0] = num.asReal();
			}
			else
			{
				MatVal v = Utl.as_rvector(arg, 1u);
				if (v.Rows != m_nfacts)
					AppException.Raise("wrong size vector", 1u);
				for (int n = 0; n < m_nfacts; n++)
				{
					NumVal x = v[n] as NumVal;
					m_work[n] = x.Data.rp;
				}
			}
			double sum = 0;
			for (int i = 0; i < m_nterms; i++)
			{
				double value = (m_polymat[i, 0] as NumVal).Data.rp;
				for (int k = 0; k < m_nfacts; k++)
				{
					double pwr = (m_polymat[i, k + 1] as NumVal).Data.rp;
					if (pwr > 0)
					{
						// This scaled branch matches coefficients only while they are still in
						// scaled form. After unscale_polymat runs, raw inputs are used.
						if (m_IsScaleOn && !m_IsUnscaled)
						{
							double[] s = m_scale.GetValue(k) as double[];
							value *= Math.Pow((m_work[k] - s[0]) / s[1], pwr);
						}
						else
							value *= Math.Pow(m_work[k], pwr);
					}
				}
				sum += value;
			}
			return new NumVal(sum);
		}
		
		// This function computes the scaling terms i.e. mean and stadard deviation
        private void getScaling()
        {
            m_scale = Array.CreateInstance(typeof(double[]),m_nfacts);

            NumVal[] num = new NumVal[m_nruns];
            for (int i = 0; i < m_nfacts; i++)
            {
               double s=0;

                for (int j = 0; j < m_nruns; j++)
                {
                    num[j] = m_A[j, i] as NumVal;
                    if(num[j] == null) AppException.Raise("must be real matrix", 1u);
                    s +=  num[j].Data.rp;
                }
                double avg = s / m_nruns;
                double n = 0;
                for (int j = 0; j < m_nruns; j++)
                {
                    double x = num[j].Data.rp - avg;
                    n += x * x;
                }
                // Population standard deviation (divides by n, not n-1).
                double std = Math.Sqrt(n / m_nruns);
                // 10e-3 equals 0.01. A constant or near-constant factor gets std 0.01 to avoid
                // dividing by zero.
                if (std < 10e-3)
                    std = 10e-3;
                m_scale.SetValue(new double[] { avg, std }, i);
            }
        	
        }

        // Computing another row combination of coefficent indeices, tail of each power sum
        private int CoefIndex( int[] R, int[] S,int var_index)
        {
            int i, j;

            for (j = 0; j < m_nterms; j++)
            {
                for (i = 0; i < m_nfacts; i++)
                {
                    int kf = m_polymat.m_offset + j + (i + 1) * m_polymat.Anr;
                    if (m_polymat.m_rarr[kf] != R[i] + (i < var_index ? S[i] : 0))
                        break;
                }
                if (i == m_nfacts)
                    return j;
            }
            return -1;
        }


        // Repeated sub-sums over remaining variables are collected.
        private double SumTail(int[] R,int[] S,int deg_remainder,int var_index)
        {
            int i, lim;
            double sum, v, r;
            if(deg_remainder == 0 || var_index >= m_nfacts)
            {
                int j = CoefIndex(R, S, var_index);
                // A miss means a needed higher-order term is absent, which is why scaling requires
                // the full monomial set.
                if (j == -1)
                    AppException.Raise("internal error");
                v = m_polymat.m_rarr[m_polymat.m_offset + j];
                for (i = 0; i < var_index; i++)
                {
                    double[] sc = m_scale.GetValue(i) as double[];
                    r = -1.0 * sc[0] / sc[1];
                    for (lim = 1; lim <= S[i]; lim++)
                        v *= r * (R[i] + lim) / lim;
                }
                return v;
            }
            sum = 0;
            for (i = 0; i <= deg_remainder; i++)
            {
                S[var_index] = i;
                sum += SumTail(R, S, deg_remainder - i, var_index + 1);
            }
            return sum;
        }

        // Unscale the computed polynomial coefficients
        private void UnScale()
        {
            double[] a = new double[m_nterms];
            int[] R = new int[m_nfacts];
            int[] S = new int[m_nfacts];
            int i;
            for (i = 0; i < m_nfacts; i++)
                R[i] = 0;
            for (int j = 0; j < m_nterms; j++)
            {
                for (i=0; i < m_nfacts; i++)
                {
                    int kf = m_polymat.m_offset + j + (i + 1) * m_polymat.Anr;
                    S[i] = (int)m_polymat.m_rarr[kf];
                }
                int ct = 0;
                double v = 1.0;
                for (i = 0; i < m_nfacts; i++)
                {
                    double[] sc = m_scale.GetValue(i) as double[];
                    double r = 1.0 / sc[1];
                    int t = S[i];
                    ct += t;
                    for (int lim = 0; lim < t; lim++)
                        v *= r;
                }
                // R is reused as the all-zero base for SumTail's extra powers. The arguments are
                // swapped so term powers become the base and R collects the split. m_hpwr-ct
                // limits the extra degree so it stays within the fit.
                a[j] = v * SumTail(S, R, m_hpwr-ct, 0);
            }
            for (i = 0; i < m_nterms; i++)
                m_polymat.m_rarr[m_polymat.m_offset + i] = a[i];
        }

        // This method fits the multidimensional using gsl-ls library.
        public MatVal Multidfit(MatVal P, Function F)
        {
			MatVal d = m_A.SubMatrix(0, 1, 0, (uint)m_A.Cols);
			NumVal value = null;
			try
			{
				value = F.Call(d.Transpose(), P) as NumVal;
			}
			catch (AppException ex)
			{
				// An index error during the probe is taken to mean P or the factor vector has the
				// wrong length for F.
				if (ex.Message.Equals("index out of bounds"))
					AppException.Raise("wrong size vector", 3u);
				else
					throw ex;
			}
           
            if (value == null || value.Data.ip != 0.0)
                AppException.Raise("function eval not pure real", 4u);

            // minimize the functions to minimize modified least squares due to degrees of freedom.
            return Fitting.multidfit(m_tol, m_A, m_RHS, P, F);
        }



		// this function sorts the given PolyMat according to term labels, we need this function to get
		// consistent labels across diferent source such as graph, plot and table.
		private void sortPolyMat(MatVal P)
		{
			List<TermInfo> termList = new List<TermInfo>();
			m_TermLabel = new string[P.Rows]; int nterms = P.Rows;
			int nvars = P.Cols - 1;
			for (int i = 0; i < nterms; i++)
			{
				string s = "";
				int mhp = 0;
				for (int j = 0; j < nvars; j++)
				{
					int pw = (P[i, j+1] as NumVal).asInt();
					mhp = Math.Max(mhp, pw);
					if (pw > 0)
					{
						string val = m_utils.icharMap[j];
						for (int k = 0; k < pw; k++)
							s += val;
					}
				}
				if (s == "") s = "Intercept";
				termList.Add(new TermInfo(s, mhp));
				m_TermLabel[i] = s;
			}
			StrngCompare cmp = new StrngCompare();
			termList.Sort(cmp);

			// loop to shuffle the given P according to labels.
			for (int i = 0; i < nterms; i++)
			for (int j = i; j < nterms; j++)
			{
				if (m_TermLabel[j].Equals(termList[i].label) && i!=j)
				{
					string l1 = m_TermLabel[j];
					m_TermLabel[j] = m_TermLabel[i];
					m_TermLabel[i]= l1;

					for (int k = 0; k < P.Cols; k++)
					{
						object po1 = P[i, k];
						P[i, k] = P[j, k];
						P[j, k] = po1;
					 }
					break;
				}
			}
		}
		
		  // Set up a MatVal to store stats for the term coefficients
        public MatVal getFitc(double cip, bool unscale)
        {
			if (unscale) unscale_polymat();
            MatVal TermStats = new MatVal(m_nterms + 1, 8);
            TermStats[0, 0] = "Term";
            TermStats[0, 1] = "Coefficient";
            TermStats[0, 2] = "Std Error";
            TermStats[0, 3] = cip * 100.0 + "% CI Low";
            TermStats[0, 4] = cip * 100.0 + "% CI High";
			TermStats[0, 5] = "VIF";
            TermStats[0, 6] = "T";
            TermStats[0, 7] = "P";
      
            // First store term names.
            for (int j = 0; j < m_nterms; j++)
            {
                TermStats[j + 1, 0] = string.Copy(m_TermLabel[j]);
            }

            // store coefficients
            for (int j = 0; j < m_nterms; j++)
            {
                TermStats[j + 1, 1] = m_polymat[j, 0];
            }
            // No statistics available, fill the remaining columns with NaN
            for (int j = 0; j < m_nterms; j++)
                for (int i = 2; i < 8; i++)
            {
                TermStats[j + 1, i] = double.NaN;
            }

            return TermStats;
        }

        /// <summary>
        /// With coeffOnly and no more runs than terms, only coefficients are returned. Without
        /// coeffOnly, that case raises an error because dof_e would be zero or negative.
        /// </summary>
        public MatVal getFitStatistics(double cip, bool coeffOnly)
        {
            if (coeffOnly)
            {
                if (m_nruns <= m_nterms)
                    return getFitc(cip, true);
            }
            else if (m_nruns <= m_nterms) 
                AppException.Raise("too few points to compute valid stats");

            double[] y_pred = new double[m_nruns];
            double[] res = new double[m_nruns];
            getResiduals(y_pred, res);

            // The statistics use m_LHS_ns, the raw design, so coefficients must be unscaled first
            // to match it.
            unscale_polymat();

            // transpose of left side of equation
            MatVal LHSP1 = Matrix.transpose(m_LHS_ns) as MatVal;
            MatVal covariance_matrix = null;

            try
            {
                // inv(LHS'*LHS)
                covariance_matrix =Matrix.inv(Matrix.mult(LHSP1, m_LHS_ns) as MatVal) as MatVal;
            }
            catch (AppException)
            {
                // A singular X'X falls back to the coefficient-only table when coeffOnly is set.
                if (coeffOnly) 
                    return getFitc(cip, false);

                AppException.Raise("found singularity computing stats. try polyfitc to get coefficients");
            }

            // c is the vector of computed coefficients
            MatVal coefficients = (MatVal.mcd_column(m_polymat, 0)) as MatVal;
            // Create a column vector of coefficients
            MatVal CV = coefficients.Transpose();
            // Create a row vecotr of Y
            MatVal Y = m_RHS.Transpose();
            // Make a Rx1 unity vector
            MatVal Uvec = new MatVal(m_nruns, m_nruns);
            for (int i = 0; i < m_nruns * m_nruns; i++) Uvec.m_rarr[i] = 1.0;

            // SS_F;   Sum of sqs explained by model fit, shouded use coefficients after unscaling
            double SS_F = (Matrix.mult(Matrix.mult(CV, LHSP1), m_RHS) as NumVal).asReal() ;
            // SS_HF;  Sqs explained by grand mean
            double SS_HF = (Matrix.mult(Matrix.mult(Y, Uvec), m_RHS) as NumVal).asReal() / m_nruns;
            // SS_Y Total sum of squares, sum of squared response values
            double SS_Y = (Matrix.mult(Y, m_RHS) as NumVal).asReal();

            // Compute sums of squares
            // SS_C;   Sqs corrected for mean
            double SS_C = SS_F - SS_HF;
            // SS_E    Residual (or error) SS
            double SS_E  = SS_Y - SS_F;
            // SS_TOT;  Total (or corrected total) SS
            double SS_TOT = SS_Y - SS_HF;

            // SS_F - SS_C = Mean SS

            // degrees of freedom
            int dof_f = m_nterms - (m_ConstTerm ? 1 : 0);
            // Error dof is n - p, with or without a constant.
            int dof_e = m_nruns - m_nterms;
            int dof_t = m_nruns - 1;

            // Mean squares
            double MS_F = SS_C / dof_f;
            double MS_E = SS_E / dof_e;

            double RSquare = SS_C / SS_TOT;
            double RSquare_Adj = 1.0 - MS_E * dof_t / SS_TOT;   // Corrected for dof
            // Out-of-range values are reported as 0 rather than clipped to 1.
            if (RSquare > 1.0) RSquare = 0.0;
            if (RSquare_Adj > RSquare) RSquare_Adj = 0.0;
            if (RSquare_Adj < 0.0) RSquare_Adj = 0.0;

            // Setup TermStats: Regression Coefficients: Estimate, CI, VIF, T & P
            MatVal TermStats = new MatVal(m_nterms + 1, 8);
            TermStats[0, 0] = "Term";
            TermStats[0, 1] = "Coefficient";
            TermStats[0, 2] = "Std Error";
            TermStats[0, 3] = cip * 100.0 + "% CI Low";
            TermStats[0, 4] = cip * 100.0 + "% CI High";
            TermStats[0, 5] = "VIF";
            TermStats[0, 6] = "T";
            TermStats[0, 7] = "P";
  
            // First store term names.
            for (int j = 0; j < m_nterms; j++)
            {
                TermStats[j + 1, 0] = string.Copy(m_TermLabel[j]);
            }

            // store coefficients
            for (int j = 0; j < m_nterms; j++)
            {
                TermStats[j + 1, 1] = m_polymat[j, 0];
            }

            // Compute CI based on cip
            double alpha = 1 - cip;
            // Two-sided critical t at cip with n - p dof. The p-values below use dof_e instead.
            double tval = (Statistics.Qt(new NumVal(1.0 - alpha / 2.0), new NumVal(m_nruns - m_nterms)) as NumVal).asReal();

            // Store standard errors and pvalues for each term
            for (int j = 0; j < m_nterms; j++)
            {
                // SE_j = sqrt(MS_E * [(X'X)^-1]_jj).
                double stderr = Math.Pow(covariance_matrix.get_real(j, j) * MS_E, 0.5);
                double testt = coefficients.get_real(j) / stderr;
				// Two-sided p-value: upper tail of |t|, doubled.
				double t_pvalue = 2.0 * (1.0 - (double)(Statistics.Pt(new NumVal(Math.Abs(testt)), new NumVal(dof_e)) as NumVal).asReal());

                double coef = coefficients.get_real(j);
                double ci_lo = coef - tval * stderr;
                double ci_hi = coef + tval * stderr;

                TermStats[j + 1, 2] = stderr;
                TermStats[j + 1, 3] = ci_lo;
                TermStats[j + 1, 4] = ci_hi;
                TermStats[j + 1, 6] = testt;
                TermStats[j + 1, 7] = t_pvalue;
            }

            // Compute VIF for each term, store in TermStats
            // loop over terms
            MatVal Sub1 = null;
            for (int j = 0; j < m_nterms; j++)
            {
				// No VIF is defined for the intercept, so it gets NaN.
				if (m_ConstTerm && j == 0)
				{
					TermStats[j + 1, 5] = double.NaN;
					continue;
				}
					
                // Make left side of equation for current term
                if (j == 0)
                    Sub1 = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 1, (uint)m_nterms);
                else if (j == (m_nterms - 1))
                    Sub1 = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 0, (uint)(m_nterms - 1));
                else
                {
                    MatVal Sub1A = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 0, (uint)(j));
                    MatVal Sub1B = m_LHS_ns.SubMatrix(0, (uint)m_nruns, (uint)(j + 1), (uint)(m_nterms));
                    Sub1 = Matrix.augment(Sub1A, Sub1B) as MatVal;
                }
                
                // left side without Jc component, regress on parts of 
                // right side (eliminating "j"th term)
                MatVal Sub2 = m_LHS_ns.Column(j);        // right side
				
				// Get coefficients without current term
                MatVal coef = (IntelMKL.lsolve(Sub1, Sub2) as MatVal).Transpose();
				
				// Compute R^2 of the current term on the others
				MatVal CV1 = Sub2.Transpose();
                MatVal SubT = Matrix.transpose(Sub1) as MatVal;
                double SS_r = (Matrix.mult(Matrix.mult(coef, SubT), Sub2) as NumVal).asReal();
                double SS_h = (Matrix.mult(Matrix.mult(CV1, Uvec), Sub2) as NumVal).asReal() / m_nruns;
				double SS_y = (Matrix.mult(CV1, Sub2) as NumVal).asReal();
				double SSq = SS_r - SS_h;
				double SSy = SS_y - SS_h;
				double SSx = SSq / SSy;
				double X1 = 1.0 / (1.0 - SSx);
				
				TermStats[j + 1, 5] = X1;
            }
            // No residual analysis
            if (coeffOnly) return TermStats;
            MatVal Diagnostics;
	
            int dof_tp_ff = m_nterms - (m_ConstTerm ? 1 : 0);
            MatVal AnovaStats = new MatVal(6 + dof_tp_ff, 6);
            AnovaStats[0, 0] = "Source";
            AnovaStats[1, 0] = "Regression";
			if (m_ConstTerm)
			{
				for (int i = 1; i < m_nterms; i++)
					AnovaStats[i + 1, 0] = m_TermLabel[i];
			}	
			else
			{
				for (int i = 0; i < m_nterms; i++)
					AnovaStats[i + 2, 0] = m_TermLabel[i];
			}
			
            AnovaStats[0 + 2 + dof_tp_ff, 0] = "Residual";
            AnovaStats[1 + 2 + dof_tp_ff, 0] = "Lack of Fit";
            AnovaStats[2 + 2 + dof_tp_ff, 0] = "Pure Error";
            AnovaStats[3 + 2 + dof_tp_ff, 0] = "Total";
            
            AnovaStats[0, 1] = "SSE";
            AnovaStats[0, 2] = "DF";
            AnovaStats[0, 3] = "MSE";
            AnovaStats[0, 4] = "F";
            AnovaStats[0, 5] = "P";
            
            AnovaStats[1, 1] = SS_C;     // SS Model
            AnovaStats[1, 2] = (double)dof_f;    // dof Model
            AnovaStats[1, 3] = MS_F;     // MS Model
            // F ratio
            double Fratio =  MS_F / MS_E;
            double Pfr = 1.0 - (double)(Statistics.PF(new NumVal(Fratio), new NumVal(dof_f), new NumVal(dof_e)) as NumVal).asReal();
            AnovaStats[1, 4] = Fratio;   // F-ratio
            AnovaStats[1, 5] = Pfr;      // Probability of F-ratio   here this is P for F of Model       

			// Compute Sequential SS for the terms with full dataset 
            for (int j = 0; j < m_nterms; j++)
            {
				if (m_ConstTerm && j == 0)
					continue;
				
                // Make left side of equation for current term
                if (j == 0)
                    Sub1 = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 1, (uint)m_nterms);
                else if (j == (m_nterms - 1))
                    Sub1 = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 0, (uint)(m_nterms - 1));
                else
                {
                    MatVal Sub1A = m_LHS_ns.SubMatrix(0, (uint)m_nruns, 0, (uint)(j));
                    MatVal Sub1B = m_LHS_ns.SubMatrix(0, (uint)m_nruns, (uint)(j + 1), (uint)(m_nterms));
                    Sub1 = Matrix.augment(Sub1A, Sub1B) as MatVal;
                }

                // left side without Jc component, regress on parts of 
                MatVal coef = (IntelMKL.lsolve(Sub1, m_RHS) as MatVal).Transpose();

                // Compute Sequential SS
                MatVal SubT = Sub1.Transpose();
                double SS_r = (Matrix.mult(Matrix.mult(coef, SubT), m_RHS) as NumVal).asReal();
                double SSq = SS_F - SS_r;
                double SSx = SSq / MS_E;
                // Sequential F-test
                double seqP = 1.0 - (double)(Statistics.PF(new NumVal(SSx), new NumVal(1), new NumVal(dof_e)) as NumVal).asReal();
                // With a constant, the intercept has no ANOVA row, so term j goes in row j+1
                // instead of j+2.
                int adj_index = m_ConstTerm ? j - 1 : j;
				AnovaStats[2 + adj_index, 1] = SSq;
				AnovaStats[2 + adj_index, 2] = 1.0;
				AnovaStats[2 + adj_index, 3] = SSq;
				AnovaStats[2 + adj_index, 4] = SSx;
				AnovaStats[2 + adj_index, 5] = seqP;
            }

            AnovaStats[0 + 2 + dof_tp_ff, 1] = SS_E;      // Sum Sq Error
            AnovaStats[0 + 2 + dof_tp_ff, 2] = (double)dof_e;     // DoF Error
            AnovaStats[0 + 2 + dof_tp_ff, 3] = MS_E;      // MS Error
            AnovaStats[0 + 2 + dof_tp_ff, 4] = double.NaN;      // Po
            AnovaStats[0 + 2 + dof_tp_ff, 5] = double.NaN;      // Po

            // get lack of fit, pure error
            int Pedof = 0;
            double Pess = get_SS_PE(out Pedof);
            double Peavg = 0.0;
            if (Pedof > 0) Peavg = Pess / Pedof;
            double Lofss = 0.0; double Lofavg = 0.0;
            // Lack-of-fit dof = error dof - pure error dof. If that is not positive, LOF SS stays
            // 0 and dof is reported as 0.
            int Lofdf = dof_e - Pedof;
            if (Lofdf > 0)
            {
                Lofss = SS_E - Pess;
                Lofavg = Lofss / Lofdf;
            }
            else Lofdf = 0;

            AnovaStats[1 + 2 + dof_tp_ff, 1] = Lofss;     // Sum Sq Lof
            AnovaStats[1 + 2 + dof_tp_ff, 2] = (double)Lofdf;     // DoF Lof
            AnovaStats[1 + 2 + dof_tp_ff, 3] = Lofavg;    // MS Lof
            AnovaStats[1 + 2 + dof_tp_ff, 4] = double.NaN;      // Po
            AnovaStats[1 + 2 + dof_tp_ff, 5] = double.NaN;      // Po

            AnovaStats[2 + 2 + dof_tp_ff, 1] = Pess;      // Sum Sq Pe
            AnovaStats[2 + 2 + dof_tp_ff, 2] = (double)Pedof;     // DoF Pe     
            AnovaStats[2 + 2 + dof_tp_ff, 3] = Peavg;     // MS Pe
            AnovaStats[2 + 2 + dof_tp_ff, 4] = double.NaN;      // Po
            AnovaStats[2 + 2 + dof_tp_ff, 5] = double.NaN;      // Po
            
            AnovaStats[3 + 2 + dof_tp_ff, 1] = SS_TOT;    // SS total
            AnovaStats[3 + 2 + dof_tp_ff, 2] = (double)dof_t;     // DoF total
            AnovaStats[3 + 2 + dof_tp_ff, 3] = double.NaN;      // Po
            AnovaStats[3 + 2 + dof_tp_ff, 4] = double.NaN;      // Po
            AnovaStats[3 + 2 + dof_tp_ff, 5] = double.NaN;      // Po

            // Diagnostics   Table 5
            Diagnostics = new MatVal(m_nruns + 1, 9);
            Diagnostics[0, 0] = "Run";
            Diagnostics[0, 1] = "Observed";
            Diagnostics[0, 2] = "Predicted";
            Diagnostics[0, 3] = "Residual";
            Diagnostics[0, 4] = "Leverage";
            Diagnostics[0, 5] = "Studentized R.";
            Diagnostics[0, 6] = "R-Student";
            Diagnostics[0, 7] = "Cook's Dis.";
            Diagnostics[0, 8] = "DFFITS";


            // Leverage - diagonalized H matrix where H = X(X'X)^-1X'
            MatVal H_Lev = Matrix.mult(m_LHS_ns, covariance_matrix) as MatVal;
            H_Lev = Matrix.mult(H_Lev, LHSP1) as MatVal;

            // Standard deviation
            double MSE = Math.Pow(MS_E, 0.5);

            // accumulators for Durbin-Watson and PRESS
            double sumr2 = 0.0, sumsq = 0.0;
            double sumdif = 0.0;

            for (int i = 0; i < m_nruns; i++)
            {
                double x = H_Lev.get_real(i, i);       // hat

                // studentized residual
                double ratio0 = res[i] / Math.Pow((1 - x) * MS_E, 0.5);  // standard error
                double resq = res[i] * res[i];
                // Deleted-run MSE: ((n-p)MS_E - e^2/(1-h)) / (n-p-1). This yields the R-student
                // value.
                double MSEi = ((m_nruns - m_nterms) * MS_E - resq / (1 - x)) / (m_nruns - m_nterms - 1);  // MSQ from run "i" with run i excluded
                double ratio1 = res[i] / Math.Pow((1 - x) * MSEi, 0.5);  // "t" of run i with run i excluded  (rstudent)
                double ratio2 = res[i] / (1 - x);     // PRESS residual
                sumsq = sumsq + ratio2 * ratio2;

                // Cook's D = e^2 h / (p MS_E (1-h)^2).
                double ratio3 = resq * x / (MS_E * m_nterms * (1 - x) * (1 - x));   //  Cook's Di
                double ratio4 = res[i] * Math.Pow((m_nruns - m_nterms - 1) / (SS_E * (1 - x) - resq), 0.5) * Math.Pow(x / (1 - x), 0.5); // DFFITS
                sumr2 = sumr2 + resq;
                // The Durbin-Watson numerator uses consecutive residual differences, so run order
                // matters.
                if (i > 0)      // need observations sequence
                    sumdif = sumdif + (res[i] - res[i - 1]) * (res[i] - res[i - 1]);

                Diagnostics[i + 1, 0] = (double)i;
                Diagnostics[i + 1, 1] = (double)m_RHS.get_real(i);
                Diagnostics[i + 1, 2] = y_pred[i];
                Diagnostics[i + 1, 3] = res[i];
                Diagnostics[i + 1, 4] = x;
                Diagnostics[i + 1, 5] = ratio0;
                Diagnostics[i + 1, 6] = ratio1;
                Diagnostics[i + 1, 7] = ratio3;
                Diagnostics[i + 1, 8] = ratio4;


            }

            // DW = sum of (e_i - e_{i-1})^2 over sum of e_i^2. Predicted R2 = 1 - PRESS/SS_TOT,
            // floored at 0.
            double DWT = sumdif / sumr2;
            double Pred_RSq = 1.0 - sumsq / SS_TOT;
            if (Pred_RSq < 0.0) Pred_RSq = 0.0;
            // Summary Table and diagnostics   table 6
            MatVal SummaryTab = new MatVal(10, 2);
            SummaryTab[0, 0] = "Regression Analysis";
            SummaryTab[1, 0] = "Standard Deviation";
            SummaryTab[2, 0] = "R2";
            SummaryTab[3, 0] = "Adjusted R2";
            SummaryTab[4, 0] = "Predicted R2";
            SummaryTab[5, 0] = "PRESS";
            SummaryTab[6, 0] = "Durbin-Watson";
            SummaryTab[7, 0] = "Coefficients";
            SummaryTab[8, 0] = "ANOVA";
            SummaryTab[9, 0] = "Diagnostics";

            SummaryTab[0, 1] = "Value";
            SummaryTab[1, 1] = MSE;
            SummaryTab[2, 1] = RSquare;
            SummaryTab[3, 1] = RSquare_Adj;
            SummaryTab[4, 1] = Pred_RSq;
            SummaryTab[5, 1] = sumsq;
            SummaryTab[6, 1] = DWT;
            SummaryTab[7, 1] = TermStats;
            SummaryTab[8, 1] = AnovaStats;
            SummaryTab[9, 1] = Diagnostics;
            return SummaryTab;
        }

        // This method computes the least square residuals 
        private void getResiduals(double[] y_pred, double[] res)
        {
			MatVal work = new MatVal(m_nfacts);
            for (int i = 0; i < m_nruns; i++)
            {
                for (int j = 0; j < m_nfacts; j++)
                    work[j] = m_A[i,j];

                // Predictions go through evalPoly on the current coefficients and scaling state,
                // so residuals follow whichever form m_polymat holds at call time.
                y_pred[i] = (double)evalPoly(work).asReal();
                res[i] = m_RHS.get_real(i) - y_pred[i];
            }
        }
        /// <summary>
        /// Pure error from replicates. It covers runs with identical factor settings, each group
        /// measured around its mean response, plus scatter within each run's multiple Y columns
        /// around that run's average. NaN observations are skipped.
        /// </summary>
        private double get_SS_PE(out int dof_pe)
        {
            ArrayList dupsList = FindDuplicates(m_A);
            double SS_PE = 0.0;
            dof_pe = 0;

            // With no duplicate runs and a single response column there is no replication, so the
            // result is 0 with dof 0.
            if (dupsList.Count == 0 && m_Y.Cols == 1) return SS_PE;
            bool[] inpuredm = new bool[m_nruns];
            for (int i = 0; i < m_nruns; i++) 
                inpuredm[i] = false;
            
            int df = 0;
            if (dupsList.Count > 0)
            {
                for (int i = 0; i < dupsList.Count; i++)
                {
                    List<int> rowsList = dupsList[i] as List<int>;
                    df += rowsList.Count;
                    double sum = 0;
                    foreach (int k in rowsList)
                    {
                        inpuredm[k] = true;
                        sum = sum + m_RHS.get_real(k);
                    }

                    sum /= rowsList.Count;
                    foreach (int k in rowsList)
                        for (int l = 0; l < m_Y.Cols; l++)
                        {
                            double val = m_Y.get_real(k, l);
                            if (!double.IsNaN(val)) 
                                SS_PE += (val - sum) * (val - sum);
                        }
                }
            }
            // fpe counts distinct design points, one per duplicate group plus each unduplicated
            // run. Pure error dof = total observations minus that count. Example: 6 observations
            // at 4 distinct points give 2.
            int fpe = m_nruns - df + dupsList.Count;
            dof_pe = m_nobsrv - fpe;
            // add the replicate variation within the remaining runs
            if (m_Y.Cols > 1)
            {
                for (int i = 0; i < m_nruns; i++)
                {
                    if (inpuredm[i] == false)
                    {
                        for (int l = 0; l < m_Y.Cols; l++)
                        {
                            double val = m_Y.get_real(i, l);
                            if (!double.IsNaN(val))
                            {
                                double sum = m_RHS.get_real(i);
                                SS_PE += (val - sum) * (val - sum);
                            }
                        }
                    }
                }
            }
            return SS_PE;
        }
    }
}
