/*
 * Keeps reflection handles that are used to build function objects and to call them, along with
 * small array-copy helpers. The static constructor fills CallMethod so that index N holds
 * Function.Call_N for 1 to maxargs. GetCallMethod picks an entry by argument count and
 * instantiates it with Delegates.fparams(r, args); above maxargs it falls back to the generic
 * Call_vec, which is instantiated with only the return type. Apart from take, whose result can be
 * the input array itself, the helpers build new arrays and do not change their inputs.
 */
using System;

namespace Mpl.Run {
public abstract class FunctionUtilities : Lorrevex.DimVal {
  /// <summary>
  /// CallMethod has maxargs+1 slots so that the index equals the arity. This matches the 16 DynCall
  /// overloads in DimVal.
  /// </summary>
  public const int maxargs = 16;

    /// <summary>
    /// One shared zero-length argument array.
    /// </summary>
    public static object[] empty_vec = new object[0];
    public static System.Reflection.MethodInfo FcnCtor =
      typeof(DelegateFunction).GetMethod("make");
    public static System.Reflection.MethodInfo CloCtorGeneric =
      typeof(Function).GetMethod("closure");
    public static System.Reflection.ConstructorInfo MethCtor =
      typeof(MethFunction).GetConstructor(
       new System.Type[]{typeof(System.RuntimeMethodHandle),typeof(int)});
    public static System.Reflection.ConstructorInfo ObjMethCtor =
      typeof(MethFunction).GetConstructor(
       new System.Type[]{typeof(System.RuntimeMethodHandle),
			 typeof(int),typeof(object)});
    /// <summary>
    /// Instantiates the generic Function.closure for ty.
    /// </summary>
    public static System.Reflection.MethodInfo CloCtor (System.Type ty) {
	System.Reflection.MethodInfo m =
	    CloCtorGeneric.MakeGenericMethod(new System.Type[]{ty});
	return m;
    }

    public static System.Reflection.ConstructorInfo InstMethCtor (
                System.Type ty) {
	// Every type gets the same MethFunction constructor, the one taking a handle, an int and an
	// object.
	return ObjMethCtor;
    }

    // calling conventions for function application for
    // the various arities
    public static System.Reflection.MethodInfo[] CallMethod =
      new System.Reflection.MethodInfo[maxargs+1];

    /// <summary>
    /// Slot 0 is never filled and stays null, so the table has no zero-argument entry.
    /// </summary>
    static FunctionUtilities () {
	CallMethod[1]  = typeof(Function).GetMethod("Call_1");
	CallMethod[2]  = typeof(Function).GetMethod("Call_2");
	CallMethod[3]  = typeof(Function).GetMethod("Call_3");
	CallMethod[4]  = typeof(Function).GetMethod("Call_4");
	CallMethod[5]  = typeof(Function).GetMethod("Call_5");
	CallMethod[6]  = typeof(Function).GetMethod("Call_6");
	CallMethod[7]  = typeof(Function).GetMethod("Call_7");
	CallMethod[8]  = typeof(Function).GetMethod("Call_8");
	CallMethod[9]  = typeof(Function).GetMethod("Call_9");
	CallMethod[10] = typeof(Function).GetMethod("Call_10");
	CallMethod[11] = typeof(Function).GetMethod("Call_11");
	CallMethod[12] = typeof(Function).GetMethod("Call_12");
	CallMethod[13] = typeof(Function).GetMethod("Call_13");
	CallMethod[14] = typeof(Function).GetMethod("Call_14");
	CallMethod[15] = typeof(Function).GetMethod("Call_15");
	CallMethod[16] = typeof(Function).GetMethod("Call_16");
    }

    public static System.Reflection.MethodInfo GetCallMethod(
	     System.Type r, System.Type[] args) {
	// For example, 17 argument types use Call_vec<r>. An empty args array reads slot 0, which is
	// null, and the MakeGenericMethod call on it throws.
	if (args.Length > maxargs)        // ugly hack
	  return typeof(Function).GetMethod("Call_vec")
	                          .MakeGenericMethod(new System.Type[]{r});
	return
	    CallMethod[args.Length].MakeGenericMethod(
		Delegates.fparams(r, args));
    }

    public static object[] concat (object[] a, object[] b) {
	// For a of length 2 and b of length 3, the result has length 5 and b starts at index 2.
	object[] ab = new object[a.Length+b.Length];
	System.Array.Copy(a, ab, a.Length);
	System.Array.Copy(b, 0,  ab, a.Length, b.Length);
	return ab;
    }

    static public T[] but<T>(int i, T[] a) {
	// Drops the first i elements: i=2 on a length-5 array gives the last 3 elements. When i is at
	// least the length, a new empty array is returned.
	int l = a.Length;
	if (i < l) {
	    T[] b = new T[l-i];
	    System.Array.Copy(a, i, b, 0, l-i);
	    return b;
	} else
	    return new T[0];
    }

    static public T[] take<T>(int i, T[] a) {
	// Keeps the first i elements in a new array. When i is at least the length, the array a itself
	// is returned, not a copy.
	if (i < a.Length) {
	    T[] b = new T[i];
	    System.Array.Copy(a, b, i);
	    return b;
	} else
	    return a;
    }

    static public object[] PushFront(object b, object[] a) {
	// Copies a shifted right by one, so that b becomes element 0.
	object[] c = new object[a.Length+1];
	a.CopyTo(c,1);
	c[0] = b;
	return c;
    }
    static public object[] PushFront(object b, object c, object[] a) {
	object[] d = new object[a.Length+2];
	a.CopyTo(d, 2);
	d[0] = b;
	d[1] = c;
	return d;
    }

    static public object[] Push(object[] a, object b) {
	// Appends b after a copy of a. The three-argument version below appends b and then c.
	object[] c = new object[a.Length+1];
	a.CopyTo(c, 0);
	c[a.Length] = b;
	return c;
    }

    static public object[] Push(object[] a, object b, object c) {
	object[] d = new object[a.Length+2];
	a.CopyTo(d, 0);
	d[a.Length] = b;
	d[a.Length+1] = c;
	return d;
    }
}

}
