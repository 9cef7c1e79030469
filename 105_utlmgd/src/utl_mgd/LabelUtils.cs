/*
 * Parses and rewrites names that carry label sets, written either as name{l1,l2,*} or in the
 * mangled form name#l1#l2#wild, and interns the labels through LabelTrie. Canonical text is the
 * name followed by the interned set's ToString, so label order and spacing are normalized and a
 * name without braces gains {}. The lookup helpers match dictionary keys first by name and then by
 * label unification.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.ExceptionServices;
using System.Runtime.Hosting;
using System.Security.Policy;
using System.Collections;

namespace utl_mgd {
public struct LabelUtils {
   public static char [] s_sharp;

   static LabelUtils() {
	s_sharp = "#".ToCharArray();
   }

    public static String SplitName(String s) {
	int i;
	i = s.IndexOf('{');
	return ((i == -1) ? s : s.Substring(0, i));
    }

    public static LabelSet SplitLabels(String s) {
	return LabelTrie.InternLabels(s);
    }


    public static String SplitMangledName(String  s) {
	int i;
	i = s.IndexOf('#');
	return ((i == -1) ? s : s.Substring(0, i));
    }



    /// <summary>
    /// Example: "p#b#a#wild" splits into [b, a, wild]; the trailing wild is dropped and sets the
    /// flag, giving {a,b,*}. Only the last piece is checked for wild.
    /// </summary>
    public static LabelSet SplitMangledLabels(String s) {
	int i;
	i = s.IndexOf('#');
	if (i == -1) {
	    return LabelTrie.Empty();
	}
	
	s = s.Substring(i + 1);
	String [] labless = s.Split(s_sharp);
	Boolean wild = false;
	int c;
	c = labless.Length - 1;
	if (labless[c].Equals("wild")) {
	    wild = true;
	    String [] new_less = new String[c];
	    for (i = 0; i < c; i ++) {
		new_less[i] = labless[i];
	    }
	    labless = new_less;
	}
	return LabelTrie.InternLabels(labless, wild);
    }
    

    /// <summary>
    /// Example: "p#a#wild" becomes "p{a,*}", and a name without '#' gets "{}" appended.
    /// </summary>
    public static String Unmangle(String mangled) {
	int i;
	LabelSet labs = SplitMangledLabels(mangled);
	i = mangled.IndexOf('#');
	return ((i == -1) ? mangled : mangled.Substring(0, i))
	    + labs;
    }

    /// <summary>
    /// Example: "p{ b,a }" gives "p{a,b}" and "p" gives "p{}"; wild receives the parsed flag.
    /// </summary>
    public static String Canonicalize(String s, ref Boolean wild) {
	int i;
	LabelSet labs = LabelTrie.InternLabels(s);
	wild = labs.Wild();
	i = s.IndexOf('{');
	return ((i == -1) ? s : s.Substring(0, i)) + (labs.ToString());

    }
    public static String Canonicalize(String s) {
	int i;
	LabelSet labs = LabelTrie.InternLabels(s);
	i = s.IndexOf('{');
	return ((i == -1) ? s : s.Substring(0, i)) + (labs.ToString());

    }

    public static String ForceWild(String s) {
	LabelSet labs = LabelTrie.InternLabels(s);
	labs = LabelTrie.WithWild(labs, true);
	int i = s.IndexOf('{');
	return ((i == -1) ? s : s.Substring(0, i)) + (labs.ToString());
    }
	
    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean Unifies(String c, String c_non_wild) {
	// The names before '{' must match exactly before the labels are compared with
	// LabelSet.Unifies.
	String nonwild_pred = (c.IndexOf('{') < 0) ? c : c.Substring(0, c.IndexOf('{'));
	String wild_pred = (c_non_wild.IndexOf('{') < 0) ? c_non_wild : c_non_wild.Substring(0, c_non_wild.IndexOf('{'));
	if (! (nonwild_pred.Equals(wild_pred))) {
	    return false;
	}
	LabelSet gL = LabelTrie.InternLabels(c);
	LabelSet mL = LabelTrie.InternLabels(c_non_wild);

	return gL.Unifies(mL);
    }

    /// <summary>
    /// A non-wild key is looked up directly, so c should already be canonical. A wild key scans
    /// every entry with the same name and returns the value of the first key whose labels unify, in
    /// the dictionary's enumeration order, or null when none does. Keys are read as strings.
    /// </summary>
    public static Object LookupPossiblyWild(String c, IDictionary d) {

	LabelSet labs = LabelTrie.InternLabels(c);
	if (!labs.Wild()) {
	    return d[c];
	}
	
	int i;
	
	i = c.IndexOf('{');
	String name = ((i == -1) ? c : c.Substring(0, i));

	foreach(DictionaryEntry e in d) {
	    String k = e.Key as String;
	    if (name.Equals(SplitName(k))) {
		LabelSet alabs = SplitLabels(k);
		if (labs.Unifies(alabs)) {
		    return e.Value;
		}
	    }
	}
	return null;
    }


    /// <summary>
    /// Does the same scan as LookupPossiblyWild, for non-wild s as well, but returns the matching
    /// key instead of its value.
    /// </summary>
    public static String FindBinding(String s, IDictionary d) {
	int i;
	
	i = s.IndexOf('{');
	String name = ((i == -1) ? s : s.Substring(0, i));
	LabelSet l3 = LabelTrie.InternLabels(s);
	
	foreach(DictionaryEntry de in d) {
	    String k2 = de.Key as String;
	    String name2 = SplitName(k2);
	    if (name.Equals(name2)) {
		    LabelSet labs2 = SplitLabels(k2);
		    if (l3.Unifies(labs2)) {
			    return k2;
		    }
	    }
	}
	return null;
    }
}
}
