/*
 * Interns label sets so that lookups through LabelTrie hand out one shared LabelSet object for
 * each distinct combination of labels and wild flag. SortedStringSet keeps strings in sorted order
 * on top of a SortedList. LabelSet pairs such a set with a wild flag and defines when two sets
 * unify. LabelTrie keeps one node per set, reached by walking its labels in sorted order, and each
 * node holds both the wild and the non-wild LabelSet for those labels. Every lookup goes through
 * the static root and reader-writer lock, with interruption prohibited for the current thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.ExceptionServices;
using System.Runtime.Hosting;
using System.Security.Policy;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ManagedUtilities {
/// <summary>
/// Members are the keys of a SortedList, so enumeration follows sorted order; the stored value true
/// is not read here.
/// </summary>
public class SortedStringSet: IEnumerable {
    public SortedStringSet(String [] strings) {
	m_strings = new SortedList();

	for (int i = 0; i < strings.Length; i++) {
	    // SortedList.Add throws on a duplicate key, so an array with a repeated string makes this
	    // constructor throw.
	    m_strings.Add(strings[i], true);
	}
    }
    public SortedStringSet(SortedStringSet other) {
	// Copies the list, so adding to the new set leaves other unchanged; LabelTrie.Find depends on
	// this when it extends a parent node's labels.
	m_strings = new SortedList(other.m_strings);
    }
    public SortedStringSet() {
    }

    public int Count {
	get {
	    return m_strings.Count;
	}
    }
    public virtual IEnumerator GetEnumerator() {
	return m_strings.Keys.GetEnumerator();
    }

    /// <summary>
    /// Checks each member of this set against other; an empty set is a subset of any set.
    /// </summary>
    public bool IsSubsetOf(SortedStringSet other) {
	    foreach(String s in m_strings.Keys) {
		    if (!other.m_strings.Contains(s)) {
			    return false;
		    }
	    }
	return true;
    }

    public bool SetEquals(SortedStringSet other) {
	// Members are unique, so equal counts plus the subset test mean equal sets.
	if (m_strings.Count != other.m_strings.Count) {
	    return false;
	}
	return IsSubsetOf(other);
    }

    public void CopyTo(String [] a) {
	m_strings.Keys.CopyTo(a, 0);
    }

    public void Add(String s) {
	m_strings.Add(s, true);
    }

    public bool Contains(String s) {
	return m_strings.Contains(s);
    }

    private SortedList m_strings = new SortedList();


}


public class LabelSet {
  private SortedStringSet m_labels;
  private bool m_wild;
  private String m_cached_name;

  public LabelSet(SortedStringSet labels, [MarshalAs(UnmanagedType.U1)] bool wild) {
    m_labels = labels;
    m_wild = wild;
  }

  /// <summary>
  /// A wild set means these labels and possibly more. Two wild sets always unify, and a wild set
  /// unifies with a non-wild one when all its labels are in the other. Two non-wild sets need equal
  /// labels. Example: {a,*} unifies with {a,b} in either order, but {a,c,*} does not unify with
  /// {a,b}.
  /// </summary>
  public Boolean Unifies(LabelSet other) {
    // Interned sets are shared objects, so this reference check settles equal interned sets
    // without comparing labels.
    if (this == other)
      return true;

    if (m_wild) {
      if (other.m_wild) {
	return true;
      }
      return m_labels.IsSubsetOf(other.m_labels);
    }

    if (other.m_wild) {
      return other.m_labels.IsSubsetOf(m_labels);
    }

    return (m_labels.SetEquals(other.m_labels));
  }

  public static Boolean _unifies(LabelSet a, LabelSet b) {
    return a.Unifies(b);
  }

  public SortedStringSet Labels() {
    return m_labels;
  }

  public Boolean Wild() {
    return m_wild;
  }

  public Boolean Empty() {
    return ((m_labels.Count == 0) && (!m_wild));
  }

  /// <summary>
  /// Builds the text once and caches it; labels a,b with the wild flag give {a,b,*}, and the empty
  /// non-wild set gives {}.
  /// </summary>
  public override String ToString() {
    
    if (m_cached_name == null) {
      StringBuilder b = new StringBuilder();

      b.Append('{');
      EmitLabels(b, ',');
      b.Append('}');
      m_cached_name = b.ToString();
    }
    return m_cached_name;
  }

  /// <summary>
  /// The wild marker * is written last, preceded by the delimiter only if a label came before it.
  /// </summary>
  public void EmitLabels(StringBuilder b, [MarshalAs(UnmanagedType.U2)] char delimiter) {
    Boolean first = true;
    foreach(String l in m_labels) {
      if (!first) {
	b.Append(delimiter);
      } else {
	first = false;
      }
      b.Append(l);
    }
    if (m_wild) {
      if (!first) {
	b.Append(delimiter);
      }
      b.Append('*');
    }
  }

  public String [] ToVector() {
    String [] labs = new String[m_labels.Count];
    m_labels.CopyTo(labs);
    return labs;
  }

}

/*
  A LabelTrie is a trie used to intern LabelSets.  The LabelTrie
  is a branching structure, and associates LabelSets with its nodes.
  A key corresponds to a path in the trie.  The root trie holds
  the empty label set.
  */


