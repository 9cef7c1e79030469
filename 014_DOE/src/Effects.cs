/*
 * Computes factor effects from a design matrix A and responses Y, after merging duplicate runs and
 * averaging their responses. effectsTable fills a four-column low/high contrast table in m_T,
 * either for chosen terms or for all terms up to an interaction order. It adds a Blocks row when
 * there are exactly two blocks. get_general_effect builds nested tables of per-level effects
 * measured from the grand average, with interaction cells corrected for their main effects. Both
 * paths read the per-factor and per-run averages prepared by the constructor, and use BlocksInfo
 * for block means.
 */
using System;
using System.Collections;
using Lorrevex;

namespace DOE
{
    public class Effects : DoeAnlyz
    {
        private MatVal m_T;        

        public Effects() { }

        public Effects(MatVal A, MatVal Y)
        {
            // Duplicate rows are removed from A and their Y values averaged using the same index
            // list, so rows of m_A and m_Y stay aligned.
            ArrayList dupIdx = FindDuplicates(A);
            m_A = removeDuplicateRuns(A, dupIdx);
            m_Y = averageDuplicateRuns(Y, dupIdx, out m_nobsrv);
            // The counts leave out two non-factor columns of A and the header row of m_A.
            m_nfacts = A.Cols - 2;
            m_nruns = m_A.Rows - 1;

            bool replicates = false;
            if (!analyzeObservations(out replicates))
            {
                Mpl.Run.AppException.Raise("must have at least one observation per run", Mpl.Run.AppException.Fatal.singleRun);
            }

            // The table methods read the factor and run averages computed here.
            setupMainFactors(true);
        }

        public bool effectsTable(out MatVal table, string effects)
        {
            effects = effects.ToUpper();
            int nBlocks = 0;
            // BLOCKS is matched after upper-casing and then removed, so the rest parses as
            // generator words; "ab blocks" leaves "AB ".
            if (effects.Contains("BLOCKS"))
            {
                BlocksInfo();
                if (m_nblocks > 2)
                {
                    Mpl.Run.AppException.Raise("this function supports at most 2 blocks", Mpl.Run.AppException.Fatal.userError);
                }
                // A low/high contrast exists only with exactly two blocks, so only then is one
                // extra row reserved.
                if (m_nblocks == 2)
                {
                    nBlocks = 1;
                }
                effects = effects.Replace("BLOCKS", "");
            }
            char[] delimiterChars = { ' ', ',', '\t', ':', ';' };
            string[] effs = effects.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            int k = 0;
            foreach (string s in effs)
            {
                effs[k++] = s.ToUpper();
            }

            if (!m_utils.verifyGens(m_nfacts, effs))
            {
                Mpl.Run.AppException.Raise("invalid effect", Mpl.Run.AppException.Fatal.systemIntegrity);
            }
            if (!m_utils.verifyUniqueGens(m_nfacts, effs))
            {
                Mpl.Run.AppException.Raise("invalid or non unique effect", Mpl.Run.AppException.Fatal.systemIntegrity);
            }
            // Header row, one row per requested effect, and the optional Blocks row.
            table = new MatVal(effs.Length + 1 + nBlocks, 4);
            table.m_dim = Dim.identity;
            m_T = table;
            // Passing false writes only the header, because interactionsEffects(effs) fills the
            // requested terms starting at row 1.
            effectsTable(false);
            // The returned index is the first free row, which is where the Blocks row goes.
            int idx = interactionsEffects(effs);
            if (nBlocks == 1)
            {
                addBlocksRow(idx);
            }
            return true;
        }

