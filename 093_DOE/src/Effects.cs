using System;
using System.Collections;
using System.Linq;

using Mcd = MathCore.DataPrv.Matrix;

namespace DOE
{
    /// <summary>
    /// Builds effect tables for a two-level design: average response at each level of a factor,
    /// interaction or block, and the difference between the two averages.
    /// </summary>
    public class Effects : DoeAnlyz
    {
        private Mcd.MatVal m_T;

        public Effects()
        {
        }

        /// <summary>
        /// Runs repeated in A are collapsed into one row, and their responses in Y are averaged,
        /// before any effect is computed.
        /// </summary>
        public Effects(Mcd.MatVal A, Mcd.MatVal Y)
        {
            ArrayList duplicates = FindDuplicates(A);

            m_A = removeDuplicateRuns(A, duplicates);
            m_Y = averageDuplicateRuns(Y, duplicates, out m_nobsrv);

            // A carries two columns and one row beyond the factors and runs, so they are taken off
            // here. For example, a 4 x 6 matrix gives 4 factors and 3 runs.
            m_nfacts = (int)A.Cols - 2;
            m_nruns = (int)m_A.Rows - 1;

            bool dummy;
            // Every run needs at least one observation, otherwise its average response would be
            // undefined.
            if (!analyzeObservations(out dummy))
            {
                Mpl.Run.AppException.Raise("must have at least one observation per run", 2);
            }

            // Factor levels and per-level averages must be prepared here, because every table
            // method reads them from m_factorInfo.
            setupMainFactors(true);
        }

        // computes and reports all the base experiment
        // effects in a table format appropriate for
        // printing
        //
        // blocks are printed last if two are
        // present in the table.
        public bool effectsTable(out Mcd.MatVal table, string effects)
        {
            // to ease string search
            effects = effects.ToUpper();

            // ridx is 1 only when exactly two blocks exist, so it adds a single extra row to the
            // table.
            int ridx = 0;
            if (effects.Contains("BLOCKS"))
            {
                BlocksInfo();
                if (m_nblocks > 2)
                {
                    // The block row reports only the means of block 0 and block 1, so more than
                    // two blocks cannot be shown.
                    Mpl.Run.AppException.Raise("this function supports at most 2 blocks", 1);
                }

                // block effect counts as a row
                if (m_nblocks == 2)
                    ridx = 1;

                // The word BLOCKS is stripped out so that the generator checks below see only
                // factor letters.
                effects = effects.Replace("BLOCKS", "");
            }

            // all valid main factors and interactions (all the rest)
            string[] effs = effects.Split(new char[] { ' ', ',', '\t', ':', ';' },
                                          StringSplitOptions.RemoveEmptyEntries);
            // The names are upper-cased again, although the whole string was already upper-cased
            // above.
            int i = 0;
            foreach (string effect in effs)
                effs[i++] = effect.ToUpper();

            if (!m_utils.verifyGens(m_nfacts, effs))
            {
                Mpl.Run.AppException.Raise("invalid effect", 3);
            }

            if (!m_utils.verifyUniqueGens(m_nfacts, effs))
            {
                Mpl.Run.AppException.Raise("invalid or non unique effect", 3);
            }

            // Rows are one header, one row per requested effect, and an optional block row. The
            // table has four columns: name, (-) average, (+) average and difference.
            table = new Mcd.MatVal(effs.Length + 1 + ridx, 4);
            // The private helpers write into m_T, so it must point at the new table before they
            // are called.
            m_T = table;

            // table header - factors display order as entered
            effectsTable(false);

            // column for each defined level
            // for main factors the avg[sum(y)/n] response for each level
            // for intraction terms the avg[sum(y)/n] response with
            // each level of the interaction
            int row = interactionsEffects(effs);
            // The block row goes after the last effect row, which is the row index that
            // interactionsEffects returns.
            if (ridx > 0)
                addBlocksRow(row);

            return true;
        }

