/*
 * Binds two captured values in front of a wrapped Function's arguments. Each typed Call_n forwards
 * to Call_(n+2), and each Invoke forwards to an overload taking two more objects, with the
 * captured values placed first in the order CLO1, CLO2. Call_1 is the exception: unless the purity
 * value is 1, it does not call the wrapped function yet. Instead it returns a one-value closure
 * over this object and the given argument, so the next argument, supplied later, runs Call_2 here.
 * The two widest Invoke overloads and InvokeVec build arrays rather than using a fixed-arity
 * Invoke.
 */
using Mpl;

namespace Mpl.Run {
  public class Fn_clo2<CLO1, CLO2> : Function {
    private Function m_func;
    private CLO1 m_clo1;
    private CLO2 m_clo2;

    public Fn_clo2 (Function f, CLO1 clo1, CLO2 clo2) : base(f.Purity,2) {
      m_func = f;
      m_clo1 = clo1;
      m_clo2 = clo2;
    }
    public override A Call_1<A,B> (B b) {
      // m_purity belongs to the base and was set from f.Purity, so this branch follows the wrapped
      // function's purity; any value other than 1 delays the call.
      if (m_purity != 1) {
        // Builds Fn_clo<B>(this, b); its Call_1(c) then runs this.Call_2(b, c), which reaches
        // m_func.Call_4(m_clo1, m_clo2, b, c). The double cast compiles for any A but throws
        // InvalidCastException at run time unless A can hold a Fn_clo<B>.
        return (A)(object)new Fn_clo<B>(this,b);
      } else {
        // With purity 1 the call goes straight to m_func.Call_3, with both captured values ahead
        // of b.
        return m_func.Call_3<A,CLO1,CLO2,B>(m_clo1,m_clo2,b);
      }
    }
    public override A Call_2<A,B,C> (B b, C c) {
      return m_func.Call_4<A,CLO1,CLO2,B,C>(m_clo1,m_clo2,b,c);
    }
    public override A Call_3<A,B,C,D> (B b, C c, D d) {
      return m_func.Call_5<A,CLO1,CLO2,B,C,D>(m_clo1,m_clo2,b,c,d);
    }
    public override A Call_4<A,B,C,D,E> (B b, C c, D d, E e) {
      return m_func.Call_6<A,CLO1,CLO2,B,C,D,E>(m_clo1,m_clo2,b,c,d,e);
    }
    public override A Call_5<A,B,C,D,E,FF> (B b, C c, D d, E e, FF ff) {
      return m_func.Call_7<A,CLO1,CLO2,B,C,D,E,FF>(m_clo1,m_clo2,b,c,d,e,ff);
    }
    public override A Call_6<A,B,C,D,E,FF,GG> (B b, C c, D d, E e, FF ff, GG gg) {
      // Call_6 is the widest typed overload here; with two captured values it needs Call_8 on the
      // wrapped function, one step past Fn_clo's widest forward to Call_7.
      return m_func.Call_8<A,CLO1,CLO2,B,C,D,E,FF,GG>(m_clo1,m_clo2,b,c,d,e,ff,gg);
    }

    public override object Invoke (object b) {
      return m_func.Invoke(m_clo1,m_clo2,b);
    }
    public override object Invoke (object b, object c) {
      return m_func.Invoke(m_clo1,m_clo2,b,c);
    }
    public override object Invoke (object b, object c, object d) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d);
    }
    public override object Invoke (object b, object c, object d, object e) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e);
    }
    public override object Invoke (object b, object c, object d, object e, object f) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f,g);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f,g,h);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h, object i) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f,g,h,i);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h, object i, object j) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f,g,h,i,j);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h, object i, object j, object k) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f,g,h,i,j,k);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h, object i, object j, object k, object l) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f,g,h,i,j,k,l);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h, object i, object j, object k, object l, object m) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f,g,h,i,j,k,l,m);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h, object i, object j, object k, object l, object m, object n) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f,g,h,i,j,k,l,m,n);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h, object i, object j, object k, object l, object m, object n, object o) {
      return m_func.Invoke(m_clo1,m_clo2,b,c,d,e,f,g,h,i,j,k,l,m,n,o);
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h, object i, object j, object k, object l, object m, object n, object o, object p) {
      // From 15 arguments on, the captured values and the arguments go into a single array, 17 or
      // 18 elements long, which is passed to InvokeVec.
      return m_func.InvokeVec(new object[]{m_clo1,m_clo2,b,c,d,e,f,g,h,i,j,k,l,m,n,o,p});
    }
    public override object Invoke (object b, object c, object d, object e, object f, object g, object h, object i, object j, object k, object l, object m, object n, object o, object p, object q) {
      return m_func.InvokeVec(new object[]{m_clo1,m_clo2,b,c,d,e,f,g,h,i,j,k,l,m,n,o,p,q});
    }
    public override object InvokeVec (object[] args) {
      // As in Fn_clo, Function.PushFront receives both captured values, in order, ahead of args,
      // and Apply receives the result.
      return m_func.Apply(Function.PushFront(m_clo1,m_clo2,args));
    }

  }
}
