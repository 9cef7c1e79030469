/*
 * Implements the interpreter's standard list, predicate, tag, numeric comparison, printing and
 * hash-table primitives as public static methods on StandardBuiltins. Each of those methods is
 * exposed through a small FunctionBase subclass whose Invoke checks the argument count with
 * Trace.Assert and forwards the args array elements in order. Lists are chains of PCons cells
 * linked through hd and tl, with null as the empty list, and the predicates here return the shared
 * boxed True or null. The mapping helpers call a Function through a one-element object array,
 * prepend each result and reverse the list once at the end. ApplyFunction, StrcatFunction,
 * PlusFunction and SignalFunction do their work inside Invoke itself rather than in a static
 * helper.
 */
using System;
using System.Collections;
using System.Diagnostics;   // for the Trace class
using Engine;

namespace alnerex {
	partial class StandardBuiltins {
		/// <summary>
		/// Boxed once and shared, so eq on two results from these predicates sees the same
		/// reference.
		/// </summary>
		public static object True = true;

		/// <summary>
		/// Walks a tree depth first, prepending f's result for every leaf to acc. seen keeps each
		/// list already entered, keyed by its first cell, for the whole walk, so a list reached
		/// again, through a cycle or through sharing, adds "%circular" instead of being walked
		/// again. tails only guards the spine of the current list against a looping tail. Example:
		/// o = (1 (2 3)) with f doubling numbers gives acc (6 4 2), which maptree_accum reverses to
		/// (2 4 6).
		/// </summary>
		static PCons maptree_accum1(Hashtable seen, Function f, PCons acc, object o) {
			// acc is built in reverse order; the caller reverses it at the end
			if (atom(o) != null) {
				object[] args1 = {o};
				acc = new PCons(f.Invoke(args1), acc);
			}
			else if (seen.ContainsKey(o)) {
				acc = new PCons("%circular", acc);
			}
			else {
				seen[o] = True;
				Hashtable tails = new Hashtable();
				for (PCons p = o as PCons; p != null; p = p.tl) {
					// A cell met twice on this spine means the tail loops back; the marker is
					// added once and the walk of this list stops.
					if (tails.ContainsKey(p)) {
						acc = new PCons("%circular", acc);
						break;
					}
					tails[p] = True;
					acc = maptree_accum1(seen, f, acc, p.hd);
				}
			}
			return acc;
		}

		/// <summary>
		/// car and cdr return null for anything that is not a PCons, including null, so they do not
		/// throw on atoms.
		/// </summary>
		public static object car(object o) {
			PCons p = o as PCons;
			return (p == null) ? null : p.hd;
		}

		public static PCons cdr(object o) {
			PCons p = o as PCons;
			return (p == null) ? null : p.tl;
		}

		/// <summary>
		/// If execution continues past a failed assert, the as cast turns a non-list tail into null
		/// and the result is a one-element list.
		/// </summary>
		public static PCons cons(object o, object l) {
			Trace.Assert(l == null || l is PCons);
			return new PCons(o, l as PCons);
		}

		/// <summary>
		/// Counts cells by following tl, e.g. (a b c) gives 3 and null gives 0; a non-list value is
		/// reported through Module1.aid and 0 is returned.
		/// </summary>
		public static int length(object o) {
			if (o == null) {
				return 0;
			}
			else {
				PCons p = o as PCons;
				if (p != null) {
					int c = 0;
					while (p != null) {
						++c;
						p = p.tl;
					}
					return c;
				}
				else {
					Module1.aid("Cannot take length of ", o);
					return 0;
				}
			}
		}

