/*
 * Builds the design matrix of a central composite experimental design. It has a two-level full or
 * fractional factorial block, then center rows, then one pair of axial rows per factor at plus and
 * minus alpha. The constructors fix the factor count, the fraction power, the center-row count
 * m_nc and alpha. From these they derive the run count m_nruns that sizes the matrix, which
 * getDesignMatrix then fills from Permutations or FractFact output.
 */
using System;
using Lorrevex;
using Mpl.Run;
using Elveno;

namespace DOE
{
    public class BoxWilson : DoeBase
    {
        int m_nc;
        int m_nf;
        int m_fract;
        double m_alpha;
        bool m_keepOldOrder;

        public BoxWilson(int nfacts, bool keepOldOrder)
        {
            int nf = nfacts;
            // Picks the fraction power from the factor count: 2 to 4 factors use the full
            // factorial, 5 to 7 a half fraction and 8 or 9 a quarter fraction, and any other count
            // raises.
            switch (nf)
            {
                case 2:
                case 3:
                case 4:
                    m_fract = 0;
                    break;
                case 5:
                case 6:
                case 7:
                    m_fract = 1;
                    break;
                case 8:
                case 9:
                    m_fract = 2;
                    break;
                default:
                    AppException.Raise("factors are limited to 9", 1);
                    break;
            }

            m_nfacts = nfacts;
            m_nf = 1 << (nfacts - m_fract);
            // Center-row count is ceil(4*sqrt(nf+1) - 2*nfacts); for 3 factors nf is 8, giving
            // ceil(12 - 6) = 6 and m_nruns = 8 + 6 + 6 = 20.
            m_nc = (int)Math.Ceiling(4*Math.Sqrt(m_nf+1) - 2*m_nfacts);
            m_nruns = m_nf + m_nc + 2 * m_nfacts;
            // Alpha is the fourth root of the factorial row count, about 1.682 for nf = 8.
            m_alpha = Math.Pow(m_nf, 0.25);
            m_keepOldOrder = keepOldOrder;
        }

        public BoxWilson(int nfacts, int nc, double alpha, bool keepOldOrder)
            : this(nfacts, keepOldOrder)
        {
            m_nc = nc;
            m_alpha = alpha;
            // The run count is recomputed because nc replaces the center-row count set by the
            // chained constructor.
            m_nruns = m_nf + m_nc + 2 * m_nfacts;
            m_keepOldOrder = keepOldOrder;
        }

        public BoxWilson(int nfacts, int fract, int nc, double alpha)
        {
            if (nfacts < 2 || nfacts > 9)
                AppException.Raise("factors are limited to 9", 1);
            // Fraction power 1 needs at least 5 factors and power 2 at least 8, and any power
            // other than 0, 1 or 2 raises.
            switch (fract)
            {
                case 1:
                    if(nfacts < 5)
                        AppException.Raise("impractical design", 2);
                    break;
                case 2:
                    if (nfacts < 8)
                        AppException.Raise("impractical design", 2);
                    break;
                case 0:
                    break;
                default:
                    AppException.Raise("invalid fraction power. allowed values 0, 1 or 2");
                    break;
            }

            m_nf = 1 << (nfacts - fract);
            m_nfacts = nfacts;
            m_fract = fract;
            m_nc = nc;
            m_alpha = alpha;
            m_nruns = m_nf + m_nc + 2 * m_nfacts;
        }

        void setNc()
        {
            m_nc = (int)(Math.Ceiling(4 * (Math.Sqrt(m_nf + 1)) - 2 * m_nfacts));
        }

        void setAlpha()
        {
            m_alpha = Math.Pow(m_nf, 0.25);
        }

        internal override double[,] getDesignMatrix()
        {
            double[,] FracDes = new double[m_nruns, m_nfacts];

            if (m_fract == 0)
            {
                Permutations factPer = new Permutations(m_nfacts, m_keepOldOrder);
                double[,] fpermutations = factPer.getAllPermutations();
                // Only the first m_nf rows and m_nfacts columns of the generated table are copied
                // into the factorial block.
                for (int r = 0; r < m_nf; r++)
                {
                    for (int c = 0; c < m_nfacts; c++)
                        FracDes[r, c] = fpermutations[r, c];
                }
            }
            else
            {
                FractFact factFract = new FractFact(m_nfacts, m_fract, m_keepOldOrder);
                double[,] fractPergen = factFract.getDesignMatrix();

                for (int r = 0; r < m_nf; r++)
                {
                    for (int c = 0; c < m_nfacts; c++)
                        FracDes[r, c] = fractPergen[r, c];
                }
            }

            // Setup axial points
            for (int r = 0; r < (m_nc + 2 * m_nfacts); r++)
            {
                for (int c = 0; c < m_nfacts; c++)
                {
                    // Zeroing covers the center rows and the axial rows; the center rows keep
                    // these zeros, while each axial row later gets alpha in one column.
                    FracDes[m_nf + r, c] = 0;
                }
            }

            // r steps by two, so r/2 is the factor index: for 2 factors with nf 4 and nc 5, rows 9
            // and 10 hold +alpha and -alpha in column 0, and rows 11 and 12 hold them in column 1.
            for (int r = 0; r < 2 * m_nfacts; r += 2)
            {
                FracDes[r + m_nf + m_nc, r / 2] = m_alpha;
                FracDes[r + m_nf + m_nc + 1, r / 2] = -m_alpha;
            }

            return FracDes;
        }
    }
}
