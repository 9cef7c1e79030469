using Mpl.Run;

namespace DOE
{
	/// <summary>
	///  Generate all possible combinations of factors taken K (0 < K =< N) at a
	///  time.
	///  
	///  Example: L.Factors { A,B,C,D }
	///           k=2
	///           
	///  output Combination1  Combination2 Combination3...
	///  pass 1 {A, B}        {A, C}       {A, D}
	///  pass 2 {B, C}        {B, D}
	///  pass 3 {C, D}
	///  
	///  There are a total of 6 combinations as shown above which was derived by
	///  using the equation:
	///  
	///         n!                   N - DESIRED NUMBER OF VOLUMES
	///  ---------------------       Generally K is set to D - 1 for FF Design
	///   (n-k)! x k!                Generally K is set to N/2 for PB Design
	///  
	///  @see FractFact
	/// </summary>

	public class Combinations : System.Collections.IEnumerator
	{
		/// <summary>
		/// Factor names in input order; indices in m_curCmbIndices point into this array.
		/// </summary>
		private string[] m_factors;
		private string[] m_currentComb;
		/// <summary>
		/// Indices stay strictly increasing, so each combination lists factors in input order with
		/// no repeats.
		/// </summary>
		private int[] m_curCmbIndices;

		private int m_k;
		private int m_n;
		/// <summary>
		/// Slot 0 is true while Current is valid; slot 1 is true before the first MoveNext after
		/// Reset.
		/// </summary>
		private bool[] m_init;

