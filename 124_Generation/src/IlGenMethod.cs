using Generation;
using System.Reflection;
using System.Reflection.Emit;

namespace Generation {
  /// <summary>
  /// A simple wrapper for a method and its IL generator.
  /// </summary>
  class IlGenMethod {

    // The information about the method
    private MethodInfo m_method;
    private ILGenerator m_il;

    /// <summary>
    /// The ILGenerator is obtained here once and kept, so all emission for the method goes through
    /// this one generator.
    /// </summary>
    public IlGenMethod(DynamicMethod dm) { m_method = dm; m_il = dm.GetILGenerator(); }
    public IlGenMethod(MethodBuilder mb) { m_method = mb; m_il = mb.GetILGenerator(); }

    public MethodInfo Method() { return m_method; }
    public ILGenerator IlGen() { return m_il; }

  }
}