        // similar to above but factors are printed in order
        // of increasing interaction
        public bool effectsTable(out Mcd.MatVal table, int order)
        {
            // An order of 1 or less adds no interaction rows, so only the main factors are listed.
            if (order > m_nfacts)
            {
                Mpl.Run.AppException.Raise("invalid interaction order", 3);
            }

            // numebr of interaction terms for this order
            int nterms = 0;

            // This counts interaction terms of order 2 up to order. For example, 4 factors at
            // order 3 give C(4,2) + C(4,3) = 6 + 4 = 10 terms.
            for (int i = 2; i <= order; i++)
            {
                nterms += Utils.combination(m_nfacts, i);
            }

            // The block count must be known before sizing, because a block row adds one more row
            // to the table.
            BlocksInfo();
            if (m_nblocks > 2)
            {
                Mpl.Run.AppException.Raise("this function supports at most 2 blocks", 1);
            }

            int ridx = 0;
            if (m_nblocks == 2)
                ridx = 1;

            // number of factors (n) +
            // number of interaction 2-way,...,n-way (sum (n choose r) = nterms) +
            // table header row (1) +
            // block row (1 or 0)
            table = new Mcd.MatVal(m_nfacts + nterms + 1 + ridx, 4);
            m_T = table;

            // table header - factors in increasing order
            effectsTable(true);

            // column for each defined level
            // for main factors the avg[sum(y)/n] response for each level
            // for intraction terms the avg[sum(y)/n] response with
            // each level of the interaction
            int row  = interactionsEffects(order);
            if (ridx > 0)
                addBlocksRow(row);

            return true;
        }

        /// <summary>
        /// The difference column is the mean of block 1 minus the mean of block 0, which matches
        /// the (+) - (-) convention of the factor rows.
        /// </summary>
        private void addBlocksRow(int idx)
        {
            m_T[idx, 0] = "Blocks";
            m_T[idx, 1] = m_blockmean[0];
            m_T[idx, 2] = m_blockmean[1];
            m_T[idx, 3] = m_blockmean[1] - m_blockmean[0];
        }

        /// <summary>
        /// Fills the header row, and the main factor rows 1..m_nfacts when doMain is true. The
        /// string-list overload passes false because its main factors come from the user's list.
        /// </summary>
        private void effectsTable(bool doMain)
        {
            m_T[0, 0] = "Factor";
            m_T[0, 1] = "(-) Avg";
            m_T[0, 2] = "(+) Avg";
            m_T[0, 3] = "(+) - (-)";

            if (doMain)
            {
                for (int i = 1; i <= m_nfacts; i++)
                {
                    FactorInfo fo = (FactorInfo)m_factorInfo.GetValue(i - 1);

                    m_T[i, 0] = string.Copy(fo.m_name);
                    m_T[i, 1] = fo.m_avgRlev[0];
                    m_T[i, 2] = fo.m_avgRlev[1];
                    m_T[i, 3] = fo.m_avgRlev[1] - fo.m_avgRlev[0];
                }
            }
        }

        // effect of interaction will be ;
        // avg(y).(+) - avg(y).(-)
        // where :
        // avg(y).(+) is avg(y) for + levels of all factors in interaction effect
        // and
        // avg(y).(-) is avg(y) for - levels of all factors in interaction effect
        private double[] interactionEffect(int[] fctrs)
        {
            // A temporary factor holds the interaction column, so that setupFactor can average it
            // the same way as a main factor.
            FactorInfo fo = new FactorInfo();

            // given interaction effect over all levels
            // of each factor in term, the sign of the experiment result
            // is determined by the product of each factor level

            // anyway, this routine implementation is restricted to two
            // level design only
            double[] runLevel = new double[m_nruns];
            for (int r = 0; r < m_nruns; r++)
            {
                // The interaction level of a run is the product of its factors' coded levels. For
                // example, (-1)(+1)(-1) = +1 puts the run in the (+) group.
                runLevel[r] = 1;

                for (int i = 0; i < fctrs.Length; i++)
                {
                    FactorInfo f = (FactorInfo)m_factorInfo.GetValue(fctrs[i]);
                    // This assumes coded levels of plus or minus 1. Other level values would not
                    // produce two groups.
                    runLevel[r] *= f.m_levels[f.m_runlev[r]];
                }
            }

            fo.m_name = "";
            for (int i = 0; i < fctrs.Length; i++)
            {
                FactorInfo f = (FactorInfo)m_factorInfo.GetValue(fctrs[i]);
                fo.m_name += f.m_name;
            }

            // The returned values take index 0 as the (-) average and index 1 as the (+) average.
            setupFactor(runLevel, fo, true);

            return new double[] { fo.m_avgRlev[0],
                                  fo.m_avgRlev[1],
                                  fo.m_avgRlev[1] - fo.m_avgRlev[0] };
        }

