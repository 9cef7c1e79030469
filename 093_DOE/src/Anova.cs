/*
 * Computes an analysis-of-variance table for a factorial design matrix and its response columns.
 * The constructor checks the observations, builds one FactorAnova per factor column and accepts
 * only a full factorial or a two-level fractional design. Either public anovaTable overload then
 * calls anovaMain for the total and main-factor sums of squares, fills the header, factor and
 * interaction rows, and ends with the Blocks, Error and Total rows. Interactions in two-level
 * designs are scored as product columns treated like factors; other designs use cell sums minus
 * the cached lower-order sums held in m_effectSS. The table being filled is shared through m_T, so
 * m_neffects must be set before the closing rows are written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mpl.Run;
using Lorrevex;


namespace DOE
{
    public class Anova : DoeAnlyz
    {
        /// <summary>
        /// Lets int[] factor-index vectors act as dictionary keys by content rather than by
        /// reference, so an effect looked up with a newly built array finds the entry cached under
        /// an equal one.
        /// </summary>
        public class vectorComparer : IEqualityComparer<int[]>
        {
            public bool Equals(int[] x, int[] y)
            {
                if (x.Length != y.Length) return false;
                for (int i = 0; i < x.Length; i++)
                    if (x[i] - y[i] != 0) return false;
                return true;
            }
            /// <summary>
            /// Weights each entry by its position, so order matters: {0,2} gives 1*0 + 2*2 = 4
            /// while {2,0} gives 2. Equal vectors always hash equal, which is all Equals requires.
            /// </summary>
            public int GetHashCode(int[] x)
            {
                int res = 0;
                for (int i = 0; i < x.Length; i++) res += (i + 1) * x[i];
                return res;
            }
        }

        /// <summary>
        /// Blocks row values, recomputed by doBLOCKS each time the closing rows of a table are
        /// written.
        /// </summary>
        private int m_blocks_df;
        private double m_blocks_ssb;
        private double m_blocks_msb;
        /// <summary>
        /// Error row values, derived by doERROR as the SS and df that the rows above it do not
        /// account for.
        /// </summary>
        private int m_dfe;
        private double m_sse;
        private double m_mse;
        /// <summary>
        /// Total df and SS over every observation, set by anovaMain.
        /// </summary>
        private int m_dft;
        private double m_sst;
        /// <summary>
        /// Table being filled by the current anovaTable call; the private helpers write into it by
        /// row index.
        /// </summary>
        private MatVal m_T;
        /// <summary>
        /// Number of effect rows written before the closing rows; anovaTable(int) uses it to find
        /// where the Blocks or Error row starts.
        /// </summary>
        private int m_neffects;

        /// <summary>
        /// Replicate count, taken as the number of response columns.
        /// </summary>
        private int m_nYdups;
        private bool m_is_2level;
        private bool m_is_fullfact;
        /// <summary>
        /// Sums of squares already computed, keyed by factor-index vector. anovaMain rebuilds it
        /// and effect_ssb reads it, so each lower-order term shared by several interactions is
        /// computed once.
        /// </summary>
        Dictionary<int[], double> m_effectSS;

        /// <summary>
        /// Per-factor statistics plus this class's df, SS and mean square; the interaction
        /// pseudo-factors built in anovaEffect use the same type.
        /// </summary>
        class FactorAnova : FactorInfo
        {
            public int m_df;
            public double m_msb;
            public double m_ssb;
        }


        protected Anova()
        {
        }

        /// <summary>
        /// A has a header row of names and two leading columns before the factor columns, so factor
        /// f sits in column f + 2 and run r in row r + 1. Y holds one column per replicate. The
        /// level counts set up by setupMainFactors are needed by analizeDesignMarix, so the call
        /// order matters.
        /// </summary>
        public Anova(MatVal A, MatVal Y)
        {
            m_A = A;
            m_Y = Y;
            m_nfacts = A.Cols - 2;
            m_nruns = A.Rows - 1;

            bool missing;
            analyzeObservations(out missing);
            if (missing)
            {
                AppException.Raise("missing observations not supported", 2);
            }

            setupMainFactors(true);
            analizeDesignMarix();
            BlocksInfo();
        }

        protected override void setupMainFactors(bool doYstats)
        {
            m_factorInfo = Array.CreateInstance(typeof(FactorAnova), m_nfacts);
            double[] data = new double[m_nruns];

            for (int factno = 0; factno < m_nfacts; factno++)
            {
                FactorAnova FI = new FactorAnova();
                // Row 0 of A holds the factor names.
                FI.m_name = (string)m_A[0, (factno + 2)];
                for (int runno = 0; runno < m_nruns; runno++)
                {
                    data[runno] = m_A[runno + 1, (factno + 2)];
                }
                setupFactor(data, FI, doYstats);
                m_factorInfo.SetValue(FI, factno);
            }
        }

        /// <summary>
        /// Sets m_is_2level and m_is_fullfact. A design whose run count equals the product of the
        /// level counts is a full factorial. Any other design is accepted only when every factor
        /// has two levels and the run count is a power-of-two fraction of 2^nfacts.
        /// </summary>
        private void analizeDesignMarix()
        {
            m_is_2level = true;
            m_is_fullfact = true;
            int nruns = 1;
            for (int factno = 0; factno < m_nfacts; factno++)
            {
                FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(factno);
                if (FI.m_nlevels > 2)
                {
                    m_is_2level = false;
                }
                nruns *= FI.m_nlevels;
            }

            if (m_nruns != nruns)
            {
                m_is_fullfact = false;
                if (!m_is_2level)
                {
                    AppException.Raise("unsupported design. must be full factorial with more than 2 levels", 1);
                    return;
                }
                // power is the number of halvings between the full 2^nfacts design and the actual
                // run count; both the truncated and the rounded value are tried. Example: 5
                // factors and 8 runs give power = log2(32/8) = 2 and reducedfull = 1 << 3 = 8,
                // which matches; 12 runs give power ≈ 1.42, so both candidates are 16 and the
                // design is rejected.
                double power = Math.Log(Math.Pow(2, m_nfacts) / m_nruns) / Math.Log(2.0);
                int reducedfull = 1 << (m_nfacts - (int)(power));
                int reducedhalf = 1 << (m_nfacts - (int)(power + 0.5));

                if ((m_nruns != reducedfull) && (m_nruns != reducedhalf))
                {
                    AppException.Raise("unsupported design. must be full or fractional factorial", 1);
                }
            }
        }

        /// <summary>
        /// Writes into m_T by key: -1 writes the header row, -2 the main-factor rows 1..nfacts, and
        /// any other value the closing Blocks, Error and Total rows. For the closing rows, key 0
        /// places them after m_neffects effect rows, and key 1 places them after nfacts main rows
        /// plus m_neffects interactions.
        /// </summary>
        private void anovaTable(int key)
        {
            if (key == -1)
            {
                // create anova table
                m_T[0, 0] = "Source";
                m_T[0, 1] = "SSE";
                m_T[0, 2] = "DF";
                m_T[0, 3] = "MSE";
                m_T[0, 4] = "F";
                m_T[0, 5] = "P";
                return;
            }

            if (key == -2)
            {
                for (int factno = 1; factno <= m_nfacts; factno++)
                {
                    FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(factno - 1);
                    m_T[factno, 0] = string.Copy(FI.m_name);
                    m_T[factno, 1] = FI.m_ssb;
                    m_T[factno, 2] = FI.m_df;
                    m_T[factno, 3] = FI.m_msb;
                }
                return;
            }

            // Example: 3 factors and 4 interactions with key 1 give rowno = 4 + 3 + 1 = 8, the row
            // after the last interaction.
            int rowno = m_neffects + m_nfacts * key + 1;

            // all these are functions of the anova effects that have been computed first

            doBLOCKS();
            // The Blocks row must be written before doERROR runs, so that its SS and df come out
            // of the error term.
            if (m_nblocks > 1)
            {
                m_T[rowno, 0] = "Blocks";
                m_T[rowno, 1] = m_blocks_ssb;
                m_T[rowno, 2] = m_blocks_df;
                m_T[rowno, 3] = m_blocks_msb;
                m_T[rowno, 4] = double.NaN;
                m_T[rowno, 5] = double.NaN;
                rowno++;
            }

            // The NaN F and P written to the Blocks row above are overwritten here, because
            // doERROR scores every row above Error.
            doERROR();
            m_T[rowno, 0] = "Error";
            m_T[rowno, 1] = m_sse;
            m_T[rowno, 2] = m_dfe;
            m_T[rowno, 3] = m_mse;
            m_T[rowno, 4] = double.NaN;
            m_T[rowno, 5] = double.NaN;
            rowno++;

            m_T[rowno, 0] = "Total";
            m_T[rowno, 1] = m_sst;
            m_T[rowno, 2] = m_dft;
            m_T[rowno, 3] = double.NaN;
            m_T[rowno, 4] = double.NaN;
            m_T[rowno, 5] = double.NaN;
        }


        /// <summary>
        /// Error SS is the total SS minus the SS of every row between the header and the Error row,
        /// and error df is reduced the same way. Each of those rows then gets F = its mean square
        /// over the error mean square, and P = 1 minus Efi.Statistics.PF at F with the row's df and
        /// the error df. The Error and Total rows are not yet written, so the loops stop at Rows -
        /// 2.
        /// </summary>
        private void doERROR()
        {
            m_sse = 0;
            m_dfe = m_dft;
            for (int rowno = 1; rowno < m_T.Rows - 2; rowno++)
            {
                m_sse += ((NumVal)m_T[rowno, 1]).Data.rp;
                m_dfe -= (int)((NumVal)m_T[rowno, 2]).Data.rp;
            }
            m_sse = m_sst - m_sse;
            m_mse = m_sse / m_dfe;
            // A negative residual means the rows above claim more variation than the total, and
            // this is reported as an unsupported design.
            if (m_sse < 0)
            {
                AppException.Raise("Anova can not be computed. Unsupported design or insufficient resolution", 3);
            }
            for (int rowno = 1; rowno < m_T.Rows - 2; rowno++)
            {
                double msb = ((NumVal)m_T[rowno, 3]).Data.rp;
                double df = ((NumVal)m_T[rowno, 2]).Data.rp;
                // A row with no degrees of freedom has no usable mean square, so it is reported
                // the same way.
                if (df <= 0)
                {
                    AppException.Raise("Anova can not be computed. Unsupported design or insufficient resolution", 3);
                }
                double F = msb / m_mse;
                double P = 1 - ((NumVal)Efi.Statistics.PF(new NumVal(F), new NumVal(df), new NumVal(m_dfe))).asReal();
                m_T[rowno, 4] = F;
                m_T[rowno, 5] = P;
            }
        }

        /// <summary>
        /// Builds a table whose effect rows are exactly the names in effects. For example, "a, BC"
        /// becomes A and BC after splitting on spaces, commas, tabs, colons or semicolons and
        /// upper-casing. No separate main-factor rows are written, so rows 1..n hold the listed
        /// effects and the closing rows follow at key 0.
        /// </summary>
        public bool anovaTable(out MatVal table, string effects)
        {
            if (!m_is_2level && !m_is_fullfact)
            {
                AppException.Raise("interactions can not be computed", 3);
            }
            string[] effs = effects.Split(new char[] { ' ', ',', '\t', ':', ';' }, StringSplitOptions.RemoveEmptyEntries);

            int sno = 0;
            foreach (string str in effs)
                effs[sno++] = str.ToUpper();

            if (!m_utils.verifyUniqueGens(m_nfacts, effs))
            {
                AppException.Raise("invalid or non unique effect", 3);
            }

            // Must run before anova_interactions, because it resets m_effectSS and fills it with
            // the main-factor sums of squares.
            anovaMain();

            m_neffects = effs.Length;

            // Header, one row per effect, an optional Blocks row, then Error and Total.
            int nrows = m_neffects + 3 + (m_nblocks > 1 ? 1 : 0);
            table = new MatVal(nrows, 6);
            m_T = table;
            anovaTable(-1);
            anova_interactions(effs);
            anovaTable(0);
            return true;
        }

        /// <summary>
        /// Builds a table with every main factor followed by all interactions up to the given
        /// order; an order of 1 or below adds no interaction rows.
        /// </summary>
        public bool anovaTable(out MatVal table, int order)
        {
            if (order > m_nfacts)
            {
                AppException.Raise("invalid interaction order", 3);
            }
            if ((order >= 2) && (!m_is_2level) && (!m_is_fullfact))
            {
                AppException.Raise("interactions can not be computed", 3);
            }

            m_neffects = 0;
            // Counts interaction rows: 4 factors and order 3 give C(4,2) + C(4,3) = 6 + 4 = 10.
            for (int k = 2; k <= order; k++)
            {
                m_neffects += Utils.combination(m_nfacts, k);
            }
            
            anovaMain();

            // Example: 3 factors, order 2 and one block give 3 + 3 + 3 = 9 rows: header, three
            // main rows, three interactions, Error and Total.
            int nrows = m_nfacts + m_neffects + 3 + (m_nblocks > 1 ? 1 : 0);
            table = new MatVal(nrows, 6);
            m_T = table;
            anovaTable(-1);
            anovaTable(-2);
            anova_interactions(order);
            anovaTable(1);
            return true;

        }

        /// <summary>
        /// Computes SST as the summed squared deviation of every observation from m_gavg, total df
        /// as the observation count minus one, and the main-factor statistics. m_effectSS is
        /// recreated here, so cached values never carry over from one table to the next.
        /// </summary>
        protected void anovaMain()
        {
            m_nYdups = m_Y.Cols;
            m_sst = 0;
            m_dft = (m_nYdups * m_nruns) - 1;
            for (int rowno = 0; rowno < m_nruns; rowno++)
            {
                for (int colno = 0; colno < m_nYdups; colno++)
                {
                    double ele = m_Y[rowno, colno];
                    m_sst += (ele - m_gavg) * (ele - m_gavg);
                }
            }
            m_effectSS = new Dictionary<int[], double>(new vectorComparer());
            // process main factors
            for (int factno = 0; factno < m_nfacts; factno++)
            {
                FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(factno);
                calcFactorAnova(FI);
                // Main factors are cached under single-index keys, and effect_ssb finds them there
                // when it removes lower-order terms.
                m_effectSS.Add(new int[] { factno }, FI.m_ssb);
            }
        }

        /// <summary>
        /// Uses the balanced-design form SS = (nlevels * sum of squared m_sumRlev entries - gsum²)
        /// / N, with N = replicates × runs. Example: entries 10 and 20 with gsum 30 and N = 4 give
        /// (2 * 500 - 900) / 4 = 25, df 1, mean square 25.
        /// </summary>
        private void calcFactorAnova(FactorAnova effect)
        {
            effect.m_df = effect.m_nlevels - 1;
            effect.m_ssb = 0.0;
            for (int levelno = 0; levelno < effect.m_nlevels; levelno++)
            {
                effect.m_ssb += effect.m_sumRlev[levelno] * effect.m_sumRlev[levelno];
            }
            effect.m_ssb *= effect.m_nlevels;
            effect.m_ssb -= (m_gsum * m_gsum);
            effect.m_ssb /= (m_nYdups * m_nruns);
            effect.m_msb = effect.m_ssb / effect.m_df;
        }

        // a map of rows in which factors are at specific levels
        private int[] l2rmap(int[] effgens, int[] genlevels)
        {
            int[] temp = new int[m_nruns];
            int tno = 0;

            for (int runno = 0; runno < m_nruns; runno++)
            {
                int facno = 0;
                for (facno = 0; facno < effgens.Length; facno++)
                {
                    FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(effgens[facno]);
                    // A run qualifies only when every factor in effgens is at the requested level
                    // index; otherwise the break leaves facno below effgens.Length.
                    if (FI.m_runlev[runno] != genlevels[facno]) break;
                }
                if (facno == effgens.Length)
                {
                    temp[tno++] = runno;
                }
            }
            // Null, not an empty array, signals that no run has this level combination, and
            // callers raise an unsupported-design error on it.
            if (tno == 0) return null;
            int[] rmap = new int[tno];
            Array.Copy(temp, rmap, tno);
            return rmap;
        }

        /// <summary>
        /// Returns the between-cells sum of squares for the effect's factors, which still includes
        /// all of their lower-order terms. Each level combination from Permutations must select
        /// exactly nruns divided by the number of combinations. The squared cell totals are divided
        /// by replicates times splittotal, and the correction gsum²/N is subtracted.
        /// </summary>
        private double effect_ssb_subtotal(int[] effgens)
        {
            int[] g2ymap = new int[m_nfacts];
            int[] genlevels = new int[effgens.Length];
            for (int factno = 0; factno < m_nfacts; factno++)
                g2ymap[factno] = 0;
            for (int factno = 0; factno < effgens.Length; factno++)
            {
                g2ymap[effgens[factno]] = 1;
                FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(effgens[factno]);
                genlevels[factno] = FI.m_nlevels;
            }
            // splittotal is the product of the level counts of the factors outside the effect; for
            // AB in a 2×3×4 design it is 4.
            int splittotal = 1;
            for (int factno = 0; factno < m_nfacts; factno++)
            {
                if (g2ymap[factno] == 0)
                {
                    FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(factno);
                    splittotal *= FI.m_nlevels;
                }
            }

            Permutations perm = new Permutations(effgens.Length, genlevels);
            double[,] gen_levelperms = perm.getAllPermutations();
            double sum = 0;
            for (int permno = 0; permno < gen_levelperms.GetLength(0); permno++)
            {
                for (int k = 0; k < effgens.Length; k++)
                    genlevels[k] = (int)gen_levelperms[permno, k] == -1 ? 0 : (int)gen_levelperms[permno, k];
                int[] ymap = l2rmap(effgens, genlevels);
                if ((ymap == null) || (ymap.Length != m_nruns / gen_levelperms.GetLength(0)))
                {
                    AppException.Raise("Anova can not be computed. Unsupported design or insufficient resolution", 3);
                }
                double k_sum = m_runInfo[ymap[0]].m_sum;
                for (int vecno = 1; vecno < ymap.Length; vecno++)
                    k_sum += m_runInfo[ymap[vecno]].m_sum;
                sum += k_sum * k_sum;
            }
            sum /= m_nYdups * splittotal;
            sum -= m_gsum * m_gsum / (m_nYdups * m_nruns);
            return sum;
        }

        /// <summary>
        /// Turns the cell SS into the SS of the interaction alone. It subtracts the SS of every
        /// combination in each group of E except the last, taking each value from m_effectSS or
        /// computing it recursively, which caches it too. The result must not be negative.
        /// </summary>
        private double effect_ssb(int[] effgens)
        {

            double ssb = effect_ssb_subtotal(effgens);
            string effectName;
            m_utils.getGenName(effgens, out effectName);
            Combinations comb = new Combinations(effectName.GetEnumerator());
            Array E = comb.getAllCombinations();
            for (int k = 0; k < E.Length - 1; k++)
            {
                foreach (string[] level in (Array)E.GetValue(k))
                {
                    int[] subeffgens;
                    m_utils.getGenIndices(level, out subeffgens);
                    double s;
                    if (!m_effectSS.TryGetValue(subeffgens, out s))
                    {
                        s = effect_ssb(subeffgens);
                    }
                    ssb -= s;
                }
            }
            if (ssb < 0)
            {
                AppException.Raise("Anova can not be computed. Unsupported design or insufficient resolution", 3);
            }
            // A recursive call may already have cached this key, so the entry is added only when
            // absent.
            if (!m_effectSS.ContainsKey(effgens))
            {
                m_effectSS.Add(effgens, ssb);
            }

            return ssb;
        }

        /// <summary>
        /// General-level path: df is the product of (levels - 1), so 3 and 4 levels give 2 * 3 = 6,
        /// and the mean square is the SS from effect_ssb divided by that df.
        /// </summary>
        private double[] anova_effect(int[] effgens)
        {
            int df = 1;
            for (int factno = 0; factno < effgens.Length; factno++)
            {
                FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(effgens[factno]);
                df *= (FI.m_nlevels - 1);
            }
            double sum = effect_ssb(effgens);
            double msb = sum / df;

            double[] ret = { sum, df, msb};
            return ret;
        }

        /// <summary>
        /// Two-level path: each run's value is the product of the effect's factor level values at
        /// that run. This column is passed through setupFactor and calcFactorAnova exactly as a
        /// main factor would be. The pseudo-factor's name joins its factors' names, so A and B give
        /// AB, and its SS is not cached in m_effectSS.
        /// </summary>
        private double[] anovaEffect(int[] effgens)
        {

            // prepare the metarun for anova handling
            FactorAnova FI_node = new FactorAnova();
            double[] resp = new double[m_nruns];

            // set up the response vector for the interaction
            for (int runno = 0; runno < m_nruns; runno++)
            {
                resp[runno] = 1.0;
                for (int i = 0; i < effgens.Length; i++)
                {
                    FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(effgens[i]);
                    resp[runno] *= FI.m_levels[FI.m_runlev[runno]];
                }
            }

            // get the name of the interaction as a cobination of the components
            FI_node.m_name = "";
            for (int i = 0; i < effgens.Length; i++)
            {
                FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(effgens[i]);
                FI_node.m_name += FI.m_name;
            }

            // setup the interaction as a factor
            setupFactor(resp, FI_node, true);
            calcFactorAnova(FI_node);
            double[] ret = { FI_node.m_ssb, FI_node.m_df, FI_node.m_msb};
            return ret;
        }

        /// <summary>
        /// Fills interaction rows from row nfacts + 1, directly after the main-factor rows, and
        /// returns the next free row. Groups of E from index 1 to order - 1 are visited, and the
        /// number of rows written must match the m_neffects count the caller used to size the
        /// table.
        /// </summary>
        private int anova_interactions(int order)
        {
            if (order < 2) return 0; // early exit

            // create all first order permutations of factor gens
            int[] factors = new int[m_nfacts];
            for (int factno = 0; factno < m_nfacts; factno++)
                factors[factno] = factno;
            string genNames;
            m_utils.getGenName(factors, out genNames);
            Combinations comb = new Combinations(genNames.GetEnumerator());
            Array E = comb.getAllCombinations();

            // compute effects starting with second order onwards
            int rowno = m_nfacts + 1;
            for (int k = 1; k < order; k++)
            {
                foreach (string[] level in (Array)E.GetValue(k))
                {
                    string t = m_utils.getName(level);
                    m_utils.getGenIndices(t, out factors);
                    double[] T = null;
                    // The product-column method is used whenever every factor has two levels;
                    // otherwise the design is a multi-level full factorial and cell sums are used.
                    if (m_is_2level)
                    {
                        T = anovaEffect(factors);
                    }
                    else
                    {
                        T = anova_effect(factors);
                    }
                    // fill effects table 
                    m_T[rowno, 0] = string.Copy(t);
                    m_T[rowno, 1] = T[0];
                    m_T[rowno, 2] = T[1];
                    m_T[rowno, 3] = T[2];
                    rowno++;
                }
            }
            return rowno;
        }

        /// <summary>
        /// Rows start at 1 because this table has no main-factor rows; a listed single factor goes
        /// through the same two-level or general method as an interaction.
        /// </summary>
        private int anova_interactions(string[] effects)
        {
            if (effects.Length == 0) return 0; // early exit

            int rowno = 1;
            foreach (string t in effects)
            {
                int[] gens;
                m_utils.getGenIndices(t, out gens);
                double[] T = null;
                if (m_is_2level)
                {
                    T = anovaEffect(gens);
                }
                else
                {
                    T = anova_effect(gens);
                }

                // fill effects table                    
                m_T[rowno, 0] = string.Copy(t);
                m_T[rowno, 1] = T[0];
                m_T[rowno, 2] = T[1];
                m_T[rowno, 3] = T[2];
                rowno++;
            }
            return rowno;
        }


        /// <summary>
        /// Sets block df to nblocks - 1. With more than one block, SS is the product of all factor
        /// level counts times the summed squared deviations of the block means from m_gavg.
        /// Example: three two-level factors give 8, and block means 9 and 11 with grand average 10
        /// give 8 * (1 + 1) = 16, df 1, mean square 16. Returns whether blocks exist.
        /// </summary>
        private bool doBLOCKS()
        {
            m_blocks_df = m_nblocks - 1;
            if (m_nblocks == 1)
            {
                m_blocks_ssb = 0.0;
                m_blocks_msb = 0.0;
                return false; // no blocks
            }

            m_blocks_ssb = 1.0;
            for (int factno = 0; factno < m_nfacts; factno++)
            {
                FactorAnova FI = ((FactorAnova)m_factorInfo.GetValue(factno));
                m_blocks_ssb *= FI.m_nlevels;
            }

            double ssb_temp = 0.0;
            for (int col = 0; col < m_nblocks; col++)
            {
                // Each pass adds one block's squared deviation to ssb_temp.
                ssb_temp += (m_blockmean[col] - m_gavg) * (m_blockmean[col] - m_gavg);
            }
            m_blocks_ssb *= ssb_temp;
            m_blocks_msb = m_blocks_ssb / m_blocks_df;
            return true;
        }


        private double runsmean(int[] runs)
        {
            double sum = m_runInfo[runs[0]].m_avg;
            for (int k = 1; k < runs.Length; k++)
                sum += m_runInfo[runs[k]].m_avg;
            return sum / runs.Length;
        }

        private double anova_effectn(int[] effgens, int[] genlevels)
        {
            if (effgens.Length == 1)
            {

                return ((FactorAnova)m_factorInfo.GetValue(effgens[0])).m_avgRlev[genlevels[0]] - m_gavg;
            }

            int[] ymap = l2rmap(effgens, genlevels);
            if (ymap == null)
            {
                AppException.Raise("Anova can not be computed. Unsupported design or insufficient resolution", 3);
            }

            double sum = runsmean(ymap) - m_gavg;

            int[] g2ymap = new int[m_nfacts];
            for (int k = 0; k < effgens.Length; k++)
                g2ymap[effgens[k]] = k;

            // add subsidiary effects
            string name;
            m_utils.getGenName(effgens, out name);
            Combinations comb = new Combinations(name.GetEnumerator());
            Array E = comb.getAllCombinations();
            for (int k = 0; k < E.Length - 1; k++)
            {

                foreach (string[] level in (Array)E.GetValue(k))
                {
                    for (int j = 0; j <= k; j++)
                    {
                        int[] subeffgens;
                        m_utils.getGenIndices(level[j], out subeffgens);
                        int[] sublevels = new int[subeffgens.Length];
                        for (int n = 0; n < subeffgens.Length; n++)
                            sublevels[n] = genlevels[g2ymap[subeffgens[n]]];
                        sum -= anova_effectn(subeffgens, sublevels);
                    }
                }
            }
            return sum;
        }

        private double[] anova_effect_(int[] effgens)
        {

            int[] genlevels = new int[effgens.Length];
            int df = 1;
            for (int factno = 0; factno < effgens.Length; factno++)
            {
                FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(effgens[factno]);
                genlevels[factno] = FI.m_nlevels;
                df *= (FI.m_nlevels - 1);
            }
            Permutations perm = new Permutations(effgens.Length, genlevels);
            double[,] genf2_levelperms = perm.getAllPermutations();

            double sum = 0;
            for (int permno = 0; permno < genf2_levelperms.GetLength(0); permno++)
            {
                for (int k = 0; k < effgens.Length; k++)
                    genlevels[k] = (int)genf2_levelperms[permno, k] == -1 ? 0 : (int)genf2_levelperms[permno, k];
                double k_sum = anova_effectn(effgens, genlevels);
                sum += k_sum * k_sum;
            }

            int[] g2ymap = new int[m_nfacts];
            for (int k = 0; k < m_nfacts; k++)
                g2ymap[k] = 0;
            for (int k = 0; k < effgens.Length; k++)
                g2ymap[effgens[k]] = 1;
            int splittotal = 1;
            for (int k = 0; k < m_nfacts; k++)
            {
                if (g2ymap[k] == 0)
                {
                    FactorAnova FI = (FactorAnova)m_factorInfo.GetValue(k);
                    splittotal *= FI.m_nlevels;
                }
            }
            sum *= (m_nYdups * splittotal);

            double msb = sum / df;
            double[] ret = { sum, df, msb, 0, 0};
            return ret;
        }

    }
}
