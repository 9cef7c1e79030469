using System;
using System.Collections.Generic;
using System.Linq;


namespace DOE
{
    /// <summary>
    /// A 2^(k-q) fractional factorial design. The last q factors are aliased through generator
    /// words over the first k-q factors.
    /// </summary>
    public class FractFact : DoeBase
    {
        /// <summary>
        /// m_gens holds the right-hand sides only. The left-hand factor of m_gens[i] is the letter
        /// at index nfacts - q + i.
        /// </summary>
        private string[] m_gens;
        private int m_q;
        /// <summary>
        /// m_gens_sgn holds the sign of each generator, +1 or -1, in the same order as m_gens.
        /// </summary>
        private int[] m_gens_sgn;

        // factors for which default generators are defined for
        private SortedDictionary<int, SortedDictionary<int, Utils.Gens_level2>> m_fractDefaults;

        // list of all defining words sorted by length
        SortedDictionary<int, List<string>> m_sdefRel;
        List<string> m_defRel;
        private bool m_keepOldOrder;

        public FractFact(int nfacts, int q, bool keepOldOrder)
        {
            // only english chars are available for factor names
            if (nfacts > 26)
            {
                Mpl.Run.AppException.Raise("maximum allowed number of factors is 26", 1);
            }

            // e.g. fullfact(3,3) will be a less fractional design
            // with a single run and three generators
            if (q >= nfacts)
            {
                Mpl.Run.AppException.Raise("invalid design", 2);
            }

            if (q == 0)
            {
                Mpl.Run.AppException.Raise("use fullfact for complete factorial", 2);
            }

            m_nfacts = nfacts;
            // The run count is 2^(nfacts-q). For example, 7 factors with q=4 give 8 runs.
            m_nruns = 1 << (nfacts - q);
            // There must be at least as many runs as factors.
            if (m_nruns < nfacts)
            {
                Mpl.Run.AppException.Raise("invalid design", 2);
            }

            m_q = q;
            m_keepOldOrder = keepOldOrder;
            m_gens = new string[q];
            m_gens_sgn = new int[q];
            for (int i = 0; i < q; i++)
                m_gens_sgn[i] = 1;

            // init must run before generators are looked up, because it loads m_fractDefaults.
            init();

            // first check for default
            if (!lookupDefaultGens())
            {
                // q=2 is restriced to n-3 factor main effect
                if (m_nfacts - m_q - 1 == 0)
                {
                    Mpl.Run.AppException.Raise("invalid design", 2);
                }

                // none found - make some up - do not raise error
                defineDefaultGens();
            }
        }

        public FractFact(string gens, bool keepOldOrder)
        {
            m_keepOldOrder = keepOldOrder;
            // if defined, generators vector can be separated by any number
            // of spaces, ',', tabs etc.
            string[] m_separators = new string[] { " ", ",", "\t", ":", ";" };
            // Input looks like "A B C D=ABC E=-BC". Single letters are base factors, and the
            // others are generators.
            string[] gcmps = gens.Split(m_separators, StringSplitOptions.RemoveEmptyEntries);

            m_nfacts = gcmps.Length;
            if (m_nfacts > 26)
            {
                Mpl.Run.AppException.Raise("maximum allowed number of factors is 26", 1);
            }

            // last aliased factors in order in list of generators
            m_q = 0;
            // The first pass counts generators so the arrays can be sized. The second pass resets
            // m_q and uses it as the fill index.
            foreach (string gen in gcmps)
            {
                if (gen.Length > 1)
                    m_q++;
            }

            m_gens = new string[m_q];
            m_gens_sgn = new int[m_q];
            for (int i = 0; i < m_q; i++)
                m_gens_sgn[i] = 1;

            int nmainfactors = m_nfacts - m_q;
            m_q = 0;
            foreach (string gen in gcmps)
            {
                string ugen = gen.ToUpper();

                // generator like
                // D=ABC
                // only main facotrs - no interactions
                if (gen.Length > 1)
                {
                    if (!ugen.Substring(1, 1).Equals("="))
                    {
                        Mpl.Run.AppException.Raise("invalid generator format", 1);
                    }

                    // D index 3 == factor order
                    // D in order == can be no generators with factor == LHS factor
                    // all previously defined generators
                    if (m_utils.charMap[ugen.Substring(0, 1)] != (nmainfactors + m_q))
                    {
                        Mpl.Run.AppException.Raise("generators out of order", 1);
                    }

                    int signIdx = 0;
                    // An optional '+' or '-' after '=' shifts where the generator word starts by
                    // one character.
                    if (ugen.Substring(2, 1).Equals("+"))
                    {
                        signIdx = 1;
                    }

                    if (ugen.Substring(2, 1).Equals("-"))
                    {
                        signIdx = 1;
                        m_gens_sgn[m_q] = -1;
                    }

                    m_gens[m_q++] = ugen.Substring(2 + signIdx);
                }
                // no generators defined - single specified letter
                else if ((gen.Length == 1) && (m_q > 0))
                {
                    Mpl.Run.AppException.Raise("Aliased factors must be defined last", 1);
                }
                else if (!m_utils.charMap.ContainsKey(ugen))
                {
                    Mpl.Run.AppException.Raise("invalid generators", 1);
                }
            }

            // m_gens.Length equals the number of generators, so this gives 2^(base factors) runs.
            m_nruns = 1 << (m_nfacts - m_gens.Length);

            init();

            // Generator words may use only the base factors, which are the first nfacts - q
            // letters.
            if (!m_utils.verifyGens(m_nfacts - m_q, m_gens))
            {
                Mpl.Run.AppException.Raise("invalid generators", 1);
            }
        }

