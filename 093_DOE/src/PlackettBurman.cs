/*
 * Builds a two-level screening design with nruns rows and nruns-1 columns of +1/-1 entries. For
 * most run counts, the first column comes from a stored sign vector keyed by the run count. Each
 * further column is the previous one shifted down cyclically by one row over the first nruns-1
 * rows, and the last row is all -1. For 28 runs the matrix is instead assembled from three fixed 9
 * by 9 blocks. The constructor runs init, so the vectors are stored before getDesignMatrix can be
 * called.
 */
using Lorrevex;
using Mpl.Run;

namespace DOE
{
    /// <summary>
    /// PlackettBurman (DoeBase)
    /// Derived from DoeBase
    /// </summary>
    public class PlackettBurman : DoeBase
    {
        // fields
        private System.Collections.Generic.SortedDictionary<int,int[]> m_genvecs;
        private double[,]  m_pb28;
        //constructors
        public PlackettBurman(int nruns)
        {
            // Only multiples of 4 from 8 to 48 pass, and init stores a vector for each of those 11
            // counts, so the lookup in getDesignMatrix always finds its key.
            if (nruns % 4 != 0) AppException.Raise("number of runs must be a multiple of 4",1);
            if (nruns < 8 || nruns > 48) AppException.Raise("number of runs must be greater than 7 and less than 49",1);
            m_nfacts = nruns-1; m_nruns = nruns;
            init();
        }    

        internal override double[,] getDesignMatrix()
        {
            // 28 runs skip the cyclic construction and use the block layout built by special_28.
            if (m_nruns == 28) {
                special_28();
                return m_pb28;
            }
            double[,] rM = new double[m_nruns,m_nfacts];
            int[] genvec = m_genvecs[m_nruns];
            
            // first col #0
            for (int r=0; r < m_nruns-1; r++)
                rM[r,0] = (double) genvec[r];
            rM[m_nruns-1,0] = -1.0;
            
            // col #1 generated from col #0
            for (int c=1; c < m_nfacts; c++) {
                // Cyclic shift: row 0 takes the previous column's row nruns-2, and every other row
                // r takes that column's row r-1. For 8 runs, column 1 row 0 equals column 0 row 6.
                rM[0,c] = rM[m_nruns-2,c-1];
                for (int r=1; r < m_nruns-1; r++) {
                    rM[r,c] = rM[r-1,c-1];
                }
                // The final row is -1 in every column.
                rM[m_nruns-1,c] = -1.0;
            }            
            return rM;
        }    

        /// <summary>
        /// Each stored vector supplies the first nruns-1 entries of column 0 for its run count.
        /// </summary>
        private void init()
        {
            m_genvecs = new System.Collections.Generic.SortedDictionary<int, int[]>();
            int[] genvec = {1,1,1,-1,1,-1,-1};
            m_genvecs.Add(8,genvec);
            int[] genvec2 = {1,1,-1,1,1,1,-1,-1,-1,1,-1};
            m_genvecs.Add(12,genvec2);
            int[] genvec3 = {1,1,1,1,-1,1,-1,1,1,-1,-1,1,-1,-1,-1};
            m_genvecs.Add(16,genvec3);
            int[] genvec4 = {1,1,-1,-1,1,1,1,1,-1,1,-1,1,-1,-1,-1,-1,1,1,-1};
            m_genvecs.Add(20,genvec4);
            int[] genvec5 = {1,1,1,1,1,-1,1,-1,1,1,-1,-1,1,1,-1,-1,1,-1,1,-1,-1,-1,-1};
            m_genvecs.Add(24,genvec5);
            int[] genvec6 = {1,1,-1,-1,-1,-1,1,1,1,1,-1,1,1,1,-1,1,1,-1,-1,-1,1,-1,1,-1,-1,1,-1};
            m_genvecs.Add(28,genvec6);
            int[] genvec7 = {-1,-1,-1,-1,1,-1,1,-1,1,1,1,-1,1,1,-1,-1,-1,1,1,1,1,1,-1,-1,1,1,-1,1,-1,-1,1};
            m_genvecs.Add(32,genvec7);
            int[] genvec8 = {-1,1,-1,1,1,1,-1,-1,-1,1,1,1,1,1,-1,1,1,1,-1,-1,1,-1,-1,-1,-1,1,-1,1,-1,1,1,-1,-1,1,-1};
            m_genvecs.Add(36,genvec8);
            int[] genvec9 = {1,1,-1,-1,1,1,1,1,-1,1,-1,1,-1,-1,-1,-1,1,1,-1,-1,1,1,-1,-1,1,1,1,1,-1,1,-1,1,-1,-1,-1,-1,1,1,-1};
            m_genvecs.Add(40,genvec9);
            int[] genvec10 = {1,1,-1,-1,1,-1,1,-1,-1,1,1,1,-1,1,1,1,1,1,-1,-1,-1,1,-1,1,1,1,-1,-1,-1,-1,-1,1,-1,-1,-1,1,1,-1,1,-1,1,1,-1};
            m_genvecs.Add(44,genvec10);
            int[] genvec11 = {1,1,1,1,1,-1,1,1,1,1,-1,-1,1,-1,1,-1,1,1,1,-1,-1,1,-1,-1,1,1,-1,1,1,-1,-1,-1,1,-1,1,-1,1,1,-1,-1,-1,-1,1,-1,-1,-1,-1};
            m_genvecs.Add(48,genvec11);
        }

