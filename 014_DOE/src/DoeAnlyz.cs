/*
 * Summarises designed-experiment data held in two matrices: a response matrix whose rows are runs
 * and whose columns are replicate observations (NaN marks a missing one), and a design matrix
 * whose row 0 holds factor names, column 1 block labels and columns from 2 on each run's factor
 * settings. analyzeObservations must run first, because it fills the per-run sums and averages and
 * the grand average that setupFactor (when asked for response statistics) and BlocksInfo read.
 * setupMainFactors then turns each factor column into sorted distinct levels, a level index per
 * run and a run count per level, mapping string settings to integer codes first. Separate helpers
 * find identical design rows, drop all but the first row of each group, and pool their responses
 * into one average per remaining row.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Lorrevex;
using Mpl.Run;

namespace DOE
{
    public class DoeAnlyz : DoeBase
    {
        protected MatVal m_A;       // raw design matrix and data
        protected MatVal m_Y;
        /// <summary>
        /// One FactorInfo per factor, in the order of the factor columns of m_A; filled by
        /// setupMainFactors.
        /// </summary>
        protected Array m_factorInfo;
        protected RunInfo[] m_runInfo;  // Y averages over replications
        protected Dim m_Ydim;
        /// <summary>
        /// Response unit squared, derived from m_Ydim by analyzeObservations.
        /// </summary>
        protected Dim m_Ydim2;
        /// <summary>
        /// Count of non-NaN observations over all runs, used as the divisor for m_gavg.
        /// </summary>
        protected Int32 m_nobsrv;
        protected double m_gsum;
        protected double m_gavg;
        /// <summary>
        /// Mean of the run averages for each block, indexed from 0; filled by BlocksInfo.
        /// </summary>
        protected double[] m_blockmean;

        /// <summary>
        /// Per-factor summary: m_runlev[r] is the level index of run r, m_levels holds the distinct
        /// settings in ascending order, and m_nrpl, m_avgRlev and m_sumRlev are indexed by level.
        /// The two string maps are set only for string-valued factors.
        /// </summary>
        public class FactorInfo
        {
            public string m_name;
            public Dim m_unit;
            public bool m_strlvls;
            public Int32 m_nlevels;      // number of unique factor (column of A) settings
            public Int32[] m_nrpl;
            public Int32[] m_runlev;
            public double[] m_levels;
            public double[] m_avgRlev;
            public double[] m_sumRlev;
            public Dictionary<string, int> m_str2idx;
            public string[] m_idx2str;
            public FactorInfo() { m_str2idx = null; m_idx2str = null; }

        }
        /// <summary>
        /// Response summary for one run, built from the non-NaN entries of that run's row in m_Y.
        /// </summary>
        public class RunInfo
        {
            public Int32 m_ndups ;    // number of actual observations
            public double m_sum;      // sum of all responses
            public double m_avg;      // average response

            public RunInfo() { m_ndups = 0; m_sum = 0.0; m_avg = 0.0; }
        }

        #region Analysys

        /// <summary>
        /// get a list of factors and correspondig info.
        /// </summary>
        protected virtual void setupMainFactors(bool doYstats)
        {
            // Factor c is read from column c+2 of m_A, with its name in row 0 and its settings in
            // rows 1 to m_nruns, so run r is row r+1.
            m_factorInfo = Array.CreateInstance(typeof(FactorInfo), m_nfacts);
            // Reused for every factor; setupFactor sorts its own copy, so the run order kept here
            // is not disturbed.
            double[] levels = new double[m_nruns];

            for (int c = 0; c < m_nfacts; c++)
            {
                FactorInfo effect = new FactorInfo();
		        effect.m_name = (m_A.get___(0, c+2) as StrVal).m_string;
                effect.m_unit = m_A.get_unit(1, c+2);

                // Only the first run's cell decides whether the factor is string-valued; then each
                // distinct string gets the next integer code in order of first appearance, e.g.
                // settings "lo", "hi", "lo" give codes 0, 1, 0.
                if (m_A.get___(1, c+2) is StrVal)
                {
                    effect.m_strlvls = true;
                    effect.m_str2idx = new Dictionary<string,int>(m_nruns);
                    int lvl = 0;
                    for (int r = 0; r < m_nruns; r++)
                    {
                        StrVal str = m_A.get___(r + 1, c + 2) as StrVal;
                        if (effect.m_str2idx.ContainsKey(str.m_string))
                        {
                            levels[r] = effect.m_str2idx[str.m_string];
                        }
                        else
                        {
                            levels[r] = lvl;
                            effect.m_str2idx.Add(str.m_string, lvl++);
                        }
                    }
                    // Sized by the number of distinct strings, which is lvl once the loop ends.
                    effect.m_idx2str = new string[lvl];
                    effect.m_str2idx.Keys.CopyTo(effect.m_idx2str, 0);
                }
                else
                {
                    effect.m_strlvls = false;
                    for (int r = 0; r < m_nruns; r++)
                        levels[r] = m_A.get_real_mixed(r + 1, c + 2);
                }

                // String factors reach setupFactor as their integer codes, so their levels become
                // 0 to lvl-1.
                setupFactor(levels, effect, doYstats);
                m_factorInfo.SetValue(effect, c);
            }
        }
        protected virtual void setupFactor(double[] runs, FactorInfo effect, bool doYstats)
        {
		    // Works on a sorted copy so that runs keeps run order for building m_runlev; needs
		    // m_nruns of at least 1 for levels[0].
		    double[] levels = new double[m_nruns];
		    Array.Copy(runs, levels, m_nruns);
            Array.Sort(levels);
            Int32 lindex = 0;
            double level = levels[0];
            // Distinct settings get indices in ascending order, looked up by the setting's string
            // form. Example: runs {3,1,3,2} sort to {1,2,3,3}, giving 1→0, 2→1, 3→2 and m_nlevels
            // 3.
            Dictionary<string, int> level2index = new Dictionary<string,int>();
            level2index.Add(level.ToString(), 0);
		    for (int r = 1; r < m_nruns; r++)
            {
			    if (levels[r] != level)
                {
				    level = levels[r];
				    level2index.Add(level.ToString(), ++lindex);
			    }
		    }
            effect.m_nlevels = lindex + 1;

		    // A second pass over the same sorted copy stores the distinct values, so m_levels[i]
		    // is the setting with index i, e.g. [1,2,3].
		    effect.m_levels = new double[lindex + 1];
            level = levels[0];
            lindex = 0;
            effect.m_levels[0] = level;
            for (int r = 1; r < m_nruns; r++)
            {
                if (levels[r] != level)
                {
                    level = levels[r];
                    effect.m_levels[++lindex] = level;
                }
            }
            // Maps each run back to its level index in original run order; for the example
            // m_runlev is [2,0,2,1].
            effect.m_runlev = new Int32[m_nruns];
            for (int r = 0; r < m_nruns; r++)
            {
                level = runs[r];
                lindex = level2index[level.ToString()];
                effect.m_runlev[r] = lindex;
            }

            // get number of runs per level;
            effect.m_nrpl = new Int32[effect.m_nlevels];
            for (int r = 0; r < effect.m_nlevels; r++)
                effect.m_nrpl[r] = 0;
            // For the example the counts are [1,1,2]; every level comes from at least one run, so
            // no count is zero and the division below is defined.
            for (int r = 0; r < m_nruns; r++)
                effect.m_nrpl[effect.m_runlev[r]]++;

            // Reads m_runInfo, so analyzeObservations must have filled it first. m_sumRlev totals
            // every observation at a level, while m_avgRlev first accumulates run averages.
            if (doYstats)
            {
                effect.m_avgRlev = new double[effect.m_nlevels];
                effect.m_sumRlev = new double[effect.m_nlevels];
                for (int r = 0; r < effect.m_nlevels; r++)
                {
                    effect.m_avgRlev[r] = 0.0;
                    effect.m_sumRlev[r] = 0.0;
                }
                // Example: a level whose two runs average 4 and 6 ends with m_avgRlev 5, whatever
                // number of replicates each run had.
                for (int r = 0; r < m_nruns; r++)
                {
                    effect.m_sumRlev[effect.m_runlev[r]] += m_runInfo[r].m_sum;
                    effect.m_avgRlev[effect.m_runlev[r]] += m_runInfo[r].m_avg;
                }
                // Convert averages to yield from averages of averages. This is more accurate
                // than dividing the sums over the replications, because we can have subjective
                // averaging of duplicate runs.
                for (int r = 0; r < effect.m_nlevels; r++)
                    effect.m_avgRlev[r] /= effect.m_nrpl[r];
            }
        }
        /// <summary>
        /// Stops and returns false as soon as a run has no non-NaN observation; the later runs are
        /// then not summarised. hasNaN reports whether any missing value was met before returning.
        /// </summary>
        protected virtual bool analyzeObservations(out bool hasNaN)
        {
            m_Ydim = m_Y.m_dim;
            m_Ydim2 = Dim.Pwr(m_Ydim, 2.0);
            m_gavg = 0.0;
            m_gsum = 0.0;
            m_nobsrv = 0;
            hasNaN = false;
            m_runInfo = new RunInfo[m_nruns];
            for (int r = 0; r < m_nruns; r++)
            {
                m_runInfo[r] = new RunInfo();
                for (int c = 0; c < m_Y.Cols; c++)
                {
                    // Columns of m_Y are replicates of run r; m_Y's run rows start at 0, whereas
                    // m_A's start at 1.
                    double yval = m_Y.get_real_mixed(r, c);
                    if (!double.IsNaN(yval))
                    {
                        m_runInfo[r].m_ndups++;
                        m_runInfo[r].m_sum += yval;
                    }
                    else
                        hasNaN = true;
                }
                if (m_runInfo[r].m_ndups == 0)
                    return false;

                // Example: run values {4, NaN, 8} give m_ndups 2, m_sum 12, m_avg 6 and set
                // hasNaN.
                m_runInfo[r].m_avg = m_runInfo[r].m_sum / m_runInfo[r].m_ndups;
                m_nobsrv += m_runInfo[r].m_ndups;
                m_gsum += m_runInfo[r].m_sum;
            }
            // Averages over all observations, so runs with more replicates weigh more; m_nobsrv is
            // positive here because every run contributed at least one value.
            m_gavg = m_gsum / m_nobsrv;
            return true;
        }

        /// <summary>
        /// Reads block labels from column 1 of m_A as integers, takes the largest as the block
        /// count, and treats runs as consecutive equal-sized blocks. Depends on m_runInfo and
        /// m_gavg from analyzeObservations.
        /// </summary>
        protected void BlocksInfo()
        {
            Int32[] labels = new Int32[m_nruns];
            for (int r = 0; r < m_nruns; r++)
            {
                labels[r] = (Int32)m_A.get_real_mixed(r + 1, 1);
            }
            Array.Sort(labels);
            // Sorting only serves to find the largest label; labels 1 and 2 over 8 runs give 2
            // blocks of 4.
            m_nblocks = labels[labels.Length - 1];
            m_blocksz = m_nruns / m_nblocks;
            m_blockmean = new double[m_nblocks]; 
            // With one block the mean is the grand observation average rather than a mean of run
            // averages.
            if (m_nblocks == 1)
            {
                m_blockmean[0] = m_gavg;
                return;
            }

            for (int b = 0; b < m_nblocks; b++)
            {
                m_blockmean[b] = 0.0;
                // Block b covers runs b*m_blocksz to (b+1)*m_blocksz-1, e.g. runs 4 to 7 for block
                // 1 of size 4.
                for (int r = 0; r < m_blocksz; r++)
                    m_blockmean[b] += m_runInfo[r + b * m_blocksz].m_avg;

                m_blockmean[b] /= m_blocksz;
            }
        }

        //
        // find identical rows in A
        //
        public ArrayList FindDuplicates(MatVal A)
        {
            // Returns groups, each a List<int> of row indices in ascending order with the lowest
            // first; rows without a twin appear in no group. Example: equal rows 0, 2 and 5 give
            // the group [0,2,5].
            ArrayList dups = new ArrayList();
            bool[] bdup = new bool[A.Rows];

            for (int r = 0; r < A.Rows; r++)
                bdup[r] = false;

            bool match;
            for (int i1 = 0; i1 < A.Rows; i1++)
            {
                // A row already placed in a group is neither a new group's start nor a candidate,
                // so each row lands in at most one group.
                if (bdup[i1])
                    continue;
                List<int> mvec = new List<int>();
                for (int i2 = i1 + 1; i2 < A.Rows; i2++)
                {
                    if (bdup[i2])
                        continue;   // already matched
                    match = true;
                    for (int j = 0; j < A.Cols; j++)
                    {
                        // Where row i1 holds a string, row i2 must hold an equal string; otherwise
                        // the real values are compared exactly.
                        StrVal sv = A.get___(i1, j) as StrVal;
                        if (null != sv)
                        {
                            StrVal sv2 = A.get___(i2, j) as StrVal;
                            if (null != sv2)
                            {
                                if (string.Equals(sv.m_string, sv2.m_string))
                                    continue;
                            }
                            match = false;
                            break;
                        }

                        double lvl1 = A.get_real(i1, j);
                        double lvl2 = A.get_real(i2, j);
                        if (lvl1 != lvl2)
                        {
                            match = false;
                            break;
                        }
                    }
                    if (match)
                    {
                        // Adds i1 only on its first match, so it heads its group once.
                        if (!bdup[i1])
                            mvec.Add(i1);
                        mvec.Add(i2);
                        bdup[i1] = true;
                        bdup[i2] = true;
                    }
                }
                if (mvec.Count > 0)
                    dups.Add(mvec);
            }
            return dups;
        }

        //
        // remove duplicate run vectors from A
        //
        public MatVal removeDuplicateRuns(MatVal A, ArrayList dups)
        {

            // Returns the same A instance when there are no groups; otherwise a new matrix.
            if (dups.Count == 0)
                return A;

            bool[] bdup = new bool[A.Rows];
            int r;
            for ( r= 0; r < A.Rows; r++)
                bdup[r] = false;

            Int32 ndups = 0;
            for ( r= 0; r < dups.Count; r++)
            {
                List<int> dvec = dups[r] as List<int>;
                ndups += dvec.Count;
                // Element 0 of each group is the row kept; the others are dropped.
                for (int c = 1; c < dvec.Count; c++)
                    bdup[dvec[c]] = true;
            }
            // Example: 10 rows with groups [0,2,5] and [3,7] give ndups 5 and 10 - 5 + 2 = 7 rows.
            Int32 nrows = A.Rows - ndups + dups.Count;
            MatVal rA = new MatVal(nrows, A.Cols);
            rA.m_dim = A.m_dim;

            int index = 0;
            // Kept rows are copied in their original order.
            for (r = 0; r < A.Rows; r++)
            {
                if (!bdup[r])
                {
                    for (int c = 0; c < A.Cols; c++)
                        rA.set___(index, c, A.get___(r, c));
                    index++;
                }
            }

            return rA;
        }

        //
        // creates a new matrix with duplicate rows averaged
        // returns a new rows reduced matrix ( scalar )
        //
        public MatVal averageDuplicateRuns(MatVal Yij, ArrayList dups, out Int32 ndata)
        {

            // Produces one value per row that survives the duplicate removal, in the same order as
            // removeDuplicateRuns, so given the same groups the result lines up with that reduced
            // design matrix. ndata counts every non-NaN value used.
            bool[] bdup = new bool[Yij.Rows];

            int r;
            for (r = 0; r < Yij.Rows; r++)
                bdup[r] = false;

            Int32 ndups = 0;
            for (r = 0; r < dups.Count; r++)
            {
                List<int> dvec = dups[r] as List<int>;
                ndups += dvec.Count;
                for (int c = 1; c < dvec.Count; c++)
                    bdup[dvec[c]] = true;
            }
            r = Yij.Rows - ndups + dups.Count;
            MatVal rYij = new MatVal(r);
            rYij.m_dim = Yij.m_dim;

            // Maps each kept row to its output position; dropped rows stay at 0 and are never
            // looked up.
            int[] yindex = new int[Yij.Rows];
            ndups = 0;
            for (int ir = 0; ir < Yij.Rows; ir++)
            {
                if (!bdup[ir])
                    yindex[ir] = ndups++;
            }

            ndata = 0;
            for (int i = 0; i < dups.Count; i++)
            {
                List<int> dvec = dups[i] as List<int>;
                ndups = 0;
                double sum = 0;
                // A group's value pools all non-NaN entries of all its rows rather than averaging
                // row means: rows {4, NaN} and {6, 8} give 18 / 3 = 6 and add 3 to ndata.
                foreach (int j in dvec)
                {
                    for (int k = 0; k < Yij.Cols; k++)
                    {
                        double Yi = Yij.get_real_mixed(j, k);
                        if (!double.IsNaN(Yi))
                        {
                            ++ndups;
                            sum += Yi;
                            ndata++;
                        }
                    }
                }
                // Raises an error when every entry of the group is NaN.
                if (ndups == 0)
                    AppException.Raise("nan", 2);

                sum = sum / ndups;
                rYij.set___(yindex[dvec[0]], sum);
                // Marks the group's first row so the loop below does not average it again on its
                // own.
                bdup[dvec[0]] = true;
            }
            // The rows still unmarked belong to no group; each gets the mean of its own non-NaN
            // entries.
            for (int ir = 0; ir < Yij.Rows; ir++)
            {
                if (!bdup[ir])
                {
                    ndups = 0;
                    double sum = 0;
                    for (int k = 0; k < Yij.Cols; k++)
                    {
                        double Yi = Yij.get_real_mixed(ir, k);
                        if (!double.IsNaN(Yi))
                        {
                            ++ndups;
                            sum += Yi;
                            ndata++;
                        }
                    }
                    if (ndups == 0)
                        AppException.Raise("nan", 2);

                    sum = sum / ndups;
                    rYij.set___(yindex[ir], sum);
                }
            }
            return rYij;
        }

        /// <summary>
        /// Returns null, since this class builds no design of its own.
        /// </summary>
        internal override double[,] getDesignMatrix()
        {
            return null;
        }

        #endregion Analysys
    }
}