        public bool effectsTable(out MatVal table, int order)
        {
            if (order > m_nfacts)
            {
                Mpl.Run.AppException.Raise("invalid interaction order", Mpl.Run.AppException.Fatal.systemIntegrity);
            }

            int nevents = 0;
            // Counts interaction terms of sizes 2 through order; with 4 factors and order 3 this
            // is C(4,2)+C(4,3)=6+4=10, giving 4+10+1 rows plus any Blocks row.
            for (int i = 2; i <= order; i++) //i = 1 for main effects
            {
                nevents += Utils.combination(m_nfacts, i);
            }

            BlocksInfo();
            if (m_nblocks > 2)
            {
                Mpl.Run.AppException.Raise("this function supports at most 2 blocks", Mpl.Run.AppException.Fatal.userError);
            }
            int nBlocks = 0;
            if (m_nblocks == 2)
            {
                nBlocks = 1;
            }

            table = new MatVal(m_nfacts + nevents + 1 + nBlocks, 4);
            table.m_dim = Dim.identity;
            m_T = table;

            //main effect
            effectsTable(true);

            //interactions
            int idx = interactionsEffects(order);
            if (nBlocks == 1)
            {
                addBlocksRow(idx);
            }
            return true;
        }

        private void addBlocksRow(int idx)
        {
            m_T[(uint)idx, 0] = new StrVal("Blocks");
            // The first block's mean fills the (-) column and the second block's mean the (+)
            // column, matching the factor rows' layout.
            m_T[(uint)idx, 1, m_blockmean[0]] = m_Ydim;
            m_T[(uint)idx, 2, m_blockmean[1]] = m_Ydim;
            m_T[(uint)idx, 3, m_blockmean[1] - m_blockmean[0]] = m_Ydim;
        }

        private void effectsTable(bool doMain)
        {
            m_T[0, 0] = new StrVal("Factor");
            m_T[0, 1] = new StrVal("(-) Avg");
            m_T[0, 2] = new StrVal("(+) Avg");
            m_T[0, 3] = new StrVal("(+) - (-)");

            if (doMain)
            {
                for (int i = 1; i <= m_nfacts; i++)
                {
                    FactorInfo fi = (FactorInfo)m_factorInfo.GetValue(i - 1);
                    m_T[(uint)i, 0] = new StrVal(fi.m_name);
                    // Each row holds the response average at the factor's first and second level
                    // and their difference, each written with the response dimension m_Ydim.
                    m_T[(uint)i, 1, fi.m_avgRlev[0]] = m_Ydim;
                    m_T[(uint)i, 2, fi.m_avgRlev[1]] = m_Ydim;
                    m_T[(uint)i, 3, fi.m_avgRlev[1] - fi.m_avgRlev[0]] = m_Ydim;
                }
            }
        }

        /// <summary>
        /// The interaction column is the product of the member factors' level values in each run,
        /// so A=-1 and B=+1 give -1. setupFactor then treats that column as a new factor, and its
        /// two level averages and their difference form the contrast.
        /// </summary>
        private double[] interactionEffect(int[] f)
        {
            FactorInfo fw = new FactorInfo();
            double[] run = new double[m_nruns];
            int r, fctr;
            FactorInfo fx;
            for (r = 0; r < m_nruns; r++)
            {
                run[r] = 1.0;
                for (fctr = 0; fctr < f.Length; fctr++)
                {
                    fx = (FactorInfo)m_factorInfo.GetValue(f[fctr]);
                    run[r] *= fx.m_levels[fx.m_runlev[r]];
                }
            }
            fw.m_name = "";
            int k;
            FactorInfo fz;
            for (k = 0; k < f.Length; k++)
            {
                fz = (FactorInfo)m_factorInfo.GetValue(f[k]);
                fw.m_name += fz.m_name;
            }
            setupFactor(run, fw, true);
            double[] v = new double[3];
            v[0] = fw.m_avgRlev[0];
            v[1] = fw.m_avgRlev[1];
            v[2] = fw.m_avgRlev[1] - fw.m_avgRlev[0];

            return v;
        }