        /// <summary>
        /// Places A, B and C in a 3 by 3 block pattern where each block row is the one above
        /// shifted right by one block: rows 0-8 are A B C, rows 9-17 are C A B, and rows 18-26 are
        /// B C A. Row 27 is all -1, giving a 28 by 27 matrix.
        /// </summary>
        private void special_28()
        {
            double[,] A = {{1.0,-1.0,1.0,1.0,1.0,1.0,-1.0,-1.0,-1.0},{1.0,1.0,-1.0,1.0,1.0,1.0,-1.0,-1.0,-1.0},
{-1.0,1.0,1.0,1.0,1.0,1.0,-1.0,-1.0,-1.0},
{-1.0,-1.0,-1.0,1.0,-1.0,1.0,1.0,1.0,1.0},
{-1.0,-1.0,-1.0,1.0,1.0,-1.0,1.0,1.0,1.0},
{-1.0,-1.0,-1.0,-1.0,1.0,1.0,1.0,1.0,1.0},
{1.0,1.0,1.0,-1.0,-1.0,-1.0,1.0,-1.0,1.0},
{1.0,1.0,1.0,-1.0,-1.0,-1.0,1.0,1.0,-1.0},
{1.0,1.0,1.0,-1.0,-1.0,-1.0,-1.0,1.0,1.0}};
            double[,] B = {{-1.0,1.0,-1.0,-1.0,-1.0,1.0,-1.0,-1.0,1.0},{-1.0,-1.0,1.0,1.0,-1.0,-1.0,1.0,-1.0,-1.0},
{1.0,-1.0,-1.0,-1.0,1.0,-1.0,-1.0,1.0,-1.0},
{-1.0,-1.0,1.0,-1.0,1.0,-1.0,-1.0,-1.0,1.0},
{1.0,-1.0,-1.0,-1.0,-1.0,1.0,1.0,-1.0,-1.0},
{-1.0,1.0,-1.0,1.0,-1.0,-1.0,-1.0,1.0,-1.0},
{-1.0,-1.0,1.0,-1.0,-1.0,1.0,-1.0,1.0,-1.0},
{1.0,-1.0,-1.0,1.0,-1.0,-1.0,-1.0,-1.0,1.0},
{-1.0,1.0,-1.0,-1.0,1.0,-1.0,1.0,-1.0,-1.0}};
            double[,] C = {{1.0,1.0,-1.0,1.0,-1.0,1.0,1.0,-1.0,1.0},{-1.0,1.0,1.0,1.0,1.0,-1.0,1.0,1.0,-1.0},
{1.0,-1.0,1.0,-1.0,1.0,1.0,-1.0,1.0,1.0},
{1.0,-1.0,1.0,1.0,1.0,-1.0,1.0,-1.0,1.0},
{1.0,1.0,-1.0,-1.0,1.0,1.0,1.0,1.0,-1.0},
{-1.0,1.0,1.0,1.0,-1.0,1.0,-1.0,1.0,1.0},
{1.0,-1.0,1.0,1.0,-1.0,1.0,1.0,1.0,-1.0},
{1.0,1.0,-1.0,1.0,1.0,-1.0,-1.0,1.0,1.0},
{-1.0,1.0,1.0,-1.0,1.0,1.0,1.0,-1.0,1.0}};  
       
            m_pb28=new double[28,27];
            for (int r=0; r < 9; r++) {
                for (int c=0; c < 9; c++) {
                    m_pb28[r,c] = A[r,c];
                    m_pb28[r,c+9] = B[r,c];
                    m_pb28[r,c+18] = C[r,c];
                    m_pb28[r+9,c] = C[r,c];
                    m_pb28[r+9,c+9] = A[r,c];
                    m_pb28[r+9,c+18] = B[r,c];
                    m_pb28[r+18,c] = B[r,c];
                    m_pb28[r+18,c+9] = C[r,c];
                    m_pb28[r+18,c+18] = A[r,c];
                }
            }
            for (int c=0; c < 27; c++) m_pb28[27,c] = -1.0;
        }
    }
}
