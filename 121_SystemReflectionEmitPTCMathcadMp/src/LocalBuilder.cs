using System;
using System.Linq;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
  // Summary:
  //     Represents a local variable within a method or ctor.
  //a readonly class that descends from LocalVariableInfo
  //a LocalBuilder has information about a local variable
  //in the ILGeneratorStore method.
  public class LocalBuilder : LocalVariableInfo
  {
    /// <summary>
    /// Unpinned by default.
    /// </summary>
    internal LocalBuilder(int localIndex, Type localType, MethodBase methodBuilder)
      : this(localIndex, localType, methodBuilder, false)
    {
    }

    /// <summary>
    /// The index is the slot in the signature built by LocalVariableManager; for example, the third
    /// declared local gets index 2.
    /// </summary>
    internal LocalBuilder(int localIndex, Type localType, MethodBase methodBuilder, bool isPinned)
    {
      m_isPinned = isPinned;
      m_localIndex = localIndex;
      m_localType = localType;
      m_methodBuilder = methodBuilder;
    }

    private readonly int m_localIndex;
    private readonly Type m_localType;
    private readonly MethodBase m_methodBuilder;
    private readonly bool m_isPinned;

    internal int GetLocalIndex()
    {
      return m_localIndex;
    }

    /// <summary>
    /// Returns null when the owner is not a MethodBuilder, such as a ConstructorBuilder or a plain
    /// MethodBase.
    /// </summary>
    internal MethodBuilder? GetMethodBuilder()
    {
      if (!IsMethod())
        return null;

      return m_methodBuilder as MethodBuilder;
    }

    internal ConstructorBuilder? GetConstructorBuilder()
    {
      if (!IsConstructor())
        return null;

      return m_methodBuilder as ConstructorBuilder;
    }

    /// <summary>
    /// A plain MethodBase is neither a constructor nor a method here, so both checks return false
    /// for it.
    /// </summary>
    internal bool IsConstructor()
    {
      return m_methodBuilder as ConstructorBuilder != null;
    }

    internal bool IsMethod()
    {
      return m_methodBuilder as MethodBuilder != null;
    }

    // Summary:
    //     Gets a value indicating whether the object refers to a pinned local variable.
    //
    // Returns:
    //     true if the object refers to a pinned local variable; otherwise, false.
    public override bool IsPinned 
    { 
      get
      {
        return m_isPinned; 
      }
    }

    //
    // Summary:
    //     Gets the type of the local variable.
    //
    // Returns:
    //     A Type object representing the type of the local variable.
    public override Type LocalType 
    {
      get
      {
        return m_localType;
      }
    }

    //
    // Summary:
    //     Gets the zero-based index of the local variable within the method body.
    //
    // Returns:
    //     An integer representing the index of the local variable within the method
    //     body.
    public override int LocalIndex
    {
      get
      {
        return m_localIndex;
      }
    }
  }
}