        // (copy from above but prints main factors and interactions in
        // increasing factor numbers and increasing interaction-order)
        private int interactionsEffects(int order)
        {
            // number of factors (n) +
            // table header - factors in increasing order
            int rows = m_nfacts + 1;
            // Rows already account for the header and the m_nfacts main factor rows that
            // effectsTable(true) wrote, so interactions start right after them.
            if (order < 2)
                return rows;

            int[] fctrs = new int[m_nfacts];
            for (int i = 0; i < m_nfacts; i++)
                fctrs[i] = i;

            // string to combine, it has nfacts number of symbolic
            // characters x, y, ... in ascending order
            string sfctrs = "";
            // The factor indices are turned into letters, which Combinations then enumerates.
            m_utils.getGenName(fctrs, out sfctrs);

            // print effects in order of increasing interaction term
            // first print main factors and then interactions in ascending
            // factor - number and interaction order number
            Combinations c = new Combinations(sfctrs.GetEnumerator());

            // get all combinations of facotrs,
            // combs[0] -> x, y, ...
            // combs[1] -> xy, xz,...
            // .
            // .
            Array combs = c.getAllCombinations();

            // if order == 1 only main facotr will be reported
            // in a given order
            for (int i = 1; i < order; i++)
            {
                // The loop starts at combs[1], the two-factor terms, because main factors were
                // already written. Index i holds the terms with i+1 factors.
                foreach (string[] s in (Array)combs.GetValue(i))
                {
                    string effect = m_utils.getName(s);
                    // interaction vector of facotr indices
                    m_utils.getGenIndices(effect, out fctrs);

                    double[] n = null;

                    // interaction effect
                    n = interactionEffect(fctrs);

                    // factor name - as entered by the user
                    m_T[rows, 0] = string.Copy(effect);
                    m_T[rows, 1] = n[0];
                    m_T[rows, 2] = n[1];
                    m_T[rows, 3] = n[2];

                    rows++;
                }
            }

            return rows;
        }

        // Copy from above but support independent sort of interaction effects
        // it is assumed that main factors preceede all other interactions
        private int interactionsEffects(string[] effects)
        {
            // With an empty list only the header row exists, so the next free row is 1.
            if (effects.Length == 0)
                return 1;

            int rows = 1;
            foreach (string e in effects)
            {
                // blocks effect was fileterd out,
                // so these are either main or interaction effecs
                // only
                int[] fctrs;

                // interaction vector of facotr indices
                m_utils.getGenIndices(e, out fctrs);

                double[] n = null;

                // interaction effect
                n = interactionEffect(fctrs);

                // factor name - as entered by the user
                m_T[rows, 0] = string.Copy(e);
                m_T[rows, 1] = n[0];
                m_T[rows, 2] = n[1];
                m_T[rows, 3] = n[2];

                rows++;
            }

            return rows;
        }

        /// <summary>
        /// Parts after '=' are dropped and spaces are removed, so the name stays short enough for
        /// the table label.
        /// </summary>
        private string FactorLabel(int f)
        {
            string flbl = ((FactorInfo)m_factorInfo.GetValue(f)).m_name;
            // this is a quantitive factor with a single level
            if (flbl.Contains("="))
            {
                flbl = flbl.Substring(0, flbl.IndexOf('='));
            }

            return flbl.Replace(" ", "");
        }

