/*
 * Chooses how a tuple with given element types is stored at run time and supplies reflection
 * helpers for reading and writing its elements. One element is stored as itself, and all reference
 * types as Object[]. Two to five types that include a value type use a generic Tuple class, and
 * anything longer uses Object[].
 */
namespace Mpl.Run {
  using System;
  using System.Reflection;

  public class Tuple
  {
    public enum Rep {
      Singleton,
      ObjVector,
      HeteroVector,
      TupleType
    }

    /// <summary>
    /// Indexed by element count; slots 0 and 1 are empty, so only counts 2 to 5 have a generic
    /// class.
    /// </summary>
    static System.Type[] tup_types = {null, null, typeof(Tuple<,>),
                                      typeof(Tuple<,,>),
                                      typeof(Tuple<,,,>),
                                      typeof(Tuple<,,,,>)};
    public
    static int tuple_length(Object o) {
      // null counts as the empty tuple, an Object[] as its elements, and any other object as a
      // one-element tuple.
      if(o == null)
        return 0;
      else {
        Object[] tup = o as Object[];
        return (tup != null) ? tup.Length : 1;
      }
    }

    public
    static Boolean AllObjects(System.Type[] tys) {
      foreach(System.Type ty in tys) {
        if(ty.IsValueType)
          return false;
      }
      return true;
    }

    public
    static System.Type TupleType(System.Type[] tys) {
      // Counts of 6 or more return null.
      if(tys.Length >= tup_types.Length)
        return null;
      else
        return IType(tys);
    }

    static System.Type IType(System.Type[] tys) {
      System.Type ot = tup_types[tys.Length];
      return ot.MakeGenericType(tys);
    }

    public
    static System.Type TupleRep(out Rep rep, System.Type[] tys) {
      // Order matters: an empty list passes AllObjects and becomes ObjVector. Examples: int and
      // string give Tuple<int,string>; string and object give Object[]; six types including a
      // value type give HeteroVector.
      if(tys.Length == 1) {
        rep = Rep.Singleton;
        return tys[0];
      } else if(AllObjects(tys)) {
        rep = Rep.ObjVector;
        return typeof(Object[]);
      } else if(tys.Length < tup_types.Length) {
        rep = Rep.TupleType;
        return IType(tys);
      } else {
        rep = Rep.HeteroVector;
        return typeof(Object[]);
      }
    }

    public
    static System.Reflection.FieldInfo GetFieldInfo(Type ty, Int32 n) {
      if(ty == null) return null;
      // Looks up field m_n, e.g. n 2 gives m_2, the second element; GetField returns null when
      // there is no such field.
      return ty.GetField("m_" + n);
    }
    static MethodInfo gf = typeof(Tuple).GetMethod("GetField");
    static MethodInfo sf = typeof(Tuple).GetMethod("SetField");

    /// <summary>
    /// Closes the generic GetField or SetField over an element type, for calls on Object[] tuples;
    /// GetField casts the slot, unboxing value types.
    /// </summary>
    public static
    MethodInfo Getter(System.Type ty) {
      return gf.MakeGenericMethod(new Type[] { ty });
    }

    public static
    MethodInfo Setter(System.Type ty) {
      return sf.MakeGenericMethod(new Type[] { ty });
    }

    public static
    T GetField<T>(Object[] gtup, Int32 i) {
      return (T)gtup[i];
    }

    public static
    void SetField<T>(Object[] gtup, Int32 i, T v) {
      gtup[i] = v;
    }
  }
}
