using HostRuntime;
using HostRuntime.Run;
using System;
using System.Reflection.Emit;
using System.Reflection;

namespace Generation {
   class MetaObj {
      protected unsafe void* m_var;
      protected string m_name;
      /// <summary>
      /// The name is computed once and cached. A named object keeps its given name, one built from
      /// a variable handle asks IlAsm, and one with no handle is "anonymous".
      /// </summary>
      public unsafe string Name () {
         if (m_name == null) {
            string name;
            if (m_var != null) {
               name = IlAsm.Name(m_var);
            } else {
               name = "anonymous";
            }
            m_name = name;
         }
         return m_name;
      }
      public unsafe bool IsVar (void* v) {return (m_var == v);}

      public virtual void FinishClosure (IlAsm il, bool flag) { IlAsm.Raise("may not bake"); }
      public virtual void LdVal (IlEmit emit) { IlAsm.Raise("may not load"); }
      public virtual void StVal (IlEmit emit) { IlAsm.Raise("may not store"); }
      /// <summary>
      /// Above this many arguments, calls and function values switch to object arrays.
      /// </summary>
      public virtual int maxargs() {return 16;}
      public unsafe void
      ApplyFunc (
         IlEmit emit,
         int nargs,
         bool tail,
         Hex.Tag* einfo,
         Type return_type,
         Type[] parameters
      ) {
         // An exact-arity application calls directly; any other count, fewer or more, goes through
         // PartialApplyFunc.
         if (nargs == Arity()) {
            CallFunc(emit, nargs, tail, einfo, return_type, parameters);
         } else {
            PartialApplyFunc(emit, nargs, tail, einfo, return_type, parameters);
         }
      }
      /// <summary>
      /// The base form calls the apply method virtually on the function value already on the stack.
      /// With no arguments nothing is emitted, and the value itself stays as the result.
      /// </summary>
      public virtual unsafe void PartialApplyFunc (IlEmit emit, int nargs, bool tail, Hex.Tag* einfo, Type return_type, Type[] parameters)
      {
         if (nargs > 0) {
            MethodInfo m = emit.IlAssembler().GetApplyMethod(return_type, parameters);
            // The tail prefix has to come straight before the call instruction it marks.
            if (tail)
               emit.emit_tailcall();
            emit.emit_call(einfo, OpCodes.Callvirt, m);
         }
      }
      public virtual void LdFuncArg(
         IlEmit emit,
         Type return_type,
         Type[] parameters
      ) {
         LdVal(emit);
      }

      public virtual void BegArg (IlEmit emit, int i, int nargs) {
         // Past maxargs, a partial application passes its arguments in an object array: this
         // duplicates the array reference left by LdFuncArg and pushes the slot index i, so
         // EndArg's Stelem_Ref can store the value and leave the array on the stack. An
         // exact-arity call never uses the array.
         if (nargs > maxargs() && nargs != Arity()) {
            emit.emit_instr(OpCodes.Dup);
            emit.emit_word(i);
         }
      }

      public void BegVectorArg (IlEmit emit, int i) {
         emit.emit_instr(OpCodes.Dup);
         emit.emit_word(i);
      }

      /// <summary>
      /// Both overloads do nothing unless the arguments are being collected into an array; see
      /// BegArg.
      /// </summary>
      public virtual void EndArg (IlEmit emit, int i, Type ty, int nargs) {
         if (nargs > maxargs() && nargs != Arity()) {
            EndVectorArg(emit, i, ty);
         }
      }
      
      public virtual void EndArg (IlEmit emit, int i, Record16D ty, int nargs) {
         if (nargs > maxargs() && nargs != Arity()) {
            EndVectorArg(emit, i, ty);
         }
      }
      
      /// <summary>
      /// Completes the array store begun by BegVectorArg: the stack holds array, index and value.
      /// Primitive values are boxed first because Stelem_Ref only stores references; a null type is
      /// stored unboxed.
      /// </summary>
      public void EndVectorArg (IlEmit emit, int i, Type ty) {
         if (ty != null && ty.IsPrimitive)  {
            emit.emit_instr(OpCodes.Box, ty);
         }
         emit.emit_instr(OpCodes.Stelem_Ref);
      }

      /// <summary>
      /// Same as the Type overload, after translating the record to a reflection type.
      /// </summary>
      public void EndVectorArg (IlEmit emit, int i, Record16D ty) {
         Type o = IlAsm.TranslateType(ty);
         if (o != null && o.IsPrimitive)  {
            emit.emit_instr(OpCodes.Box, o);
         }
         emit.emit_instr(OpCodes.Stelem_Ref);
      }