        /// <summary>
        /// Joins the factor names with '.', for example "Temp.Time" for a two-factor interaction.
        /// </summary>
        private string FactorLabel(int[] f)
        {
            string flbl = null;

            for (int i = 0; i < f.Length; i++)
            {
                flbl += FactorLabel(f[i]);
                if (i < (f.Length - 1))
                    flbl += ".";
            }

            return flbl;
        }

        private string FactorLabel(string factor)
        {
            int[] fctrs;
            m_utils.getGenIndices(factor, out fctrs);

            return FactorLabel(fctrs);
        }

        // build and return a 2 column matrix
        // where column 1 holds a block number and column 2 holds
        // the effect of this block
        private Mcd.MatVal general_block_effect()
        {
            // This refreshes m_blockmean and m_nblocks before reading them.
            BlocksInfo();

            Mcd.MatVal M = new Mcd.MatVal(m_nblocks + 1, 2);

            M[0, 0] = "Block";
            M[0, 1] = "Effect";

            for (int i = 0; i < m_nblocks; i++)
            {
                // A block effect is its deviation from the grand mean m_gavg.
                double e = m_blockmean[i] - m_gavg;
                // note off by one
                M[i + 1, 0] = (double)(i + 1);
                M[i + 1, 1] = e;
            }

            return M;
        }

        // for each factor build and return a 2 column matrix
        // where column 1 holds a factor leve and column 2 holds
        // the effect of this level. Exclude blocks
        private Mcd.MatVal general_main_effect(string factor)
        {
            // The factor string must be one letter known to charMap, which maps it to a factor
            // index.
            int f = m_utils.charMap[factor];
            FactorInfo fo = (FactorInfo)m_factorInfo.GetValue(f);

            Mcd.MatVal M = new Mcd.MatVal(fo.m_nlevels + 1, 2);

            M[0, 0] = "Level of " + fo.m_name;
            M[0, 1] = "Effect of " + fo.m_name;

            for (int i = 0; i < fo.m_nlevels; i++)
            {
                if (fo.m_strlvls)
                {
                    M[i + 1, 0] = string.Copy(fo.m_idx2str[i]);
                }
                else
                {
                    double lev = fo.m_levels[i];
                    M[i + 1, 0] = lev;
                }

                // A main effect at a level is that level's average response minus the grand mean.
                // For example, a level average of 12 with a grand mean of 10 gives an effect of 2.
                double effect = fo.m_avgRlev[i] - m_gavg;
                M[i + 1, 1] = effect;
            }

            return M;
        }

