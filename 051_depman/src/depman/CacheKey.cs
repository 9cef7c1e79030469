/*
 * Keys a dependency by symbol, scoping mode and dependency type, with Name giving the symbol's
 * full text.
 */
using depman;
namespace depman
{
    struct CacheKey
    {
        public CacheKey(DependencySymbol _ds, ScopingMode _sm, DependencyType _dt)
        {
            Symbol = _ds;
            ScopeMode = _sm;
            DepKind = _dt;
        }

        public string Name
        {
            get
            {
                return Symbol.full;
            }
        }

        /// <summary>
        /// The three parts are mixed by XOR, so different keys can share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Symbol.GetHashCode() ^ (int)DepKind ^ (int)ScopeMode;
        }

        public DependencySymbol Symbol;
        public ScopingMode ScopeMode;
        public DependencyType DepKind;
    };
};