		/// <summary>
		/// f is called on each element in order, with the same args array reused and only slot 0
		/// overwritten. Results are prepended and then reversed, so f = add-one over (1 2 3) builds
		/// (4 3 2) and returns (2 3 4).
		/// </summary>
		public static PCons mapcar(object f, object l) {
			Trace.Assert(l == null || (l is PCons));
			PCons l1 = l as PCons;

			Function f1 = f as Function;
			if (f1 == null) {
				Module1.aid("Bad first argument to mapcar ", f);
			}
			PCons res = null;
			object[] args = new object[1];
			for (PCons l2 = l1; l2 != null; l2 = l2.tl) {
				args[0] = l2.hd;
				res = new PCons(f1.Invoke(args), res);
			}
			return PCons.reverse(res);
		}

		/// <summary>
		/// Stops at the first element whose result Module1.aor rejects and returns null; an empty
		/// or null list returns True because the loop never runs.
		/// </summary>
		public static object every(object f, object l) {
			Trace.Assert(l == null || (l is PCons));
			Function f1 = f as Function;
			if (f1 == null) {
				Module1.aid("Bad first argument to every ", f);
			}
			object[] args = new object[1];
			for (PCons l1 = l as PCons; l1 != null; l1 = l1.tl) {
				args[0] = l1.hd;
				if (Module1.aor(f1.Invoke(args)))
					continue;
				return null;
			}
			return True;
		}

		/// <summary>
		/// Returns f's result itself, not the element, for the first element whose result passes
		/// Module1.aor; null when none does or the list is empty.
		/// </summary>
		public static object some(object f, object l) {
			PCons l1 = l as PCons;
			Trace.Assert(l != null ? (l as PCons != null) : true);
			Function f1 = f as Function;
			if (f1 == null) {
				Module1.aid("Bad first argument to some ", f);
			}
			object elt;
			object[] array = new object[1];
			for (PCons l2 = l1; l2 != null; l2 = l2.tl) {
				array[0] = l2.hd;
				elt = f1.Invoke(array);
				if (Module1.aor(elt))
					return elt;
			}
			return null;
		}

		/// <summary>
		/// An enumerator is consumed from its current position; any other IEnumerable gets a fresh
		/// enumerator, so a string is mapped character by character. IEnumerator is tested first
		/// because one object can be both. Other values, including null, return null without
		/// calling f.
		/// </summary>
		public static PCons mapenum(object f, object o) {
			Function f1 = f as Function;
			if (f1 == null) {
				Module1.aid("Bad 1st argument to mapenum ", f);
			}
			IEnumerator e;
			IEnumerator e2 = o as IEnumerator;
			if (e2 != null) {
				e = e2;
			}
			else {
				IEnumerable d = o as IEnumerable;
				if (d != null) {
					e = d.GetEnumerator();
				}
				else {
					return null;
				}
			}
			PCons res = null;
			object[] args = new object[1];
			if (e.MoveNext()) {
				do {
					object d = e.Current;
					args[0] = d;
					res = new PCons(f1.Invoke(args), res);
				} while (e.MoveNext());
			}
			return PCons.reverse(res);
		}

		/// <summary>
		/// Starts the walk with an empty seen table and an empty accumulator, then reverses the
		/// leaf results into walk order.
		/// </summary>
		public static PCons maptree_accum(object f, object o) {
			Function f1 = f as Function;
			if (f1 == null) {
				Module1.aid("Bad 1st argument to maptree_accum ", f);
			}
			return PCons.reverse(maptree_accum1(new Hashtable(), f1, null, o));
		}

		/// <summary>
		/// Keeps, in order, the original elements whose predicate result Module1.aor rejects; f's
		/// results themselves are not stored.
		/// </summary>
		public static PCons remove_if(object f, object l) {
			Trace.Assert(l == null || (l is PCons));
			Function f1 = f as Function;
			if (f1 == null) {
				Module1.aid("Bad first argument to remove-if ", f);
			}
			PCons l1 = l as PCons;
			object[] args = new object[1];
			PCons res = null;
			for (PCons l2 = l1; l2 != null; l2 = l2.tl) {
				args[0] = l2.hd;
				if (!Module1.aor(f1.Invoke(args))) {
					res = new PCons(l2.hd, res);
				}
			}
			return PCons.reverse(res);
		}

