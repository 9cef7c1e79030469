/*
 * Maps calls with zero to seven positional arguments onto one abstract array-based Invoke, so a
 * subclass only implements Invoke(Object[]) and callers can use whichever InvokeN fits. Each
 * InvokeN packs its arguments, in order, into a new array of length N and forwards it.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.ExceptionServices;
using System.Runtime.Hosting;
using System.Security.Policy;

namespace ManagedUtilities {
[Serializable]
public abstract class FunctionBase: Function {
  /// <summary>
  /// Hides the Invoke inherited from Function with an abstract one. Overrides must accept a null
  /// array, because Invoke0 passes null rather than an empty array.
  /// </summary>
  public new abstract Object Invoke(Object [] args);

  public virtual Object Invoke0() {
    return Invoke(null);
  }

  public virtual Object Invoke1(Object a) {
    Object [] args = new Object[1];
    args[0] = a;
    return Invoke(args);
  }

  public virtual Object Invoke2(Object a, Object b) {
    // Example: Invoke2(x, null) calls Invoke with the two-element array [x, null], so the array
    // length still tells how many arguments were passed.
    Object [] args = new Object[2];
    args[0] = a;
    args[1] = b;
    return Invoke(args);
  }

  public virtual Object Invoke3(Object a, Object b, Object c) {
    Object [] args = new Object[3];
    args[0] = a;
    args[1] = b;
    args[2] = c;
    return Invoke(args);
  }

  public virtual Object Invoke4(Object a, Object b, Object c, Object d) {
    Object [] args = new Object[4];
    args[0] = a;
    args[1] = b;
    args[2] = c;
    args[3] = d;
    return Invoke(args);
  }
  public virtual Object Invoke5(Object a, Object b, Object c, Object d,
				  Object e) {
    Object [] args = new Object[5];
    args[0] = a;
    args[1] = b;
    args[2] = c;
    args[3] = d;
    args[4] = e;
    return Invoke(args);
  }

  public virtual Object Invoke6(Object a, Object b, Object c, Object d,
				  Object e, Object f) {
    Object [] args = new Object[6];
    args[0] = a;
    args[1] = b;
    args[2] = c;
    args[3] = d;
    args[4] = e;
    args[5] = f;
    return Invoke(args);
  }

  public virtual Object Invoke7(Object a, Object b, Object c, Object d,
			      Object e, Object f, Object g) {
    Object [] args = new Object[7];
    args[0] = a;
    args[1] = b;
    args[2] = c;
    args[3] = d;
    args[4] = e;
    args[5] = f;
    args[6] = g;
    return Invoke(args);
  }
}

}