		public Combinations(string factors)
		{
			// Separators are space, comma, tab, colon and semicolon, and empty entries are
			// dropped, so "A, B;;C" gives three factors.
			string[] f = factors.Split(new char [] { ' ', ',', '\t', ':', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
			initN(f.GetEnumerator());
			// With k left at 0 the index arrays are not built, so the k setter must run before
			// enumerating.
			m_k = 0;
		}

		public Combinations(string factors, int k)
		{
			string[] f = factors.Split(new char[]{' ', ',', '\t', ':', ';'}, System.StringSplitOptions.RemoveEmptyEntries);
			initN(f.GetEnumerator());
			m_k = k;
			initK();
		}

		public Combinations(System.Collections.IEnumerator factors)
		{
			initN(factors);
			m_k = 0;
		}

		public Combinations(System.Collections.IEnumerator factors, int k)
		{
			initN(factors);
			m_k = k;
			initK();
		}

		public int k
		{
			get
			{
				return m_k;
			}
			set
			{
				// Only 1 to N is accepted; k is not changed when Raise is called.
				if (value <= 0 || value > m_n)
					AppException.Raise("invalid design", 1U);
				m_k = value;
				initK();
			}
		}

		private void initK()
		{
			// Both arrays are rebuilt at the new size, which also drops the position, so Reset
			// runs here.
			m_curCmbIndices = new int [m_k];
			m_currentComb = new string [m_k];
			Reset();
		}

		private void initN(System.Collections.IEnumerator factors)
		{
			// The enumerator is walked twice, once to count and once to copy, so it must support
			// Reset.
			factors.Reset();
			int cnt = 0;
			while (factors.MoveNext())
				cnt++;
			m_n = cnt;
			m_factors = new string [cnt];
			m_init = new bool [2];
			cnt = 0;
			factors.Reset();
			while (factors.MoveNext())
			{
				// Single characters are turned into one-letter strings, so a string's own
				// enumerator can be passed straight in.
				if (factors.Current is char)
					m_factors[cnt++] = ((char)factors.Current).ToString();
				else
					m_factors[cnt++] = (string)factors.Current;
			}
		}

		private bool nextCombination()
		{
			// Find the rightmost index that can still move up; index i can reach at most n-k+i.
			// For n=4, k=2 the last combination is {2,3}.
			int r = m_k;
			for (int i = m_k - 1; i >= 0; i--)
			{
				if (m_curCmbIndices[i] < m_n - m_k + i)
				{
					r = i;
					break;
				}
			}
			// No index can move, so the last combination in lexicographic order has been reached.
			if (r == m_k)
				return false;
			m_curCmbIndices[r]++;
			// Every index to the right of the one that moved is reset to follow it by one, e.g.
			// {0,3} becomes {1,2}.
			for (int j = r + 1; j < m_k; j++)
			{
				m_curCmbIndices[j] = m_curCmbIndices[j-1] + 1;
			}
			return true;
		}
		///
		///* Sets this iteration back to its first combination. The next call
		///* to 'MoveNext()' positions it on that combination.
		///*
		public void Reset()
		{
			// The first MoveNext only marks the starting combination {0..k-1} as current, without
			// advancing.
			m_init[0] = false;
			m_init[1] = true;
			for (int i = 0; i < m_k; i++)
			{
				m_curCmbIndices[i] = i;
			}
		}
		///
		///* Advances to the next possible element of this Enumeration. This method
		///* will return false when moving past the last element of this
		///* Enumeration.
		///*
		///* @return a boolean that can be used to determinate whether having
		///* reached the end of this Enumeration.
		///*
		public bool MoveNext()
		{
			if (m_init[1])
			{
				m_init[1] = false;
				m_init[0] = true;
				return true;
			}
			else
			{
				m_init[0] = nextCombination();
				// Once this returns false Current throws until Reset is called.
				return m_init[0];
			}
		}
		///
		///* Return the current element of this enumeration if this enumeration is not at
		///* end.
		///*
		///* @returns an array of string representing combinations
		///* @exception InvalidOperationException if no current element exists.
		///*
		public object Current
		{
			get
			{
				if (!m_init[0])
					throw new System.InvalidOperationException("Reset() must be called first");
				// The returned array is reused by every call, so a caller keeping combinations
				// must copy it.
				for (int i = 0; i < m_k; i++)
				{
					m_currentComb[i] = m_factors[m_curCmbIndices[i]];
				}
				return m_currentComb;
			}
		}

		/// <summary>
		/// Result slot i holds every combination of size i+1, so there are N slots. This overwrites
		/// k; the object is left with k = N+1.
		/// </summary>
		public System.Array getAllCombinations()
		{
			System.Array c = System.Array.CreateInstance(typeof(System.Array), m_n);
			m_k = 1;
			while (m_k <= m_n)
			{
				initK();
				// Count is n!/((n-k)! k!), e.g. 4 factors with k=2 give 6 rows.
				int nr = Utils.combination(m_n, m_k);
				System.Array s = System.Array.CreateInstance(typeof(string []), nr);
				int n = 0;
				while (MoveNext()) 
				{
					string[] com = (string[])Current;
					// the Current array getter spits out same reference to internal array
					//  - have to copy out array, otherwise all arrays same
					string[] co = new string[m_k];
					com.CopyTo(co, 0);
					s.SetValue(co, n++);
				}
				c.SetValue(s, m_k-1);
				m_k ++;	// next iteration
			}
			return c;
		}
	}
#if DOE_093_DOEANLYZ
	// Second copy of DOE.DoeAnlyz, out of the build: 014_DOE/src/DoeAnlyz.cs is the one built.
	/// <summary>
	///** This class performs the important task of analyzing effects throguh
	///* a division and averaging for each factor. The modular design of this
	///* package allows simple future inclusion of noise factor analysis.
	///*
	///* @see FFAnlyz
	///* @see PDAnlyz
	///* @see TaguchiAnlyz
	///* @see BBAnlyz
	/// </summary>
	public class DoeAnlyz : DoeBase
	{
		/// <summary>
		/// Row 0 holds the headers; column 0 is the run number and column 1 is the block, so factor
		/// f is in column f+2.
		/// </summary>
		protected Lorrevex.MatVal m_A;		// design matrix in the delivery format
		protected Lorrevex.MatVal m_Y;		// observations
		/// <summary>
		/// Holds one FactorInfo per factor, in column order.
		/// </summary>
		protected System.Array m_factorInfo;
		protected RunInfo[] m_runInfo;	// response output for each run
		protected int m_nobsrv;			// total number of observed values
		protected double m_gsum;		// global sum
		protected double m_gavg;		// global mean
		protected double[] m_blockmean;

		/// <summary>
		/// Sets up the main effects of the design including:
		/// 1) Retrieves the parameters representing the treatment combinations.
		/// 2) Identifies the unique levels (settings) of each parameter.
		/// 3) Sets up data structures to access run averages easily.
		/// </summary>
		protected virtual void setupMainFactors(bool doYstats)
		{
			// try reading the runs into arrays
			m_factorInfo = System.Array.CreateInstance(typeof(FactorInfo), m_nfacts);
			double[] runsData = new double [m_nruns];
			for (int f = 0; f < m_nfacts; f++)
			{
				FactorInfo finfo = new FactorInfo();
				// get the column for this factor
				finfo.m_name = m_A[0, f+2] as string;
				// Row 1 decides the column type, so a column is treated as text only if its first
				// run is a string.
				if (m_A[1, f+2] is string)
				{
					finfo.m_strlvls = true;
					// make a hash to keep track of unique number of levels
					finfo.m_str2idx = new System.Collections.Generic.Dictionary<string, int> (m_nruns);
					int nlevels = 0;
					for (int r = 0; r < m_nruns; r++)
					{
						string s = m_A[r+1, f+2] as string;
						// check if this string value was already observed
                        if (finfo.m_str2idx.ContainsKey(s))
							runsData[r] = finfo.m_str2idx[s];
						else 
						{
							// store it in the stash for lookup on retrieval
							runsData [r] = nlevels;
							finfo.m_str2idx.Add(s, nlevels);
							nlevels++;
						}
						
					}
					finfo.m_idx2str = new string [nlevels];
					// This copy assumes Keys come back in insertion order, so that idx2str[i] is
					// the level with index i.
					finfo.m_str2idx.Keys.CopyTo (finfo.m_idx2str, 0);
				}
				else
				{
					finfo.m_strlvls = false;
					for (int r = 0; r < m_nruns; r++)
						runsData [r] = m_A.get_real(r+1, f+2);
				}
				setupFactor (runsData, finfo, doYstats);
				m_factorInfo.SetValue (finfo, f);
			}
		}


		/// <summary>
		/// Basic Eigenstructure: assume only linear models
		///
		/// Process one factor e.g. 'A' of the factor column of the
		/// design matrix. Setup the main effect EigenStruct to
		/// allow subsequently computed EigenValues and EigenVectors.
		///
		/// 1) Make a eigenstructure data structure to hold 'A'
		/// 2) Find the maximum and minimum settings of 'A'
		/// </summary>
		protected virtual void setupFactor(double[] runs, FactorInfo effect, bool doYstats)
		{
			// Sorting puts equal settings next to each other, so distinct levels are found in one
			// pass and indexed in ascending order.
			double[] orderedSettings = new double [m_nruns];
			System.Array.Copy(runs, 0, orderedSettings, 0, m_nruns);
			System.Array.Sort (orderedSettings);
			int nsetting = 0;
			double currentSetting = orderedSettings[0];
			System.Collections.Generic.Dictionary<string, int> levelIndices = new System.Collections.Generic.Dictionary<string, int>();
			// Keys are ToString() of the value, so two values with the same text form the same
			// level.
			levelIndices.Add(currentSetting.ToString(), 0);
			for (int r = 1; r < m_nruns; r++)
			{
				if (orderedSettings[r] != currentSetting)
				{
					currentSetting = orderedSettings[r];
					levelIndices.Add (currentSetting.ToString(), ++nsetting);
				}
			}
			effect.m_nlevels = nsetting + 1;
			effect.m_levels = new double [nsetting + 1];
			currentSetting = orderedSettings[0];
			nsetting = 0;
			effect.m_levels[0] = currentSetting;
			for (int i = 1; i < m_nruns; i++) 
			{
				if (orderedSettings[i] != currentSetting) 
				{
					currentSetting = orderedSettings[i];
					effect.m_levels[++nsetting] = currentSetting;
				}
			}
			effect.m_runlev = new int [m_nruns];
			for (int r = 0; r < m_nruns; r++) 
			{
				currentSetting = runs[r];
				nsetting = levelIndices[currentSetting.ToString()];
				effect.m_runlev [r] = nsetting;
			}

			effect.m_nrpl = new int [effect.m_nlevels];
			for (int i = 0; i < effect.m_nlevels; i++) 
			{
				effect.m_nrpl[i] = 0;
			}
			for (int r = 0; r < m_nruns; r++)
				effect.m_nrpl[effect.m_runlev[r]]++;
			// This needs m_runInfo, so analyzeObservations has to run first.
			if (doYstats)
			{
				effect.m_avgRlev = new double [effect.m_nlevels];
				effect.m_sumRlev = new double [effect.m_nlevels];
				for (int k = 0; k < effect.m_nlevels; k++) 
				{
					effect.m_avgRlev[k] = 0.0;
					effect.m_sumRlev[k] = 0.0;
				}
				for (int r = 0; r < m_nruns; r++) 
				{
					effect.m_sumRlev[effect.m_runlev [r]] += m_runInfo[r].m_sum;
					// The level average is a mean of the run means, not a mean over every
					// observation.
					effect.m_avgRlev[effect.m_runlev [r]] += m_runInfo[r].m_avg;
				}
				for (int k = 0; k < effect.m_nlevels; k++)
					effect.m_avgRlev[k] /= effect.m_nrpl[k];
			}
		}


		/// <summary>
		/// Updates the R-matrix to contain the output observations.
		///
		/// Process the total output observation for this design.
		///
		/// 1) Replicate the designed observations so that each treatment or run or
		///    real prototype represents the sum of all observations.
		/// 2) Find average observation for each run.
		/// 3) Retrieve global statistics e.g. average and number of
		///    observations.
		/// </summary>
		protected virtual bool analyzeObservations(out bool hasNaN)
		{
			m_gavg = 0;
			m_gsum = 0;
			m_nobsrv = 0;
			hasNaN = false;
			m_runInfo = new RunInfo[m_nruns];
			
			for (int r = 0; r < m_nruns; r++) 
			{
				m_runInfo[r] = new RunInfo();
					
					// run output sum
				for (int c = 0; c < m_Y.Cols; c++) 
				{
					double obs = m_Y.get_real(r, c);
					// NaN marks a missing observation; it is skipped and only counted as a flag.
					if (System.Double.IsNaN(obs))
						hasNaN = true;
					else 
					{
						m_runInfo[r].m_ndups++;
						m_runInfo[r].m_sum += obs;
					}
				}
				// A run with no valid observations stops the analysis and leaves the global totals
				// unfinished.
				if (m_runInfo[r].m_ndups == 0)
					return false;
				m_runInfo[r].m_avg = m_runInfo[r].m_sum / m_runInfo[r].m_ndups;
				m_nobsrv += m_runInfo[r].m_ndups;
				m_gsum += m_runInfo[r].m_sum;
			}
			
			m_gavg = m_gsum / m_nobsrv;
			return true;
		}

		/// <summary>
		/// blocks computation
		/// </summary>
		protected void BlocksInfo()
		{
			int[] tmp = new int [m_nruns];
			for (int i = 0; i < m_nruns; i++)
				tmp[i] = (int)m_A.get_real(i+1, 1);
			System.Array.Sort (tmp);
			m_nblocks = tmp[tmp.Length-1];
			m_blocksz = m_nruns / m_nblocks;
			m_blockmean = new double [m_nblocks];

			if (m_nblocks == 1)
			{
				m_blockmean[0] = m_gavg;
				return;
			}

			for (int i = 0; i < m_nblocks; i++)
			{
				m_blockmean[i] = 0.0;
				for (int j = 0; j < m_blocksz; j++)
					m_blockmean[i] += m_runInfo[j+i*m_blocksz].m_avg;
				m_blockmean[i] /= m_blocksz;
			}
		}

		public System.Collections.ArrayList FindDuplicates (Lorrevex.MatVal A)
		{
			System.Collections.ArrayList dups = new System.Collections.ArrayList();
			bool[] checked_bits = new bool[A.Rows];
			for (int r = 0; r < A.Rows; r++) 
				checked_bits[r] = false;

			// Each group lists its first row and then every later row that matches it in every
			// column. A row already grouped is skipped.
			for (int r = 0; r < A.Rows; r++) 
			{
				if (checked_bits[r])
					continue;
				System.Collections.Generic.List<int> d = new System.Collections.Generic.List<int>();
				for (int rr = r+1; rr < A.Rows; rr++) 
				{
					if (checked_bits[rr])
						continue;
					bool dup = true;
					for (int c = 0; c < A.Cols; c++) 
					{
						// A text cell is a match only when the other cell is the same text;
						// otherwise the cells are compared as numbers.
						string s = A[r, c] as string;
						if (s != null) 
						{
							string ss = A[rr, c] as string;
							if (ss != null && string.Equals(s, ss))
								continue;
							dup = false;
							break;
						}
						double v1 = A.get_real(r, c);
						double v2 = A.get_real(rr, c);
						if (v1 != v2) 
						{
							dup = false;
							break;
						}
					}
					if (dup)
					{
						if (!checked_bits[r])
							d.Add(r);
						d.Add(rr);
						checked_bits[r] = true;
						checked_bits[rr] = true;
					}
				}
				if (d.Count > 0)
					dups.Add(d);
			}

			return dups;
		}

		/// <summary>
		/// Removes duplicate runs from the design matrix and corresponding output
		/// values.
		/// </summary>
		public Lorrevex.MatVal removeDuplicateRuns (Lorrevex.MatVal A, System.Collections.ArrayList dups)
		{
			if (dups.Count == 0)
				return A;
			bool[] dropped = new bool [A.Rows];
			for (int r = 0; r < A.Rows; r++)
				dropped[r] = false;

			// create duplicates array
			int ndups = 0;
			for (int r = 0; r < dups.Count; r++)
			{
				System.Collections.Generic.List<int> d = dups[r] as System.Collections.Generic.List<int>;
				ndups += d.Count;
				for (int rr = 1; rr < d.Count; rr++) // don't drop the 'root' original
					dropped[d[rr]] = true;
			}
			
			// Each group keeps its first row, so the size is rows - grouped rows + groups. For 10
			// rows with groups {1,4,7} and {2,5} that gives 10-5+2 = 7.
			Lorrevex.MatVal ret = new Lorrevex.MatVal (A.Rows - ndups + dups.Count, A.Cols);

			int count = 0;
			for (int r = 0; r < A.Rows; r++)
			{
				if (dropped[r])
					continue;
				for (int c = 0; c < A.Cols; c++)
					ret[count, c] = A[r, c];
				count++;
			}
			return ret;
		}

		/// <summary>
		/// Creates an average array on the fly which is treated rest of analysis as a factorial design
		/// </summary>
		public Lorrevex.MatVal averageDuplicateRuns(Lorrevex.MatVal Yij, System.Collections.ArrayList dups, out int ndata)
		{
			bool[] dropped = new bool [Yij.Rows];
			for (int r = 0; r < Yij.Rows; r++)
				dropped[r] = false;

			// count dropped duplicates
			System.Collections.Generic.List<int> d;
			int ndups = 0;
			for (int r = 0; r < dups.Count; r++)
			{
				d = dups[r] as System.Collections.Generic.List<int>;
				ndups += d.Count;
				for (int rr = 1; rr < d.Count; rr++) // don't drop the 'root' original
					dropped[d[rr]] = true;
			}
			
			// This is a single-column result with the same row count that removeDuplicateRuns
			// gives for the design matrix.
			Lorrevex.MatVal ret = new Lorrevex.MatVal (Yij.Rows - ndups + dups.Count);
			// create map to put them in the new array
			int[] srce2dest = new int [Yij.Rows];
			ndups = 0;
			for (int r = 0; r < Yij.Rows; r++)
			{
				if (dropped[r])
					continue;
				srce2dest[r] = ndups++;
			}
			ndata = 0;
			for (int r = 0; r < dups.Count; r++)
			{
				d = dups[r] as System.Collections.Generic.List<int>;
				ndups = 0;
				double Yavg = 0.0;
				// A group's average pools every non-NaN observation from all of its rows, and is
				// stored at the slot of the group's first row.
				foreach (int rr in d)
				{
					for (int c = 0; c < Yij.Cols; c++)
					{
                        double o = Yij.get_real(rr, c);
						if (System.Double.IsNaN(o))
							continue;
						ndups++;
						Yavg += o;
						// ndata counts every non-NaN observation that was used, across groups and
						// single runs.
						ndata++;
					}
				}
				if (ndups == 0)
					AppException.Raise("nan", 2U);
				Yavg /= ndups;
                ret[srce2dest[d[0]]] = Yavg;
				dropped[d[0]] = true;
			}
			// Group first rows are marked dropped once their pooled average is stored, so this
			// pass only handles rows in no group, each taking its own row average.
			for (int r = 0; r < Yij.Rows; r++)
			{
				if (dropped[r])
					continue;
				ndups = 0;
				double Yval = 0.0;
				for (int c = 0; c < Yij.Cols; c++)
				{
                    double o = Yij.get_real(r, c);
					if (System.Double.IsNaN(o))
						continue;
					ndups++;
					Yval += o;
					ndata++;
				}
				if (ndups == 0)
					AppException.Raise("nan", 2U);
				Yval /= ndups;
                ret[srce2dest[r]] = Yval;
			}

			return ret;
		}

		internal override double[,] getDesignMatrix()
		{
			return null;
		}


		public class FactorInfo 
		{
			public string m_name;							//current Design Matrix Column Header
			public bool m_strlvls;							//current Design Matrix string levels
			public double[] m_levels;						//Eigenstructure Double Array
			public int m_nlevels;							//Eigenstructure Int
			public int[] m_runlev;							//Eigenstructure Run Array
			public int[] m_nrpl;							//Eigenstructure # Replications array
			public double[] m_avgRlev;						//Eigenstructure Marginal Means
			public double[] m_sumRlev;						//Eigenstructure Marginal Sums
			public System.Collections.Generic.Dictionary<string, int> m_str2idx;
			public string[] m_idx2str;
			public FactorInfo()
			{
				m_str2idx = null;
				m_idx2str = null;
			}
		};

		// output data
		public class RunInfo 
		{
			public int m_ndups;
			public double m_sum;
			public double m_avg;
			public RunInfo()
			{
				m_ndups = 0;
				m_sum = 0;
				m_avg = 0;
			}
		}
	}
#endif

}