        // This also deals with 2-way interactions and higher
        private Mcd.MatVal general_interaction_effect(string factor)
        {
            // A single letter is a main factor, so it goes to the simpler main effect table.
            if (factor.Length == 1)
            {
                return general_main_effect(factor);
            }

            int[] fctrs;
            m_utils.getGenIndices(factor, out fctrs);

            int[] nlevels = new int[fctrs.Length];
            for (int i = 0; i < fctrs.Length; i++)
                nlevels[i] = ((FactorInfo)m_factorInfo.GetValue(fctrs[i])).m_nlevels;

            // Each row is one combination of level indices, one column per factor in the term. A
            // -1 entry marks a level that does not exist for that factor.
            double[,] allLevelsPermutaitons =
                new Permutations(fctrs.Length, nlevels).
                                        getAllPermutations();

            // if there are invalid levels e.g. for unbalanced designs
            // the permutation algo. will fill up these levels with -1
            // count this number here and allocate exact sized matrix
            // in the result
            int nInvalidLevels = 0;

            // for each factor build and return a (fctrs.lehgth + 1) column matrix
            // where columns 1 ...  fctrs.length holds a factor levels
            // and the last column holds the interaction effect at that level
            Mcd.MatVal M = new Mcd.MatVal(allLevelsPermutaitons.GetLength(0) + 1,
                                             fctrs.Length + 1);
            for (int i = 0; i < fctrs.Length; i++)
            {
                M[0, i] = "Level of " + FactorLabel(fctrs[i]);
            }
            M[0, fctrs.Length] = "Effect of " + FactorLabel(fctrs);

            int[] fctLevelIdx = new int[fctrs.Length];
            for (int i = 0; i < allLevelsPermutaitons.GetLength(0); i++)
            {
                double intTerm = 0;

                //  accumulate y.(-,-, ...)
                //             y.(-,+, ...)
                //             y.(+,-, ...)
                //             y.(+,+, ...)
                double avgy = 0;
                int ney = 0;

                for (int r = 0; r < m_nruns; r++)
                {
                    // get y.(-,-, ...) or ...
                    bool laymaninterm = true;
                    for (int j = 0; j < fctrs.Length; j++)
                    {
                        // for this interaction in this run
                        // each level is such that nlevels(factor) + 1,
                        // so deal with applying this restriction here
                        FactorInfo f = (FactorInfo)m_factorInfo.GetValue(fctrs[j]);
                        double L = f.m_levels[f.m_runlev[r]];

                        // A -1 level is read as index 0, so the run matching below does not index
                        // out of range.
                        fctLevelIdx[j] = (int)((allLevelsPermutaitons[i, j] == -1) ?
                                                                        0 : allLevelsPermutaitons[i, j]);

                        if (f.m_levels[fctLevelIdx[j]] != L)
                        {
                            laymaninterm = false;
                            break;
                        }
                    }

                    // compute avg(y) for this interaction term
                    // of the form y.(--...)
                    if (laymaninterm)
                    {
                        ney++;
                        avgy += m_runInfo[r].m_avg;
                    }
                }

                // A level combination with no runs cannot be averaged. Skipping it leaves a gap,
                // which the row offset nInvalidLevels closes.
                if (!(ney > 0))
                {
                    nInvalidLevels++;
                    continue;
                }

                avgy /= ney;

                // done with y.--
                // compute the interaction term as in page 330
                // effect_ABC == 1/2 {y.--- + y.--+ ... + y.+++} - ybar
                double effect = 0;

                // compute the interaction effect for this term at this level
                double ys = 0;
                for (int j = 0; j < fctrs.Length; j++)
                {
                    FactorInfo f = (FactorInfo)m_factorInfo.GetValue(fctrs[j]);
                    // This sums the main effects of each factor at its level in this combination.
                    ys += f.m_avgRlev[fctLevelIdx[j]] - m_gavg;
                }

                // The interaction effect is the cell mean minus the grand mean and minus the main
                // effects. For example, a cell mean of 15, grand mean of 10 and main effects of 2
                // and 1 give 15 - 10 - 3 = 2.
                effect = avgy - m_gavg - ys;

                // if a given level is invalid there will be zeros
                M[i + 1 - nInvalidLevels, fctrs.Length] = effect;
                // column index for factors correspond to the order od gen in M
                for (int gidx = 0; gidx < fctrs.Length; gidx++)
                {
                    FactorInfo f = (FactorInfo)m_factorInfo.GetValue(fctrs[gidx]);

                    if (f.m_strlvls)
                    {
                        M[i + 1 - nInvalidLevels, gidx] = string.Copy(f.m_idx2str[fctLevelIdx[gidx]]);
                    }
                    else
                    {
                        double lev = f.m_levels[fctLevelIdx[gidx]];
                        M[i + 1 - nInvalidLevels, gidx] = lev;
                    }
                }
            }

            // exlcude invalid levels from Mpl array view
            M.Data.m_rows = M.Rows - nInvalidLevels;

            return M;
        }

