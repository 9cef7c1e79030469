/*
 * IlBuilderType makes a TypeBuilder act as a closure: it defines static fields and methods on that
 * type and creates one shared type-initializer emitter on first request. ModuleTypeClo backs
 * variables, complex constants and function values with static fields on that type, and
 * initializes them in that type initializer. Function-value initializations are queued by
 * DfvImplementation and emitted only when FinishClosure runs. FinishClosure then completes the
 * update function and creates the type, so all initializer code must be emitted before it.
 */
using Generation;
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace Generation {
  /// <summary>
  /// A closure implemented by a type under construction.
  /// </summary>
  class IlBuilderType : Closure {

    protected TypeBuilder m_tb;
    protected IlEmit m_cctor;
    public ConstructorBuilder TypeInitializer() { return IlAsm.GetTypeInitializer(m_tb); }
    public IlBuilderType(IlAsm il, TypeBuilder tb)
      : base(il) {
      m_tb = tb; m_cctor = null;
    }
    public ConstructorBuilder DefineConstructor(MethodAttributes attrs, Type[] parameters) {
      return m_tb.DefineConstructor(attrs, CallingConventions.Standard, parameters);
    }
    public FieldInfo DefineField(String nm, Type ty, FieldAttributes attrs) {
      // A void type gets no field; callers receive null in its place.
      if (ty == IlAsm.VoidType())
        return null;
      else
        return m_tb.DefineField(nm, ty, attrs);
    }
    public override IlGenMethod CreateMethod(String nm, Type rtype, Type[] actuals) {
      return new IlGenMethod(m_tb.DefineMethod(nm, MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static, rtype, actuals));
    }
    public TypeBuilder GetTypeBuilder() { return m_tb; }
    public override Type GetInstanceType() { return m_tb; }
    public IlEmit Cctor() {
      // Created once on demand; every later caller gets the same emitter, so constants and
      // function-value initializations accumulate in a single type initializer.
      if (m_cctor == null) m_cctor = new CctorFunction(this);
      return m_cctor;
    }
    public void CreateType() {
      var cc = m_cctor;
      // The type initializer's body is closed with a return before the type is created; no code
      // can be added to the type afterward.
      if (cc != null) cc.emit_return();
      m_tb.CreateType();
    }
  }

  class ModuleTypeClo : IlBuilderType {
    private MethodFunction m_update;
    /// <summary>
    /// Once set, DefineFunctionValue returns null, so nothing more is queued after the queued
    /// initializations have been emitted.
    /// </summary>
    private bool m_finish; // Set after generation

    public override unsafe MetaObj DefineVariable(void* f) {
      string name = IlAsm.Name(f);
      return MetaObj.NewMetaObj(f, DefineField(name, IlAsm.GetValueType(f), FieldAttributes.FamANDAssem | FieldAttributes.Family | FieldAttributes.Static));
    }
    public override MetaObj DefineVariable(String nm, System.Type ty) {
      return MetaObj.NewMetaObj(nm, DefineField(nm, ty, FieldAttributes.FamANDAssem | FieldAttributes.Family | FieldAttributes.Static));
    }
    public override unsafe IlEmit DefineFunction(void* f) {
      return NewMethodFunction(f, this);
    }
    public override MethodFunction NewMethodFunction(String nm, Closure clo, Type ty, Type[] tys){
      return new MethodFunction(nm, clo, ty, tys);
    }
    public override unsafe MethodFunction NewMethodFunction(void* f, Closure clo){
      return new MethodFunction(f, clo);
    }

    public override void LdVal(IlEmit emit) { }
    /// <summary>
    /// Emit the queued function value initializations, finish the update function and
    /// create the type.
    /// </summary>
    /// <param name="asm">the IL assembler.</param>
    /// <param name="rec">If false, a call to the update function is emitted in the type initializer.</param>
    public override unsafe void FinishClosure(IlAsm asm, [MarshalAs(UnmanagedType.U1)] bool rec) {
      m_finish = true;
      EmitInitializations();
      // When rec is false, the type initializer gets a call to the update function, so the update
      // code runs as part of type initialization.
      if (!rec) {
        if (m_cctor == null) m_cctor = new CctorFunction(this);
        var cctor = m_cctor;
        m_update.CallFunc(cctor, 0, false, 0, IlAsm.VoidType());
      }
      m_update.EmitEpilog(asm);
      // Must stay last, because it also closes the type initializer that the steps above write
      // into.
      CreateType(); // Finished with the type generation.
    }

    public override ModuleBuilder Builder() { return (ModuleBuilder)m_tb.Module; }
    public override IlEmit Update() { return m_update; }
    public override System.Delegate UpdateDelegate() { return null; }

    public override MetaObj DefineConstant(double re, double im) {
      MetaObj val;
      // The field is named after the value; for example re = 1.5 and im = 0 give "Complex(1.5,0)",
      // formatted with the current culture.
      String nm = String.Format("Complex({0},{1})", re, im);
      val = MetaObj.NewMetaObj(nm, DefineField(nm, typeof(NumericCore.NumVal), FieldAttributes.FamANDAssem | FieldAttributes.Family | FieldAttributes.Static));
      if (m_cctor == null) m_cctor = new CctorFunction(this);
      // The type initializer builds the NumVal from both parts and stores it into the new field,
      // so the constant is set when the type initializes.
      m_cctor.emit_complex(re, im);
      if (m_cctor == null) m_cctor = new CctorFunction(this);
      val.StVal(m_cctor);
      return val;
    }

    #region Function values

    public override MetaObj DefineFunctionValue(Callable func, ftype ty) {
      if (m_finish) return null;
      return DfvImplementation(func, ty);
    }
    public override void EmitFunctionInitialization(Callable func) {
      if (m_cctor == null) m_cctor = new CctorFunction(this);
      var il = m_cctor;
      // Only the slots that hold a MetaObj are set: each value is pushed in the type initializer
      // and then stored into its field.
      if (func.Delegate() is MetaObj val) {
        func.EmitDelegateValue(il);
        val.StVal(il);
      }
      if (func.Function() is MetaObj val2) {
        func.EmitFunctionValue(il);
        val2.StVal(il);
      }
    }
    #endregion // function values
  }
}