        /// <summary>
        /// Produces a string such as "A, B, C, D=ABC, E=-BC", in the same format the string
        /// constructor accepts.
        /// </summary>
        public string Generators
        {
            get
            {
                string gens = "";

                int k = m_nfacts - m_q;
                for (int i = 0; i < k; i++)
                {
                    gens += m_utils.icharMap[i];
                    gens += ", ";
                }

                // rght gens = +|- "ABC..."
                int j = 0;
                foreach (string g in m_gens)
                {
                    // left gen should be the next factor
                    gens += m_utils.icharMap[k++];
                    gens += "=";

                    // reight == +|- "ABC..." - whatever is store in g
                    if (m_gens_sgn[j++] == -1)
                    {
                        gens += "-";
                    }

                    gens += g;
                    gens += ", ";
                }
                // disregard last
                gens = gens.Remove(gens.Length - 2);

                return gens;
            }
        }

        public Int32 nfactors
        {
            get
            {
                return m_nfacts;
            }
        }

        public Int32 nruns
        {
            get
            {
                return m_nruns;
            }
        }

        private void init()
        {
            m_defRel = new List<string>();
            m_sdefRel = new SortedDictionary<int, List<string>>();

            m_fractDefaults = m_utils.fractDefaults;
        }

        private bool lookupDefaultGens()
        {
            SortedDictionary<int, Utils.Gens_level2> nfdefaults;

            if (m_fractDefaults.TryGetValue(m_nfacts, out nfdefaults))
            {
                Utils.Gens_level2 gqdefaults;

                // Defaults are keyed by factor count and then by run count.
                if (nfdefaults.TryGetValue(m_nruns, out gqdefaults))
                {
                    gqdefaults.m_gens.CopyTo(m_gens, 0);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        private void defineDefaultGens()
        {
            // The first generator is the product of all base factors. Later ones use shorter
            // combinations of them, from k-1 letters down.
            int k = m_nfacts - m_q;

            // first defining word
            string[] ugens = new string[k];
            for (int i = 0; i < k; i++)
            {
                m_gens[0] += m_utils.icharMap[i];

                // for combination to work
                ugens[i] = m_utils.icharMap[i];
            }

            // other generators
            Combinations c = new Combinations(ugens.GetEnumerator());
            int nGensIdx = 1;
            int combLen = k;
            while (nGensIdx < m_q)
            {
                // initialize combination length
                c.k = --combLen;
                c.Reset();

                // All combinations of the current length are used before moving to shorter ones,
                // until q generators exist.
                while (c.MoveNext() && (nGensIdx < m_q))
                {
                    string[] effect = (string[])c.Current;
                    m_gens[nGensIdx] = string.Concat(effect);
                    nGensIdx++;
                }
            }
        }

        internal override double[,] getDesignMatrix()
        {
            double[,] dm = new double[m_nruns, m_nfacts];

            // design matrix for main factors
            Permutations p = new Permutations(m_nfacts - m_gens.Length, m_keepOldOrder);
            double[,] tdm_perms = p.getAllPermutations();

            for (int i = 0; i < tdm_perms.GetLength(0); i++)
            {
                for (int j = 0; j < tdm_perms.GetLength(1); j++)
                {
                    dm[i, j] = tdm_perms[i, j];
                }
            }

            int k = (m_nfacts - m_gens.Length);
            int l = 0;
            foreach (string g in m_gens)
            {
                int[] fctrs;
                m_utils.getGenIndices(g, out fctrs);

                for (int i = 0; i < m_nruns; i++)
                {
                    int prod = 1;
                    for (int j = 0; j < fctrs.Length; j++)
                    {
                         // This assumes coded levels of plus or minus 1 in the base columns, so
                         // the product column is also plus or minus 1.
                         prod *= (int)dm[i, fctrs[j]];
                    }

                    // Generated columns follow in generator order, which matches the letter order
                    // used by Generators.
                    dm[i, k] = m_gens_sgn[l] * prod;

                }
                l++;
                k++;
            }

            return dm;
        }

        // results are in ascending order in key and alphabethical
        // for words with the same number of key
        public SortedDictionary<int, List<string>> getSortedDefRelation()
        {
            // The result is cached. Later calls return the same instance, so anything a caller
            // changes in it persists.
            if (m_sdefRel.Count > 0)
            {
                return m_sdefRel;
            }

            if (m_defRel.Count == 0)
                m_defRel = getDefiningRelation();

            // sort all entries based on word length
            foreach (string def in m_defRel)
            {
                int defLen = def.TrimStart('-').Length;
                if (m_sdefRel.ContainsKey(defLen))
                {
                    m_sdefRel[defLen].Add(def);
                }
                else
                {
                    List<string> wl = new List<string>();
                    wl.Add(def);
                    m_sdefRel[defLen] = wl;
                }
            }

            // Sorting and filling of empty lengths stop below m_sdefRel.Count. Lengths at or above
            // the key count are not touched.
            for (int l = 2; l < m_sdefRel.Count; l++)
            {
                if (m_sdefRel.ContainsKey(l))
                {
                    // sort alphabetically, otherwise it is difficult to compare with
                    // values in tables
                    List<string> wl = m_sdefRel[l];
                    Utils.StringComparer c = new Utils.StringComparer();
                    wl.Sort(c);
                }
                else
                {
                    List<string> wl = new List<string>();
                    m_sdefRel[l] = wl;
                }
            }

            return m_sdefRel;
        }

        public List<string> getDefiningRelation()
        {
            // all words will be a combination of the
            // passed in generators
            // each word gets consistent sign by convention
            int nwords = 1 + m_gens.Length;
            for (int i = 2; i < m_gens.Length; i++)
            {
                nwords += Utils.combination(m_gens.Length, i);
            }

            // This is only a capacity hint. The list still grows to hold every word added below.
            m_defRel.Clear();
            m_defRel.Capacity = nwords;

            // list generators, generators are defined in order
            // alphabetical order from the next unused char in the map
            for (int i = 0; i < m_gens.Length; i++)
            {
                int k = m_nfacts - m_gens.Length + i;
                // Each basic word is the generator with its left factor appended, for example
                // D=ABC becomes ABCD, since D*D = I. A negative generator gives a leading '-'.
                string w = (m_gens_sgn[i] == -1 ? "-" : "") + m_gens[i] + m_utils.icharMap[k];
                m_defRel.Add(w);
            }

            string[] ugens = new string[m_gens.Length];
            // The input must be the q basic words only, so their products can be formed from them.
            m_defRel.CopyTo(0, ugens, 0, m_gens.Length);

            // get all combinations of generators
            Combinations c = new Combinations(ugens.GetEnumerator());
            Array combs = c.getAllCombinations();

            // combs[0] - identity
            for (int i = 1; i < combs.Length; i++)
            {
                foreach (string[] s in (Array)combs.GetValue(i))
                {
                    m_defRel.Add(getDefWord(s));
                }
            }

            return m_defRel;
        }

        /// <summary>
        /// This also strips the '-' from each element of combs in place, so the caller's array is
        /// changed.
        /// </summary>
        private int getDefWordSgn(string[] combs)
        {
            int defWordSign = 1;

            // count negetive generators
            for (int i = 0; i < combs.Length; i++)
            {
                if (combs[i].Substring(0, 1).Equals("-"))
                {
                    defWordSign *= -1;
                    combs[i] = combs[i].Remove(0, 1);
                }
            }

            return defWordSign;
        }
        private string getDefWord(string[] combs)
        {
            int defWordSign = getDefWordSgn(combs);

            // combs holds factor symbols for whole word
            // e.g. "ABC" == A, B, C
            string defWord = "";

            int[] dwordFactors = new int[26];
            for (int i = 0; i < dwordFactors.Length; i++)
                dwordFactors[i] = 0;

            foreach (string c in combs)
            {
                // get factor indices for this generator e.g. A, B and C
                int[] gen_findices;
                m_utils.getGenIndices(c, out gen_findices);

                for (int i = 0; i < c.Length; i++)
                {
                    dwordFactors[gen_findices[i]]++;
                }
            }

            // Squared factors cancel, so a letter appears only if its count is odd. For example,
            // ABCD * BCE = ADE.
            for (int i = 0; i < dwordFactors.Length; i++)
            {
                // factors with even power will fall out, just keep odd powered
                // ones e.g. {ABC} * {[BCD]} = {ABC}*{BCD}
                if (dwordFactors[i] % 2 != 0)
                {
                    defWord += m_utils.icharMap[i];
                }
            }

            if (defWordSign == -1)
            {
                defWord = defWord.Insert(0, "-");
            }

            return defWord;
        }

        // In minitab, main factor and 2-way interactions are
        // aliased. In this case the resolution is III. The
        // resolution can be used as a criterion for the quality
        // of the factorial. Hhigher resolution is better.
        // Thus getting the resolution can be hinted to produce
        // better resolution experiment.
        public int getResolution()
        {
            if (m_sdefRel.Count == 0)
            {
                getSortedDefRelation();
            }

            // find a defining with with smallest number of factors
            foreach (KeyValuePair<int, List<string>> entry in m_sdefRel)
            {
                if (entry.Value.Count > 0)
                {
                    return entry.Key;
                }
            }

            // 0 is returned when no defining word exists.
            return 0;
        }

        // does not handle removed factors
        public string getAliasing(string effect, int order)
        {
            string[] ueffect = new string[] { effect };
            if (!m_utils.verifyGens(m_nfacts, ueffect))
            {
                Mpl.Run.AppException.Raise("invalid effect", 2);
            }

            // Every element of m_defRel is multiplied with the effect to give its alias.
            if (m_defRel.Count == 0)
                m_defRel = getDefiningRelation();

            // a set of all unique aliasings of this effect
            List<string> wl = new List<string>();

            // looking for aliasing,
            // we will need a 2 level comparison -
            // first compare effect with a word from defining
            // relaion to obain a 2nd level word, then compare
            // that word with a word from defining relation table

            // 1) "A" . "ABC" = "BC"
            // 2) "BC" = "ABC" <= "A" = "ABC" is an alias
            string[] comb = new string[2];

            // level - 1 comparator
            comb[0] = effect;

            for (int i = 0; i < m_defRel.Count; i++)
            {
                comb[1] = m_defRel[i];
                // Each product strips leading '-' from the words in comb, but the strings stored
                // in m_defRel are left unchanged.
                string ueffect2 = getDefWord(comb);

                // An empty product means the effect equals the word, so there is no alias to
                // report.
                if (ueffect2 == "")
                    continue;

                // An order above 0 keeps only aliases with exactly that many factors.
                if (order > 0)
                {
                    if (ueffect2.TrimStart('-').Length != order)
                    {
                        continue;
                    }

                    // look for 2nd level comparator
                    // if found i will NOT add it to "wl"
                    // this function will return a list of
                    // unique aliasing effects
                    if (wl.Contains(ueffect2))
                        continue;

                    wl.Add(ueffect2);
                }

                if (wl.Contains(ueffect2))
                    continue;

                wl.Add(ueffect2);
            }

            // sort the output
            Utils.StringComparer compare = new Utils.StringComparer();
            wl.Sort(compare);

            string aliases = "";
            foreach (string a in wl)
            {
                aliases += a;
                aliases += ", ";
            }

            // last comma
            if (aliases.Length > 0)
            {
                // This removes the trailing ", ".
                aliases = aliases.Remove(aliases.Length - 2);
            }

            return aliases;
        }
    }
}
