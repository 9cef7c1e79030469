/*
 * Returns one shared empty list and set; every call yields the same instance, so changes reach
 * every caller.
 */
using System.Collections.Generic;

namespace Engine {
    class Empty {
        static List<string> s_empty_list = new List<string>();
        static HashSet<string> s_empty_set = new HashSet<string>();
        public static List<string> List() { return s_empty_list; }
        public static HashSet<string> Set() { return s_empty_set; }
    }
}