		/// <summary>
		/// Returns the last cons cell, not its element: (1 2 3) gives the cell holding 3, whose tl
		/// is null. Null stays null.
		/// </summary>
		public static object last(object l) {
			Trace.Assert(l == null || (l is PCons));
			PCons l1 = l as PCons;
			if (l1 != null) {
				PCons t = l1.tl;
				while (t != null) {
					l1 = t;
					t = l1.tl;
				}
				return l1;
			}
			return l1;
		}

		/// <summary>
		/// Copies every element except the last into new cells, so the input is unchanged; (1 2 3)
		/// gives (1 2), while a one-element list and null both give PCons.reverse(null).
		/// </summary>
		public static object butlast(object l) {
			Trace.Assert(l == null || (l is PCons));
			PCons l1 = l as PCons;
			PCons res = null;
			if (l1 != null) {
				do {
					if (l1.tl != null) {
						res = new PCons(l1.hd, res);
					}
					l1 = l1.tl;
				}
				while (l1 != null);
			}
			return PCons.reverse(res);
		}

		/// <summary>
		/// Reference comparison on object: two separately boxed equal numbers are not eq, while two
		/// nulls are.
		/// </summary>
		public static object eq(object a, object b) {
			return (a == b) ? True : null;
		}

		/// <summary>
		/// Only a non-null PCons is a non-atom, so null, the empty list, counts as an atom.
		/// </summary>
		public static object atom(object a) {
			return (a != null && a is PCons) ? null : True;
		}

		/// <summary>
		/// The message is a.ToString(); a null argument raises NullReferenceException from that
		/// call instead.
		/// </summary>
		public static object error(object a) {
			throw new Exception(a.ToString());
		}

		/// <summary>
		/// null is returned only if Module1.exit returns.
		/// </summary>
		public static object quit() {
			alnerex.Module1.exit(0);
			return null;
		}

		/// <summary>
		/// Numeric comparisons convert each operand with to_double and compare the doubles,
		/// returning True or null.
		/// </summary>
		public static object _gt(object a, object b) {
			return (to_double(a) > to_double(b)) ? True : null;
		}

		public static object _lt(object a, object b) {
			return (to_double(a) < to_double(b)) ? True : null;
		}

		/// <summary>
		/// Uses == on doubles, so if to_double yields NaN the result is null even for the same
		/// value on both sides.
		/// </summary>
		public static object _eq(object a, object b) {
			return (to_double(a) == to_double(b)) ? True : null;
		}

		/// <summary>
		/// Strips one tag layer from each side via GetBase, then compares references, so a tagged
		/// symbol is eqt to its base and to any other tagging of that base.
		/// </summary>
		public static object eqt(object x, object y) {
			TaggedSymbol x2 = x as TaggedSymbol;
			if (x2 != null) {
				x = x2.GetBase();
			}
			TaggedSymbol y2 = y as TaggedSymbol;
			if (y2 != null) {
				y = y2.GetBase();
			}
			return (x == y) ? True : null;
		}

		public static object no_tag(object x) {
			TaggedSymbol x2 = x as TaggedSymbol;
			if (x2 != null)
				return x2.GetBase();
			return x;
		}

		/// <summary>
		/// Depth-first, left-to-right search: a tagged symbol yields its tag, a list is searched
		/// element by element with nested lists searched in place, and the first non-null tag wins.
		/// In ((a X) Y) with X and Y tagged, X's tag is returned; plain atoms and null give null.
		/// </summary>
		public static object find_tag(object x) {
			TaggedSymbol x2 = x as TaggedSymbol;
			if (x2 != null)
				return x2.GetTag();

			PCons p = x as PCons;
			if (p != null) {
				do {
					object tag = find_tag(p.hd);
					if (tag != null)
						return tag;
					p = p.tl;
				} while (p != null);
			}
			return null;
		}

