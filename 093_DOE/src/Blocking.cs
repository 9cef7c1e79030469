/*
 * Assigns the runs of a design matrix to blocks and produces a copy of the matrix sorted by block.
 * Generators come either from m_utils.blockDefaults, looked up by factor count, run count and
 * block count, or from a user string in which n generators give 2^n blocks; init then derives the
 * block size. getBlocking evaluates each generator at each run and matches the resulting vector
 * against rows from Permutations, and getBlockMatrix uses those block numbers to reorder the runs
 * into a labelled MatVal.
 */
using System;
using System.Collections.Generic;
using Mpl.Run;
using Lorrevex;

namespace DOE
{
    public class Blocking : DoeBase
    {

        string[] m_bgens; // list of block generators
        /// <summary>
        /// Design matrix with one row per run and one column per factor; it stays unsorted and
        /// getDesignMatrix returns it as is.
        /// </summary>
        double[,] m_dmat;

        /// <summary>
        /// Each of the three lookups can fail on its own and raises its own message; only a full
        /// match sets the generators, block count and matrix before init.
        /// </summary>
        public Blocking(double[,] dmat, int nblocks)
        {
            // look for defaults 
            var defaults = m_utils.blockDefaults;
            int nf = dmat.GetLength(1);
            int nr = dmat.GetLength(0);
            SortedDictionary<int, SortedDictionary<int, Utils.Gens_level2>> gens1;
            if (defaults.TryGetValue(nf, out gens1))
            {
                SortedDictionary<int, Utils.Gens_level2> gens2;
                if (gens1.TryGetValue(nr, out gens2))
                {
                    Utils.Gens_level2 gens3;
                    if (gens2.TryGetValue(nblocks, out gens3))
                    {
                        m_bgens = new string[gens3.m_gens.Length];
                        gens3.m_gens.CopyTo(m_bgens, 0);
                        m_nblocks = nblocks;
                        m_dmat = dmat;
                    }
                    else
                    {
                        AppException.Raise("invalid number of blocks");
                    }
                }
                else
                {
                    AppException.Raise("Blocking not available");
                }
            }
            else
            {
                AppException.Raise("defaults not available");
            }
            init();
        }

        /// <summary>
        /// Example: "ab, ac" becomes AB and AC and gives 4 blocks. init runs before verifyGens
        /// because the check needs m_nfacts.
        /// </summary>
        public Blocking(double[,] dmat, string bgens)
        {
            m_dmat = dmat;
            m_bgens = bgens.Split(new char[] { ' ', ',', '\t', ':', ';' }, StringSplitOptions.RemoveEmptyEntries);
            int sno = 0;
            foreach (string str in m_bgens)
                m_bgens[sno++] = str.ToUpper();
            m_nblocks = 1 << m_bgens.Length;
            init();
            if (!m_utils.verifyGens(m_nfacts, m_bgens))
            {
                AppException.Raise("invalid block generators", 2);
            }
        }

        private  void init()
        {
            m_nfacts = m_dmat.GetLength(1);
            m_nruns = m_dmat.GetLength(0);
            // Integer division: 16 runs in 4 blocks give 4 runs per block.
            m_blocksz = m_nruns / m_nblocks;
        }

        public int noBlocks
        {
            get { return m_nblocks; }
        }

        /// <summary>
        /// A generator's value at a run is the product of that run's entries in the generator's
        /// factor columns. The run's block is the index of the Permutations row equal to the
        /// resulting vector. A run that matches no row stays in block 0, and if several rows match,
        /// the last one wins.
        /// </summary>
        public int[] getBlocking()
        {
            Permutations perm = new Permutations(m_bgens.Length);
            double[,] genLevelPerms = perm.getAllPermutations();

            int[] block = new int[m_dmat.GetLength(0)];

            // run over runs for blocking computation
            for (int runno = 0; runno < m_dmat.GetLength(0); runno++)
            {
                int[] runBlock = new int[m_bgens.Length];
                // find the current combination of block gens for the run
                for (int genrowno = 0; genrowno < m_bgens.Length; genrowno++)
                {
                    int[] factorno;
                    m_utils.getGenIndices(m_bgens[genrowno], out factorno);
                    int level = 1;
                    for (int bgenno = 0; bgenno < factorno.Length; bgenno++)
                    {
                        level *= (int)m_dmat[runno, factorno[bgenno]];
                    }
                    runBlock[genrowno] = level;
                }
                // find the permutation containing the current block descriptor
                for (int blockno = 0; blockno < genLevelPerms.GetLength(0); blockno++)
                {
                    int matched = 1;
                    for (int colno = 0; colno < genLevelPerms.GetLength(1); colno++)
                    {
                        if (genLevelPerms[blockno, colno] != runBlock[colno])
                        {
                            matched = 0;
                            break;
                        }
                    }
                    if (matched == 1)
                    {
                        block[runno] = blockno;
                    }
                }
            }
            return block;
        }

        override internal double[,] getDesignMatrix()
        {
            return m_dmat;
        }


        public void getBlockMatrix(out MatVal dmat)
        {
            int[] block = getBlocking();
            int[] blockcount = new int[m_nblocks];

            dmat = new MatVal(m_nruns + 1, m_nfacts + 2);
            dmat[0, 0] = "Run";
            dmat[0, 1] = "Block";
            for (int i = 0; i < m_nfacts; i++)
            {
                dmat[0, i + 2] = m_utils.icharMap[i];
            }
            for (int i = 0; i < m_nblocks; i++)
            {
                blockcount[i] = 0;
            }

            for (int i = 0; i < m_nruns; i++)
            {
                // Runs are packed block by block in their original order: with block size 4, the
                // third run found in block 1 lands at j = 4 * 1 + 2 = 6, which is matrix row 7.
                // Rows stay distinct only while every block receives exactly m_blocksz runs.
                int j = m_blocksz * block[i] + blockcount[block[i]]++;
                // These writes go straight to the backing array in column-major order, with Anr as
                // the column stride. The Run column holds the original run number i + 1 at row j + 1.
                dmat.m_rarr[dmat.Anr + (j + 1) + dmat.m_offset] = block[i] + 1; // block
                for (int k = 0; k < m_nfacts; k++)
                {
                    dmat.m_rarr[j + 1 + dmat.Offset] = i + 1; // run
                    dmat.m_rarr[(k + 2) * dmat.Anr + (j + 1) + dmat.Offset] = m_dmat[i, k];
                }
            }
        }
    }
}
