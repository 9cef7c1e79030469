/*
 * Generates two-level screening design matrices of ±1 entries with nruns rows and nruns-1 factor
 * columns, for run counts that are multiples of 4 from 8 to 48. The constructor checks the run
 * count and fills a table of generator columns keyed by run count. getDesignMatrix then builds
 * every column as a cyclic shift of that generator over all rows but the last, which is -1
 * throughout. For 28 runs it instead assembles the matrix from three fixed 9×9 blocks.
 */
using Lorrevex;
using Mpl;
using Mpl.Run;
using System.Collections.Generic;

namespace DOE
{
    public class PlackettBurman : DoeBase
    {
        /// <summary>
        /// Generator column per run count, each holding rows 0 to nruns-2 of the first column; the
        /// constructor's range check guarantees the lookup in getDesignMatrix finds an entry.
        /// </summary>
        SortedDictionary<int, int[]> m_genvecs;
        /// <summary>
        /// 28-run matrix, rebuilt by special_28 on each request.
        /// </summary>
        double[,] m_pb28;

        public PlackettBurman(int nruns)
        {
            // Both checks raise an error, so counts such as 4, 10 or 52 are rejected.
            if ((nruns % 4) != 0)
                AppException.Raise("number of runs must be a multiple of 4", 1);
            if (nruns < 8 || nruns > 48)
                AppException.Raise("number of runs must be greater than 7 and less than 49", 1);

            // One factor per column, e.g. 12 runs give 11 factors.
            m_nfacts = nruns - 1;
            m_nruns = nruns;
            init();
        }
        internal override double[,] getDesignMatrix()
        {
            if (m_nruns == 28)
            {
                // Returns the field itself, a 28 by 27 array.
                special_28();
                return m_pb28;
            }

            // Example for 8 runs: column 0 is 1, 1, 1, -1, 1, -1, -1 from the generator, then -1
            // in row 7.
            double[,] X = new double[m_nruns, m_nfacts];
            int[] genvec = m_genvecs[m_nruns];
            for (int r = 0; r < m_nruns - 1; r++)
                X[r, 0] = genvec[r];
            X[m_nruns - 1, 0] = -1.0;
            // Column c is column c-1 shifted down one place, wrapping within rows 0 to m_nruns-2;
            // for 8 runs column 1 becomes -1, 1, 1, 1, -1, 1, -1, then -1.
            for (int c = 1; c < m_nfacts; c++)
            {
                X[0, c] = X[m_nruns - 2, c - 1];
                for (int r = 1; r < m_nruns - 1; r++)
                    X[r, c] = X[r - 1, c - 1];
                // The last row is -1 in every column.
                X[m_nruns - 1, c] = -1.0;
            }
            return X;
        }
        void init()
        {
            m_genvecs = new SortedDictionary<int, int[]>();
            int[] genvec = {1, 1, 1, -1, 1, -1, -1 };
            m_genvecs.Add(8, genvec);
            genvec = new int[]{ 1, 1, -1, 1, 1, 1, -1, -1, -1, 1, -1};
            m_genvecs.Add(12, genvec);
            genvec = new int[]{ 1, 1, 1, 1, -1, 1, -1, 1, 1, -1, -1, 1, -1, -1, -1 };
            m_genvecs.Add(16, genvec);
            genvec = new int[]{ 1, 1, -1, -1, 1, 1, 1, 1, -1, 1, -1, 1, -1, -1, -1, -1, 1, 1, -1 };
            m_genvecs.Add(20, genvec);
            genvec = new int[]{ 1, 1, 1, 1, 1, -1, 1, -1, 1, 1, -1, -1, 1, 1, -1, -1, 1, -1, 1, -1, -1, -1, -1 };
            m_genvecs.Add(24, genvec);
            genvec = new int[]{ 1, 1, -1, -1, -1, -1, 1, 1, 1, 1, -1, 1, 1, 1, -1, 1, 1, -1, -1, -1, 1, -1, 1, -1, -1, 1, -1 };
            m_genvecs.Add(28, genvec);
            genvec = new int[]{-1, -1, -1, -1, 1, -1, 1, -1, 1, 1, 1, -1, 1, 1, -1, -1, -1, 1, 1, 1, 1, 1, -1, -1, 1, 1, -1, 1, -1, -1, 1 };
            m_genvecs.Add(32, genvec);
            genvec = new int[]{-1, 1, -1, 1, 1, 1, -1, -1, -1, 1, 1, 1, 1, 1, -1, 1, 1, 1, -1, -1, 1, -1, -1, -1, -1, 1, -1, 1, -1, 1, 1, -1, -1, 1, -1 };
            m_genvecs.Add(36, genvec);
            genvec = new int[]{1, 1, -1, -1, 1, 1, 1, 1, -1, 1, -1, 1, -1, -1, -1, -1, 1, 1, -1, -1, 1, 1, -1, -1, 1, 1, 1, 1, -1, 1, -1, 1, -1, -1, -1, -1, 1, 1, -1 };
            m_genvecs.Add(40, genvec);
            genvec = new int[]{1, 1, -1, -1, 1, -1, 1, -1, -1, 1, 1, 1, -1, 1, 1, 1, 1, 1, -1, -1, -1, 1, -1, 1, 1, 1, -1, -1, -1, -1, -1, 1, -1, -1, -1, 1, 1, -1, 1, -1, 1, 1, -1 };
            m_genvecs.Add(44, genvec);
            genvec = new int[]{1, 1, 1, 1, 1, -1, 1, 1, 1, 1, -1, -1, 1, -1, 1, -1, 1, 1, 1, -1, -1, 1, -1, -1, 1, 1, -1, 1, 1, -1, -1, -1, 1, -1, 1, -1, 1, 1, -1, -1, -1, -1, 1, -1, -1, -1, -1 };
            m_genvecs.Add(48, genvec);
        }
        void special_28()
        {
            double[,] X = 
            {
                { 1, -1, 1, 1, 1, 1, -1, -1, -1 },
                { 1, 1, -1, 1, 1, 1, -1, -1, -1 },
                { -1, 1, 1, 1, 1, 1, -1, -1, -1 },
                { -1, -1, -1, 1, -1, 1, 1, 1, 1 },
                { -1, -1, -1, 1, 1, -1, 1, 1, 1 },
                { -1, -1, -1, -1, 1, 1, 1, 1, 1 },
                { 1, 1, 1, -1, -1, -1, 1, -1, 1 },
                { 1, 1, 1, -1, -1, -1, 1, 1, -1 },
                { 1, 1, 1, -1, -1, -1, -1, 1, 1 }
            };

            double[,] Y = 
            {
                { -1, 1, -1, -1, -1, 1, -1, -1, 1 },
                { -1, -1, 1, 1, -1, -1, 1, -1, -1 },
                { 1, -1, -1, -1, 1, -1, -1, 1, -1 },
                { -1, -1, 1, -1, 1, -1, -1, -1, 1 },
                { 1, -1, -1, -1, -1, 1, 1, -1, -1 },
                { -1, 1, -1, 1, -1, -1, -1, 1, -1 },
                { -1, -1, 1, -1, -1, 1, -1, 1, -1 },
                { 1, -1, -1, 1, -1, -1, -1, -1, 1 },
                { -1, 1, -1, -1, 1, -1, 1, -1, -1 }
            };

            double[,] Z = 
            {
                { 1, 1, -1, 1, -1, 1, 1, -1, 1 },
                { -1, 1, 1, 1, 1, -1, 1, 1, -1 },
                { 1, -1, 1, -1, 1, 1, -1, 1, 1 },
                { 1, -1, 1, 1, 1, -1, 1, -1, 1 },
                { 1, 1, -1, -1, 1, 1, 1, 1, -1 },
                { -1, 1, 1, 1, -1, 1, -1, 1, 1 },
                { 1, -1, 1, 1, -1, 1, 1, 1, -1 },
                { 1, 1, -1, 1, 1, -1, -1, 1, 1 },
                { -1, 1, 1, -1, 1, 1, 1, -1, 1 }
            };

            // Arranges the blocks so that rows 0-8 read X|Y|Z, rows 9-17 Z|X|Y and rows 18-26
            // Y|Z|X, each block appearing once per block row and block column.
            m_pb28 = new double[28, 27];
            for (int r = 0; r < 9; r++)
            {
                for (int c = 0; c < 9; c++)
                {
                    m_pb28[r, c] = X[r, c];
                    m_pb28[r, c + 9] = Y[r, c];
                    m_pb28[r, c + 18] = Z[r, c];

                    m_pb28[r + 9, c] = Z[r, c];
                    m_pb28[r + 9, c + 9] = X[r, c];
                    m_pb28[r + 9, c + 18] = Y[r, c];

                    m_pb28[r + 18, c] = Y[r, c];
                    m_pb28[r + 18, c + 9] = Z[r, c];
                    m_pb28[r + 18, c + 18] = X[r, c];
                }
            }
            // Row 27 is -1 in all 27 columns, matching the last row of the general construction.
            for (int c = 0; c < 27; c++)
                m_pb28[27, c] = -1.0;
        }

    }
}