		/// <summary>
		/// Same search as find_tag, but only a tagged symbol whose base is the same reference as x
		/// matches, so tags on other symbols are passed over.
		/// </summary>
		public static object find_tag_on(object x, object y) {
			TaggedSymbol y2 = y as TaggedSymbol;
			if (y2 != null && y2.GetBase() == x) {
				return y2.GetTag();
			}

			PCons p = y as PCons;
			if (p != null) {
				do {
					object tag = find_tag_on(x, p.hd);
					if (tag != null)
						return tag;
					p = p.tl;
				} while (p != null);
			}
			return null;
		}

		/// <summary>
		/// Tags only when both arguments are Symbols; otherwise x comes back unchanged. A
		/// TaggedSymbol is reduced to its base first, so retagging replaces the tag instead of
		/// nesting it.
		/// </summary>
		public static object set_tag(object x, object tag) {
			if (x is Symbol sx && tag is Symbol stag) {
				if (x is TaggedSymbol tx) {
					sx = tx.GetBase();
				}
				x = new TaggedSymbol(sx, stag);
			}
			return x;
		}


		/// <summary>
		/// Takes a list of lists and copies all their elements into one new list, one level deep;
		/// elements that are not lists, including null, are skipped. E.g. ((1 2) 3 (4)) gives (1 2
		/// 4), and no input cell is shared with the result.
		/// </summary>
		public static object _append(object l) {
			Trace.Assert(l == null || l is PCons);
			PCons l1 = l as PCons;

			PCons res, p;
			res = null;
			if (l1 != null) {
				do {
					p = l1.hd as PCons;
					if (p != null) {
						do {
							res = new PCons(p.hd, res);
							p = p.tl;
						} while (p != null);
					}
					l1 = l1.tl;
				}
				while (l1 != null);
			}
			return PCons.reverse(res);
		}


		/// <summary>
		/// Copies a list into an object array of the same length and order; an empty or null list
		/// gives null rather than a zero-length array.
		/// </summary>
		public static object _clr_vec(object ll) {
			Trace.Assert(ll == null || (ll is PCons));
			PCons l1 = ll as PCons;

			object[] a = null;
			int c = PCons.length(l1);
			if (c > 0) {
				a = new object[c];
				for (int i = 0; i < c; i++) {
					a[i] = l1.hd;
					l1 = l1.tl;
				}
			}
			return a;
		}


		/// <summary>
		/// print ends the line and printn does not; both return their argument so the call can wrap
		/// an expression.
		/// </summary>
		public static object print(object a) {
			System.Console.WriteLine(PCons._ToString(a));
			return a;
		}

		public static object printn(object a) {
			System.Console.Write(PCons._ToString(a));
			return a;
		}

		/// <summary>
		/// Goes to the Trace listeners with no newline, not to the console.
		/// </summary>
		public static object debug_out(object a) {
			Trace.Write(PCons._ToString(a));
			return a;
		}

		public static object pass() {
			return null;
		}

		/// <summary>
		/// Wraps the ToString text in double quotes; quote characters inside the text are not
		/// escaped.
		/// </summary>
		public static object pquote(object a) {
			string quote = "\"";
			return quote + a.ToString() + quote;
		}

		public static Hashtable make_hash_table() {
			return new Hashtable();
		}

		/// <summary>
		/// Returns v, the value of the assignment, not the table.
		/// </summary>
		public static object set_hash(object h, object k, object v) {
			IDictionary h1 = h as IDictionary;
			Trace.Assert(h1 != null);
			return h1[k] = v;
		}

		/// <summary>
		/// For a Hashtable a missing key yields null, the same as a key stored with null;
		/// contains_hash tells the two apart.
		/// </summary>
		public static object get_hash(object h, object k) {
			IDictionary h1 = h as IDictionary;
			Trace.Assert(h1 != null);
			return h1[k];
		}

		/// <summary>
		/// Returns the table itself; for a Hashtable, removing an absent key changes nothing.
		/// </summary>
		public static object remove_hash(object h, object k) {
			IDictionary h1 = h as IDictionary;
			Trace.Assert(h1 != null);
			h1.Remove(k);
			return h1;
		}

