/*
 * Enumerates every combination of factor levels as a full factorial table, with one row per run
 * and one column per factor. As an IEnumerator it advances one shared current tuple like an
 * odometer, the last factor turning fastest, and getAllPermutations copies each tuple into a
 * matrix row. Two-level designs write the low level as -1. Unless the caller asks to keep the
 * enumeration order, the columns are rearranged, or the table is rebuilt for mixed levels, so that
 * the first factor changes fastest.
 */
using System;
using System.Collections;
using Lorrevex;

namespace DOE
{
    public class Permutations : DoeBase, IEnumerator
    {
        // permutation i,j,...
        private int[] m_currentPermut;
        /// <summary>
        /// m_init[1] marks that the first MoveNext has not happened yet, and m_init[0] says whether
        /// Current holds a valid tuple.
        /// </summary>
        private bool[] m_init;

        //factorial levels: factors and levels specified in vectors
        private int[] m_levels;

        private bool m_mixed;
        private bool m_2Level;
        private bool m_keepOldOrder;

        public Permutations(int numfactors, bool keepOldOrder)
        {
            m_nfacts = numfactors;
            m_currentPermut = new int[m_nfacts];
            m_init = new bool[2];
            // Every factor is two-level here, so runs = 2^n; 3 factors give 8.
            m_nruns = 1 << m_nfacts;

            m_levels = new int[m_nfacts];
            for (int i = 0; i < m_nfacts; i++)
            {
                m_levels[i] = 2;
            }

            m_2Level = true;
            m_mixed = false;
            m_keepOldOrder = keepOldOrder;
            Reset();
        }

        public Permutations(int numfactors, int[] levels, bool keepOldOrder)
            : this(numfactors, keepOldOrder)
        {
            // The chained constructor has already sized and reset the tuple; this constructor
            // replaces the levels and recomputes the run count as the product of the level counts,
            // so levels {2,3} give 6.
            if (levels.Length < m_nfacts)
            {
                Mpl.Run.AppException.Raise("too few levels", Mpl.Run.AppException.Fatal.singleRun);
            }

            m_2Level = true;
            m_mixed = false;
            m_keepOldOrder = keepOldOrder;
            m_nruns = 1; //updated below
            //validate the input
            for (int i = 0; i < m_nfacts; i++)
            {
                if (levels[i] <= 0)
                {
                    Mpl.Run.AppException.Raise("levels must be positive", Mpl.Run.AppException.Fatal.singleRun);
                }

                m_nruns *= levels[i];

                if (levels[i] != 2)
                {
                    m_2Level = false;
                }

                // Any factor whose level count differs from the first marks the design as mixed,
                // which changes how getAllPermutations builds rows.
                if (levels[i] != levels[0])
                {
                    m_mixed = true;
                }
            }
            // Stores the caller's array reference, so later changes to that array affect this
            // enumerator.
            m_levels = levels;
        }

        public int nruns { get { return m_nruns; } }

        private bool nextPermutation_2()
        {
            int i = m_nfacts;
            for (int k = m_nfacts - 1; k >= 0; k--)
            {
                if (m_currentPermut[k] == 0)
                {
                    i = k;
                    break;
                }
            }
            if (i == m_nfacts)
            {
                return false; //no more permutations left
            }
            m_currentPermut[i] = 1;
            //and reset subsequent
            for (int k = i + 1; k < m_nfacts; k++)
            {
                m_currentPermut[k] = 0;
            }

            return true;
        }

        /// <summary>
        /// Odometer step: the rightmost position below its top level is incremented and every
        /// position to its right is reset to 0, so with levels {2,3} the tuple {0,2} becomes {1,0}.
        /// Returns false once every position is at its top level.
        /// </summary>
        private bool nextPermutation()
        {
            int i = m_nfacts;
            for (int k = m_nfacts - 1; k >= 0; k--)
            {
                if (m_currentPermut[k] < m_levels[k] - 1)
                {
                    i = k;
                    break;
                }
            }
            if (i == m_nfacts)
            {
                return false; //no more permutations left
            }
            m_currentPermut[i]++;
            //and reset subsequent
            for (int k = i + 1; k < m_nfacts; k++)
            {
                m_currentPermut[k] = 0;
            }

            return true;
        }

        public void Reset()
        {
            m_init[0] = false;
            m_init[1] = true;
            for (int k = 0; k < m_nfacts; k++)
            {
                m_currentPermut[k] = 0;
            }
        }

        public bool MoveNext()
        {
            // The first call yields the all-zero tuple set by Reset without advancing.
            if (m_init[1])
            {
                m_init[1] = false;
                m_init[0] = true;
                return true;
            }
            else
            {
                m_init[0] = nextPermutation();
            }
            return m_init[0];
        }

        public object Current
        {
            get
            {
                // Invalid before the first MoveNext and after enumeration has ended.
                if (!m_init[0])
                {
                    throw new System.InvalidOperationException("Reset() must be called first");
                }
                // Returns the live internal array, which the next MoveNext overwrites, so callers
                // copy the values out first.
                return m_currentPermut;
            }
        }

        public double[,] getAllPermutations()
        {
            // Mixed designs in standard order are built directly instead of enumerated.
            if (m_mixed && !m_keepOldOrder)
            {
                return mixed_factorial_std();
            }

            //factorial
            double[,] runs = new double[m_nruns, m_nfacts];
            this.Reset();
            int runcnt = 0;
            while (this.MoveNext())
            {
                int[] currentPerm = (int[])Current;
                for (int fp = 0; fp < m_nfacts; fp++)
                {
                    runs[runcnt, fp] = currentPerm[fp];
                    //convention: force "low" value to -1
                    if ((runs[runcnt, fp] == 0) && m_2Level)
                    {
                        runs[runcnt, fp] = -1;
                    }
                }
                runcnt++;
            }

            if (m_keepOldOrder)
            {
                return runs;
            }

            //std order
            double[,] newroll = new double[m_nruns, m_nfacts];
            for (int k = 0; k < m_nfacts; k++)
            {
                runcnt = 0;
                for (; runcnt < m_nruns; runcnt++)
                {
                    newroll[runcnt, k] = runs[runcnt, m_nfacts - 1 - k];
                }
            }
            return newroll;
        }

        internal override double[,] getDesignMatrix()
        {
            return getAllPermutations();
        }

        //mixed factorial reverse order
        private double[,] mixed_factorial_std()
        {
            double[,] runs = new double[m_nruns, m_nfacts];
            for (int fn = 0; fn < m_nfacts; fn++)
            {
                // Column fn repeats each level as many times as the product of the earlier
                // factors' level counts, cycling until all runs are filled; levels {2,3} give
                // column 0 = 0,1,0,1,0,1 and column 1 = 0,0,1,1,2,2, and the values stay 0-based.
                int nblocks = 1;
                for (int fp = 0; fp < fn; fp++)
                {
                    nblocks *= m_levels[fp];
                }
                int runcnt = 0;
                while (runcnt < m_nruns)
                {
                    for (int lev = 0; lev < m_levels[fn]; lev++)
                    {
                        for (int k = 0; k < nblocks; k++)
                        {
                            runs[runcnt++, fn] = lev;
                        }
                    }
                }
            }
            return runs;
        }
    }
}
