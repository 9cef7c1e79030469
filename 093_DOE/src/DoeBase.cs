using Mpl.Run;

namespace DOE
{
	public abstract class DoeBase
	{
		/// <summary>
		/// number of factors
		/// </summary>
		protected int m_nfacts;
		/// <summary>
		/// number of points/trials/runs
		/// </summary>
		protected int m_nruns;
		/// <summary>
		/// number of blocks is optional; upto client to manage it.
		/// </summary>
		protected int m_nblocks;
		/// <summary>
		/// number of runs per block
		/// if a design requires all blocks to be same size
		/// </summary>
		protected int m_blocksz;

		// utility functions
		protected Utils m_utils;

		/// <summary>
		/// DP version keeps the original run order
		/// An upward compatible option is set to true
		/// and the algorithm retains original run when
		/// that has more precision than re-ordered run
		/// For non-DP mode, this won't have affect.
		/// </summary>
		public bool m_keepOldOrder;

		protected DoeBase()
		{
			m_utils = new Utils();
			m_keepOldOrder = true;
		}

		internal abstract double[,] getDesignMatrix();

        /// <summary>
        /// The design matrix Anr x ncols matrix, with Anr = nruns+1.
        /// The extra column and rows are used to label the factors.
        /// Get the design matrix showing factors labels.
        /// </summary>
        /// <exception cref="AppException"></exception>
        public virtual void getDesignMatrix(out Lorrevex.MatVal dmat)
		{
			double[,] A = getDesignMatrix();
			// Row 0 holds the labels, and columns 0 and 1 hold the run number and block, so the
			// size is (runs+1) x (factors+2).
			dmat = new Lorrevex.MatVal (m_nruns + 1,m_nfacts + 2); //extra col. for header 
			dmat[0, 0] = "Run";
			dmat[0, 1] = "Block";
			if (this is FractFact) 
			{
				// A fractional factorial labels its columns with its generators, so there must be
				// at least as many comma-separated entries as factors.
				string[] genstr = ((FractFact)this).Generators.Split(new char [] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < m_nfacts; i++) 
					dmat[0, i+2] = genstr[i].Replace(" ","");
			} 
			else 
			{
				for (int i = 0; i < m_nfacts; i++) 
					dmat[0, i+2] = System.String.Copy(m_utils.icharMap[i]);
			}

			for (int i = 0; i < m_nruns; i++) 
			{
				// The storage is column-major: cell (row, col) is at Anr*col + row + Offset.
				dmat.m_rarr[i + 1 + dmat.Offset] = i + 1;
				// For these designs column 0 of A holds the block number and the factors start at
				// column 1. Every other design puts all runs in block 1.
				if (this is BoxBehnken || this is Taguchi)
					dmat.m_rarr[dmat.Anr + (i + 1) + dmat.Offset] = A[i, 0];
				else
					dmat.m_rarr[dmat.Anr + (i + 1) + dmat.Offset] = 1;
			}
			for (int i = 0; i < m_nfacts; i++) 
				for (int j = 0; j < m_nruns; j++) 
					if (this is BoxBehnken || this is Taguchi)
						dmat.m_rarr[dmat.Anr * (i+2) + (j + 1) + dmat.Offset] = A[j, i + 1];
					else
						dmat.m_rarr[dmat.Anr * (i+2) + (j + 1) + dmat.Offset] = A[j, i];
		}
	}
}
