/*
 * Wraps a reflected .NET method as an MPL Function and can bind one value to it: for a static
 * method that value becomes a leading argument, for an instance method the receiver.
 */
using System;
using System.Reflection;

/* MethFunction.cs -- constructs MPL function values from .NET method handles */

namespace Mpl.Run {
  public class MethFunction : Function {
    MethodBase m_method;
    object m_clo;
    object[] m_args;
    public MethFunction(RuntimeMethodHandle mh, int purity) : base(purity, 0) {
      m_method = MethodBase.GetMethodFromHandle(mh);
      m_clo = null;
      m_args = FunctionUtilities.empty_vec;
    }
    public MethFunction(RuntimeMethodHandle mh, int purity, object clo)
      : this(mh,purity) {
      if (m_method.IsStatic) {
        m_args = new object[] { clo };
      } else {
        m_clo = clo;
      }
    }
    MethFunction(MethodBase mi, object clo, object[] args, int purity)
      : base(purity, 0)
    {
      m_method = mi;
      m_clo = clo;
      m_args = args;
    }
    public override void invVec<R>(out R r, object[] args) {
      // Static, or instance with a bound receiver: stored arguments go before the call's.
      // Otherwise args[0] is the receiver and the rest are passed on.
      if (m_method.IsStatic || m_clo != null) {
        r = (R)(m_method.Invoke(m_clo,
                                FunctionUtilities.concat(m_args, args)));
      } else {
        r = (R)(m_method.Invoke(args[0],
                                FunctionUtilities.but(1, args)));
      }
    }
  }
}