        private int interactionsEffects(int order)
        {
            // Below order 2 there are no interactions, so the next free row is the one just after
            // the main-effect rows.
            if (order < 2)
            {
                return m_nfacts + 1;
            }
            int[] f = new int[m_nfacts];
            int i;
            for (i = 0; i < m_nfacts; i++)
            {
                f[i] = i;
            }
            string genName = "";
            // Builds one name from every factor's letter so Combinations can enumerate subsets of
            // the factor letters.
            m_utils.getGenName(f, out genName);

            Combinations idxComb = new Combinations(genName.GetEnumerator());
            Array allcomb = idxComb.getAllCombinations();

            int cidx = m_nfacts + 1; //main effect index + 1
            // allcomb index k holds the (k+1)-factor combinations, as the callers' row counts
            // assume, so k from 1 to order-1 covers pairs up to order-sized terms.
            for (int k = 1; k < order; k++)
            {
                Array v = (Array)allcomb.GetValue(k);
                IEnumerator a = v.GetEnumerator();
                while (a.MoveNext())
                {
                    string[] kk = (string[])a.Current;
                    string ng = m_utils.getName(kk);
                    m_utils.getGenIndices(ng, out f);
                    double[] avg = null;
                    avg = interactionEffect(f);
                    m_T[(uint)cidx, 0] = new StrVal(ng);
                    m_T[(uint)cidx, 1, avg[0]] = m_Ydim;
                    m_T[(uint)cidx, 2, avg[1]] = m_Ydim;
                    m_T[(uint)cidx, 3, avg[2]] = m_Ydim;
                    cidx++;
                }
            }
            // Returns the next free row, used for the Blocks row.
            return cidx;
        }

        private int interactionsEffects(string[] effects)
        {
            if (effects.Length == 0)
            {
                // With no requested terms, the first data row stays free.
                return 1;
            }

            int idx = 1;
            foreach (string factor in effects)
            {
                int[] f;
                m_utils.getGenIndices(factor, out f);
                double[] avg = null;
                avg = interactionEffect(f);
                m_T[(uint)idx, 0] = new StrVal(factor);
                m_T[(uint)idx, 1, avg[0]] = m_Ydim;
                m_T[(uint)idx, 2, avg[1]] = m_Ydim;
                m_T[(uint)idx, 3, avg[2]] = m_Ydim;
                idx++;
            }

            return idx;
        }

        private string FactorLabel(int f)
        {
            string fname = ((FactorInfo)m_factorInfo.GetValue(f)).m_name;
            // A name like "A = Temp" becomes "A": text from the first '=' on is dropped, then
            // spaces are removed.
            if (fname.Contains("="))
            {
                fname = fname.Substring(0, fname.IndexOf("="));
            }
            return fname.Replace(" ", "");
        }

        private string FactorLabel(int[] f)
        {
            // Starts null and is built by +=, joining members with '.' as in "A.B"; an empty array
            // returns null.
            string lbl = null;
            for (int k = 0; k < f.Length; k++)
            {
                lbl += FactorLabel(f[k]);
                if (k < f.Length - 1)
                {
                    lbl += ".";
                }
            }
            return lbl;
        }

        private string FactorLabel(string factor)
        {
            int[] f;
            m_utils.getGenIndices(factor, out f);
            return FactorLabel(f);
        }

        private MatVal general_block_effect()
        {
            BlocksInfo();
            MatVal result = new MatVal(m_nblocks + 1, 2);
            result.m_dim = Dim.identity;
            result[0, 0] = new StrVal("Block");
            result[0, 1] = new StrVal("Effect");
            for (int k = 0; k < m_nblocks; k++)
            {
                // A block's effect is its mean minus the grand average, and rows are labelled with
                // 1-based block numbers.
                double avg = m_blockmean[k] - m_gavg;
                result[(uint)k + 1, 0] = (double)(k + 1);
                result[(uint)k + 1, 1, avg] = m_Ydim;
            }
            return result;
        }

        private MatVal general_main_effect(string factor)
        {
            // factor must be a single letter in charMap; each level row is labelled with the level
            // text, or with the numeric level and the factor's unit.
            int idx = m_utils.charMap[factor];
            FactorInfo fi = (FactorInfo)m_factorInfo.GetValue(idx);
            MatVal result = new MatVal(fi.m_nlevels + 1, 2);
            result.m_dim = Dim.identity;
            result[0, 0] = new StrVal("Level of " + fi.m_name);
            result[0, 1] = new StrVal("Effect of " + fi.m_name);

            for (int i = 0; i < fi.m_nlevels; i++)
            {
                if (fi.m_strlvls)
                {
                    result[(uint)i + 1, 0] = new StrVal(fi.m_idx2str[i]);
                }
                else
                {
                    double lvl = fi.m_levels[i];
                    result[(uint)i + 1, 0, lvl] = fi.m_unit;
                }
                // A level's effect is its response average minus the grand average.
                double avg = fi.m_avgRlev[i] - m_gavg;
                result[(uint)i + 1, 1, avg] = m_Ydim;
            }
            return result;
        }