public class LabelTrie {

  /// <summary>
  /// Holds the labels on the path from the root to this node; m_map maps a next label to the child
  /// whose set adds that label.
  /// </summary>
  public SortedStringSet m_labels;
  public LabelSet m_wild;
  public LabelSet m_non_wild;
  public Dictionary<String, LabelTrie> m_map;

  public static LabelTrie s_root;

  public static SafeReadWriteLock s_lock;

  private static char [] s_braces;
  private static char [] s_comma;

  public LabelTrie(SortedStringSet labels) {
    m_labels = labels;
    // Both LabelSets share the node's SortedStringSet object rather than copies of it.
    m_wild = new LabelSet(labels, true);
    m_non_wild = new LabelSet(labels, false);
    m_map = new Dictionary<string, LabelTrie>();
  }

  static LabelTrie() {
    s_root = new LabelTrie(new SortedStringSet());
    s_lock = new SafeReadWriteLock();
    s_braces = "{}".ToCharArray();
    s_comma = ",".ToCharArray();
  }

  /// <summary>
  /// Walks from the root one label at a time in sorted order, so {b,a} and {a,b} reach the same
  /// node and so the same LabelSet. A missing child is created under the write lock. The read lock
  /// is dropped first because WaitWriteLock waits until no readers remain, and this thread would
  /// otherwise still count as one.
  /// </summary>
  public static LabelSet Find(SortedStringSet labels, [MarshalAs(UnmanagedType.U1)] Boolean wild) {
    LabelTrie trie;
    String e;
    IEnumerator f;
    LabelTrie next = null;
    {
      // Interruption stays prohibited for the whole lookup and is allowed again in the outer
      // finally, after the read lock is released.
      InterruptControl.ProhibitInterruption();
      s_lock.WaitReadLock();

      try {
	// beginning of find
	trie = s_root;

	f = labels.GetEnumerator();
	try {
	  while (f.MoveNext()) {
	    e = (String)f.Current;
	    
	    if (!trie.m_map.TryGetValue(e, out next)) {
	      s_lock.ReleaseReadLock();
	      s_lock.WaitWriteLock();
	      try {
		// Checked again because another thread may have added this child between dropping the read
		// lock and getting the write lock.
		if (!trie.m_map.TryGetValue(e, out next)) {
		  // We couldn't find it, so add more
		  SortedStringSet l2 = new SortedStringSet(trie.m_labels);
		  l2.Add(e);
		  next = new LabelTrie(l2);
		  trie.m_map[e] = next;
		}
	      }
	      finally {
		s_lock.ReleaseWriteLock();
		// Retakes the read lock so the outer finally always has exactly one read lock to release.
		s_lock.WaitReadLock();
	      }
	    }
	    trie = next;
	  }
	}
	finally {
	  if (f is IDisposable)
	    ((IDisposable)f).Dispose();
	}

	// end of find
	{
	  LabelSet ret;
	  if (wild) {
	    ret = trie.m_wild;
	  } else {
	    ret = trie.m_non_wild;
	  }
	  return ret;		
	}
      }
      finally {
	s_lock.ReleaseReadLock();
	InterruptControl.AllowInterruption();
      }
    }
  }


  /// <summary>
  /// Parses the text after the first '{' as comma-separated labels, trimming spaces and skipping
  /// empty entries, and treats '*' as the wild flag. Example: "p{ b, a ,*}" yields labels {a,b}
  /// with wild true. Text without '{', and "p{}", both give the empty non-wild set, while a
  /// repeated label throws from SortedStringSet.Add.
  /// </summary>
  public static LabelSet InternLabels(String s)
  {
    int i;
    SortedStringSet set;
    Boolean wild = false;
    int c;
    set = new SortedStringSet();
    i = s.IndexOf('{');
    if (i == -1)
      return s_root.m_non_wild;
    s = s.Substring(i + 1);
    s = s.Trim(s_braces);
    String [] labs = s.Split(s_comma);
    c = labs.Length;
    for (i = 0; i < c; i ++) {
      labs[i] = labs[i].Trim();
      if (labs[i].Length > 0) {
	if (labs[i].Equals("*")) {
	  wild = true;
	} else {
	  set.Add(labs[i]);
	}
      }
    }
    return Find(set, wild);
  }
  public static LabelSet InternLabels(String [] labels, [MarshalAs(UnmanagedType.U1)] Boolean wild) {
    return Find(new SortedStringSet(labels), wild);
  }

  public static LabelSet Empty() {
    return s_root.m_non_wild;
  }

  /// <summary>
  /// Returns s itself when its flag already matches; otherwise returns the interned set with the
  /// same labels and the requested flag.
  /// </summary>
  public static LabelSet WithWild(LabelSet s, [MarshalAs(UnmanagedType.U1)] Boolean bWild) {
    if (s.Wild() == bWild) {
      return s;
    } else {
      return Find(s.Labels(), bWild);
    }
  }
}
}
