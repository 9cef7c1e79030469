/*
 * A subclass overrides a single array-taking Invoke. Fixed-arity calls of up to seven arguments
 * pack their arguments, in order, into a fresh array and return whatever Invoke returns.
 * UnaryVoidWrapper turns such an object into a one-argument method that drops the result.
 */
using System;

namespace utl_mgd {

// Base class for function objects; every arity forwards to Invoke with an argument array.
[Serializable]
public abstract class FunctionBase : Function {
  public abstract object Invoke(object[] args);
  /// <summary>
  /// Passes null rather than an empty array, so every Invoke override must accept null args.
  /// </summary>
  public virtual object Invoke0() { return Invoke(null); }
  public virtual object Invoke1(object a) {
    object[] args = new object[1];
    args[0] = a;
    return Invoke(args);
  }
  public virtual object Invoke2(object a, object b) {
    object[] args = new object[2];
    args[0] = a;
    args[1] = b;
    return Invoke(args);
  }
  public virtual object Invoke3(object a, object b, object c) {
    object[] args = new object[3];
    args[0] = a;
    args[1] = b;
    args[2] = c;
    return Invoke(args);
  }
  public virtual object Invoke4(object a, object b, object c, object d) {
    object[] args = new object[4];
    args[0] = a;
    args[1] = b;
    args[2] = c;
    args[3] = d;
    return Invoke(args);
  }
  public virtual object Invoke5(object a, object b, object c, object d, object e) {
    object[] args = new object[5];
    args[0] = a;
    args[1] = b;
    args[2] = c;
    args[3] = d;
    args[4] = e;
    return Invoke(args);
  }
  public virtual object Invoke6(object a, object b, object c, object d, object e, object f) {
    object[] args = new object[6];
    args[0] = a;
    args[1] = b;
    args[2] = c;
    args[3] = d;
    args[4] = e;
    args[5] = f;
    return Invoke(args);
  }
  public virtual object Invoke7(object a, object b, object c, object d, object e, object f, object g) {
    object[] args = new object[7];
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

// Adapts a function object to a one-argument action.
public class UnaryVoidWrapper<T> {
  private Function m_f;
  public UnaryVoidWrapper(Function f) { m_f = f; }
  /// <summary>
  /// The argument reaches Invoke1 as object, so a value-type T is boxed on each call.
  /// </summary>
  public void Invoke(T a1) { m_f.Invoke1(a1); }
}

}