        public Mcd.MatVal get_general_effect(string factor)
        {
            // to ease string search
            factor = factor.ToUpper();
            int ridx = 0;

            if (factor.Contains("BLOCKS"))
            {
                ridx = 1;
                factor = factor.Replace("BLOCKS", "");
            }

            // all valid main factors and interactions (all the rest)
            string[] facs = factor.Split(new char[] { ' ', ',', '\t', ':', ';' },
                                            StringSplitOptions.RemoveEmptyEntries);
            // Duplicate or unknown terms raise an error before any matrix is built.
            if (!m_utils.verifyUniqueGens(m_nfacts, facs))
            {
                Mpl.Run.AppException.Raise("invalid or non unique effect", 3);
            }

            // block effect as a single factor - return matrix 2*(nblock + 1)
            if ((facs.Length == 0) && (ridx == 1))
            {
                return general_block_effect();
            }

            // main factor effect as a single factor - return matrix 2*(factor-levels + 1)
            if ((facs.Length == 1) && (ridx == 0))
            {
                return general_interaction_effect(facs[0]);
            }

            // generate a 2 level matrix 2.k(factors)
            // factor + effect*
            // *effect at a given level
            Mcd.MatVal Me = new Mcd.MatVal(facs.Length + ridx + 1, 2);
            Me[0, 0] = "Factor";
            Me[0, 1] = "Effects";

            Mcd.MatVal Mr = null;
            if (ridx == 1)
            {
                Mr = general_block_effect();
                Me[1, 0] = "Blocks";
                Me[1, 1] = Mr;
            }

            int r = ridx + 1;
            foreach (string f in facs)
            {
                Mr = general_interaction_effect(f);
                // zeros for factor skipped in
                // this is an incomplete factorial
                if (Mr.Rows == 1)
                    continue;

                Me[r, 0] = string.Copy(FactorLabel(f));
                Me[r, 1] = Mr;

                r++;
            }

            // disreagrd last empty rows
            Me.Data.m_rows = r;

            return Me;
        }

        // summarizes interaction effects
        public Mcd.MatVal get_general_effect(int order)
        {
            // Unlike effectsTable(int), this overload includes main factors, so order must be at
            // least 1.
            if (order < 1 || order > m_nfacts)
            {
                Mpl.Run.AppException.Raise("invalid interaction order", 3);
            }

            // all facotrs, interaction

            int[] fctrs = new int[m_nfacts];
            for (int i = 0; i < m_nfacts; i++)
                fctrs[i] = i;

            // string to combine, it has nfacts number of symbolic
            // characters x, y, ... in ascending order
            string sfctrs = "";
            m_utils.getGenName(fctrs, out sfctrs);

            // print effects in order of increasing interaction term
            // first print main factors and then interactions in ascending
            // factor - number and interaction order number
            Combinations c = new Combinations(sfctrs.GetEnumerator());

            // get all combinations of facotrs,
            // combs[0] -> x, y, ...
            // combs[1] -> xy, xz,...
            // .
            // .
            Array combs = c.getAllCombinations();

            int nterms = 0;
            // Terms of order 1 through order are counted. For example, 3 factors at order 2 give 3
            // + 3 = 6 rows plus the header.
            for (int i = 1; i <= order; i++)
            {
                nterms += Utils.combination(m_nfacts, i);
            }

            // number of 2 level matrices = combination(r,nterms), r = 0..nterms-1
            Mcd.MatVal Me = new Mcd.MatVal(nterms + 1, 2);
            Me[0, 0] = "Factor";
            Me[0, 1] = "Effects";

            Mcd.MatVal Mr = null;
            int k = 1;
            // combs index i holds the terms with i+1 factors, so this loop covers orders 1 through
            // order.
            for (int i = 0; i < order; i++)
            {
                foreach (string[] s in (Array)combs.GetValue(i))
                {
                    string effect = m_utils.getName(s);

                    // handles main factors and interactions
                    Mr = general_interaction_effect(effect);
                    // zeros for factor skipped in
                    // this is an incomplete factorial
                    if (Mr.Rows == 1)
                        continue;

                    Me[k, 0] = string.Copy(FactorLabel(effect));
                    Me[k, 1] = Mr;

                    k++;
                }
            }

            // disreagrd last empty rows
            Me.Data.m_rows = k;

            return Me;
        }
    }
}