		public static object contains_hash(object h, object k) {
			IDictionary h1 = h as IDictionary;
			Trace.Assert(h1 != null);
			return (h1.Contains(k)) ? True : null;
		}


		/// <summary>
		/// The argument must be a Function; it is wrapped in an _fcomparer.
		/// </summary>
		public static object comparer(object f) {
			Function f1 = f as Function;
			Trace.Assert(f1 != null);
			return new _fcomparer(f1);
		}

	}
	/// <summary>
	/// Arguments are (f, a1, ..., list): the middle ones are passed as they are and the last is
	/// spread into further arguments when it is a PCons. Example: f, 1, 2, (3 4) gives nargs 4 and
	/// rest length 2, so the new array has 4 + 2 - 2 = 4 slots, filled with 1, 2 and then 3, 4.
	/// </summary>
	[Serializable()]
	class ApplyFunction : FunctionBase {
		public override object Invoke(object[] args) {
			object f = args[0];
			Function f1 = f as Function;
			if (f1 == null) {
				Module1.aid("Cannot apply: ", f);
			}
			int nargs = args.Length, i;
			PCons rest = args[nargs - 1] as PCons;
			object[] args1 = new object[(nargs + PCons.length(rest)) - 2];
			i = 0;
			for (int j = 1, end = nargs - 1; j < end; j++) {
				args1[i++] = args[j];
			}
			if (rest != null) {
				for (PCons p = rest; p != null; p = p.tl) {
					args1[i++] = p.hd;
				}
			}
			return f1.Invoke(args1);
		}
	}
	/// <summary>
	/// string.Concat over the object array joins each argument's ToString text, with null arguments
	/// contributing nothing.
	/// </summary>
	[Serializable()] class StrcatFunction : FunctionBase {
		public override object Invoke(object[] args) {
			return string.Concat(args);
		}
	}
	[Serializable()]
	partial class PlusFunction : FunctionBase {
		int m_multiplier;
		public PlusFunction(int multiplier) {
			m_multiplier = multiplier;
		}
		/// <summary>
		/// When isum leaves iflag true, its int result is returned boxed; otherwise the sum is
		/// computed again over the same args by fsum.
		/// </summary>
		public override object Invoke(object[] args) {
			bool iflag = false;
			int i = isum(args, ref iflag);
			return (iflag) ? (object)i : (object)fsum(args);
		}
	}
	/// <summary>
	/// A single Condition argument is rethrown as the same object; any other argument list,
	/// including a single non-Condition value, is wrapped in a new Condition, so Invoke never
	/// returns normally.
	/// </summary>
	[Serializable()]
	class SignalFunction : FunctionBase {
		public override object Invoke(object[] args) {
			if (args.Length == 1) {
				Condition cond = args[0] as Condition;
				if (cond != null) {
					throw cond;
				}
			}
			throw new Condition(args);
		}
	}


