using System;
using System.Collections;

namespace Engine {

    public partial class PCons {
        /// <summary>
        /// Prints any object as list text: a list through ToString(seen), nil for null, and
        /// anything else by its own ToString. seen may be null at the top level.
        /// </summary>
        public static String _ToString(Hashtable seen, Object o) {
            if (o == null)
                return "nil";
            PCons p = o as PCons;
            if (p != null)
                return p.ToString(seen ?? new Hashtable());
            return o.ToString();
        }
    }
}
