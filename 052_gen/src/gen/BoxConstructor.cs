using MplProcBind;
using System;
using System.Reflection.Emit;

namespace gen {
  /// <summary>
  /// Represents functions that box an unboxed value.
  /// </summary>
  class BoxConstructor : Constructor {
    // private data
    private Type m_box;

    /// <summary>
    /// Initialising constructor from .NET IL type
    /// </summary>
    /// <param name="il">IL assembler context</param>
    /// <param name="ty">.NET IL type</param>
    public BoxConstructor(IlAsm il, Type ty) : base(il) {
      // The type is kept as given; it decides in CallFunc whether a box instruction is emitted at
      // all.
      m_box = ty;
    }
    /// <summary>
    /// Initialising constructor from MPL type
    /// </summary>
    /// <param name="il">IL assembler context</param>
    /// <param name="c">MPL type</param>
    public unsafe BoxConstructor(IlAsm il, void** c) : base(il) {
      // Only the first constructor parameter type is used, so the MPL type is expected to carry at
      // least one parameter.
      var ts = IlAsm.GetConParameters(c);
      m_box = ts[0];
    }

    /// <summary>
    /// Call the unboxed value constructor
    /// </summary>
    /// <param name="emit">code emission context</param>
    /// <param name="nargs">number of arguments in application</param>
    /// <param name="tail">is the function in tail position?</param>
    /// <param name="einfo">error information</param>
    /// <param name="return_type">static return type of the function</param>
    /// <param name="parameters">static parameter types of the function</param>
    public unsafe override void CallFunc(IlEmit emit, int nargs, bool tail, 
                                         Hex.Tag* einfo, 
                                         Type return_type, Type[] parameters) {
      /*
       * A value type argument is boxed so that it is represented
       * as an object; any other argument is passed through unchanged.
       */
      if (m_box.IsValueType) {
        // Box needs the exact value type of the stack item, so m_box must match the argument's
        // static type.
        emit.emit_instr(OpCodes.Box, m_box);
      }
    }
    /// <summary>
    /// Get the arity of unboxed value constructor function
    /// </summary>
    public override int Arity() {
      // Boxing always takes exactly one value.
      return 1;
    }
    /// <summary>
    /// Get the return type of the unboxed value constructor
    /// </summary>
    public override Type ReturnType() {
      // The result is typed as object even when no box instruction is emitted.
      return IlAsm.ObjType();
    }
    /// <summary>
    /// Get the actual type of the unboxed value constructor
    /// </summary>
    public override Type RepresentationType() {
      return m_box;
    }
    /// <summary>
    /// Get the parameter types of the unboxed value constructor 
    /// as an array.
    /// </summary>
    public override Type[] MplParameterTypes() {
      // The single parameter is the unboxed type itself, matching the arity of one.
      return new Type[] {m_box};
    }
    /// <summary>
    /// Destructure a user-defined type instance stored at the specified 
    /// location.
    /// </summary>
    /// <param name="loc">location of user-defined type instance</param>
    /// <param name="vs">destructor access path</param>
    /// <returns>destructured stored values</returns>
    public override MetaObj[] Deconstruct(MetaObj loc, q vs) {
      // The environment has one slot because a boxed value destructures into exactly one stored
      // value.
      var args = Ctxt.NewCtxtEnv(1);
      /*
       * The argument itself is the value, so no offset is required.
       */
      args[0] = loc;
      return args;
    }  
  } // BoxConstructor
} // gen
