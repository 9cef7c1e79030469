/*
 * Generates IL through System.Reflection.Emit for compiled functions, the closures they live in,
 * and the values that datatype constructors build. ModuleRecordClo keeps every module variable in
 * one object[] slot vector: each definition takes the next slot index, exported variables are also
 * registered by export ordinal, and the vector is bound as the first argument of each
 * DynamicMethod's delegate. A DynamicUpdateFunction built alongside copies incoming values into
 * module variables and, on return, copies exported variables out. MethodClo forwards variable and
 * method creation to its module closure but adds its own record argument. The constructor classes
 * emit newobj, boxing, singletons or null, and ImplementAsMethodFunction wraps any of them in a
 * method so it can serve as a function value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Hex;
using NumericCore;
using HostRuntime.Run;

namespace Generation
{
    class ModuleRecordClo : Closure
    {
        /// <summary>
        /// Metadata for closure argument 0, named "mod"; every module variable is an indexed slot
        /// read through it.
        /// </summary>
        private MetaObj m_cloarg; /* argument holding closure values */
        /// <summary>
        /// Next free slot index, which is also the number of slots handed out so far; incremented
        /// on each variable definition.
        /// </summary>
        private int m_slot;      /* number of slots */
        /// <summary>
        /// Exported variables indexed by export ordinal, starting with room for 2; unused ordinals
        /// stay null.
        /// </summary>
        private MetaObj[] m_exports; /* exported variables */
        /// <summary>
        /// The slot vector itself, starting with 8 entries; it is replaced by a larger copy when it
        /// grows, so only the current reference is valid.
        /// </summary>
        private object[] m_vals; /* slot values */
        /// <summary>
        /// Update method body that the DefineDynamicVariable calls extend and FinishClosure closes.
        /// </summary>
        private DynamicMethodFunction m_update; /* method to update exported variables */

        public ModuleRecordClo(IlAsm il)
            : base(il)
        {
            m_cloarg = MetaObj.NewMetaObj("mod", 0);
            m_slot = 0;
            m_exports = new MetaObj[2];
            m_vals = new System.Object[8];
            // The update function is created last because its constructor calls
            // DefineFunctionValue on this closure to obtain its delegate value, so the other
            // fields must already be set.
            m_update = new DynamicUpdateFunction(this);
        }

        public unsafe override MetaObj DefineVariable(void* f)
        {
            int ord;

            // The variable takes the current slot, and the counter moves past it. For example,
            // with m_slot at 0 it gets slot 0 and m_slot becomes 1.
            MetaObj mobj = MetaObj.ModuleVar(f, m_cloarg, m_slot++,
                                        IlAsm.GetValueType(f));
            // A negative ordinal means the variable is not exported; any ordinal of 0 or more is
            // recorded in m_exports.
            ord = IlAsm.ExportOrdinal(f);
            if (ord >= 0)
                DeclareExport(mobj, ord);
            return mobj;
        }

        public override MetaObj DefineVariable(string nm, Type ty)
        {
            // Named variables take a slot the same way but are never exported.
            return MetaObj.ModuleVar(nm, m_cloarg, m_slot++, ty);
        }
        
        public unsafe override MetaObj DefineDynamicVariable(void* f, int ord)
        {
            MetaObj mobj = DefineVariable(f);

            // Appends to the update body an instruction sequence that loads argument 1, indexes it
            // with ord and stores the element into the new variable. Each Update call therefore
            // copies entry ord of its first object[] parameter into this variable, in the order in
            // which the variables were defined.
            m_update.Ldarg(1);
            m_update.emit_word(ord);
            m_update.emit_instr(OpCodes.Ldelem_Ref);
            mobj.StVal(m_update);
            return mobj;
        }

        public unsafe override IlEmit DefineFunction(void* f)
        {
            return NewMethodFunction(f, (Closure)this);
        }

        public override MethodFunction NewMethodFunction(string name, Closure clo,
                                                Type rtype, Type[] parameters)
        {
            return new DynamicMethodFunction(name, (Closure)(clo), rtype, parameters);
        }

        public unsafe override MethodFunction NewMethodFunction(void* f, Closure clo)
        {
            return new DynamicMethodFunction(f, (Closure)(clo));
        }

        public override IlGenMethod CreateMethod(string nm, Type rtype,
                                  Type[] actuals)
        {
            // The DynamicMethod is associated with ModuleRecordClo, which gives the emitted code
            // the access rights of that type.
            return new IlGenMethod(new DynamicMethod(nm, rtype, actuals,
                                                     typeof(ModuleRecordClo)));
        }

        public override void FinishClosure(IlAsm bcasm, [MarshalAs(UnmanagedType.U1)] bool mathcad_region)
        {
            // Closes the update body first, including any exception block opened by its prolog
            // when tracing is on.
            m_update.EmitEpilog(bcasm);
            int size = m_slot;
            // Grows the slot vector to at least one entry per defined slot, and at least double
            // its size. For example, 8 entries and 20 slots give Max(20, 16) = 20 entries; 5 slots
            // give 16. EmitFunctionInitialization indexes m_vals directly without growing it, and
            // delegates bound to the vector capture this array, so the growth must happen before
            // any of them are created.
            object[] a = new object[Math.Max(size, m_vals.Length * 2)];
            m_vals.CopyTo(a, 0);
            m_vals = a;
            EmitInitializations();
        }

        /// <summary>
        /// Emits nothing: the module has no instance value (HasInstance returns false), and
        /// LdClosureRecord checks that before it calls LdVal.
        /// </summary>
        public override void LdVal(IlEmit emit)
        {
        }

        public override IlEmit Update()
        {
            return m_update;
        }

        public override Delegate UpdateDelegate()
        {
            // The update function's ordinal is the slot of its delegate value. This reads the
            // delegate stored there at initialization, and yields null if that slot holds no
            // Delegate.
            int o = Update().Ordinal();
            return m_vals[o] as Delegate;
        }

        public override MetaObj DefineConstant(double re, double im)
        {
            // Stores the constant at the current m_slot before DefineVariable claims that same
            // index, so the value and the variable share a slot. For example, with m_slot at 3,
            // both use slot 3 and m_slot becomes 4.
            SetVal(m_slot, NumVal.NumDv(re, im));
            string nm = String.Format("Complex({0},{1})", re, im);
            return DefineVariable(nm, typeof(Object[]));
        }

        public override MetaObj DefineFunctionValue(Callable func, ftype ty)
        {
            return DfvImplementation(func, ty);
        }

        /// <summary>
        /// Creates the runtime delegate for a compiled function and writes it into its slots, along
        /// with a DelegateFunction wrapper that carries the arity when the function has a function
        /// value.
        /// </summary>
        public override void EmitFunctionInitialization(Callable func)
        {
            int ord;

            DynamicMethodFunction m = func as DynamicMethodFunction;
            if (m != null)
            {
                /* dynamic method module environment (1 element vector) */
                ord = m.Ordinal();
                DynamicMethod dm = m.GetMethod(false) as DynamicMethod;
                Type del_type = m.GetDelegateType();
                // Binds the vector as the delegate's first argument, so every call of the dynamic
                // method receives the slot vector as argument 0.
                Delegate del = dm.CreateDelegate(del_type, m_vals);
                // A dynamic method's ordinal is its delegate value's slot, so no separate null
                // check on Delegate() is needed here.
                m_vals[ord] = del;
                MetaObj fobj = func.Function();
                if (fobj != null)
                {
                    ord = fobj.Ordinal();
                    m_vals[ord] = DelegateFunction.make(del, func.Arity());
                }
            }
            else
            {
                /* closureless MethodFunction or IlMethod */
                MethodInfo method = func.GetMethod(false);
                // Without a closure argument, the delegate is created over the method directly and
                // stored only where the function has a delegate or function value.
                Delegate del = Delegate.CreateDelegate(func.GetDelegateType(), method);
                MetaObj d = func.Delegate();
                if (d != null)
                {
                    ord = d.Ordinal();
                    m_vals[ord] = del;
                }
                MetaObj fobj = func.Function();
                if (fobj != null)
                {
                    ord = fobj.Ordinal();
                    m_vals[ord] = DelegateFunction.make(del, func.Arity());
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool HasInstance()
        {
            return false;
        }

        public override int ClosureArgs()
        {
            // The one closure argument is the object[] slot vector, passed ahead of the user
            // parameters of every method.
            return 1;
        }

        public override Type GetInstanceType()
        {
            return typeof(Object[]);
        }

        public override Type StaClosureType()
        {
            return typeof(Object[]);
        }

        public override MetaObj[] Exports()
        {
            return m_exports;
        }

        /// <summary>
        /// Writes slot i and grows the vector first when needed, to Max(i + 1, twice the length).
        /// For example, 8 entries and i = 8 give 16 entries; i = 40 gives 41.
        /// </summary>
        protected void SetVal(int i, Object val)
        {
            if (i >= m_vals.Length)
            {
                object[] old_vec = m_vals;
                object[] new_vec = new Object[Math.Max(i + 1, old_vec.Length * 2)];
                old_vec.CopyTo(new_vec, 0);
                m_vals = new_vec;
            }
            m_vals[i] = val;
        }

        /// <summary>
        /// Returns a larger copy with Max(size, twice the length) entries; the vector passed in is
        /// left as it was.
        /// </summary>
        protected static Object[] Reallocate(Object[] vec, int size)
        {
            Object[] new_vec = new Object[Math.Max(size, vec.Length * 2)];
            vec.CopyTo(new_vec, 0);
            return new_vec;
        }

        /// <summary>
        /// Records m under export ordinal ord, growing m_exports to Max(ord + 1, twice the length).
        /// For example, a length of 2 and ord 5 give 6 entries. A repeated ord replaces the earlier
        /// variable.
        /// </summary>
        protected void DeclareExport(MetaObj m, int ord)
        {
            MetaObj[] exp = m_exports;
            int len = exp.Length;
            if (ord >= len)
            {
                MetaObj[] nvec = new MetaObj[Math.Max(ord + 1, len * 2)];
                exp.CopyTo(nvec, 0);
                exp = nvec;
                m_exports = exp;
            }
            exp[ord] = m;
        }
    }

    /// <summary>
    /// Holds the layout of a record type. RecordConstructor takes its arity from m_field.Length,
    /// its parameter types from m_types and its newobj target from m_ctor, so all three must be set
    /// before the constructor is used.
    /// </summary>
    class RecordClosure : IlBuilderType
    {
        /* for an Mathcad function region */
        public FieldInfo[] m_field;
        public ConstructorInfo m_ctor; /* record constructor */
        public MetaObj m_instance;

        public Type[] m_types; /* field types */

        /* The record closure determines field signatures */
        public FieldInfo Field(int i)
        {
            return m_field[i];
        }

        public int NFields()
        {
            return m_field.Length;
        }

        public Type[] FieldTypes()
        {
            return m_types;
        }
    }

    /// <summary>
    /// A closure for a method nested in a module. Variables and methods are still created by the
    /// module closure, so they remain module slots; this closure adds one argument that carries its
    /// own record instance.
    /// </summary>
    class MethodClo : Closure
    {
        /* method closure */

        private Closure m_module;
        private MetaObj m_clo;
        private Type m_clo_type; /* the closure record type */

        public override int ClosureArgs()
        {
            // One more argument than the module: with ModuleRecordClo that is 2, the slot vector
            // and then the record.
            return m_module.ClosureArgs() + 1;
        }

        public unsafe override MetaObj DefineVariable(void* f)
        {
            return m_module.DefineVariable(f);
        }

        public override MetaObj DefineVariable(string nm, Type ty)
        {
            return m_module.DefineVariable(nm, ty);
        }

        public unsafe override IlEmit DefineFunction(void* f)
        {
            return NewMethodFunction(f, (Closure)this);
        }

        public override MethodFunction NewMethodFunction(string name, Closure clo,
                                                Type rtype, Type[] parameters)
        {
            return m_module.NewMethodFunction(name, clo, rtype, parameters);
        }

        public unsafe override MethodFunction NewMethodFunction(void* f, Closure clo)
        {
            return m_module.NewMethodFunction(f, clo);
        }

        public override IlGenMethod CreateMethod(string nm, Type rtype,
                                  Type[] actuals)
        {
            return m_module.CreateMethod(nm, rtype, actuals);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool ModuleScope()
        {
            return false;
        }

        public override void SetInstance(MetaObj loc)
        {
            // Must be called before LdVal, which loads the value from this location.
            m_clo = loc;
        }

        public override void LdVal(IlEmit emit)
        {
            m_clo.LdVal(emit);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool HasInstance()
        {
            return true;
        }

        public override Type GetInstanceType()
        {
            return m_clo_type;
        }

        public override Type DynClosureType()
        {
            return m_clo_type;
        }

        public override Type StaClosureType()
        {
            return m_module.StaClosureType();
        }

        /// <summary>
        /// Function values exist only as module-level methods; any other kind yields null.
        /// </summary>
        public override MetaObj DefineFunctionValue(Callable func, ftype fty)
        {
            /* we provide a method value, but no delegate value for dynamic methods */
            if (fty == ftype.FnMethod)
                return m_module.DefineFunctionValue(func, ftype.FnMethod);
            else
                return null;
        }
    }

    /// <summary>
    /// A compiled method whose signature is fixed by DeclareFunction. Before that call, m_arity is
    /// -1 and TargetMethod has not been set by this class.
    /// </summary>
    class MethodFunction : IlEmit
    {
        /* an implementation of a dynamically compiled C# method */

        private Type m_return_type;
        private Type[] m_param_types;
        private int m_arity = -1;

        public unsafe MethodFunction(void* f, Closure clo)
            : base(f, clo, null)
        {
        }

        /* Invariant: arity is known after declaration of the method */
        public override int Arity()
        {
            return m_arity;
        }

        public override Type ReturnType()
        {
            return m_return_type;
        }

        public override Type[] MplParameterTypes()
        {
            return m_param_types;
        }

        public override MethodInfo GetMethod([MarshalAs(UnmanagedType.U1)] bool may_emit)
        {
            // Returns the declared method whatever may_emit is; nothing is emitted lazily here.
            return TargetMethod;
        }

        public override MethodFunction GetMethodFunction()
        {
            return this;
        }

        /**
         * Load the closure record value held by the implementation module.
         *
         * @param emit IL emitter
         */
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LdClosureRecord(IlEmit emit)
        {
            // Returns whether a record was pushed onto the stack. Closures without an instance
            // push nothing, so callers must check the result.
            if (outerClosure.HasInstance())
            {
                outerClosure.LdVal(emit);
                return true;
            }
            else
                return false;
        }

        public override Type ClosureType()
        {
            return outerClosure.GetInstanceType();
        }

        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                             [MarshalAs(UnmanagedType.U1)] bool tail,
                                             Tag *einfo, Type return_type, Type[] parameters)
        {
            // The tail prefix must come immediately before the call instruction, so it is emitted
            // first.
            if (tail)
                emit.emit_tailcall();
            emit.emit_call(einfo, OpCodes.Call, TargetMethod);
        }

        /// <summary>
        /// When tracing is on, the body is wrapped in an exception block whose catch is opened in
        /// EmitEpilog. The two calls must be made in pairs, or the IL is left with an unclosed
        /// block.
        /// </summary>
        public unsafe override void EmitProlog(IlAsm bcasm, [MarshalAs(UnmanagedType.U1)] bool mathcad_object)
        {
            if (mathcad_object)
                EmitStackProbe(bcasm, true);
            /* if execution tracing is enabled, we have to guard against any exceptions */
            if (m_tracing)
            {
                // A new int local is set from emit_handle(0), so that the catch block in
                // EmitEpilog can reload it before rethrowing.
                m_einfo_local = MetaObj.NewMetaObj("einfo", DefineLocal(typeof(int)));
                emit_handle(0);
                m_einfo_local.StVal(this);
                bcasm.beg_exception_block(ReturnType());
            }
        }

        public unsafe override void EmitEpilog(IlAsm bcasm)
        {
            /* if execution tracing is enabled, we have to handle all exceptions */
            if (m_tracing)
            {
                // Matches the block opened in EmitProlog: it loads the local set there, rethrows
                // the exception, and closes the block.
                bcasm.beg_catch_block();
                m_einfo_local.LdVal(this);
                emit_rethrow();
                bcasm.end_exception_block();
            }
        }

        /// <summary>
        /// Emits a call to AppException.ProbeStack when push is true, or to RestoreStack when it is
        /// false, and only when tracing is on; otherwise it emits nothing.
        /// </summary>
        public override void EmitStackProbe(IlAsm bcasm, [MarshalAs(UnmanagedType.U1)] bool push)
        {
            if (m_tracing)
            {
                if (push)
                {
                    MethodInfo begfn = typeof(AppException).GetMethod("ProbeStack");
                    emit_instr(OpCodes.Call, begfn);
                }
                else
                {
                    MethodInfo endfn = typeof(AppException).GetMethod("RestoreStack");
                    emit_instr(OpCodes.Call, endfn);
                }
            }
        }

        /// <summary>
        /// Fixes the arity, return type and parameter types, then has the outer closure create the
        /// method and points m_il at its generator. All later emit calls on this object write into
        /// that method, so this must run before the body is emitted.
        /// </summary>
        public unsafe override void DeclareFunction(Tag *info,
                                      Record16B args,
                                      Type ty,
                                      Type[] tys)
        {
            m_arity = tys.Length;
            m_return_type = ty;
            m_param_types = tys;
            IlGenMethod igm = outerClosure.CreateMethod(Name(), ty, MethodParameterTypes());
            TargetMethod = igm.Method();
            m_il = igm.IlGen();
        }
    }

    /// <summary>
    /// A method reached through a delegate stored in a closure slot. Its m_delegate comes from the
    /// closure at construction, and its ordinal is that slot.
    /// </summary>
    class DynamicMethodFunction : MethodFunction
    {
        /* A dynamically compiled C# MethodFunction */

        private Type m_delegate_type;
        private MethodInfo m_delegate_invoke;

        public DynamicMethodFunction(string f, Closure clo, Type ty, Type[] tys)
            : base(f, clo, ty, tys)
        {
            m_delegate = clo.DefineFunctionValue(this, ftype.FnMethod);
        }

        public unsafe DynamicMethodFunction(void* f, Closure clo)
            : base(f, clo)
        {
            m_delegate = clo.DefineFunctionValue(this, ftype.FnMethod);
        }

        public override int Ordinal()
        {
            return m_delegate.Ordinal();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LdClosure(IlEmit emit)
        {
            // Pushes the delegate object first, so that the Invoke call emitted by CallFunc has
            // its target beneath the arguments, followed by the record when there is one.
            m_delegate.LdVal(emit);
            return LdClosureRecord(emit);
        }

        /// <summary>
        /// The delegate type is computed once by the base class and cached.
        /// </summary>
        public virtual Type GetDelegateType()
        {
            Type t = m_delegate_type;
            if (t != null)
                return t;
            else
            {
                t = base.GetDelegateType();
                m_delegate_type = t;
                return t;
            }
        }

        public virtual MethodInfo GetDelegateInvoke()
        {
            MethodInfo mi = m_delegate_invoke;
            if (mi != null)
                return mi;
            else
            {
                // Cached Invoke method of the delegate type, which CallFunc uses as the call
                // target.
                mi = GetDelegateType().GetMethod("Invoke");
                m_delegate_invoke = mi;
                return mi;
            }
        }
        
        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                             [MarshalAs(UnmanagedType.U1)] bool tail,
                                             Tag *einfo, Type rtype, Type[] mplparams)
        {
            if (tail)
                emit.emit_tailcall();
            emit.emit_call(einfo, OpCodes.Call, GetDelegateInvoke());
        }
    }

    /// <summary>
    /// The module's update procedure. It takes two object[] parameters after the closure argument:
    /// values are read from the first and exported values are written to the second.
    /// </summary>
    class DynamicUpdateFunction : DynamicMethodFunction
    {
        /* dynamic update function procedure */

        private static Type[] m_update_params = { typeof(Object[]), typeof(Object[]) };

        public DynamicUpdateFunction(Closure clo)
            : base("Update", clo, IlAsm.VoidType(), m_update_params)
    {
    }

    public override void EmitReturn()
        {
            // Exported variables are written out just before the return, after all the loads
            // appended by DefineDynamicVariable, so the caller sees their latest values.
            LoadExportedVariables(outerClosure.Exports());
            emit_return();
        }

        /**
         * Load any exported variables.
         */
        private void LoadExportedVariables(MetaObj[] exports)
        {
            for (int i = 0; i < exports.Length; i++)
            {
                MetaObj ev = exports[i];
                // Export ordinals with no variable are skipped.
                if (ev != null)
                {
                    // Loads the second parameter and the index, then the value. Stelem_Ref needs a
                    // reference, so primitive values are boxed first. For example, a double
                    // exported at index 1 becomes ldarg 2, 1, value, box double, stelem.ref.
                    Ldarg(2);
                    emit_word(i);
                    ev.LdVal(this);
                    Type emitTy = ev.RepresentationType();
                    if (emitTy != null && emitTy.IsPrimitive)
                        emit_instr(OpCodes.Box, emitTy);
                    emit_instr(OpCodes.Stelem_Ref);
                }
            }
        }

        /**
         * Load an exported variable.
         */
        private void LoadExportedVariable(MetaObj ev, int ord)
        {
            // Same store sequence as LoadExportedVariables, for a single variable at a given
            // ordinal.
            Ldarg(2);
            emit_word(ord);
            ev.LdVal(this);
            Type emitTy = ev.RepresentationType();
            if (emitTy != null && emitTy.IsPrimitive)
                emit_instr(OpCodes.Box, emitTy);
            emit_instr(OpCodes.Stelem_Ref);
        }
    }

    /// <summary>
    /// Emits the body of a builder type's static constructor, writing straight into its
    /// ConstructorBuilder's IL generator. It takes no arguments and returns void.
    /// </summary>
    class CctorFunction : IlEmit
    {
        /* static constructor method builder */

        private MetaObj m_value;
        private ConstructorBuilder m_ctor;

        public CctorFunction(IlBuilderType clo)
            : base(".cctor", (Closure)clo, null)
        {
            m_value = null;
            m_ctor = clo.TypeInitializer();
            m_il = m_ctor.GetILGenerator();
        }

        public override int Arity()
        {
            return 0;
        }

        public override Type ReturnType()
        {
            return IlAsm.VoidType();
        }

        public override Type[] MplParameterTypes()
        {
            return new Type[0];
        }

        public override MethodInfo GetMethod([MarshalAs(UnmanagedType.U1)] bool may_emit)
        {
            // A type initializer is a ConstructorInfo, not a MethodInfo, so there is no method to
            // return.
            IlAsm.Raise("not implemented");
            return null;
        }
    }

    /// <summary>
    /// A continuation is not a separate method but a label inside the parent method. A call stores
    /// the arguments into the parameter locals and then jumps to the label.
    /// </summary>
    class ContinuationFunction : IlEmit
    {
        /* a continuation method */

        private Label m_label;
        private int m_arity;
        private Type m_return_type;
        private Type[] m_param_types;
        private MetaObj[] m_params;
        private MethodFunction m_method;
        private ContinuationClo m_clo;

        public override int Arity()
        {
            return m_arity;
        }

        public override Type ReturnType()
        {
            return m_return_type;
        }

        public override Type[] MplParameterTypes()
        {
            return m_param_types;
        }

        public override MetaObj[] CreateParameterEnv(Record16B args)
        {
            // Returns the same locals that CallFunc fills, so the continuation body reads the
            // arguments stored by the jump.
            return m_params;
        }

        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                    [MarshalAs(UnmanagedType.U1)] bool tail,
                                    Tag *einfo, Type return_type, Type[] parameters)
        {
            // The last argument is on top of the stack, so the locals are stored from the last
            // parameter back to the first. For example, with three parameters, m_params[2] is
            // stored first.
            int i = m_params.Length - 1;
            while (i >= 0)
            {
                m_params[i].StVal(emit);
                i--;
            }
            IlAssembler().Branch(m_clo, m_label);
        }

        public override void EmitProlog(IlAsm bcasm, [MarshalAs(UnmanagedType.U1)] bool mathcad_object)
        {
            // Places the label at the current position, which is the start of the continuation
            // body and the target of every branch from CallFunc.
            emit_label_def(m_label);
        }

        public override MethodFunction GetMethodFunction()
        {
            return m_method;
        }

        public override MethodInfo GetMethod([MarshalAs(UnmanagedType.U1)] bool may_emit)
        {
            IlAsm.Raise("not implemented");
            return null;
        }
    }

    /// <summary>
    /// A closure for continuations inside one parent method. It has no value of its own, and the
    /// functions it defines become labels in that parent.
    /// </summary>
    class ContinuationClo : Closure
    {
        /* a def-useless closure for a continuation */

        public MethodFunction m_parent;

        public ContinuationClo(IlAsm il, IlEmit mf)
            : base(il)
        {
            MethodFunction parent = mf.GetMethodFunction();
            m_parent = parent;
        }

        public unsafe override IlEmit DefineFunction(void* f)
        {
            return new ContinuationFunction(f, m_parent, this);
        }

        public override void LdVal(IlEmit emit)
        {
            IlAsm.Raise("invalid continuation");
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool HasInstance()
        {
            return false;
        }
    }

    /// <summary>
    /// A datatype constructor. Besides the call it emits directly, it can be wrapped once in a
    /// module-level method so that it can be passed as a function or delegate value.
    /// </summary>
    abstract class Constructor : Callable
    {
        /* A datatype constructor procedure */

        private MethodFunction m_method_function;

        public abstract MetaObj[] Deconstruct(MetaObj loc, Record16B vs);

        public Constructor(IlAsm il)
            : base(il)
        {
            m_method_function = null;
        }

        public Constructor(IlAsm il, string nm)
            : base(il, nm)
        {
            m_method_function = null;
        }

        /* We can create a curried method for a constructor to represent it as a function value */

        public override MethodInfo GetMethod([MarshalAs(UnmanagedType.U1)] bool may_emit)
        {
            // The wrapper method is built only when emitting is allowed; otherwise the result may
            // be null.
            if (TargetMethod == null && may_emit)
                ImplementAsMethodFunction();
            return TargetMethod;
        }

        /**
         * Implement constructor is a member method.
         *
         * Contract: the result type is a fully-applicable non-Fn container type
         */
        public unsafe MethodFunction ImplementAsMethodFunction()
        {
            MethodFunction fun;
            int i, method_arity;
            Closure module;
            string nm;
            Type rtype;
            Type[] ptys;
            // The wrapper is cached, so each constructor gets at most one method.
            MethodFunction method = m_method_function;
            if (method != null)
                return method;
            module = IlAssembler().ModuleClosure();
            ptys = MplParameterTypes();
            rtype = ReturnType();
            nm = IlAsm.NewName(Name());
            fun = (MethodFunction)module.NewMethodFunction(nm, module, rtype, ptys);
            method_arity = MplParameterTypes().Length;
            // Lets the constructor set up the value first; for vectors this pushes the new
            // object[] that the argument steps fill.
            LdFuncArg((IlEmit)fun, ReturnType(), MplParameterTypes());
            for (i = 0; i < Arity(); i++)
            {
                BegArg(fun, i, method_arity);
                // Parameters follow the closure arguments. For example, under ModuleRecordClo (one
                // closure argument) with arity 2, arguments 1 and 2 are loaded.
                fun.Ldarg(i + module.ClosureArgs());
                EndArg((IlEmit)fun, i, MplParameterTypes()[i], method_arity);
            }
            // Called with tail set; where a call is emitted with the tail prefix, IL requires the
            // next instruction to be the return that follows.
            CallFunc(fun, Arity(), true, null, ReturnType(),
                     MplParameterTypes());
            fun.emit_return();
            m_method_function = fun;
            // Records the wrapper as the constructor's method, so GetMethod returns it from now
            // on.
            TargetMethod = fun.GetMethod(false);
            return fun;
        }

        /* Since we can create a curried method for a constructor to represent it as a function value, we can use */
        /* our generic method for creating a delegate value as well */
        public override MetaObj DelegateValue()
        {
            // Both the delegate value and the function value come from the wrapper method and are
            // cached on first use.
            MetaObj del = m_delegate;
            if (del != null)
                return del;
            MethodFunction method = ImplementAsMethodFunction();
            del = method.DelegateValue();
            m_delegate = del;
            return del;
        }

        public override MetaObj FunctionValue()
        {
            MetaObj fun = m_function;
            if (fun != null)
                return fun;
            MethodFunction method = ImplementAsMethodFunction();
            fun = method.FunctionValue();
            m_function = fun;
            return fun;
        }

        public virtual MetaObj[] Deconstruct(IlEmit emit, Record16B vs)
        {
            // The constructed value must be on the stack: it is stored in a new local of the
            // representation type, and the subclass splits it into field locations from there.
            MetaObj loc = MetaObj.NewMetaObj("datatype", emit.DefineLocal(RepresentationType()));
            loc.StVal(emit);
            return Deconstruct(loc, vs);
        }
    }

    /// <summary>
    /// A constructor for a type defined outside the generated code, called through its
    /// ConstructorInfo.
    /// </summary>
    class ForeignConstructor : Constructor
    {
        /* A foreign datatype constructor procedure */

        private ConstructorInfo m_ctor;
        private int m_arity;
        private Type[] m_types;

        public override int Arity()
        {
            return m_arity;
        }

        public override Type ReturnType()
        {
            return IlAsm.ObjType();
        }

        public override Type RepresentationType()
        {
            return m_ctor.DeclaringType;
        }

        public override Type[] MplParameterTypes()
        {
            return IlAsm.GetParameterTypes(m_ctor);
        }

        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                              [MarshalAs(UnmanagedType.U1)] bool tail,
                                               Tag *einfo, Type return_type, Type[] parameters)
        {
            emit.emit_instr(OpCodes.Newobj, m_ctor);
        }

        public override void LdVal(IlEmit emit)
        {
            // A constructor that takes arguments is loaded as a function value, emitted inline
            // when none is cached.
            if (m_arity > 0) /* non-constant foreign constructor */
            {
                MetaObj fun = FunctionValue();
                if (fun != null)
                    fun.LdVal(emit);
                else
                    EmitFunctionValue(emit);
            }
            else 
            {
                // A constructor without arguments uses a public field named "singleton" when its
                // type declares one; otherwise a new object is created on each load.
                FieldInfo f = m_ctor.DeclaringType.GetField("singleton");
                if (f != null)
                    emit.Ldsfld(f);
                else
                    emit.emit_instr(OpCodes.Newobj, m_ctor);
            }
        }
    }

    /// <summary>
    /// Vector datatypes are represented as object[]. LdFuncArg allocates the array, each argument
    /// is stored into it, and the array itself is the result, so CallFunc has nothing to emit.
    /// </summary>
    class VectorConstructor : Constructor
    {
        /* A built-in vector datatype constructor procedure */

        protected Type[] m_params;

        public VectorConstructor(IlAsm il, Type[] @params)
            : base(il)
        {
            m_params = @params;
        }

        public override int Arity()
        {
            return m_params.Length;
        }

        public override Type ReturnType()
        {
            return typeof(Object);
        }

        public override Type RepresentationType()
        {
            return typeof(Object[]);
        }

        public override Type[] MplParameterTypes()
        {
            return m_params;
        }

        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                             [MarshalAs(UnmanagedType.U1)] bool tail,
                                             Tag *einfo, Type return_type, Type[] parameters)
        {
        }

        public unsafe override void PartialApplyFunc(IlEmit emit, int nargs,
                                              [MarshalAs(UnmanagedType.U1)] bool tail,
                                              Tag *einfo, Type return_type, Type[] parameters)
        {
            // Pushes the arity and wraps the object[] already on the stack together with it in a
            // new Fn_tuple.
            emit.emit_word(Arity());
            emit.emit_instr(OpCodes.Newobj, typeof(Fn_tuple).GetConstructor(new Type[] { typeof(Object[]), typeof(int) }));
        }

        public override void LdFuncArg(IlEmit emit, Type return_type, Type[] parameters)
        {
            // The array length is the parameter count, one element per argument.
            emit.emit_word(parameters.Length);
            emit.emit_instr(OpCodes.Newarr, typeof(Object));
        }

        public override void BegArg(IlEmit emit, int i, int nargs)
        {
            BegVectorArg(emit, i);
        }

        public override void EndArg(IlEmit emit, int i, Type ty, int nargs)
        {
            EndVectorArg(emit, i, ty);
        }

        public override void EndArg(IlEmit emit, int i, Record16D ty, int nargs)
        {
            EndVectorArg(emit, i, ty);
        }
    }

    /// <summary>
    /// Builds a record by calling the record constructor held by its RecordClosure, with one
    /// argument per field.
    /// </summary>
    class RecordConstructor : Constructor
    {
        /* A record datatype constructor procedure */

        protected RecordClosure m_clo;

        public RecordConstructor(IlAsm il, RecordClosure clo)
        : base(il)
        {
            m_clo = clo;
        }

        public override int Arity()
        {
            return m_clo.m_field.Length;
        }

        public override Type ReturnType()
        {
            return IlAsm.ObjType();
        }

        public override Type RepresentationType()
        {
            return m_clo.GetInstanceType();
        }

        public override Type[] MplParameterTypes()
        {
            return m_clo.m_types;
        }

        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                              [MarshalAs(UnmanagedType.U1)] bool tail,
                                               Tag *einfo, Type return_type,
                                               Type[] parameters)
        {
            emit.emit_instr(OpCodes.Newobj, m_clo.m_ctor);
        }
    }

    /// <summary>
    /// Takes its arity, types and call from another callable, so it behaves exactly like that
    /// constructor function.
    /// </summary>
    class PropConstructor : Constructor
    {
        /* A property datatype constructor procedure */

        private Callable m_constructor; /* constructor function, or iter->list constructor for closed domain */
        private Callable[] m_field; /* field projection */

        public PropConstructor(IlAsm il, Callable constructor, Callable[] fields)
            : base(il)
        {
            m_constructor = constructor;
            m_field = fields;
        }

        public override int Arity()
        {
            return m_constructor.Arity();
        }

        public override Type ReturnType()
        {
            return m_constructor.ReturnType();
        }

        public override Type RepresentationType()
        {
            return ReturnType();
        }

        public override Type[] MplParameterTypes()
        {
            return m_constructor.MplParameterTypes();
        }

        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                             [MarshalAs(UnmanagedType.U1)] bool tail,
                                             Tag *einfo, Type return_type, Type []parameters)
        {
            m_constructor.CallFunc(emit, nargs, tail, einfo, return_type, parameters);
        }
    }

    /// <summary>
    /// A record constructor whose value is a shared instance read from a static field.
    /// </summary>
    class NullaryConstructor : RecordConstructor
    {
        /* A nullary constructor procedure */

        private FieldInfo m_singleton;

        public override void LdVal(IlEmit emit)
        {
            emit.Ldsfld(m_singleton);
        }
    }

    /// <summary>
    /// Its only value is the null reference, so there are no fields to extract.
    /// </summary>
    class NullConstructor : Constructor
    {
        /* A nullary constructor procedure for (null) */

        public unsafe NullConstructor(IlAsm il, void **c)
            : base(il)
        {
        }

        public override void LdVal(IlEmit emit)
        {
            emit.emit_instr(OpCodes.Ldnull);
        }

        public override int Arity()
        {
            return 0;
        }

        public override Type ReturnType()
        {
            return IlAsm.ObjType();
        }

        public override Type[] MplParameterTypes()
        {
            return new Type[0];
        }

        public override MetaObj[] Deconstruct(MetaObj loc, Record16B vs)
        {
            return new MetaObj[0];
        }
    }

    /// <summary>
    /// Stands for the void value: loading it pushes nothing, and its return type is void.
    /// </summary>
    class VoidConstructor : Constructor
    {
        /* A nullary constructor procedure for builtin types, (void). */

        public unsafe VoidConstructor(IlAsm il, void **c)
            : base(il)
        {
        }

        public unsafe VoidConstructor(IlAsm il, void *v)
            : base(il)
        {
            // Stores v in the inherited m_var.
            m_var = v;
        }

        public override void LdVal(IlEmit emit)
        {
        }

        public override int Arity()
        {
            return 0;
        }

        public override Type ReturnType()
        {
            return IlAsm.VoidType();
        }

        public override Type[] MplParameterTypes()
        {
            return new Type[0];
        }

        public override MetaObj[] Deconstruct(MetaObj loc, Record16B vs)
        {
            return new MetaObj[0];
        }
    }

    /// <summary>
    /// Wraps one built-in value as an object. Primitive types are boxed, while reference types such
    /// as string are already objects and are left unchanged.
    /// </summary>
    class BoxConstructor : Constructor
    {
        /* A unary constructor procedure for the built-in boxes: boolean, integer, real, complex, string, char. */

        Type m_box;

        public BoxConstructor(IlAsm il, Type ty)
            : base(il)
        {
            m_box = ty;
        }

        public unsafe BoxConstructor(IlAsm il, void **c)
            : base(il)
        {
            // When built from a constructor description, the boxed type is the first parameter
            // type.
            Type[] argTys = IlAsm.GetConParameters(c);
            m_box = argTys[0];
        }

        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                             [MarshalAs(UnmanagedType.U1)] bool tail,
                                             Tag *einfo, Type return_type, Type[] parameters)
        {
            if (m_box.IsPrimitive)
                emit.emit_instr(OpCodes.Box, m_box);
        }

        public override int Arity()
        {
            return 1;
        }

        public override Type ReturnType()
        {
            return IlAsm.ObjType();
        }

        public override Type RepresentationType()
        {
            return m_box;
        }

        public override Type[] MplParameterTypes()
        {
            return new Type[] { m_box };
        }

        public override MetaObj[] Deconstruct(MetaObj loc, Record16B vs)
        {
            MetaObj[] nvec;
            // The single field is the boxed value itself, so the environment holds just the
            // location that was passed in.
            nvec = Ctxt.NewCtxtEnv(1);
            nvec[0] = loc;
            return nvec;
        }
    }

    class IlMethod : Callable
    {
        /* A host language method */

        private CallConv m_cc;
        private int m_arity;

        /// <summary>
        /// Arity counts the receiver for every calling convention except CliStaticCC. For example,
        /// an instance method with 2 parameters has arity 3.
        /// </summary>
        public IlMethod(string nm, MethodInfo mi, CallConv cc)
            : base(nm, mi)
        {
            m_cc = cc;
            int self_in_args = cc != CallConv.CliStaticCC ? 1 : 0;
            m_arity = mi.GetParameters().Length + self_in_args;
        }

        public override int Arity()
        {
            return m_arity;
        }

        public override Type ReturnType()
        {
            return TargetMethod.ReturnType;
        }

        public override Type[] MplParameterTypes()
        {
            byte hasFormalThis = (byte)(m_cc == CallConv.CliStaticCC ? 1 : 0);
            return IlAsm.GetParameterTypes(TargetMethod, hasFormalThis != 0);
        }

        public override MethodInfo GetMethod([MarshalAs(UnmanagedType.U1)] bool may_emit)
        {
            return TargetMethod;
        }

        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                             [MarshalAs(UnmanagedType.U1)] bool tail,
                                             Tag* einfo, Type return_type, Type[] parameters)
        {
            if (tail)
                emit.emit_tailcall();
            // Only CliMethCC uses callvirt, which dispatches virtually; every other convention
            // uses a direct call.
            OpCode call = m_cc == CallConv.CliMethCC ? OpCodes.Callvirt : OpCodes.Call;
            emit.emit_call(einfo, call, TargetMethod);
        }

        public override Object Invoke(Object[] args)
        {
            MethodInfo method = TargetMethod;
            // Invokes the method with no target object, and raises when there is no method.
            if (method != null)
                return method.Invoke(null, args);
            else
            {
                IlAsm.Raise("no compile time evaluation");
                return null;
            }
        }
    }

    /// <summary>
    /// Stands for a foreign callable named by m_foreign. It is looked up on first use, and every
    /// query and call is forwarded to it.
    /// </summary>
    class LateBoundMethod : Callable
    {
        /* A call to a foreign late-bound method */

        private string m_foreign;
        private Callable m_impl;

        public Callable GetImpl()
        {
            Callable impl = m_impl;
            if (impl != null)
                return impl;
            else
            {
                // When the foreign value is not a Callable, the result is null and is not cached,
                // so the lookup is tried again on the next use.
                impl = IlAssembler().ForeignValue(m_foreign) as Callable;
                m_impl = impl;
                return impl;
            }
        }

        public override int Arity()
        {
            return GetImpl().Arity();
        }

        public override Type ReturnType()
        {
            return GetImpl().ReturnType();
        }

        public override Type[] MplParameterTypes()
        {
            return GetImpl().MplParameterTypes();
        }

        public unsafe override void CallFunc(IlEmit emit, int nargs,
                                             [MarshalAs(UnmanagedType.U1)] bool tail,
                                             Tag *einfo, Type return_Type, Type[] parameters)
        {
            GetImpl().CallFunc(emit, nargs, tail, einfo, return_Type, parameters);
        }

        public override MethodInfo GetMethod([MarshalAs(UnmanagedType.U1)] bool may_emit)
        {
            // The resolved method is also stored as this callable's own target method.
            MethodInfo m = GetImpl().GetMethod(may_emit);
            TargetMethod = m; /* cache the result */
            return m;
        }

        public override Object Invoke(Object[] args)
        {
            return GetImpl().Invoke(args);
        }
    }
}
