/*
 * Turns the numeric design from a subclass's getDesignMatrix() into a labeled MatVal table: a
 * header row, a run-number column, a block column and one column per factor. Factor labels are the
 * FractFact generators (split on commas, spaces removed) or m_utils.icharMap entries for other
 * designs. For BoxBehnken and Taguchi, darr column 0 holds block values and factors start at
 * column 1; other designs get block 1 and factors from column 0.
 */
using Lorrevex;
using System;

namespace DOE
{
    public abstract class DoeBase
    {
        protected int m_nfacts;
        protected int m_nruns;
        protected int m_nblocks;
        protected int m_blocksz;
        protected Utils m_utils;

        protected DoeBase() {
            m_utils = new Utils();
        }

        internal abstract double[,] getDesignMatrix();

	public virtual void getDesignMatrix(out MatVal dmat) {

	    double[,] darr = getDesignMatrix();

	    // Table is m_nruns+1 rows by m_nfacts+2 columns, since row 0 holds labels and columns 0
	    // and 1 hold run and block.
	    dmat = new MatVal(m_nruns + 1, m_nfacts + 2); dmat.m_dim = Dim.identity;
	    dmat[0,0] = new StrVal("Run"); dmat[0,1] = new StrVal("Block");
	    if( this is FractFact ) {
                var fractFact = this as FractFact;
                var generators = fractFact.Generators.Split(",".ToCharArray(), 
                                                            StringSplitOptions.RemoveEmptyEntries);
	        // Needs at least m_nfacts non-empty generators; "A, B, AB" yields labels A, B, AB.
	        for(int i = 0; i < m_nfacts; i++) dmat[0,i + 2] = new StrVal(generators[i].Replace(" ","")); 
	    } else {
	        for(int i = 0; i < m_nfacts; i++) dmat[0,i + 2] = new StrVal(m_utils.icharMap[i]);
            }
	    for(int i = 0; i < m_nruns; i++) {
	        // Cells are addressed as column*Anr + row + Offset; row i+1 skips the header, so runs
	        // are numbered from 1.
	        dmat.m_rarr[(i + 1) + dmat.Offset] = (i + 1); 
                if(this is BoxBehnken || this is Taguchi) {
                dmat.m_rarr[(dmat.Anr) + (i  + 1) + dmat.Offset] = darr[i, 0]; 
                } else dmat.m_rarr[(dmat.Anr) + (i + 1) + dmat.Offset] = 1;
	    } 
            for(int j = 0; j < m_nfacts; j++) {
                for(int i = 0; i < m_nruns; i++) {
                    if(this is BoxBehnken || this is Taguchi) {
                        // darr column j+1 is read because column 0 was used for the block.
                        dmat.m_rarr[((j + 2) * dmat.Anr) + (i + 1) + dmat.Offset] = darr[i, j + 1];
                    } else {
                       dmat.m_rarr[((j + 2) * dmat.Anr) + (i + 1) + dmat.Offset] = darr[i, j];
                    }
                }
            }
        }
    }
}
