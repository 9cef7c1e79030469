/*
 * Singly linked cons cells, each with a head value and a tail cell, where a null tail ends the
 * list and a null PCons stands for the empty list. Instance methods print a list, copy it into an
 * array and compare it cell by cell. Static helpers count cells, build a list from an array, and
 * reverse a list either by making new cells or by relinking the existing ones.
 */
using System;
using System.Collections;
using System.Text;

namespace Engine {

    [Serializable]
    public partial class PCons {
        /// Lispish cons.
        public Object hd;
        public PCons tl;

        public PCons(Object h, PCons t) {
            hd = h; tl = t;
        }

        public String ToString(Hashtable seen) {
            if (seen.ContainsKey(this))
                return "(%circular)";

            // The cell is marked only while its own text is built and is unmarked below, so a list
            // shared in two places still prints in full both times.
            seen[this] = true;
            StringBuilder so = new StringBuilder("(");
            PCons c = this;
            do {
                so.Append(_ToString(seen, c.hd));
                if (c.tl != null) so.Append(' ');
                c = c.tl;
            } while (c != null);
            so.Append(')');
            seen.Remove(this);
            String ret = so.ToString();
            GC.KeepAlive(this);
            return ret;
        }
        public override String ToString() {
            return ToString(new Hashtable());
        }

        /// <summary>
        /// The caller must size the array to hold offset plus the list length.
        /// </summary>
        public Object[] ToArray(Object[] a, int offset) {
            int i = offset;
            PCons c = this;
            do {
                a[i] = c.hd;
                i++;
                c = c.tl;
            } while (c != null);
            return a;
        }

        /// <summary>
        /// The first pass only counts cells; for example, (a b c) gets a three-slot array.
        /// </summary>
        public Object[] ToArray() {
            int i = 0;
            PCons c = this;
            do {
                i++;
                c = c.tl;
            } while (c != null);
            return ToArray(new Object[i], 0);
        }

        public override bool Equals(object o) {
            if (this == o)
                return true;

            PCons l2 = o as PCons;
            if (l2 != null) {
                PCons l1 = this;
                // Two null heads count as equal; lists of different length fail because only one
                // side reaches null, as with (1 2) against (1 2 3).
                while (l2 != null && l1 != null) {
                    if (l2.hd != null) {
                        if (!l2.hd.Equals(l1.hd))
                            return false;
                    } else if (l1.hd != null)
                        return false;
                    l2 = l2.tl;
                    l1 = l1.tl;
                }
                GC.KeepAlive(this);
                return (l2 == null) && (l1 == null);
            }
            return false;
        }

        public static PCons FromArray(Object[] a, int offset) {
            PCons l = null;
            if (a != null) {
                // Building from the last element backward keeps array order; for example, [x,y,z]
                // with offset 1 gives (y z).
                for (int i = a.Length - 1; i >= offset; i--) {
                    l = new PCons(a[i], l);
                }
            }
            return l;
        }

        public static int length(PCons c) {
            int l = 0;
            if (c != null) {
                do {
                    l++;
                    c = c.tl;
                } while (c != null);
            }
            return l;
        }

        public static PCons shallowCopy(PCons l) {
            // reverse makes new cells and nreverse relinks only those, so the source cells are
            // untouched while the heads stay shared.
            return nreverse(reverse(l));
        }

        public static PCons nreverse(PCons a) {
            PCons r = null;
            if (a != null) {
                do {
                    PCons t = a.tl;
                    // The first cell ends up last, so callers must keep the returned head.
                    a.tl = r;
                    r = a;
                    a = t;
                } while (a != null);
            }
            return r;
        }

        public static PCons reverse(PCons a) {
            PCons r = null;
            if (a != null) {
                PCons c = a;
                do {
                    r = new PCons(c.hd, r);
                    c = c.tl;
                } while (c != null);
            }
            return r;
        }

        public static String _ToString(Object o) {
            // Passes no seen table.
            return _ToString(null, o);
        }
    }
}
