/*
 * Assigns each run of a two-level design matrix to a block, then lays the design out with runs
 * grouped by block. The block generators come from one of two sources: the defaults table, keyed
 * by factor count, run count and block count, or a caller string of generator words. Both
 * constructors then call init to derive the block size. getBlocking evaluates each generator as
 * the product of its factors' columns in a run and maps the resulting sign pattern to a block
 * number. getBlockMatrix uses those block numbers to write a labelled matrix in which each block's
 * runs sit in one contiguous range of rows.
 */
using System;
using System.Collections.Generic;
using Lorrevex;

namespace DOE
{
    public class Blocking : DoeBase
    {
        private string[] m_bgens;
        private double[,] m_dmat;

        public Blocking(double[,] dmat, int nblocks)
        {
            // The defaults are nested by number of factors, then number of runs, then number of
            // blocks, and each failed lookup raises its own error.
            SortedDictionary<int, SortedDictionary<int, SortedDictionary<int, Utils.Gens_level2>>> bdef = m_utils.blockDefaults;

            /* factors and runs in DOE */
            int numFctrs = dmat.GetLength(1);
            int numRuns = dmat.GetLength(0);

            SortedDictionary<int, SortedDictionary<int, Utils.Gens_level2>> perRunsCnt;
            if (bdef.TryGetValue(numFctrs, out perRunsCnt))
            {
                SortedDictionary<int, Utils.Gens_level2> perBlocksCnt;
                if (perRunsCnt.TryGetValue(numRuns, out perBlocksCnt))
                {
                    Utils.Gens_level2 gens;
                    if (perBlocksCnt.TryGetValue(nblocks, out gens))
                    {
                        // Copies the generator words into a new array, so m_bgens does not share
                        // the defaults table's array.
                        m_bgens = new string[gens.m_gens.Length];
                        gens.m_gens.CopyTo(m_bgens, 0);
                        m_nblocks = nblocks;
                        m_dmat = dmat;
                    }
                    else
                    {
                        Mpl.Run.AppException.Raise("invalid number of blocks");
                    }
                }
                else
                {
                    Mpl.Run.AppException.Raise("Blocking not available");
                }
            }
            else
            {
                Mpl.Run.AppException.Raise("defaults not available");
            }

            // init reads m_dmat and m_nblocks, so it must run after they are set.
            init();
        }

        public Blocking(double[,] dmat, string bgens)
        {
            m_dmat = dmat;
            char[] delimiterChars = { ' ', ',', '\t', ':', ';' };
            // Any listed separator splits the words and repeated separators give no empty entries,
            // so "AB, CD" yields two generators.
            m_bgens = bgens.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            int k = 0;
            foreach (string s in m_bgens)
            {
                m_bgens[k++] = s.ToUpper();
            }
            // k generators give 2^k blocks; two generators give 4.
            m_nblocks = 1 << (m_bgens.Length);

            // init runs before verification because verifyGens needs m_nfacts.
            init();
            //verify
            if (!m_utils.verifyGens(m_nfacts, m_bgens))
            {
                Mpl.Run.AppException.Raise("invalid block generators", Mpl.Run.AppException.Fatal.singleRun);
            }
        }

        private void init()
        {
            m_nfacts = m_dmat.GetLength(1);
            m_nruns = m_dmat.GetLength(0);
            // Integer division; with 16 runs and 4 blocks each block owns 4 rows in
            // getBlockMatrix.
            m_blocksz = m_nruns / m_nblocks;
        }

        public int noBlocks { get { return m_nblocks; } }
        public int[] getBlocking()
        {
            // With keepOldOrder the table lists every -1/+1 sign pattern over the generators, with
            // the last generator changing fastest, and a pattern's row index is its block number.
            Permutations permutations = new Permutations(m_bgens.Length, true);
            double[,] runs = permutations.getAllPermutations();
            int[] allrunblock = new int[m_dmat.GetLength(0)];
            for (int r = 0; r < m_dmat.GetLength(0); r++)
            {
                int[] runblock = new int[m_bgens.Length];
                for (int fctr = 0; fctr < m_bgens.Length; fctr++)
                {
                    int[] f;
                    // The generator's letters give column indices, and multiplying those columns'
                    // values in run r gives the generator's level; generator AB on a run with A=-1
                    // and B=+1 gives -1.
                    m_utils.getGenIndices(m_bgens[fctr], out f);
                    int runlev = 1;
                    for (int fgen = 0; fgen < f.Length; fgen++)
                    {
                        runlev *= (int)m_dmat[r, f[fgen]];
                    }
                    runblock[fctr] = runlev;
                }

                // Finds the sign-pattern row equal to this run's pattern; with one generator, -1
                // maps to block 0 and +1 to block 1. A run whose pattern matches no row keeps
                // block 0.
                for (int k = 0; k < runs.GetLength(0); k++)
                {
                    int equal = 1;
                    for (int i = 0; i < runs.GetLength(1); i++)
                    {
                        if (runs[k, i] != runblock[i])
                        {
                            equal = 0;
                            break;
                        }
                    }
                    if (equal == 1)
                    {
                        allrunblock[r] = k;
                    }
                }
            }

            return allrunblock;
        }

        internal override double[,] getDesignMatrix()
        {
            return m_dmat;
        }

        public void getBlockMatrix(out MatVal dmat)
        {
            int[] blocksOrder = getBlocking();

            int[] bcount = new int[m_nblocks];

            // One header row plus one row per run; the columns are run number, block number, then
            // one column per factor.
            dmat = new MatVal(m_nruns + 1, m_nfacts + 2);
            dmat[0, 0] = "Run";
            dmat[0, 1] = "Block";
            for (int i = 0; i < m_nfacts; i++)
            {
                dmat[0, i + 2] = m_utils.icharMap[i];
            }

            for (int b = 0; b < m_nblocks; b++)
            {
                bcount[b] = 0;
            }

            for (int i = 0; i < m_nruns; i++)
            {
                // Block b owns rows starting at b*m_blocksz, and bcount places that block's runs
                // in their original order; with 8 runs in 2 blocks, the first run of block 1 lands
                // at h=4, which is matrix row 5 after the header.
                int bidx = m_blocksz * blocksOrder[i];
                int h = bidx + bcount[blocksOrder[i]]++;
                // m_rarr is a flat column-major buffer in which column c starts at c*Anr, so this
                // writes the 1-based block number into column 1 at row h+1.
                dmat.m_rarr[dmat.Anr + (h + 1) + dmat.Offset] = blocksOrder[i] + 1;
                for (int k = 0; k < m_nfacts; k++)
                {
                    // Column 0 holds the original 1-based run number at the run's grouped row.
                    dmat.m_rarr[(h + 1) + dmat.Offset] = i + 1;
                    dmat.m_rarr[(k + 2) * dmat.Anr + (h + 1) + dmat.Offset] = m_dmat[i, k];
                }
            }
        }
    }
}
