/*
 * Stores values in a Hashtable under canonical label keys, so keys that differ only in label order
 * or spacing, or p and p{}, name the same entry. Reads and Contains with a wild key fall back to
 * scanning for a key whose labels unify, while writes always use the exact canonical key. OnChange
 * runs before each set, Add and Remove so subclasses can react.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Runtime.Hosting;
using System.Security.Policy;
using System.Collections;

namespace utl_mgd {
public class LabeledDictionary: IDictionary {
  private Hashtable m_table;
  private bool m_locked;
  public LabeledDictionary(IDictionary d) {
    m_table = new Hashtable(d.Count);
    m_locked = false;
    foreach(DictionaryEntry de in d) {
      // Goes through the indexer, so each copied key is canonicalized again and OnChange runs once
      // per entry.
      this[de.Key] = de.Value;
    }
  }

  public LabeledDictionary(int n) {
    m_table = new Hashtable(n);
    m_locked = false;
  }

  public LabeledDictionary() {
    m_table = new Hashtable();
    m_locked = false;
  }

  /// <summary>
  /// Sets the flag that IsReadOnly reports and returns this so calls can chain.
  /// </summary>
  public virtual LabeledDictionary Lock() {
    m_locked = true;
    return this;
  }

  public virtual void OnChange() {
  }

  public virtual Boolean IsFixedSize {
    get {
      return false;
    }
  }

  public virtual Boolean IsReadOnly {
    get {
      return m_locked;
    }
  }

  public virtual Object this [Object key] {
    get	{

      String ck;
      bool wild = false;
      ck = LabelUtils.Canonicalize(key.ToString(), ref wild);
      if (!wild) {
	// Hashtable returns null for a missing key.
	return m_table[ck];
      } else {
	return LabelUtils.LookupPossiblyWild(ck, m_table);
      }
    }
    set {
      OnChange();
      String ck = LabelUtils.Canonicalize(key.ToString());
      m_table[ck] = value;
    }
  }

  public virtual ICollection Keys {
    get	{
      return m_table.Keys;
    }
  }

  public virtual ICollection Values {
    get	{
      return m_table.Values;
    }
  }
  
  public virtual void Add(Object key, Object value) {
    OnChange();
    String ck = LabelUtils.Canonicalize(key.ToString());
    // Hashtable.Add throws when the canonical key already exists, whereas the indexer setter
    // overwrites it.
    m_table.Add(ck, value);
  }

  public virtual void Clear() {
    m_table.Clear();
  }

  public virtual Boolean Contains(Object key) {
    String ck;
    bool wild = false;
    ck = LabelUtils.Canonicalize(key.ToString(), ref wild);

    if (!wild) {
      return m_table.Contains(ck);
    } else {
      return (LabelUtils.LookupPossiblyWild(ck, m_table) != null);
    }
  }

  public int Contains1(String s) {
    return (Contains(s)) ? 1 : 0;
  }

  public virtual void Remove(Object key) {
    OnChange();
    String ck = LabelUtils.Canonicalize(key.ToString());
    m_table.Remove(ck);
  }


  public virtual IDictionaryEnumerator GetEnumerator() {
    return m_table.GetEnumerator();
  }

  public virtual IEnumerator GetEnumeratorNonGeneric() {
    return GetEnumerator();
  }

  IEnumerator System.Collections.IEnumerable.GetEnumerator() {
    return GetEnumeratorNonGeneric();
  }

  public virtual int Count {
    get	{
      return m_table.Count;
    }
  }

  public virtual Boolean IsSynchronized {
    get	{
      return m_table.IsSynchronized;
    }
  }

  public virtual Object SyncRoot {
    get	{
      return m_table.SyncRoot;
    }
  }

  public virtual void CopyTo(Array array, int index) {
    m_table.CopyTo(array, index);
  }

  public LabeledDictionary Copy() {
    return new LabeledDictionary(this);
  }

  /// <summary>
  /// Errors take precedence: if this holds %errors it is returned unchanged, otherwise d is
  /// returned if it does. Failing both, a copy of this gets d's %result, which is null when d has
  /// none. Keys are canonicalized, so %errors matches %errors{}.
  /// </summary>
  public LabeledDictionary MergeResult(LabeledDictionary d) {
    if (Contains("%errors")) {
      return this;
    }
    if (d.Contains("%errors")) {
      return d;
    }

    LabeledDictionary ret = new LabeledDictionary(this);
    ret["%result"] = d["%result"];
    return ret;
  }
}
}
