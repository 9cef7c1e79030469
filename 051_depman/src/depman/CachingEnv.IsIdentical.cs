using System.Collections;

namespace depman
{
    partial class CachingEnv
    {
        /// <summary>
        /// The same answer: the same dictionary, both none, or the same value under the symbol's
        /// name.
        /// </summary>
        static bool IsIdentical(DependencySymbol ds, IDictionary orig, IDictionary now)
        {
            if (orig == now)
                return true;
            if (orig == null || now == null)
                return false;
            return object.Equals(orig[ds.full], now[ds.full]);
        }
    }
}