      public virtual unsafe void
      CallFunc (
         IlEmit emit,
         int nargs,
         bool tail,
         Hex.Tag* einfo,
         Type return_type,
         Type[] parameters
      ) {
         PartialApplyFunc(emit, nargs, tail, einfo, return_type, parameters);
      }
      /// <summary>
      /// The type of a value that this object represents.
      /// </summary>
      public virtual Type RepresentationType() {return IlAsm.ObjType();}
      public virtual int Arity() {return 0;}

      /// <summary>
      /// Say whether this metaobject has module scope
      /// </summary>
      /// <returns></returns>
      public virtual bool ModuleScope() {return false;}
      /// <summary>
      /// Prepare to generate code for a call to this function, perhaps
      /// by declaring a thunk.
      /// </summary>
      public virtual unsafe void DeclareFunction (
         Hex.Tag* info,
         Record16B args,
         Type ty,
         Type[] tys
      ) { IlAsm.Raise("may not declare"); }
      public virtual void SetInstance (MetaObj loc) {}

      public virtual object Invoke (object[] args) {
         IlAsm.Raise("not implemented");
         return null;
      }

      public virtual int Ordinal () {
         IlAsm.Raise("not implemented");
         return 0;
      }

      /// <summary>
      /// Create a new MetaObj given a primitive.
      /// </summary>
      public static MetaObj NewMetaObj(Primitive prim) {
         MetaObj mo;
         
         if (prim.IsMethodPrimitive()) {
            mo = new IlMethod(prim);
         } else if (prim.IsForeignPrimitive()) {
            mo = new LateBoundMethod(prim);
         } else { 
            mo = new IlOpCode(prim);
         }

         return mo;
      }

      /// <summary>
      /// Create a new MetaObj for a foreign method.
      /// </summary>
      /// <param name="il">
      /// the assembler
      /// </param>
      /// <param name="foreign_id">
      /// a string of the form '(method-name . type-name)'
      /// </param>
      /// <returns></returns>
      public static MetaObj NewMetaObj (IlAsm il, string foreign_id) {
         // Returns null when the id cannot be resolved.
         ResolvedForeignId info = ResolvedForeignId.ResolveForeignId(foreign_id);
         if (info != null)
            return info.CreateMetaObj(il);
         return null;
      }
      public static MetaObj NewMetaObj (
         IlAsm il,
         ConstructorInfo ci,
         Type[] @params
      ) {
         return new ForeignConstructor(il,
            ci.DeclaringType.FullName, "ctor", ci, @params);
      }
      public static MetaObj NewMetaObj (string nm, FieldInfo mi) {
         return new TopLevelVar(nm, mi);
      }

      public static MetaObj NewMetaObj (string nm, MethodInfo mi) {
         return new IlMethod(nm, mi, CallConv.plain);
      }

      public static MetaObj NewMetaObj (string nm, MethodInfo mi, CallConv conv) {
         return new IlMethod(nm, mi, conv);
      }

      public static MetaObj NewMetaObj (FieldInfo f) {
         return new StaticField(f);
      }

      public static MetaObj NewMetaObj (string nm, LocalBuilder lb) {
         MetaObj result = new LocalVar(nm, lb);
         return result;
      }

      public static unsafe MetaObj NewMetaObj (void* v, LocalBuilder lb) {
         MetaObj result = new LocalVar(v, lb);
         return result;
      }

      public static unsafe MetaObj NewMetaObj (void* v, MetaObj r, int i, Type _) {
         return new ElementVar(v, r, i, _);
      }
      public static unsafe MetaObj NewMetaObj (void* v, MetaObj r, Callable p) {
         return new PropertyVar(v, r, p);
      }
      public static unsafe MetaObj NewMetaObj (void* v, MetaObj r, FieldInfo f) {
         return new FieldVar(v, r, f);
      }
      public static MetaObj NewMetaObj (string nm, int idx) {
         return new ArgVar(nm, idx);
      }
      public static unsafe MetaObj NewMetaObj (void* v, int idx) {
         return new ArgVar(v, idx);
      }
      public static unsafe MetaObj NewMetaObj (void* v, FieldInfo f) {
         return new TopLevelVar(v, f);
      }
      public static MetaObj ModuleVar (string nm, MetaObj r, int i, Type _) {
         return new TopLevelElementVar(nm, r, i, _);
      }
      public static unsafe MetaObj ModuleVar (void* v, MetaObj r, int i, Type _) {
         return new TopLevelElementVar(v, r, i, _);
      }
      protected unsafe MetaObj (string n) {
         m_var = null;
         m_name = n;
      }
      protected unsafe MetaObj (void* v) {
         m_var = v;
         m_name = null;
      }
      protected unsafe MetaObj () {
         m_var = null;
         m_name = "anonymous";
      }
   }

