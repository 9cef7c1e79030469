using System;
using Lorrevex;
using Mpl.Run;

namespace DOE
{
    /// <summary>
    /// Box-Behnken design: for every pair of factors a 2x2 factorial at -1/+1 with the other
    /// factors at 0, then centre runs with every factor at 0. Column 0 of the raw matrix holds the
    /// block (all runs in block 1), as DoeBase reads it for this design.
    /// </summary>
    public class BoxBehnken : DoeBase
    {
        int m_npairs;
        int m_nc;

        public BoxBehnken(int nfacts)
        {
            if (nfacts < 3 || nfacts > 7)
                AppException.Raise("number of factors must be between 3 and 7", 1);

            m_nfacts = nfacts;
            // e.g. 3 factors: 3 pairs x 4 runs + 3 centre runs = 15 runs.
            m_npairs = nfacts * (nfacts - 1) / 2;
            m_nc = nfacts <= 4 ? 3 : 6;
            m_nruns = 4 * m_npairs + m_nc;
        }

        internal override double[,] getDesignMatrix()
        {
            double[,] D = new double[m_nruns, m_nfacts + 1];
            for (int r = 0; r < m_nruns; r++)
                D[r, 0] = 1;

            int run = 0;
            for (int i = 0; i < m_nfacts; i++)
            {
                for (int j = i + 1; j < m_nfacts; j++)
                {
                    // (-,-), (+,-), (-,+), (+,+) on factors i and j.
                    for (int k = 0; k < 4; k++, run++)
                    {
                        D[run, i + 1] = (k & 1) == 0 ? -1 : 1;
                        D[run, j + 1] = (k & 2) == 0 ? -1 : 1;
                    }
                }
            }
            // The centre runs are left at 0.
            return D;
        }
    }
}
