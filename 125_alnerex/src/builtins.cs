/*
 * List built-ins over PCons cells, where null is the empty list and the shared True object or null
 * stand for true and false. Most list functions walk the list cell by cell along tl and push each
 * result onto an accumulator, which comes out reversed, then call PCons.nreverse once to restore
 * input order. The tag helpers look through a TaggedSymbol to its Base symbol, and set_tag builds
 * new TaggedSymbol values rather than changing existing ones. The small utl.FunctionBase classes
 * at the end implement apply, string concatenation, addition and signalling as Invoke over an
 * argument array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Engine;
using utl=utl_mgd;
namespace alnerex {

  public partial class StandardBuiltins {
    
    /// <summary>
    /// Walks a cons tree depth first, calls f on each atom and pushes the result onto l, so the
    /// list is built backwards. hash holds every cell passed in as o during the whole walk, so a
    /// cell met again as a sub-tree, whether shared or circular, yields "%circular" instead of
    /// being walked again. tails guards one list's tl chain against looping back on itself.
    /// Example: o = (1 (2 3)) with identity gives l = (3 2 1).
    /// </summary>
    private static PCons maptree_accum1(Dictionary<object,bool> hash,  utl.Function f, PCons l, object o) {
      // atom returns True for null as well, so null elements are passed to f like any other atom.
      if (atom(o) != null) {
	l = new PCons(f.Invoke(new object[] { o }),l);
      } else {
	PCons tree = o as PCons;
	if (hash.ContainsKey(tree)) {
	  l = new PCons("%circular",l);
	} else {
	  hash[tree] = true;
	  if (tree != null) {
	    Dictionary<object,bool> tails = new Dictionary<object,bool>();
	    do {
	      if (tails.ContainsKey(tree)) { l = new PCons("%circular",l); break; }
	      tails[tree] = true;
	      l = maptree_accum1(hash,f,l,tree.hd);
	      tree = tree.tl;
	    } while (tree != null);
	  }
	}
      }
      return l;
    }

    /// <summary>
    /// Null or non-cons input gives null here rather than failing.
    /// </summary>
    public static object _car(object o) {
      return (o as PCons)?.hd;
    }

    public static PCons _cdr(object o) {
      return (o as PCons)?.tl;
    }

    /// <summary>
    /// The tail must be null or a PCons; if the assertion does not stop execution, a non-list tail
    /// is dropped and the new cell ends the list.
    /// </summary>
    public static PCons cons(object o, object l) {
      PCons tv=l as PCons;
      Trace.Assert(l == null || tv != null); // empty list or proper list
      return new PCons(o,tv);
    }
    
    /// <summary>
    /// Counts cells along tl; a non-null, non-cons argument is reported and counts as 0.
    /// </summary>
    public static int length(object o) {
      if (o == null) { return 0; } else {
	PCons list = o as PCons;
	int count = 0;
	if (list != null) {
	  do {
	    count += 1;
	    list = list.tl;
	  } while (list != null);
	  return count;
	} else { Globals.report_error("Cannot take length of ",o); return 0; } // unrecognized argument
      }
    }

    public static object identity(object o) {
      return o;
    }

    /// <summary>
    /// The single args array is reused for every call, so a function that keeps the array sees it
    /// overwritten. Example: (1 2 3) with a doubling f accumulates (6 4 2), which nreverse turns
    /// into (2 4 6).
    /// </summary>
    public static PCons mapcar(object f, object l) {
      PCons list = l as PCons;
      Trace.Assert(l == null || list != null); // empty list or proper list
      utl.Function ff = f as utl.Function;
      if (ff == null) { Globals.report_error("Bad first argument to mapcar: ",f); }
      PCons accum = null;
      object[] args = new object[1];
      if (list != null) {
	do {
	  args[0] = list.hd;
	  accum = new PCons(ff.Invoke(args),accum);
	  list = list.tl;
	} while (list != null);
      }
      return PCons.nreverse(accum);
    }

    /// <summary>
    /// Stops at the first result that is not true and returns null; an empty list gives True.
    /// </summary>
    public static object every(object f, object l) {
      PCons list = l as PCons;
      Trace.Assert(l == null || list != null); // empty list or proper list
      utl.Function ff = f as utl.Function;
      if (ff == null) { Globals.report_error("Bad first argument to every: ", f); }
      object[] args = new object[1];
      if (list != null) {
	do {
	  args[0] = list.hd;
	  if (!Globals.is_true(ff.Invoke(args))) {
	    return null;
	  }
	  list = list.tl;
	} while (list != null);
      }
      return True;
    }

    /// <summary>
    /// Returns the first true result itself, not True; null when no element passes or the list is
    /// empty.
    /// </summary>
    public static object some(object f, object l) {
      PCons list = l as PCons;
      Trace.Assert(l == null || list != null); // empty list or proper list
      utl.Function ff = f as utl.Function;
      if (ff == null) { Globals.report_error("Bad first argument to some: ", f); }
      object val;
      object[] args = new object[1];
      if (list != null) {
	do {
	  args[0] = list.hd;
	  val = ff.Invoke(args);
	  if (Globals.is_true(val)) {
	    return val;
	  }
	  list = list.tl;
	} while (list != null);
      }
      return null;
    }

    /// <summary>
    /// An IEnumerator is consumed from its current position; an IEnumerable gets a fresh
    /// enumerator; anything else returns null without calling f.
    /// </summary>
    public static PCons mapenum(object f, object o) {
      utl.Function ff = f as utl.Function;
      if (ff == null) { Globals.report_error("Bad 1st argument to mapenum: ", f); }
      IEnumerator e;
      IEnumerator ie = o as IEnumerator;
      if (ie != null) {
	e = ie;
      } else {
	IEnumerable ier = o as IEnumerable;
	if (ier == null) { return null; } // unrecognized argument
	e = ier.GetEnumerator();
      }
      PCons accum = null;
      object[] args = new object[1];
      if (e.MoveNext()) {
	do {
	  object temp = e.Current;
	  args[0] = temp;
	  accum = new PCons(ff.Invoke(args),accum);
	} while (e.MoveNext());
      }
      return PCons.nreverse(accum);
    }

    // maptree_accum

    public static PCons maptree_accum(object f, object o) {
      // A fresh visited table per call, so "%circular" marks refer only to repeats within this
      // walk.
      utl.Function ff = f as utl.Function;
      if (ff == null) { Globals.report_error("Bad 1st argument to maptree_accum: ",f); }
      return PCons.nreverse(maptree_accum1(new Dictionary<object,bool>(), ff, null, o));
    }

    /// <summary>
    /// Keeps the elements for which f is false, in their original order.
    /// </summary>
    public static PCons remove_if(object f, object l) {
      PCons list = l as PCons;
      Trace.Assert(l == null || list != null); // empty list or proper list
      utl.Function ff = f as utl.Function;
      if (ff == null) { Globals.report_error("Bad first argument to remove-if: ", f); }
      PCons accum = null;
      object[] args = new object[1];
      if (list != null) {
	do {
	  args[0] = list.hd;
	  if (!Globals.is_true(ff.Invoke(args))) {
	    accum = new PCons(list.hd,accum);
	  }
	  list = list.tl;
	} while (list != null);
      }
      return PCons.nreverse(accum);
    }

    /// <summary>
    /// Returns the last cons cell, not its hd: (1 2 3) gives the cell (3).
    /// </summary>
    public static object last(object l) {
      PCons list = l as PCons;
      Trace.Assert(l == null || list != null); // empty list or proper list
      if (list != null) {
	PCons nl;
	for (;;) {
	  nl = list.tl;
	  if (nl == null) break;
	  list = nl;
	}
	return list;
      } else {
	return list; // nil
      }
    }
    
    /// <summary>
    /// Copies every element whose cell has a successor, so (1 2 3) gives (1 2) and a one-element or
    /// empty list gives null.
    /// </summary>
    public static object butlast(object l) {
      PCons list = l as PCons;
      Trace.Assert(l == null || list != null); // empty list or proper list
      PCons accum = null;
      if (list != null) { 
	do {
	  if (list.tl != null) {
	    accum = new PCons(list.hd,accum);
	  }
	  list = list.tl;
	} while (list != null);
      }
      return PCons.nreverse(accum);
    }

    // numeric and relational construts

    public static object True = true;

    /// <summary>
    /// Reference comparison, so two separately boxed equal numbers are not eq.
    /// </summary>
    public static object eq(object a, object b) {
      return ((a==b) ? True : null);
    }

    /// <summary>
    /// null counts as an atom.
    /// </summary>
    public static object atom(object a) {
      return (((a != null) && (a is PCons)) ? null : True);
    }

    /// <summary>
    /// null counts as a symbol.
    /// </summary>
    public static object symbolp(object a) {
      return (((a == null) || (a is Symbol)) ? True : null);
    }

    public static object symbol_name(object a) {
      Symbol s = a as Symbol;
      if (s == null) { Globals.report_error("Cannot take symbol-name of: ", a); }
      return s.get_name();
    }

    // other syntax

    public static object error(object a) {
      throw new Exception(a.ToString());
    }

    public static object quit() {
      Environment.Exit(0);
      return null;
    }
    
    /// <summary>
    /// Both sides go through to_double, so mixed integer and floating values compare numerically.
    /// </summary>
    public static object _gt(object a, object b) {
      return ((to_double(a) > to_double(b)) ? True : null);
    }

    public static object _lt(object a, object b) {
      return ((to_double(a) < to_double(b)) ? True : null);
    }

    public static object _eq(object a, object b) {
      return ((to_double(a) == to_double(b)) ? True : null);
    }
    
    /// <summary>
    /// One tag level is stripped from each side before comparing references, so the same base
    /// symbol under different tags is eqt.
    /// </summary>
    public static object eqt(object x, object y) {
      // ignore tag of y
      TaggedSymbol ty = y as TaggedSymbol;
      if (ty != null) { y = ty.Base; }
      // ignore tag of x
      TaggedSymbol tx = x as TaggedSymbol;
      if (tx != null) { x = tx.Base; }
      return ((x == y) ? True : null);
    }

    /// <summary>
    /// Drops the tag but keeps the labels by building a new TaggedSymbol on the same base.
    /// </summary>
    public static object no_tag(object x) {
      TaggedSymbol tx = x as TaggedSymbol;
      if (tx != null) {
	return new TaggedSymbol(tx.Base, null, tx.Labels);
      } else {
	return x;
      }
    }

    public static object no_tag_or_labels(object x) {
      TaggedSymbol tx = x as TaggedSymbol;
      if (tx != null) {
	return tx.Base;
      } else {
	return x;
      }
    }

    /// <summary>
    /// Depth-first search that returns the first non-null tag; a TaggedSymbol whose tag is null
    /// lets the search go on to later elements.
    /// </summary>
    public static object find_tag(object x) {
      TaggedSymbol tx = x as TaggedSymbol;
      if (tx != null) {
	return tx.Tag;
      }
      PCons list = x as PCons;
      if (list != null) {
	do {
	  object q = find_tag(list.hd);
	  if (null != q) { return q; }
	  list = list.tl;
	} while (list != null);
      }
      return null;
    }

    /// <summary>
    /// Looks through y for a tagged occurrence of base symbol x and returns its tag, whatever that
    /// tag is.
    /// </summary>
    public static object find_tag_on(object x, object y) {
      TaggedSymbol ty = y as TaggedSymbol;
      // compare base symbol without tags
      if (ty != null && ty.Base == x) {
	// return the tag irrespective of value
	return ty.Tag;
      }
      PCons list = y as PCons;
      if (list != null) {
	do {
	  object q = find_tag_on(x, list.hd);
	  if (null != q) { return q; }
	  list = list.tl;
	} while (list != null);
      }
      return null;
    }

    /// <summary>
    /// Rebuilds on the untagged base so tags never nest, and keeps the labels of x; if either
    /// argument is not a Symbol, x comes back unchanged.
    /// </summary>
    public static object set_tag(object x, object tag) {
      Symbol stag = tag as Symbol;
      Symbol sx = x as Symbol;
      if (sx != null && stag != null) {
	Symbol @base = sx;
	TaggedSymbol tsx = sx as TaggedSymbol;
	if (tsx != null) { @base = tsx.Base; }
	x = new TaggedSymbol(@base, stag, sx.Labels);
      }
      return x;
    }

    // i/o

    public static object _append(object l) {
      // Copies every cell of every sublist into one new list; elements that are not conses,
      // including null, are skipped. Example: ((1 2) () (3)) gives (1 2 3).
      PCons list = l as PCons;
      Trace.Assert(l == null || list != null); // empty list or proper list
      PCons accum = null;
      PCons sublist;
      if (list != null) { 
	do {
	  sublist=list.hd as PCons;
	  if (sublist != null) {
	    do {
	      accum = new PCons(sublist.hd,accum);
	      sublist = sublist.tl;
	    } while (sublist != null);
	  }
	  list = list.tl;
	} while (list != null);
      }
      return PCons.nreverse(accum);
    }

    /// <summary>
    /// An empty list gives null, not a zero-length array.
    /// </summary>
    public static object _clr_vec(object ll) {
      PCons l = ll as PCons;
      Trace.Assert(ll == null || l != null); // empty list or proper list
      object[] o = null;
      int n = PCons.length(l);
      if (0 < n) {
	o = new object[n];
	for (int i = 0; i < n; i++) {
	  o[i] = l.hd;
	  l = l.tl;
	}
      }
      return o;
    }

    /// <summary>
    /// Returns its argument so printing can sit inside an expression.
    /// </summary>
    public static object print(object a) {
      Console.WriteLine(PCons._ToString(a));
      return a;
    }

    public static object printn(object a) {
      Console.Write(PCons._ToString(a));
      return a;
    }

    public static object debug_out(object a) {
      Trace.Write(PCons._ToString(a));
      return a;
    }

    public static object pass() {
      return null;
    }

    /// <summary>
    /// Inner double quotes in the text are not escaped.
    /// </summary>
    public static object pquote(object a) {
      string q = "\"";
      return q+a.ToString()+q;
    }

    // hash construct

    public static System.Collections.IDictionary make_hash_table() {
      // A Hashtable indexer returns null for a missing key, so get_hash cannot tell a missing key
      // from a null value; contains_hash can.
      return new System.Collections.Hashtable();
    }

    public static object set_hash(object h, object k, object v) {
      System.Collections.IDictionary hh = h as System.Collections.IDictionary;
      Trace.Assert(hh != null);
      // An existing entry for k is overwritten.
      hh[k] = v;
      return v;
    }

    public static object get_hash(object h, object k) {
      System.Collections.IDictionary hh = h as System.Collections.IDictionary;
      Trace.Assert(hh != null);
      return hh[k];
    }

    public static object remove_hash(object h, object k) {
      System.Collections.IDictionary hh = h as System.Collections.IDictionary;
      Trace.Assert(hh != null);
      // Removing a missing key does nothing; the table itself is returned.
      hh.Remove(k);
      return hh;
    }

    public static object contains_hash(object h, object k) {
      System.Collections.IDictionary hh = h as System.Collections.IDictionary;
      Trace.Assert(hh != null);
      if (hh.Contains(k)) { return True; }
      return null;
    }

    // sorting

    #region "Comparisons"

    public static object comparer(object A_0) {
      utl.Function ff = A_0 as utl.Function;
      Trace.Assert(ff != null);
      return new _fcomparer(ff);
    }

    #endregion

  }

[Serializable]
class ApplyFunction : utl.FunctionBase {
		/// <summary>
		/// args[0] is the function, the middle arguments pass through as they are, and the last
		/// argument is a list spread into the call. Example: (f 1 2 (3 4)) calls f with 1, 2, 3, 4,
		/// in an array sized 2 for the middle arguments plus 2 for the list.
		/// </summary>
		public override object Invoke(object[] args) {
			int i;
			object o0=args[0];
			utl.Function f=o0 as utl.Function;
			PCons l;
			if (f == null) {
				Globals.report_error("Cannot apply: ", o0);
			}
			int n=args.Length;
			l=args[n - 1] as PCons;
			object[] t= new object[PCons.length(l) + (n - 2)];
			i=0;
			for (int k=1; k < n - 1; k++) {
				t[i]= args[k];
				i++;
			}
			for (;l!=null;) {
				t[i]= l.hd;
				i++;
				l= l.tl;
			}
			object res= f.Invoke(t);
			// Keeps this instance reachable until the call has returned.
			GC.KeepAlive(this);
			return res;
		}
	}
[Serializable]
class StrcatFunction : utl.FunctionBase {
		public override object Invoke(object[] args) {
			// string.Concat writes null entries as empty strings.
			string res= string.Concat(args);
			GC.KeepAlive(this);
			return res;
		}
	}
[Serializable]
partial class PlusFunction : utl.FunctionBase {
		private int m_multiplier;
		public PlusFunction(int multiplier) {
			m_multiplier= multiplier;
		}
		public override object Invoke(object[] args) {
			bool b=false;
			// isum reports through b whether its integer sum is to be used; otherwise the whole
			// sum is computed again by fsum.
			int i_sum=isum(args, ref b);
			if (b) {
				return i_sum;
			} else {
				return fsum(args);
			}
		}
	}
[Serializable]
class SignalFunction : utl.FunctionBase {
		public override object Invoke(object[] args) {
			// A lone Condition argument is rethrown as it is; any other arguments are wrapped in a
			// new Condition.
			if (args.Length == 1) {
				Condition t=args[0] as Condition;
				if (t!=null) {
					throw t;
				}
			}
			throw new Condition(args);
		}
	}
/// <summary>
/// Carries the signalled values in args instead of an exception message.
/// </summary>
public class Condition : Exception {
		public object[] args;
		public Condition(string msg, object handle) {
			args=new object[] { msg, handle };
		}
		public Condition(string msg) {
			args=new object[] { msg };
		}
		public Condition(object[] a) {
			args=a;
		}
	}
partial class _fcomparer : IComparer<object> {
		public utl.Function f;
		public _fcomparer(utl.Function _f) {
			f=_f;
		}
	}
}