	/// <summary>
	/// Each wrapper from here on asserts the argument count its static method expects and passes
	/// the elements in order.
	/// </summary>
	[Serializable()] class StandardBuiltins_car_Builtin : FunctionBase { // car
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.car(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_cdr_Builtin : FunctionBase { // cdr
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.cdr(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_cons_Builtin : FunctionBase { // cons
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.cons(args[0], args[1]);
		}
	}

	[Serializable()] class StandardBuiltins_length_Builtin : FunctionBase { // length
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.length(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_mapcar_Builtin : FunctionBase { // mapcar
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.mapcar(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_every_Builtin : FunctionBase { // every
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.every(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_some_Builtin : FunctionBase { // some
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.some(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_mapenum_Builtin : FunctionBase { // mapenum
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.mapenum(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_maptree_accum_Builtin : FunctionBase { //maptree_accum
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.maptree_accum(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_remove_if_Builtin : FunctionBase { // remove_if
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.remove_if(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_nth_Builtin : FunctionBase { // nth
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.nth(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_last_Builtin : FunctionBase { // last
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.last(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_butlast_Builtin : FunctionBase { // butlast
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.butlast(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_eq_Builtin : FunctionBase { // eq
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.eq(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_atom_Builtin : FunctionBase { // atom
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.atom(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_error_Builtin : FunctionBase { // error
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.error(args[0]);
		}
	}
	/// <summary>
	/// quit, pass and make-hash-table accept a null args array as well as an empty one.
	/// </summary>
	[Serializable()] class StandardBuiltins_quit_Builtin : FunctionBase { // quit
		public override object Invoke(object[] args) {
			Trace.Assert(args == null || args.Length == 0);
			return StandardBuiltins.quit();
		}
	}
	[Serializable()] class StandardBuiltins__unsigned_Builtin : FunctionBase { // -
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins._unsigned(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins__gt_Builtin : FunctionBase { // >
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins._gt(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins__lt_Builtin : FunctionBase { // <
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins._lt(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins__eq_Builtin : FunctionBase { // ==
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins._eq(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_eqt_Builtin : FunctionBase { // eqt
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.eqt(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_no_tag_Builtin : FunctionBase { // no-tag
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.no_tag(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_find_tag_Builtin : FunctionBase { // find-tag
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.find_tag(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_find_tag_on_Builtin : FunctionBase { // find-tag-on
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.find_tag_on(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_set_tag_Builtin : FunctionBase { // set-tag
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.set_tag(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins__append_Builtin : FunctionBase { // _append
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins._append(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins__clr_vec_Builtin : FunctionBase { // _clr_vec
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins._clr_vec(args[0]);
		}
	}

	[Serializable()] class StandardBuiltins_print_Builtin : FunctionBase { // print
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.print(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_printn_Builtin : FunctionBase { // printn
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.printn(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_debug_out_Builtin : FunctionBase { // debug_out
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.debug_out(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_pass_Builtin : FunctionBase { // pass
		public override object Invoke(object[] args) {
			Trace.Assert(args == null || args.Length == 0);
			return StandardBuiltins.pass();
		}
	}
	[Serializable()] class StandardBuiltins_pquote_Builtin : FunctionBase { // pquote
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.pquote(args[0]);
		}
	}

	[Serializable()] class StandardBuiltins_make_hash_table_Builtin : FunctionBase { // make-hash-table
		public override object Invoke(object[] args) {
			Trace.Assert(args == null || args.Length == 0);
			return StandardBuiltins.make_hash_table();
		}
	}
	[Serializable()] class StandardBuiltins_make_hash_table1_Builtin : FunctionBase { // make-hash-table1
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.make_hash_table1(args[0]);
		}
	}
	[Serializable()] class StandardBuiltins_set_hash_Builtin : FunctionBase { // set-hash
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 3);
			return StandardBuiltins.set_hash(args[0], args[1], args[2]);
		}
	}
	[Serializable()] class StandardBuiltins_get_hash_Builtin : FunctionBase { // get-hash
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.get_hash(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_remove_hash_Builtin : FunctionBase { // remove-hash
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.remove_hash(args[0], args[1]);
		}
	}
	[Serializable()] class StandardBuiltins_contains_hash_Builtin : FunctionBase { // contains-hash
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 2);
			return StandardBuiltins.contains_hash(args[0], args[1]);
		}
	}

	[Serializable()] class StandardBuiltins_comparer_Builtin : FunctionBase { // comparer
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return StandardBuiltins.comparer(args[0]);
		}
	}
	/// <summary>
	/// Calls ToString on the sole argument directly, so a null argument raises
	/// NullReferenceException rather than producing a string.
	/// </summary>
	[Serializable()] class Object_ToString_Builtin : FunctionBase { // ToString#
		public override object Invoke(object[] args) {
			Trace.Assert(args.Length == 1);
			return args[0].ToString();
		}
	}

}