   abstract class Callable: MetaObj {
      IlAsm m_ilasm;
      protected MetaObj m_delegate;
      protected MetaObj m_function;
      protected MethodInfo TargetMethod;
      protected Type[] m_method_params;
      protected Type[] m_delegate_params;

      /// <summary>
      /// Yield a method with the reflection-able type of this object in
      /// the context of the implied module. 
      /// </summary>
      /// <param name="may_emit">
      /// whether to emit the method body
      /// </param>
      /// <returns>
      /// reflection-able method corresponding to this object
      /// </returns>
      public abstract MethodInfo GetMethod(bool may_emit);
      /// <summary>
      /// Yield the type (suitable for reflection) of the result of this
      /// object's method when the method is applied to parameters matching
      /// MplParameterTypes(). 
      /// </summary>
      /// <returns>
      /// the return type for this's GetMethod()
      /// </returns>
      public abstract Type ReturnType();

      /// <summary>
      /// Yield the types (suitable for reflection) of the parameters that this
      /// object's method expects when is is being (partially) applied within
      /// MPL.
      /// </summary>
      /// <returns>
      /// the parameter types to this's GetMethod()
      /// </returns>
      public abstract Type[] MplParameterTypes();

      public abstract override int Arity();

      public IlAsm IlAssembler () {
         IlAsm il = m_ilasm;
         // With no assembler set, Module1.jo() supplies the one used.
         return il != null
            ? il
            : Module1.jo();
      }

      public MetaObj Function () {
         return m_function;
      }

      public MetaObj Delegate () {
         return m_delegate;
      }

      /// <summary>
      /// The delegate value is defined in the closure on first use and cached. DefineFunctionValue
      /// may return null, and LdDelegate then emits the delegate inline.
      /// </summary>
      public virtual MetaObj DelegateValue() {
         return this.m_delegate != null 
            ? this.m_delegate
            : (m_delegate =
               GetClosure().DefineFunctionValue(this, ftype.DELEGATE));
      }

      /// <summary>
      /// Cached like DelegateValue. A null result makes LdVal and LdFunction build the function
      /// value inline each time.
      /// </summary>
      public virtual MetaObj  FunctionValue() {
         return m_function != null
               ? m_function
               : (m_function =
                  GetClosure().DefineFunctionValue(this, ftype.FUNCTION));
      }

      /// <summary>
      /// Say whether this metaobject has module scope
      /// Always true for a general Callable.
      /// </summary>
      /// <returns></returns>
      public override bool ModuleScope() {return true;}

      /// <summary>
      /// Loading a callable as a value yields its function object, not a delegate.
      /// </summary>
      public override void LdVal(IlEmit emit) {
         MetaObj f = this.FunctionValue();
         if (f != null)
            f.LdVal(emit);
         else
            EmitFunctionValue(emit);
      }

      public override void LdFuncArg (
         IlEmit emit,
         Type return_type,
         Type[] parameters
      ) {
         // An argument whose parameter count differs from this callable's arity is passed as a
         // function value. When it takes more than maxargs parameters, an empty object array of
         // that size follows it for BegArg/EndArg to fill, e.g. 20 parameters give newarr
         // object[20].
         if (Arity() != parameters.Length) {
            LdVal(emit);
            int n = parameters.Length;
            if (n > maxargs()) {
               emit.emit_word(n);
               emit.emit_instr(OpCodes.Newarr, typeof(object));
            }
         } else {
            // Matching arity: only the closure record is loaded, and nothing is pushed if there is
            // none.
            LdClosure(emit);
         }
      }
      /// <summary>
      /// Yield this instance's logical module context, which is either
      /// the module closure or an Xclosure.
      /// </summary>
      /// <returns>
      /// Xclosure for the enclosing context or the module closure
      /// </returns>
      public virtual Closure GetClosure() {
         // Uses the same assembler fallback as IlAssembler.
         IlAsm il = m_ilasm;
         return (il != null
            ? il
            : Module1.jo())
            .ModuleClosure();
      }

      /// <summary>
      /// Yield the System.Type of the "this" arg of the CTOR or method
      /// that represents a closure.
      /// </summary>
      /// <returns>
      /// the clo's type or a type parameter to FunctionUtilities
      /// </returns>
      public virtual Type ClosureType () {
         // The base type void means "no closure type"; subclasses that load a closure record
         // override it.
         return typeof(void);
      }

