/*
 * Parses a dependency name into its base name and an interned label set, and compares symbols by
 * their combined full text.
 */
namespace depman
{
    public struct DependencySymbol
    {
        public DependencySymbol(string s)
            : this()
        {
            name = utl_mgd.LabelUtils.SplitName(s);
            labels = utl_mgd.LabelTrie.InternLabels(s);
        }

        public bool wild
        {
            get
            {
                return labels.Wild();
            }
        }

        /// <summary>
        /// Built on first use as name followed by the label set's string form, then kept in m_full.
        /// Equals and GetHashCode both use it, so symbols with the same full text act as the same
        /// key.
        /// </summary>
        public string full
        {
            get
            {
                if (m_full == null)
                {
                    m_full = name + labels.ToString();
                }
                return m_full;
            }
        }

        public override int GetHashCode()
        {
            return full.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is DependencySymbol && full == ((DependencySymbol)obj).full;
        }
        public string name;
        public utl_mgd.LabelSet labels;

        private string m_full;
    };
};
