/*
 * Builds and queries System.Collections.Hashtable instances from a linked list of two-element
 * arrays. make_map fills two tables: Field1 maps each key to its value and Field2 maps each value
 * back to its key. add_entries recurses down the list to fill them, and a repeated key raises an
 * error unless allow_dups is non-null. Lookups return null on a miss and wrap a hit in Just.
 */
using System;
using System.Collections;
using Mpl.Run;



namespace Hashtable
{
 using HMap = System.Collections.Hashtable;


 public class values
 {

  public static void Update() { }




  
  /// <summary>
  /// A key stored with a null value gives the same null result as a missing key.
  /// </summary>
  public static Object hlookup(Object _lkey, Object _key)
  {

   HMap args = (HMap) _lkey;
   Object key = _key;

   Object result = args[key];
   return (result == null) ? null : (new MplPrelude.Just(result));
  }








  public static Object mlookupInv(Object map, Object key)
  {
   Map arg = (Map) map;

   return hlookup(arg.Field2, key);
  }


  public static Object mlookup(Object map, Object key)
  {
   Map arg = (Map) map;

   return hlookup(arg.Field1, key);
  }


  public static Object safe_add(Object _lkey, Object _key, Object _newval)
  {
   HMap lkey = (HMap) _lkey;
   Object key = _key;
   Object newval = _newval;

   // Indexer assignment overwrites any existing entry, and the same table that was passed in is
   // returned.
   lkey[key] = newval;
   return lkey;
  }



  public static Object add_with_check(Object lkey, Object key, Object newval, Object _allow_dups)
  {
   Object allow_dups = _allow_dups;

   // When duplicates are allowed, a key already present keeps its entry, so the first pair wins;
   // for example [(1,a),(1,b)] keeps 1→a.
   if (hlookup(lkey, key) == null)
    return safe_add(lkey, key, newval);
   else if (allow_dups == null)
    return Mpl.Run.AppException.Raise("duplicate hash key");
   else return lkey;
  }


  public static Object add_entries(Object assocs, Object allow_dups, Object _map)
  {
   if (assocs != null)
   {
    Cons arg = (Cons) assocs;

    Object[] arg_arg = ((Object[])arg.Field1);
    Map map = (Map) _map;

    add_with_check(map.Field1, arg_arg[0], arg_arg[1], allow_dups);
    // The inverse table is keyed by the value, so with duplicates disallowed both keys and values
    // must be unique.
    add_with_check(map.Field2, arg_arg[1], arg_arg[0], allow_dups);
    return add_entries(arg.Field2, allow_dups, _map);
   }
   else return _map;
  }



  public static Object make_map(Object assocs, Object allow_dups)
  {
   // The list length, cast to int, sets the starting capacity of both tables.
   int lambda = (int) MplPrelude.values.length(assocs);

   // Any non-null allow_dups becomes DAllow.singleton, and a null allow_dups keeps duplicates
   // raising.
   return add_entries(assocs, ((allow_dups == null) ? null : DAllow.singleton), new Map(new HMap(lambda), new HMap(lambda)));
  }


  public static Object make_many_to_one_map(Object assocs)
  {
   // A non-null flag lets repeated keys and values through without raising.
   return make_map(assocs, Mpl.Run.True.singleton);
  }


  public static Object blookupInv(Object map, Object key)
  {
   Map args = (Map) map;

   return hlookup(args.Field2, key);
  }


  public static Object blookup(Object map, Object key)
  {
   Map args = (Map) map;

   return hlookup(args.Field1, key);
  }



  public static Object make_bijective_map(Object assocs)
  {
   return make_map(assocs, null);
  }



  public static Object hash_set_contains(Object _hset, Object key)
  {

   HMap hset = (HMap) _hset;

   return (hlookup(hset, key) == null) ? null : Mpl.Run.True.singleton;
  }



  public static Object make_hash_map(Object _assocs)
  {
   int size = (int) MplPrelude.values.length(_assocs);
   HMap result = new HMap(size);
   Object assocs = _assocs;

   while (assocs != null)
   {
    Cons assocs_as_Cons = (Cons)assocs;
    Object[] entry = (Object[])(assocs_as_Cons.Field1);
    // Unlike make_map, a later duplicate key overwrites the earlier one and no check is made.
    result[entry[0]] = entry[1];
    assocs = assocs_as_Cons.Field2;
   }
   return result;
  }



  public static Object make_hash_set(Object keys)
  {
   return make_hash_map(MplPrelude.values.map(values.set_entry_fn, keys));
  }




    public static object set_entry(object d) { return new object[] { d, Mpl.Run.True.singleton };}
    static values()
    {
        set_entry_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<object, object>(values.set_entry), 1);
        Update();
    }

    public static object set_entry_fn;
}
}
