/*
 * Enumerates every level combination of n factors. It works either as an IEnumerator whose Current
 * is one shared int array advanced like an odometer, or as a full design matrix from
 * getAllPermutations. Reset and MoveNext drive the odometer through nextPermutation.
 * getAllPermutations walks the odometer to fill rows, maps 0 to -1 when every factor has two
 * levels, and by default reverses the column order so the first factor varies fastest. Mixed level
 * counts use a direct construction instead, unless the inherited m_keepOldOrder flag asks for
 * odometer order.
 */
using System;
using System.Collections;
using Lorrevex;
using Mpl.Run;
namespace DOE
{   
    /// <summary>
    /// Clss to generate all level combinations for n factors - DoeBase
    /// Can be used as iterator
    /// </summary>
    public class Permutations : DoeBase, IEnumerator
    {
        //fields
        private int[] m_currentPermut;
        /// <summary>
        /// Index 1 marks that the next MoveNext is the first and yields the all-zero row; index 0
        /// marks that Current holds a valid combination.
        /// </summary>
        private bool[] m_init;
        private int[] m_levels;
        private bool m_mixed;       // indicates of mixed level
        private bool m_2Level;      // indicates all level are 2 
                                                       
        public Permutations(int numfactors)
        { 
            m_nfacts = numfactors;
            m_currentPermut = new int[m_nfacts]; //default value 0
            m_init = new bool[2]; //(init #1 index #0)
            // Two levels per factor by default, so 3 factors give 8 runs.
            m_nruns = 1 << m_nfacts;
            m_levels = new int[m_nfacts];
            for (int i=0; i<m_nfacts; i++) m_levels[i]=2;
            m_2Level=true; m_mixed=false;
            Reset();
        }   

        /// <summary>
        /// Replaces the two-level defaults set by the base constructor; the run count is the
        /// product of the levels, so {2,3,4} gives 24. The caller's array is kept by reference, not
        /// copied, and may be longer than the factor count.
        /// </summary>
        public Permutations(int numfactors,int[] levels) : this(numfactors)
        { 
            if (levels.Length < m_nfacts) AppException.Raise("too few levels",2);
            m_2Level=true; m_mixed = false;
            m_nruns = 1;
            for (int i=0; i<m_nfacts; i++) {
                if (levels[i] <= 0) AppException.Raise("levels must be positive",2);
                m_nruns *= levels[i];
                if (levels[i] != 2) m_2Level=false;
                // Mixed means at least one factor's level count differs from the first factor's.
                if (levels[i] != levels[0]) m_mixed = true;
            }
            m_levels = levels;
        }

        public int nruns { get {return m_nruns;} }

        private bool nextPermutation_2()
        {
            int idx = m_nfacts;
            for (int s=m_nfacts-1;s >= 0; s--) {
                if (m_currentPermut[s] == 0) {idx = s; break;}
            }
            if (idx == m_nfacts) return false;
            m_currentPermut[idx] = 1;
            for (int l=idx+1;l<m_nfacts;l++) m_currentPermut[l] = 0;
            return true;
        }

        /// <summary>
        /// Finds the rightmost digit that is below its top level, increments it and zeroes every
        /// digit to its right. Returns false once all digits are at their maximum; with levels
        /// {2,3}, (0,2) becomes (1,0).
        /// </summary>
        private bool nextPermutation()
        {
            int idx = m_nfacts;
            for (int s=m_nfacts-1;s >= 0; s--) {
                if (m_currentPermut[s] < m_levels[s]-1) {idx = s; break;}
            }
            if (idx == m_nfacts) return false;
            m_currentPermut[idx]++;
            for (int l=idx+1;l<m_nfacts;l++) m_currentPermut[l] = 0;
            return true;
        }    
        
        #region IEnumerator
 
        public void Reset()
        {
            m_init[0] = false; m_init[1]= true;
            for (int i=0; i<m_nfacts; i++) m_currentPermut[i] = 0;
        }
       
        public bool MoveNext()
        {
            // The first call reports the reset state (all zeros) without advancing.
            if (m_init[1]) {m_init[1] = false; m_init[0] = true; return true;}; 
            m_init[0] = nextPermutation();
            return m_init[0];
        }
   
        public object Current
        {
            get { 
                // Also throws after MoveNext has returned false, because that result clears the
                // same flag.
                if (!m_init[0]) throw new 
                    InvalidOperationException("Reset() must be called first");
                return m_currentPermut;
                }
        }
        #endregion //IEnumerator

        public double[,] getAllPermutations()
        {
            if (m_mixed && !m_keepOldOrder) return mixed_factorial_std();
            double[,] rA = new double[m_nruns,m_nfacts];
            this.Reset();
            int r = 0;
            while (MoveNext()) {
                // Current is the live internal array, so its values are copied out before the next
                // MoveNext changes them.
                int[] curPerm = (int[]) Current;
                for (int c=0;c<m_nfacts;c++)  {
                    rA[r,c] = (double) curPerm[c]; // conversion to double
                    if (rA[r,c]==0.0 && m_2Level)    rA[r,c] = -1.0; // if level=2 - convert from (0,1) to (-1,1)
                    }// end for
                r++;  
            }//end while
            // Otherwise the columns are reversed: with two factors the odometer rows
            // (-1,-1),(-1,1),(1,-1),(1,1) become (-1,-1),(1,-1),(-1,1),(1,1).
            if (m_keepOldOrder) return rA;
            double[,] rB=new double[m_nruns,m_nfacts];
            for (int c=0; c<m_nfacts; c++) {
                for (r=0;r<m_nruns;r++) rB[r,c]=rA[r,m_nfacts-1-c];
            }           
            return rB;
        }

        internal override double[,] getDesignMatrix()
        {
            return getAllPermutations();
        }

        /// <summary>
        /// Fills each column directly: level i is repeated k times, where k is the product of the
        /// earlier factors' levels, and the pattern cycles to the end. Levels {2,3} give column 0
        /// as 0,1,0,1,0,1 and column 1 as 0,0,1,1,2,2. Levels stay 0-based.
        /// </summary>
        private double[,] mixed_factorial_std()
        {
            double[,] rA = new double[m_nruns,m_nfacts]; 
            for (int c=0; c < m_nfacts; c++) {
                int k = 1;                    
                for (int l=0;l<c;l++) k*=m_levels[l];
                int r=0;
                while (r < m_nruns) {
                        for (int i=0; i < m_levels[c]; i++) {
                            for (int j=0; j < k; j++) 
                                rA[r++,c] = i;
                        }
                }
            }
            return rA;
        }
    }
}
