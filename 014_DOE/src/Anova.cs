/*
 * Computes an analysis-of-variance table for a factorial experiment. The constructor reads factor
 * levels from a design matrix and replicate responses from a response matrix. It then checks that
 * the design is full factorial or a power-of-two two-level fraction. Either public anovaTable
 * overload runs anovaMain for the total and main-effect sums of squares, then fills effect rows
 * and appends optional Blocks, Error and Total rows. Interaction sums come from a product contrast
 * column in two-level designs, otherwise from cell totals less every lower-order effect, memoised
 * in m_effectSS.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lorrevex;
using Mpl.Run;
using Efi;

namespace DOE
{
	public class Anova : DoeAnlyz
	{
		/// <summary>
		/// Per-effect ANOVA results kept alongside the base factor data; every entry of
		/// m_factorInfo is created as this type, so the casts throughout the class hold.
		/// </summary>
		private class FactorAnova : FactorInfo
		{
			public int m_df;
			public double m_msb;
			public double m_ssb;
		}

		/// <summary>
		/// Compares int arrays element by element, so effect keys [0,2] and [2,0] are different
		/// keys; the hash is the position-weighted sum, e.g. [0,2] hashes to 0*1+2*2 = 4, and equal
		/// arrays always hash alike.
		/// </summary>
		public class vectorComparer : IEqualityComparer<int[]>
		{
			public bool Equals(int[] x, int[] y)
			{
				if (x.Length != y.Length) {
					return false;
				}
				for (int i = 0; i < x.Length; i++) {
					if (x [i] != y [i]) {
						return false;
					}
				}
				return true;
			}

			public int GetHashCode(int[] x)
			{
				int hash = 0;
				for (int i = 0; i < x.Length; i++) {
					hash += (i + 1) * x [i];
				}
				return hash;
			}
		}

		// anova table
		private int m_blocks_df;
		private double m_blocks_ssb;
		private double m_blocks_msb;
		private int m_dfe;
		private double m_sse;
		private double m_mse;
		private int m_dft;
		private double m_sst;

		/// <summary>
		/// Table being filled: row 0 holds headers, then effect rows, then optional Blocks, Error
		/// and Total; six columns Source, SS, DF, MS, F, P.
		/// </summary>
		private MatVal m_T;

		/// <summary>
		/// Count of effect rows beyond the main-factor rows (order overload) or of all effect rows
		/// (named-effects overload); anovaTable(int) uses it to place the Blocks or Error row.
		/// </summary>
		private int m_neffects;
		/// <summary>
		/// Replicate count, taken from the response matrix column count in anovaMain.
		/// </summary>
		private int m_nYdups;
		private bool m_is_2level;
		private bool m_is_fullfact;

		/// <summary>
		/// Memo of sums of squares keyed by factor index list, seeded with main effects in
		/// anovaMain and extended by effect_ssb so each lower-order effect is computed once.
		/// </summary>
		private Dictionary<int[], double> m_effectSS;


		/// <summary>
		/// Key -1 writes the header row and -2 writes main-factor rows 1..m_nfacts. Any other key
		/// closes the table at row m_neffects + m_nfacts*key + 1, so key 1 follows main and
		/// interaction rows and key 0 follows named effects only. Example: 4 factors, order 3, 10
		/// interactions gives row 15.
		/// </summary>
		private void anovaTable(int key)
		{
			if (key == -1) {
				m_T [0, 0] = new StrVal ("Source");
				m_T [0, 1] = new StrVal ("SSE");
				m_T [0, 2] = new StrVal ("DF");
				m_T [0, 3] = new StrVal ("MSE");
				m_T [0, 4] = new StrVal ("F");
				m_T [0, 5] = new StrVal ("P");
				return;
			}

			if (key == -2) {
				for (int i = 1; i <= m_nfacts; i++) {
					FactorAnova effect = (FactorAnova)m_factorInfo.GetValue (i - 1);
					m_T [i, 0] = new StrVal (effect.m_name);
					m_T [i, 1] = effect.m_ssb;
					m_T [i, 2] = effect.m_df;
					m_T [i, 3] = effect.m_msb;
				}
				return;
			}

			int row = m_neffects + m_nfacts * key + 1;

			if (doBLOCKS ()) {
				m_T [row, 0] = new StrVal ("Blocks");
				m_T [row, 1] = m_blocks_ssb;
				m_T [row, 2] = m_blocks_df;
				m_T [row, 3] = m_blocks_msb;
				m_T [row, 4] = Double.NaN;
				m_T [row, 5] = Double.NaN;
				row++;
			}

			// doERROR reads every row above Error, so it must run after the effect rows and the
			// Blocks row are written; it also overwrites the NaN F and P just set on the Blocks
			// row.
			doERROR ();

			m_T [row, 0] = new StrVal ("Error");
			m_T [row, 1] = m_sse;
			m_T [row, 2] = m_dfe;
			m_T [row, 3] = m_mse;
			m_T [row, 4] = Double.NaN;
			m_T [row, 5] = Double.NaN;
			row++;

			m_T [row, 0] = new StrVal ("Total");
			m_T [row, 1] = m_sst;
			m_T [row, 2] = m_dft;
			m_T [row, 3] = Double.NaN;
			m_T [row, 4] = Double.NaN;
			m_T [row, 5] = Double.NaN;
		}

		/// <summary>
		/// Error SS is SST minus the SS of rows 1..Rows-3, and error DF is total DF minus their DF;
		/// those rows are every effect row plus Blocks when present. Each of those rows then gets F
		/// = MS/MSE and P = 1 minus the F-distribution CDF at (df, dfe). A negative residual or a
		/// row without degrees of freedom, such as a one-level factor, raises an error.
		/// </summary>
		private void doERROR()
		{
			m_sse = 0.0;
			m_dfe = m_dft;
			for (int i = 1; i < m_T.Rows-2; i++) {
				m_sse += (m_T [i, 1] as NumVal).Data.rp;
				m_dfe -= (int)(m_T [i, 2] as NumVal).Data.rp;
			}
			m_sse = m_sst - m_sse;
			m_mse = m_sse / m_dfe;

			if (m_sse < 0.0) {
				AppException.Raise ("Anova can not be computed. Unsupported design or insufficient resolution", 3);
			}

			for (int i = 1; i < m_T.Rows-2; i++) {

				double msb = (m_T [i, 3] as NumVal).Data.rp;
				double df = (m_T [i, 2] as NumVal).Data.rp;
				if(df <= 0.0) {
					AppException.Raise ("Anova can not be computed. Unsupported design or insufficient resolution", 3);
				}

				double F = msb / m_mse;
				NumVal Pval = Statistics.PF (new NumVal (F), new NumVal (df), new NumVal (m_dfe)) as NumVal;
				double P = 1.0 - Pval.asReal ();
				m_T [i, 4] = F;
				m_T [i, 5] = P;

			}
		}

		protected Anova ()
		{
		}

		/// <summary>
		/// Row 0 of A holds factor names, columns 0 and 1 are not factors, and rows 1..Rows-1 are
		/// runs; e.g. a 10x5 A gives 3 factors and 9 runs. Missing observations are rejected first,
		/// and the design check needs the level counts that setupMainFactors produces.
		/// </summary>
		public Anova (MatVal A, MatVal Y)
		{
			m_A = A;
			m_Y = Y;
			m_nfacts = A.Cols - 2;
			m_nruns = A.Rows - 1;

			bool sizeError;
			analyzeObservations (out sizeError);
			if (sizeError) {
				AppException.Raise ("missing observations not supported", 2);
			}
			setupMainFactors (true);

			analizeDesignMarix ();

			BlocksInfo ();
		}

		protected override void setupMainFactors(bool doYstats)
		{
			// Built with FactorAnova so every later cast of m_factorInfo entries succeeds.
			m_factorInfo = Array.CreateInstance (typeof(FactorAnova), m_nfacts);
			double[] runlev = new double[m_nruns];

			for (int main_fi = 0; main_fi < m_nfacts; main_fi++) {
				FactorAnova anovaf = new FactorAnova ();
				anovaf.m_name = (m_A[0, main_fi+2] as StrVal).m_string;
				anovaf.m_unit = m_A.get_unit (1, main_fi + 2);

				for (int i = 0; i < m_nruns; i++) {
					runlev [i] = m_A.get_real_mixed (i + 1, main_fi + 2);
				}

				setupFactor (runlev, anovaf, doYstats);
				m_factorInfo.SetValue (anovaf, main_fi);
			}
		}

		/// <summary>
		/// A design is full factorial when runs equal the product of level counts. Otherwise it
		/// must be two-level, and with x = log2(2^k / runs) the run count must equal 2^(k -
		/// floor(x)) or 2^(k - round(x)). Example: 5 factors and 8 runs gives x = 2 and 8,
		/// accepted; 12 runs gives x about 1.415, both candidates 16, rejected.
		/// </summary>
		private void analizeDesignMarix()
		{
			m_is_2level = true;
			m_is_fullfact = true;

			int product=1;
			for (int fi = 0; fi < m_nfacts; fi++) {
				FactorAnova af = (FactorAnova)m_factorInfo.GetValue (fi); ;
				if (af.m_nlevels > 2) {
					m_is_2level = false;
				}
				product *= af.m_nlevels;
			}

			if (m_nruns != product) {
				// not full factorial, so must be fractional and two level
				m_is_fullfact = false;

				if (!m_is_2level) {
					AppException.Raise ("unsupported design. must be full factorial with more than 2 levels", 1);
					return;
				}

				// proper fractional factorial design with 2 levels?

				double div = Math.Pow (2, m_nfacts) / m_nruns;

				double x = Math.Log (div) / Math.Log (2);
				int n1 = (1 << (m_nfacts - (int)x));
				int n2 = (1 << (m_nfacts - (int)(x + 0.5)));

				if (m_nruns != n1 && m_nruns != n2) {
					AppException.Raise ("unsupported design. must be full or fractional factorial", 1);
				}
			}
		}

		/// <summary>
		/// Y has no header row: rows 0..m_nruns-1 are runs and each column is a replicate, so N =
		/// runs*replicates and total DF is N-1. Main-effect SS are stored under single-index keys
		/// so effect_ssb finds them without recursing.
		/// </summary>
		protected void anovaMain ()
		{
			m_nYdups = m_Y.Cols;

			m_sst = 0.0;
			m_dft = m_nYdups * m_nruns - 1;

			for (int i = 0; i < m_nruns; ++i) {
				for (int k = 0; k < m_nYdups; k++) {
					double yijk = m_Y.get_real_mixed (i, k);
					m_sst += (yijk - m_gavg) * (yijk - m_gavg);
				}
			}

			m_effectSS = new Dictionary<int[], double> (new vectorComparer ());

			for (int fi = 0; fi < m_nfacts; ++fi) {
				FactorAnova effect = (FactorAnova)m_factorInfo.GetValue (fi);
				calcFactorAnova (effect);

				int[] key = new int[1];
				key [0] = fi;
				m_effectSS.Add (key, effect.m_ssb);
			}
		}

		/// <summary>
		/// With L levels, level totals T_i and grand total G over N observations, SSB = (L*sum
		/// T_i^2 - G^2)/N, the between-levels sum when each level has N/L observations. Example: L
		/// = 2, totals 10 and 14, N = 8 gives (2*296 - 576)/8 = 2.
		/// </summary>
		private void calcFactorAnova(FactorAnova effect)
		{
			effect.m_df = effect.m_nlevels - 1;

			int L = effect.m_nlevels;
			effect.m_ssb = 0.0;
			for (int i = 0; i < L; ++i) {
				effect.m_ssb += effect.m_sumRlev[i] * effect.m_sumRlev[i];
			}

			effect.m_ssb *= L;
			effect.m_ssb -= m_gsum * m_gsum;
			effect.m_ssb /= (m_nYdups * m_nruns);
			effect.m_msb = effect.m_ssb / effect.m_df;
		}

		/*
		 * given a list of effect ranks and the ranks expected for the current permutation, this function provides the runs affectd by this effect an level perm
		 */
		int[] l2rmap(int[] effect_ranks, int[] r_values)
		{
			// Scans every run and keeps those whose level index for each listed factor equals the
			// matching entry of r_values; returns null when no run matches, which callers treat as
			// an unsupported design.
			int[] tmp = new int[m_nruns];

			int num = 0;

			for(int run=0; run<m_nruns; ++run) {

				int hit=0;
				for(int fi=0; fi<effect_ranks.Length; ++fi) {

					FactorAnova fainfo = (FactorAnova)m_factorInfo.GetValue (effect_ranks [fi]);
					// check for the rank expectecd
					if(fainfo.m_runlev[run] != r_values[fi]) {
						break;
					}
					hit++;
				}

				if(hit == effect_ranks.Length) {
					tmp[num++] = run;
				}
			}

			if (num == 0) {
				return null;
			}

			int[] rv = new int[num];

			Array.Copy (tmp, rv , num);

			return rv;
		}


		/*
		 * computes the SSB for the effect that involves the factors in the rank list
		 */
		double effect_ssb_subtotal(int[] ranklist)
		{
			// Sums run totals within each level combination of the listed factors, squares and
			// adds those cell totals, divides by observations per cell (replicates times the other
			// factors' level product) and subtracts G^2/N. Example: levels 2, 3, 2 and ranklist
			// [0,1] give 6 cells of 2 runs in a 12-run full factorial, so exteriorlevels is 2.
			int[] rexclusion = new int[m_nfacts];
			int[] levels = new int[ranklist.Length];

			// identify ranks to exclude in levels computation
			for (int i = 0; i < m_nfacts; ++i) {
				rexclusion [i] = 0;
			}
			for (int fi = 0; fi < ranklist.Length; ++fi) {
				rexclusion [ranklist[fi]] = 1;

				FactorAnova effect = (FactorAnova)m_factorInfo.GetValue (ranklist [fi]);
				levels [fi] = effect.m_nlevels;
			}

			// compute levels
			int exteriorlevels = 1;
			for (int fi = 0; fi < m_nfacts; ++fi) {
				if (rexclusion [fi] == 0) {
					FactorAnova effect = (FactorAnova)m_factorInfo.GetValue (fi);
					exteriorlevels *= effect.m_nlevels;
				}
			}

			/* permutations for all possible level combinations */
			Permutations pr = new Permutations (ranklist.Length, levels, true);
			double[,] perms = pr.getAllPermutations ();

			double runs = 0;
			// get the runs accounted by each possible permutation, at the end add all
			for (int runsum=0; runsum < perms.GetLength (0); ++runsum) {
				// copy current permutation into a Vector for Anova.l2rmap method and replace the -1 with 0
				for (int level = 0; level < ranklist.Length; ++level) {
					// levels first held the level counts for Permutations and now holds the
					// current combination as level indices, with -1 mapped to 0.
					levels [level] = (perms [runsum, level] == -1.0) ? 0 : (int)perms [runsum, level];
				}

				// runs affected by this effect and permutation
				int[] map = l2rmap (ranklist, levels);

				// Each cell must hold exactly the run count divided by the number of cells, a
				// balanced table; a gap or imbalance raises.
				if (map == null || map.Length != m_nruns/(perms.GetLength(0)) ) {
					AppException.Raise ("Anova can not be computed. Unsupported design or insufficient resolution", 3);
				}

				// sum those runs
				double sum = m_runInfo [map [0]].m_sum;
				for (int i = 1; i < map.Length; ++i) {
					sum += m_runInfo [map [i]].m_sum;
				}
				runs += sum * sum;
			}

			runs /= (m_nYdups * exteriorlevels);
			runs -= ((m_gsum * m_gsum) / (m_nYdups * m_nruns));

			return runs;
		}

		/// <summary>
		/// Interaction SS is the cell subtotal minus the SS of every proper sub-effect, each taken
		/// from the memo or computed recursively; for ABC that subtracts A, B, C, AB, AC and BC. A
		/// negative result raises, otherwise it is memoised under ranklist.
		/// </summary>
		double effect_ssb(int[] ranklist)
		{
			double eff_ssb = effect_ssb_subtotal (ranklist);

			string eff_genTotal;
			m_utils.getGenName (ranklist, out eff_genTotal);

			/* get all combination strings */
			Combinations combinations = new Combinations (eff_genTotal.GetEnumerator ());
			Array arr = combinations.getAllCombinations ();

			// for all effects but the totals; total combinations is equal to eff_genTotal.length()
			for (int order=0; order<arr.Length-1; ++order) {
				Array combs = (Array)arr.GetValue (order);
				IEnumerator combenum = combs.GetEnumerator ();
				while (combenum.MoveNext ()) {

					string[] comb = (string[])combenum.Current;

					int[] combranks;
					m_utils.getGenIndices (comb, out combranks);

					double eff_combSSB;
					// Keys compare element by element in order, so a hit needs getGenIndices to
					// produce the same ordering used when the entry was stored.
					if (!m_effectSS.TryGetValue (combranks, out eff_combSSB)) {
						eff_combSSB = effect_ssb (combranks);
					}

					eff_ssb -= eff_combSSB;
				}
			}

			if (eff_ssb < 0.0) {
				AppException.Raise ("Anova can not be computed. Unsupported design or insufficient resolution", 3);
			}

			if (!m_effectSS.ContainsKey (ranklist)) {
				m_effectSS.Add (ranklist, eff_ssb);
			}

			return eff_ssb;
		}

		/* returns ssb, dfb and msb */
		private double[] anova_effect(int[] ranklist)
		{
			// Interaction DF is the product of (levels - 1) over the listed factors, e.g. 3 and 4
			// levels give 6.
			int dfb = 1;
			for (int fi = 0; fi < ranklist.Length; ++fi) {
				FactorAnova effect = (FactorAnova)m_factorInfo.GetValue (ranklist [fi]);
				dfb *= (effect.m_nlevels-1);
			}

			double ssb = effect_ssb (ranklist);
			/* compute MSB */
			double msb = ssb / dfb;

			double[] rv = new double[3];
			rv [0] = ssb;
			rv [1] = dfb;
			rv [2] = msb;

			return rv;
		}

		/// <summary>
		/// Writes every interaction of 2..order factors from row m_nfacts+1 on, taking combination
		/// group main_order for sets of main_order+1 generators, and returns the next free row.
		/// Two-level designs use the contrast route, others the subtraction route.
		/// </summary>
		private int anova_interactions(int order)
		{
			if (order < 2) {
				return 0;
			}

			/* compute interactions */
			int[] allranklist = new int[m_nfacts];
			for (int i = 0; i < m_nfacts; i++) {
				allranklist [i] = i;
			}

			string eff_genTotal = "";
			m_utils.getGenName (allranklist, out eff_genTotal);

			/* get all combination strings */
			Combinations combinations = new Combinations (eff_genTotal.GetEnumerator ());
			Array arr = combinations.getAllCombinations ();

			int row = m_nfacts + 1;

			for (int main_order = 1; main_order < order; ++main_order) {

				Array combs = (Array)arr.GetValue (main_order);

				IEnumerator combenum = combs.GetEnumerator ();
				while (combenum.MoveNext ()) {

					string[] comb = (string[])combenum.Current;
					string curr_comb = m_utils.getName (comb);

					// allranklist is reused as the out target for the current combination's factor
					// indices.
					m_utils.getGenIndices (curr_comb, out allranklist);
					double[] r = null;
					if (m_is_2level) {
						r = anovaEffect (allranklist);
					} else {
						r = anova_effect (allranklist);
					}

					m_T [row, 0] = new StrVal (curr_comb);
					m_T [row, 1] = r [0];
					m_T [row, 2] = r [1];
					m_T [row, 3] = r [2];

					row++;
				}
			}

			return row;
		}

		/// <summary>
		/// Blocks DF is set even for a single block (then 0); the return value tells the caller
		/// whether a Blocks row is written, matching the extra row counted when m_nblocks &gt; 1.
		/// </summary>
		bool doBLOCKS()
		{
			m_blocks_df = m_nblocks - 1;

			if (m_nblocks == 1) {
				m_blocks_ssb = 0.0;
				m_blocks_msb = 0.0;
				return false;
			}

			// Blocks SS is the sum of squared block-mean deviations times the observations per
			// block (runs per block times replicates), i.e. sum(B_k^2) / n_b - G^2 / N.
			m_blocks_ssb = m_blocksz * m_nYdups;

			double dev = 0.0;
			for (int i = 0; i < m_nblocks; ++i) {
				dev += (m_blockmean [i] - m_gavg) * (m_blockmean [i] - m_gavg);
			}

			m_blocks_ssb *= dev;
			m_blocks_msb = m_blocks_ssb / m_blocks_df;

			return true;
		}

		/// <summary>
		/// Unweighted mean of the run averages; runs must be non-empty since runs[0] is read first.
		/// </summary>
		private double runsmean(int[] runs)
		{
			double rv = m_runInfo [runs [0]].m_avg;
			for (int i = 1; i < runs.Length; ++i) {
				rv += m_runInfo [runs [i]].m_avg;
			}

			rv /= runs.Length;

			return rv;
		}

		/// <summary>
		/// Estimates an effect at one level combination: a single factor gives its level mean minus
		/// the grand mean; otherwise the mean of the matching runs minus the grand mean, less the
		/// recursive estimates for the generator combinations below the full set.
		/// </summary>
		private double anova_effectn(int[] ranklist, int[] r_values)
		{
			/* this is the end of the recursion */
			if (ranklist.Length == 1) {
				// affected level mean minus the global average
				FactorAnova effect = (FactorAnova)m_factorInfo.GetValue (ranklist[0]);
				return effect.m_avgRlev[r_values[0]] - m_gavg;
			}

			int[] runs_affected = l2rmap (ranklist, r_values);

			if (runs_affected == null) {
				AppException.Raise ("Anova can not be computed. Unsupported design or insufficient resolution", 3);
			}

			//  mean of Y for the runs identified, less the global mean
			double anE = runsmean (runs_affected) - m_gavg;

			///////////////////////////////////////////////// go and subtract lowwe order effects
			/* compute rank expectations */
			int[] o_of_rank = new int[m_nfacts];
			// o_of_rank maps a factor index to its position in ranklist, so each sub-effect
			// factor's level can be picked out of r_values.
			for (int fi = 0; fi < ranklist.Length; ++fi) {
				o_of_rank [ranklist[fi]] = fi;
			}

			/* combination generator and effect generator */
			string genname;
			m_utils.getGenName (ranklist, out genname);
			Combinations combinations = new Combinations (genname.GetEnumerator ());

			/* get all the combinations of the genName */
			Array arr = combinations.getAllCombinations ();

			/* there are some dangerous ranges here */
			for (int order=0; order<arr.Length-1; ++order) {

				Array combs = (Array)arr.GetValue (order);

				IEnumerator combenum = combs.GetEnumerator ();
				while (combenum.MoveNext ()) {

					string[] comb = (string[])combenum.Current;

					/* for subtotals */
					for (int subt = 0; subt <= order; ++subt) {

						int[] subranklist;
						m_utils.getGenIndices (comb[subt], out subranklist);

						/* identify expected rank values and forward them to the next segment of recursion */
						int[] subr_values = new int[subranklist.Length];
						for (int i = 0; i < subranklist.Length; ++i) {
							subr_values [i] = r_values [o_of_rank [subranklist [i]]];
						}

						anE -= anova_effectn (subranklist, subr_values);

					}
				}
			}

			return anE;
		}

		/// <summary>
		/// In two-level designs each run gets the product of its coded level values over the listed
		/// factors. That derived column is analysed as a one-factor response by setupFactor and
		/// calcFactorAnova, giving the interaction's SS, DF and MS. The name is just the
		/// concatenated factor names.
		/// </summary>
		private double[] anovaEffect (int[] ranklist)
		{
			FactorAnova effect = new FactorAnova ();

			double[] yderived = new double[m_nruns];

			/* calculate yDerived from contrasts and levels */
			for (int i = 0; i < m_nruns; ++i) {

				yderived [i] = 1;

				for (int fi = 0; fi < ranklist.Length; ++fi) {

					FactorAnova curr_effect = (FactorAnova)m_factorInfo.GetValue (ranklist [fi]);
					yderived [i] *= curr_effect.m_levels[curr_effect.m_runlev[i]];
				}
			}

			effect.m_name = "";
			for (int fi = 0; fi < ranklist.Length; ++fi) {
				FactorAnova curr_effect = (FactorAnova)m_factorInfo.GetValue (ranklist [fi]);
				effect.m_name += curr_effect.m_name;
			}

			/* 2 level effects can be anovad direcly from the yderived column that was just created */
			setupFactor (yderived, effect, true);

			calcFactorAnova (effect);

			double[] rv = new double[3];
			rv [0] = effect.m_ssb;
			rv [1] = effect.m_df;
			rv [2] = effect.m_msb;

			return rv;
		}

		/// <summary>
		/// Squares the cell effect from anova_effectn at every level combination, sums them, and
		/// scales by replicates times the level product of factors outside ranklist; DF is the
		/// product of (levels - 1).
		/// </summary>
		private double[] anova_effect_(int[] ranklist)
		{
			/* compute number of levels to pass to permutation generator */
			int[] levels = new int[ranklist.Length];
			int dfb = 1;
			for (int fi = 0; fi < ranklist.Length; ++fi) {
				FactorAnova effect = (FactorAnova)m_factorInfo.GetValue (ranklist [fi]);
				levels [fi] = effect.m_nlevels;
				dfb *= (effect.m_nlevels - 1);
			}

			/* permutations for all possible level combinations */
			Permutations pr = new Permutations (ranklist.Length, levels, true);
			double[,] perms = pr.getAllPermutations ();

			double ssb = 0.0;

			// get the value of the anova effect for every level combination and add the squared sum of those
			int perm;
			double anE;
			for (perm=0; perm<perms.GetLength(0) ; ++perm) {
				// copy the current permutation into a Vector for Anova.l2rmap method and replace the -1 with 0
				int fi;
				for (fi=0; fi < ranklist.Length ; ++fi) {
					levels [fi] = (perms[perm, fi] == -1.0)? 0 : (int)perms[perm, fi];
				}

				// compute anE and sum its square
				anE = anova_effectn (ranklist, levels);
				ssb += (anE * anE);
			}

			/* compute other ranks with equal levels */
			int[] o_of_rank = new int[m_nfacts];
			for (int i = 0; i < m_nfacts; ++i) {
				o_of_rank [i] = 0;
			}
			for (int fj = 0; fj < ranklist.Length; ++fj) {
				o_of_rank [ranklist [fj]] = 1;
			}

			int exteriorlevels = 1;
			for (int fi = 0; fi < m_nfacts; ++fi) {
				if (o_of_rank [fi] == 0) {
					FactorAnova effect = (FactorAnova)m_factorInfo.GetValue (fi);
					exteriorlevels *= effect.m_nlevels;
				}
			}

			ssb *= (exteriorlevels * m_nYdups);
			double msb = ssb / dfb;

			double[] rv = new double[5];
			rv [0] = ssb;
			rv [1] = dfb;
			rv [2] = msb;

			return rv;
		}

		/// <summary>
		/// Writes one row per named effect starting at row 1, so in this mode main effects appear
		/// only when named; returns the next free row.
		/// </summary>
		private int anova_interactions(string[] effects)
		{
			if (effects.Length == 0) {
				return 0;
			}

			int row = 1;

			foreach(string effect in effects) {
				int[] allranklist;
				m_utils.getGenIndices (effect, out allranklist);

				double[] r = null;
				if (m_is_2level) {
					r = anovaEffect (allranklist);
				} else {
					r = anova_effect (allranklist);
				}

				m_T [row, 0] = new StrVal (effect);
				m_T [row, 1] = r [0];
				m_T [row, 2] = r [1];
				m_T [row, 3] = r [2];

				row++;
			}

			return row;
		}

		/// <summary>
		/// Effects are separated by spaces, commas, tabs, colons or semicolons and upper-cased
		/// before validation, e.g. "a, bc" becomes A and BC. The table holds the named rows plus
		/// header, Error, Total and an optional Blocks row, and anovaMain must run before any
		/// effect row is computed.
		/// </summary>
		public bool anovaTable(out MatVal table, string effects)
		{
			if (!m_is_2level && !m_is_fullfact) {
				AppException.Raise ("interactions can not be computed", 3);
			}

			string[] risc = effects.Split (new char[] { ' ', ',', '\t', ':', ';' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < risc.Length; i++) {
				risc [i] = risc [i].ToUpper ();
			}

			if (!m_utils.verifyUniqueGens (m_nfacts, risc)) {
				AppException.Raise ("invalid or non unique effect", 3);
			}

			anovaMain ();

			m_neffects = risc.Length;
			int nrows = m_neffects + 3 + ((m_nblocks > 1) ? 1 : 0);
			table = new MatVal (nrows, 6);
			table.m_dim = Dim.identity;
			m_T = table;

			anovaTable (-1);

			anova_interactions (risc);

			anovaTable (0);

			return true;
		}

		/// <summary>
		/// Lists all main effects, then every interaction of 2..order factors; e.g. 4 factors at
		/// order 3 give 6 + 4 = 10 interaction rows and 17 rows in all without blocks. An order
		/// below 2 gives main effects only.
		/// </summary>
		public bool anovaTable(out MatVal table, int order)
		{
			if (order > m_nfacts) {
				AppException.Raise ("invalid interaction order", 3);
			}

			if (order >= 2 && !m_is_2level && !m_is_fullfact) {
				AppException.Raise ("interactions can not be computed", 3);
			}

			m_neffects = 0;
			for (int o = 2; o <= order; ++o) {
				m_neffects += Utils.combination(m_nfacts, o);
			}

			anovaMain ();

			int nrows = m_nfacts + m_neffects + 3 + ((m_nblocks > 1) ? 1 : 0);
			table = new MatVal (nrows, 6);
			table.m_dim = Dim.identity;
			m_T = table;

			anovaTable (-1);

			anovaTable (-2);

			anova_interactions (order);

			anovaTable (1);

			return true;
		}
	}
}