        private MatVal general_interaction_effect(string factor)
        {
            if (factor.Length == 1)
            {
                return general_main_effect(factor);
            }
            int[] f;
            m_utils.getGenIndices(factor, out f);
            int[] nlevels = new int[f.Length];
            for (int i = 0; i < f.Length; i++)
            {
                nlevels[i] = ((FactorInfo)m_factorInfo.GetValue(f[i])).m_nlevels;
            }

            // keepOldOrder keeps the raw enumeration, so each row is a tuple of level indices with
            // the last factor changing fastest; when every factor has two levels, index 0 comes
            // out as -1.
            Permutations permutations = new Permutations(f.Length, nlevels, true);
            double[,] runs = permutations.getAllPermutations();
            int npruned = 0;
            MatVal result = new MatVal(runs.GetLength(0) + 1, f.Length + 1);
            result.m_dim = Dim.identity;
            for (int i = 0; i < f.Length; i++)
            {
                result[0, i] = new StrVal("Level of " + FactorLabel(f[i]));
            }

            result[0, f.Length] = new StrVal("Effect of " + FactorLabel(f));

            int[] comb = new int[f.Length];
            for (int k = 0; k < runs.GetLength(0); k++)
            {
                double sumRlev = 0.0;
                double avgRlev = 0.0;
                int ncount = 0;
                for (int r = 0; r < m_nruns; r++)
                {
                    bool equal = true;
                    for (int fctr = 0; fctr < f.Length; fctr++)
                    {
                        FactorInfo fi = (FactorInfo)m_factorInfo.GetValue(f[fctr]);
                        double runlev = fi.m_levels[fi.m_runlev[r]];
                        // Maps that -1 back to index 0 so it can index m_levels; runs are matched
                        // by level value, not by index.
                        comb[fctr] = (int)(runs[k, fctr] == -1 ? 0 : runs[k, fctr]);
                        double lev = fi.m_levels[comb[fctr]];
                        if (lev != runlev)
                        {
                            equal = false;
                            break;
                        }
                    }
                    if (!equal)
                    {
                        continue; //not the run we are looking for
                    }
                    ncount++;
                    // Sums the per-run response means of all runs that fall in this level cell.
                    sumRlev += m_runInfo[r].m_avg;
                }
                // A cell with no runs gets no row, and npruned shifts later rows up so no gaps
                // remain.
                if (ncount == 0)
                {
                    npruned++;
                    continue;
                }
                avgRlev = sumRlev / ncount;

                double sumLevAvg = 0.0;
                for (int fctr = 0; fctr < f.Length; fctr++)
                {
                    FactorInfo fi = (FactorInfo)m_factorInfo.GetValue(f[fctr]);
                    sumLevAvg += (fi.m_avgRlev[comb[fctr]] - m_gavg);
                }
                // The interaction effect is the cell's deviation minus the members' main
                // deviations; with cell 12, grand 10, A level 11 and B level 9 it is
                // 12-10-((11-10)+(9-10))=2.
                double w = avgRlev - m_gavg - sumLevAvg;
                result[(uint)(k + 1 - npruned), (uint)f.Length, w] = m_Ydim;

                for (int fctr = 0; fctr < f.Length; fctr++)
                {
                    FactorInfo fi = (FactorInfo)m_factorInfo.GetValue(f[fctr]);
                    if (fi.m_strlvls)
                    {
                        result[(uint)(k + 1 - npruned), (uint)fctr] = new StrVal(fi.m_idx2str[comb[fctr]]);
                    }
                    else
                    {
                        double lvl = fi.m_levels[comb[fctr]];
                        result[(uint)(k + 1 - npruned), (uint)fctr, lvl] = fi.m_unit;
                    }
                }
            }
            // Trims the unfilled rows left by pruned cells.
            result.Data.m_rows = result.Rows - npruned;
            return result;
        }

