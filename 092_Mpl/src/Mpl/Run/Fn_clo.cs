/*
 * Binds one captured value in front of a wrapped Function's arguments, so calling the closure with
 * n arguments calls the wrapped function with n+1. Each typed Call_n forwards to Call_(n+1) with
 * CLO1 inserted as the first type argument. Each object-based Invoke forwards to the Invoke that
 * takes one more object, while the widest overload and InvokeVec use array-based calls instead.
 * The wrapped function and the captured value are set only in the constructor, so one Fn_clo can
 * be called any number of times.
 */
using Mpl;

namespace Mpl.Run {
  public class Fn_clo<CLO1> : Function {
    private Function m_func;
    private CLO1 m_clo1;

    /// <summary>
    /// Takes its purity from the wrapped function and passes 1 to the base constructor, where
    /// Fn_clo2, which captures two values, passes 2.
    /// </summary>
    public Fn_clo (Function f, CLO1 clo1) : base(f.Purity,1) {
      m_func = f;
      m_clo1 = clo1;
    }
    public override A Call_1<A,C> (C c) {
      // For example, Call_1<int,string>("x") becomes m_func.Call_2<int,CLO1,string>(m_clo1,"x"),
      // so the captured value is always the first argument.
      return m_func.Call_2<A,CLO1,C>(m_clo1,c);
    }
    public override A Call_2<A,C,D> (C c, D d) {
      return m_func.Call_3<A,CLO1,C,D>(m_clo1,c,d);
    }
    public override A Call_3<A,C,D,E> (C c, D d, E e) {
      return m_func.Call_4<A,CLO1,C,D,E>(m_clo1,c,d,e);
    }
    public override A Call_4<A,C,D,E,FF> (C c, D d, E e, FF f) {
      return m_func.Call_5<A,CLO1,C,D,E,FF>(m_clo1,c,d,e,f);
    }
    public override A Call_5<A,C,D,E,FF,GG> (C c, D d, E e, FF f, GG g) {
      return m_func.Call_6<A,CLO1,C,D,E,FF,GG>(m_clo1,c,d,e,f,g);
    }
    public override A Call_6<A,C,D,E,FF,GG,HH> (C c, D d, E e, FF f, GG g, HH h) {
      return m_func.Call_7<A,CLO1,C,D,E,FF,GG,HH>(m_clo1,c,d,e,f,g,h);
    }

    public override object Invoke (object c) {
      return m_func.Invoke(m_clo1,c);
    }
    public override object Invoke (object c, object d) {
      return m_func.Invoke(m_clo1,c,d);
    }
    public override object Invoke (object c, object d, object e) {
      return m_func.Invoke(m_clo1,c,d,e);
    }
    public override object Invoke (object c, object d, object e, object f) {
      return m_func.Invoke(m_clo1,c,d,e,f);
    }
    public override object Invoke (object c, object d, object e, object f, object g) {
      return m_func.Invoke(m_clo1,c,d,e,f,g);
    }
    public override object Invoke (object c, object d, object e, object f, object g, object h) {
      return m_func.Invoke(m_clo1,c,d,e,f,g,h);
    }
    public override object Invoke (object c, object d, object e, object f, object g, object h, object i) {
      return m_func.Invoke(m_clo1,c,d,e,f,g,h,i);
    }
    public override object Invoke (object c, object d, object e, object f, object g, object h, object i, object j) {
      return m_func.Invoke(m_clo1,c,d,e,f,g,h,i,j);
    }
    public override object Invoke (object c, object d, object e, object f, object g, object h, object i, object j, object k) {
      return m_func.Invoke(m_clo1,c,d,e,f,g,h,i,j,k);
    }
    public override object Invoke (object c, object d, object e, object f, object g, object h, object i, object j, object k, object l) {
      return m_func.Invoke(m_clo1,c,d,e,f,g,h,i,j,k,l);
    }
    public override object Invoke (object c, object d, object e, object f, object g, object h, object i, object j, object k, object l, object m) {
      return m_func.Invoke(m_clo1,c,d,e,f,g,h,i,j,k,l,m);
    }
    public override object Invoke (object c, object d, object e, object f, object g, object h, object i, object j, object k, object l, object m, object n) {
      return m_func.Invoke(m_clo1,c,d,e,f,g,h,i,j,k,l,m,n);
    }
    public override object Invoke (object c, object d, object e, object f, object g, object h, object i, object j, object k, object l, object m, object n, object o) {
      return m_func.Invoke(m_clo1,c,d,e,f,g,h,i,j,k,l,m,n,o);
    }
    public override object Invoke (object c, object d, object e, object f, object g, object h, object i, object j, object k, object l, object m, object n, object o, object p) {
      // The widest overload packs the captured value and its 14 arguments into a 15-element array,
      // captured value first, and uses InvokeVec instead of a fixed-arity Invoke.
      return m_func.InvokeVec(new object[]{m_clo1,c,d,e,f,g,h,i,j,k,l,m,n,o,p});
    }
    public override object InvokeVec (object[] args) {
      // The array path hands the captured value and args to Function.PushFront and sends the
      // result to Apply, not to m_func.InvokeVec.
      return m_func.Apply(Function.PushFront(m_clo1,args));
    }

  }
}