      /// <summary>
      /// Load the closure record for this object
      /// e.g. if using MakeFunction to convert into function or delegate
      /// </summary>
      /// <param name="emit">
      /// where to load the closure record
      /// </param>
      /// <returns>
      /// whether a closure record was loaded
      /// </returns>
      public virtual bool LdClosure(IlEmit emit) {
         return LdClosureRecord(emit);
      }
      /// <summary>
      /// The base form loads nothing. A true result means a closure record was pushed, and callers
      /// then change which constructor they use.
      /// </summary>
      public virtual bool LdClosureRecord (IlEmit emit) {return false;}

      public void LdFunction (IlEmit emit) {
         MetaObj f = FunctionValue();
         if (f != null)
            f.LdVal(emit);
         else
            EmitFunctionValue(emit);
      }

      public void LdDelegate (IlEmit emit) {
         MetaObj d = DelegateValue();
         if (d != null)
            d.LdVal(emit);
         else
            EmitDelegateValue(emit);
      }

      public override object Invoke (object[] args) {
         IlAsm.Raise("not implemented");
         return null;
      }

      /// <summary>
      /// Emit code that creates a delegate value for this instance.
      /// </summary>
      /// <param name="emit">
      /// where to emit the code
      /// </param>
      public virtual void EmitDelegateValue (IlEmit emit) {
         MethodInfo mi = GetMethod(true);
         // The target is null, so the delegate is static-bound to the method given by ldftn.
         emit.emit_instr(OpCodes.Ldnull);
         emit.emit_instr(OpCodes.Ldftn, mi);
         ConstructorInfo ci = Delegates.ParameterTypesToDelegateCtor(
            ReturnType(), DelegateParameterTypes());
         emit.emit_instr(OpCodes.Newobj, ci );
      }

      /// <summary>
      /// Emit code that creates a function value for this instance.
      /// </summary>
      /// <param name="emit">
      /// where to emit the code
      /// </param>
      public virtual void EmitFunctionValue(IlEmit emit) {
         MetaObj d;
         bool cr;
         MethodInfo m;
         ConstructorInfo ci;

         if (Arity() <= maxargs()) {
            d = DelegateValue();
            if (d != null)
               d.LdVal(emit);
            else
               EmitDelegateValue(emit);
            cr = LdClosureRecord(emit);
            // The count pushed is the arity plus one when a closure record was loaded, so a
            // closure over a 3-argument function passes 4. The order delegate, closure, count must
            // match the constructor chosen below.
            emit.emit_word(Arity() + (cr ? 1 : 0));
            if (cr)
               ci = FunctionUtilities.CloCtor(ClosureType());
            else 
               ci = FunctionUtilities.FcnCtor;
            emit.emit_instr(OpCodes.Newobj, ci);
         } else {
            // Above maxargs no delegate type is used: the function value is built from the
            // method's token, its arity and, if present, the closure record.
            m = GetMethod(true);
            emit.emit_instr(OpCodes.Ldtoken, m);
            emit.emit_word(Arity());
            if (LdClosureRecord(emit))
               ci = FunctionUtilities.InstMethCtor(ClosureType());
            else
               ci = FunctionUtilities.MethCtor;
            emit.emit_instr(OpCodes.Newobj, ci);
         } 
      }

      /// <summary>
      /// Yield an array of System.Types corresponding to the parameters of
      /// this object's delegate type.
      /// </summary>
      /// <returns>
      /// The parameter types
      /// </returns>
      public Type[] DelegateParameterTypes () {
         // Computed once from the closure and cached. Later closure changes are not picked up.
         if (m_delegate_params == null) {
            m_delegate_params = GetClosure().
               DelegateParameterTypes(MplParameterTypes());
         }
         
         return m_delegate_params;
      }
      
      /// <summary>
      /// Yield an array of System.Types corresponding to the parameters of
      /// this object's method type.
      /// </summary>
      /// <returns>
      /// The parameter types
      /// </returns>
      public Type[] MethodParameterTypes () {
         // Cached like DelegateParameterTypes.
         if (m_method_params == null) {
            m_method_params = GetClosure().
               MethodParameterTypes(MplParameterTypes());
         }
         return m_method_params;
      }

      /// <summary>
      /// Yield the System.Type object corresponding to the delegate type
      /// for this object.
      /// </summary>
      /// <returns>
      /// the dlg's type
      /// </returns>
      public Type GetDelegateType () {
         return Delegates.ParameterTypesToDelegateType(ReturnType(),
            DelegateParameterTypes());
      }

      public ConstructorInfo GetDelegateCtor () {
         return Delegates.ParameterTypesToDelegateCtor(ReturnType(),
               DelegateParameterTypes());
      }
   }
}