        public MatVal get_general_effect(string factor)
        {
            factor = factor.ToUpper();
            int nBlocks = 0;
            // BLOCKS is stripped before parsing, as in effectsTable, but any block count is
            // accepted here because general_block_effect lists every block.
            if (factor.Contains("BLOCKS"))
            {
                nBlocks = 1;
                factor = factor.Replace("BLOCKS", "");
            }

            char[] delimiterChars = { ' ', ',', '\t', ':', ';' };
            string[] factors = factor.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            if (!m_utils.verifyUniqueGens(m_nfacts, factors))
            {
                Mpl.Run.AppException.Raise("invalid or non unique effect", Mpl.Run.AppException.Fatal.systemIntegrity);
            }

            /* only blocks */
            if (factors.Length == 0 && nBlocks == 1)
            {
                return general_block_effect();
            }

            //only factor
            if (factors.Length == 1 && nBlocks == 0)
            {
                return general_interaction_effect(factors[0]);
            }

            // In the nested result, column 1 of each row holds a whole effect table.
            MatVal result = new MatVal(factors.Length + nBlocks + 1, 2);
            result[0, 0] = new StrVal("Factor");
            result[0, 1] = new StrVal("Effects");

            MatVal effect = null;
            if (nBlocks == 1)
            {
                effect = general_block_effect();
                result[1, 0] = new StrVal("Blocks");
                result[1, 1] = effect;
            }
            int idx = nBlocks + 1;
            foreach (string factr in factors)
            {
                effect = general_interaction_effect(factr);
                // A table with one row has only its header, meaning all of its level cells were
                // pruned, so the term is dropped.
                if (effect.Rows == 1) //factor was pruned
                {
                    continue;
                }
                result[(uint)idx, 0] = new StrVal(FactorLabel(factr));
                result[(uint)idx, 1] = effect;
                idx++;
            }

            // Trims the rows reserved for skipped terms.
            result.Data.m_rows = idx;
            return result;
        }

        public MatVal get_general_effect(int order)
        {
            if (order < 1 || order > m_nfacts)
            {
                Mpl.Run.AppException.Raise("invalid interaction order", Mpl.Run.AppException.Fatal.systemIntegrity);
            }

            int[] f = new int[m_nfacts];
            int i;
            for (i = 0; i < m_nfacts; i++)
            {
                f[i] = i;
            }
            string genName = "";
            m_utils.getGenName(f, out genName);

            Combinations idxComb = new Combinations(genName.GetEnumerator());
            Array allcomb = idxComb.getAllCombinations();

            int nevents = 0;
            // Reserves rows for all terms of sizes 1 through order; with 3 factors and order 2
            // that is 3+3=6, plus the header.
            for (int k = 1; k <= order; k++)
            {
                nevents += Utils.combination(m_nfacts, k);
            }

            MatVal result = new MatVal(nevents + 1, 2);
            result[0, 0] = new StrVal("Factor");
            result[0, 1] = new StrVal("Effects");
            MatVal gen_eff = null;
            int idx = 1;
            // k starts at 0 here, so main effects come first, followed by larger interactions.
            for (int k = 0; k < order; k++)
            {
                Array v = (Array)allcomb.GetValue(k);
                IEnumerator a = v.GetEnumerator();
                while (a.MoveNext())
                {
                    string[] kk = (string[])a.Current;
                    string factor = m_utils.getName(kk);
                    gen_eff = general_interaction_effect(factor);
                    if (gen_eff.Rows == 1)
                    {
                        continue; //nodata
                    }
                    result[(uint)idx, 0] = new StrVal(FactorLabel(factor));
                    result[(uint)idx, 1] = gen_eff;
                    idx++;
                }
            }
            result.Data.m_rows = idx;
            return result;
        }
    }
}
