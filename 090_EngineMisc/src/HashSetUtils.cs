/*
 * Copies a hash set's elements into a new array using LINQ's ToArray.
 */
using System.Collections.Generic;
using System.Linq;

namespace Engine.Misc;

public class HashSetUtils {
  public static T[] HashSetToArray<T>(ref HashSet<T> hash) {
    // The array order follows the set's enumeration order, which HashSet does not define.
    return hash.ToArray<T>();
  }
}
