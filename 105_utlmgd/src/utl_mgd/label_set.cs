/*
 * Interns label sets. A shared trie, rooted at the empty set and guarded by a read-write lock,
 * makes Find hand out one LabelSet per distinct pair of labels and wildcard flag. This lets
 * Unifies short-cut on reference equality. Text such as "{a,b,*}" is parsed into labels plus a
 * wildcard flag and walked down the trie in sorted order, with missing nodes added under the write
 * lock. A wild set means these labels and possibly more.
 */
using System.Collections.Generic;
using System.Text;

namespace utl_mgd {

public class LabelSet
{
  private SortedSet<string> m_labels;
  private bool m_wild;
  private string m_cached_name;

  public LabelSet(SortedSet<string> labels, bool wild)
  {
    m_labels = labels;
    m_wild = wild;
  }

  /// <summary>
  /// Example: {a,*} unifies with {a,b} because {a} is a subset of {a,b}. {a,b,*} does not unify
  /// with {a}, and two wild sets always unify.
  /// </summary>
  public bool Unifies(LabelSet other)
  {
    if (this == other) return true;
    // Return true iff all of my labels are contained in the OTHER label set.
    if (m_wild) {
      if (other.m_wild) return true;
      return m_labels.IsSubsetOf(other.m_labels); }
    // Return true iff all of the OTHER labels are contained in MY label set.
    else if (other.m_wild) return other.m_labels.IsSubsetOf(m_labels);
    // Neither is wild: the label sets must be equal.
    else return m_labels.SetEquals(other.m_labels);
  }

  public static bool _unifies(LabelSet a, LabelSet b)
  {
    return a.Unifies(b);
  }

  /// <summary>
  /// Returns the set itself, shared with the trie node and the other wildcard variant, so callers
  /// must not modify it.
  /// </summary>
  public SortedSet<string> Labels() { return m_labels; }

  public bool Wild() { return m_wild; }

  public bool Empty() { return m_labels.Count == 0 && !m_wild; }

  public override string ToString()
  {
    // Built once, e.g. "{a,b,*}", and reused; it relies on the labels not changing afterwards.
    if (m_cached_name == null) {
      StringBuilder b = new StringBuilder();
      b.Append('{');
      EmitLabels(b, ',');
      b.Append('}');
      m_cached_name = b.ToString(); }
    return m_cached_name;
  }

  public void EmitLabels(StringBuilder b, char delimiter)
  {
    bool first = true;
    foreach (string label in m_labels) {
      if (!first) b.Append(delimiter);
      else first = false;
      b.Append(label); }
    if (m_wild) {
      if (!first) b.Append(delimiter);
      b.Append('*'); }
  }

  public string[] ToVector()
  {
    string[] v = new string[m_labels.Count];
    m_labels.CopyTo(v);
    return v;
  }
}

public class LabelTrie
{
  public SortedSet<string> m_labels;
  public LabelSet m_wild;
  public LabelSet m_non_wild;
  public Dictionary<string, LabelTrie> m_map;
  public static LabelTrie s_root = new LabelTrie(new SortedSet<string>());
  public static SafeReadWriteLock s_lock = new SafeReadWriteLock();
  private static char[] s_braces = "{}".ToCharArray();
  private static char[] s_comma = ",".ToCharArray();

  /// <summary>
  /// Each node holds the labels on its path, plus prebuilt wild and non-wild sets that share that
  /// same collection.
  /// </summary>
  public LabelTrie(SortedSet<string> labels)
  {
    m_labels = labels;
    m_wild = new LabelSet(labels, true);
    m_non_wild = new LabelSet(labels, false);
    m_map = new Dictionary<string, LabelTrie>();
  }

  public static LabelSet Find(SortedSet<string> labels, bool wild)
  {
    // Held across the lock so that no interrupt request can be granted while this thread holds the
    // trie lock.
    InterruptControl.ProhibitInterruption();
    s_lock.WaitReadLock();
    try {
      LabelTrie node = s_root;
      foreach (string label in labels) {
        LabelTrie child;
        if (!node.m_map.TryGetValue(label, out child)) {
          // The read lock is dropped first because WaitWriteLock waits for every reader to leave,
          // including this thread.
          s_lock.ReleaseReadLock();
          s_lock.WaitWriteLock();
          try {
            // Checked again because another thread may have added the child between dropping the
            // read lock and taking the write lock.
            if (!node.m_map.TryGetValue(label, out child)) {
              SortedSet<string> extended = new SortedSet<string>(node.m_labels);
              extended.Add(label);
              child = new LabelTrie(extended);
              node.m_map[label] = child; } }
          finally {
            s_lock.ReleaseWriteLock();
            s_lock.WaitReadLock(); } }
        node = child; }
      return wild ? node.m_wild : node.m_non_wild; }
    finally {
      s_lock.ReleaseReadLock();
      InterruptControl.AllowInterruption(); }
  }

  public static LabelSet InternLabels(string s)
  {
    SortedSet<string> labels = new SortedSet<string>();
    bool wild = false;
    int start = s.IndexOf('{');
    if (start == -1) return s_root.m_non_wild;
    s = s.Substring(start + 1);
    s = s.Trim(s_braces);
    string[] parts = s.Split(s_comma);
    // Example: "x{b, a,*}" splits into "b", " a", "*", giving labels {a,b} with wild set, reached
    // by the trie path a then b.
    for (int i = 0; i < parts.Length; i++) {
      parts[i] = parts[i].Trim();
      if (parts[i].Length != 0) {
        if (parts[i].Equals("*")) wild = true;
        else labels.Add(parts[i]); } }
    return Find(labels, wild);
  }

  public static LabelSet InternLabels(string[] labels, bool wild)
  {
    return Find(new SortedSet<string>(labels), wild);
  }

  public static LabelSet Empty()
  {
    return s_root.m_non_wild;
  }

  public static LabelSet WithWild(LabelSet s, bool bWild)
  {
    if (s.Wild() == bWild) return s;
    return Find(s.Labels(), bWild);
  }
}

}
