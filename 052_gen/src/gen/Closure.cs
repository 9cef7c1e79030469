using System;
using System.Collections;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace gen
{
    class Closure : MetaObj

    {
        IlAsm m_ilasm;
        Queue m_queue;
        
		// NOTE: il is the assembly generator for the closure, and is provided at construction.
        public Closure(IlAsm il) 
        {
            m_ilasm = il;
            // The initialization queue stays null until the first function value is defined.
            m_queue = null;
        }
        
		// NOTE: f is a variable description provided by the compiler.
        public virtual unsafe MetaObj DefineVariable(void* f)  
		{
		    IlAsm.Raise("not implemented");
			return null;
		}
        
        public virtual MetaObj DefineVariable(string nm, Type ty)
        {
            IlAsm.Raise("not implemented");
			return null;
        }
        
		// NOTE: The f and ord together identify a dynamic variable.
        public virtual unsafe MetaObj DefineDynamicVariable(void* f, int ord)
        {
            // The ordinal is not used here; the base class treats a dynamic variable like an
            // ordinary one.
            return DefineVariable(f);
        }
        
        public virtual unsafe IlEmit DefineFunction(void* f)
        {
            IlAsm.Raise("not implemented");
			return null;
        }
        
        public MethodFunction DefineMethodFunction(string nm, Type ty, Type[] tys) 
        {
            return NewMethodFunction(nm, this, ty, tys);
        }
        
		public unsafe MethodFunction DefineMethodFunction(void* f)  
        {
            return NewMethodFunction(f, this);
        }
        
        public virtual MethodFunction NewMethodFunction(string nm, Closure clo, Type ty, Type[] tys)
        {
            IlAsm.Raise("not implemented");
            return null;
        }
        
        public virtual unsafe MethodFunction NewMethodFunction(void* f, Closure unnamed)
        {
            IlAsm.Raise("not implemented");
            return null;
        }
        
		// NOTE: This offers the ability to see the assembler for extentions.
        public IlAsm IlAssembler()
        {
            return m_ilasm;
        }
        
		// NOTE: determine whether the closure contains an instance.  
		[return: MarshalAs(UnmanagedType.U1)]
        public virtual bool HasInstance()
        {
            return false;
        }
        
		[return: MarshalAs(UnmanagedType.U1)]
        public override bool ModuleScope()
        {
            return true;
        }
        
		// NOTE: determine if the closure is static, i.e. has no instance.
		[return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Static()
        {
            // Derived from HasInstance, so overriding HasInstance alone keeps both answers
            // consistent.
            return !HasInstance();
        }
        
		// NOTE: Determin the type of the instance.  If there is no instance, return void.
        public virtual Type GetInstanceType()
        {
            Type ty = typeof( void );
            return ty;
        }
        
		public virtual int ClosureArgs()
        {
            return 0;
        }
        
		// NOTE: the dynamic closure type is the extension that appears in dynamic methods.  This appears in between the static closure type and
        // the actual arguments.
        public virtual Type DynClosureType()
        {
            return null;
        }
        
		// NOTE: the static closure type appears first in the method parameters.
        public virtual Type StaClosureType()
        {
            return null;
        }
        
		// NOTE: Generate the exported variables
        public virtual MetaObj[] Exports()
        {
            return new MetaObj[] { };
        }
        
		// NOTE: Get the method that generates IL.
        public virtual IlGenMethod CreateMethod(string nm, Type rtype, Type[] actuals)
        {
            IlAsm.Raise("not implemented");
			return null;
        }
        
		// NOTE: define a constant that may be used in reporting a clr value.
        public virtual MetaObj DefineConstant(double re, double im)
        {
            IlAsm.Raise("not implemented");
            return null;
        }
        
		/* Return a builder object for the closure to be able to create sub-ordinate types and other modules. */
        public virtual ModuleBuilder Builder()
        {
            IlAsm.Raise("not implemented");
            return null;
        }
        
		// NOTE: Update() creates an IL generator for filling in the body of a method.
        public virtual IlEmit Update()
        {
            IlAsm.Raise("not implemented");
            return null;
        }
        
		/* This creates the delegate from the dynamic method after the method has been closed. */
        public virtual Delegate UpdateDelegate() {
            IlAsm.Raise("not implemented");
            return null;
        }
        
		/* This defines a function value from the callable instance. */
        public virtual MetaObj DefineFunctionValue(Callable func, ftype ty)
        {
            return null;
        }
        
		/* This defines the initialization for the function value on the function value basis. */
        public virtual void EmitFunctionInitialization(Callable func)
        {
            IlAsm.Raise("not implemented");
            return;
        }
        
		/* Get the parameters the method should use. */
        public Type[] MethodParameterTypes(Type[] p)
        {
            // Method order is static closure type, then dynamic closure type, then the user types
            // that are not void.
            Type clo = DynClosureType();
            return FilterVoid(StaClosureType(), clo, p);
        }
        
		/* Get the parameters the delegate should use. */
        public Type[] DelegateParameterTypes(Type[] p)
        {
            // Delegates never receive the static closure type, only the dynamic one ahead of the
            // user types.
            Type clo = DynClosureType();
            return FilterVoid(null, clo, p);
        }
        
		/* This implements a closure extensions. */
        protected MetaObj DfvImplementation(Callable func, ftype ty)
        {
            Type tyf;
            // A fresh name keeps the variable from colliding with one already defined from the
            // same callable name.
            string nm = IlAsm.NewName(func.Name());
            if (ty == ftype.fcn)
                tyf = IlAsm.FcnType();
            else
                tyf = IlAsm.DelegateType();
            
            // The variable is defined now, but its value is set only when EmitInitializations
            // runs.
            MetaObj vo = DefineVariable(nm, tyf);
            QueueInitialization(func);
            return vo;
        }
        
		/* This emits the closure initialtions. */
        protected void EmitInitializations()
        {
            if (m_queue != null && m_queue.Count > 0) 
            {
                do 
                {
                    // The loop re-reads Count after each emit, so the queue is fully drained even
                    // if an emission queues further work.
                    Callable qfunc = (Callable)m_queue.Dequeue();
                    EmitFunctionInitialization(qfunc);
                } while (m_queue.Count > 0);
            }
        }
        
		/* FilterVoid takes the sta appears in the method, 
		the dynamic closure argument appears in the method and delegate,
		and the actual arguments from the user.  The actual arguments 
		are filtered so that the void contributions are not included in the
		final list. */
        protected static Type[] FilterVoid(Type sta, Type clo, Type[] p)
        {
            
            int q;
            int d, cnt, m;
            int i, n;
            Type void_type, argt;
            
            n = p.Length;

            // m counts the implicit leading parameters, 0 to 2: the static closure type first,
            // then the dynamic closure type.
            m = ((null == sta) ? 0 : 1) + ((null == clo) ? 0 : 1);       // implicit arguments for closure and static list
            cnt = 0;
            i = 0;
            
            // Count the void entries first so the result array can be sized exactly before
            // copying.
            if (0 < n)
            {
                do 
                {
                    void_type = IlAsm.VoidType();
                    if (p[i] == void_type)
                        cnt = cnt + 1;
                    
                    i = i + 1;
                } while(i < n);
            }
            
            // With no void entries and no implicit parameters, the caller's own array is returned,
            // not a copy.
            if (cnt + m == 0) 
                return p;
            
            q = 0;
            // The size is the implicit count plus the non-void user types. For example, sta=S,
            // clo=null and p={int, void, string} give m=1, cnt=1 and a length of 3, filled as {S,
            // int, string}.
            Type[] pa = new Type[((m - cnt) + n)];
            if (null != sta) 
            {
                pa[0] = sta;
                q = 1;
            }
            
            if (null != clo) 
            {
                pa[q] = clo;
                q = q + 1;
            }
            
            // Without voids the user types keep their positions, so one bulk copy after the m
            // implicit slots is enough.
            if (cnt == 0)
            {
                p.CopyTo(pa, m);
                return pa;
            }
            
            // q continues from the last implicit slot, so the kept types are packed in their
            // original order with the voids dropped.
            d = 0;
            if (0 < n) 
            {
                do 
                {
                    argt = IlAsm.VoidType();
                    if (p[d] != argt) {
                        pa[q] = p[d];
                        q = q + 1;
                    }
                    
                    d = d + 1;
                } while(d < n);
            }
            
            return pa;
        }
        
		void QueueInitialization(Callable func)
        {
            // The queue is created on the first call even when nothing is enqueued.
            if (m_queue == null)
                m_queue = new Queue();
            
            // Only callables with neither a function nor a delegate yet are deferred; already
            // bound ones need no initialization.
            if (func.Function() == null && func.Delegate() == null)
                m_queue.Enqueue((object)func);
        }
    }

    class IlGenMethod
    {
        System.Reflection.MethodInfo m_method;
        ILGenerator m_il;
        
        /// <summary>
        /// Both dynamic methods and method builders are held as MethodInfo, so callers can use
        /// either one the same way.
        /// </summary>
        public IlGenMethod(DynamicMethod dm)
        {
            m_method = dm;
            m_il = dm.GetILGenerator();
        }
        
        public IlGenMethod(MethodBuilder mb)
        {
            m_method = mb;
            m_il = mb.GetILGenerator();
        }
        
        public System.Reflection.MethodInfo Method()
        {
            return m_method;
        }
        
        public ILGenerator IlGen()
        {
            return m_il;
        }
    }

    abstract class IlBuilderType : Closure
    {
        protected TypeBuilder m_tb;
        protected IlEmit m_cctor;
        
        public System.Reflection.Emit.ConstructorBuilder TypeInitializer()
        {
            return IlAsm.GetTypeInitializer(m_tb);
        }
        
        public IlBuilderType(IlAsm il, TypeBuilder tb) : base( il )
        {
            m_tb = tb;
            m_cctor = null;
        }

        public ConstructorBuilder DefineConstructor(System.Reflection.MethodAttributes attrs, Type[] parameters)   
        {
            return m_tb.DefineConstructor(attrs, System.Reflection.CallingConventions.Standard, parameters);
        }

        public System.Reflection.FieldInfo DefineField(string nm, Type ty, System.Reflection.FieldAttributes attrs)
        {
            System.Reflection.Emit.FieldBuilder fb;
            
            // Void types get no field, and null is returned; callers must accept null for
            // void-typed variables.
            if (ty == IlAsm.VoidType())
                fb = null;
            else
                fb = m_tb.DefineField(nm, ty, attrs);
            
            return fb;
        }
        
        public override IlGenMethod CreateMethod(string nm, Type rtype, Type[] actuals)
        {
            // FamANDAssem combined with Family sets the same bits as FamORAssem, so the method is
            // static and protected-internal.
            MethodBuilder mb = m_tb.DefineMethod(nm, System.Reflection.MethodAttributes.FamANDAssem | System.Reflection.MethodAttributes.Family | System.Reflection.MethodAttributes.Static, rtype, actuals) ;
            IlGenMethod ilg = new IlGenMethod(mb);
            return ilg;
        }

        public TypeBuilder GetTypeBuilder()
        {
            return m_tb;
        }
        
        /// <summary>
        /// The closure instance is of the type being built, not void as in the base class.
        /// </summary>
        public override Type GetInstanceType()  // sets the type of the closure 
        {
            return m_tb;
        }
        
        public IlEmit Cctor()
        {
            // Created lazily, so a type that never asks for it gets no type initializer return
            // emitted here.
            if (m_cctor == null)
                m_cctor = new CctorFunction(this);
            
            return m_cctor;
        }
        
        public void CreateType()
        {
            // The type initializer body must end with a return before the type is baked, because
            // CreateType finalizes the IL and no more can be added.
            if (m_cctor != null)
                m_cctor.emit_return();
            m_tb.CreateType();
        }
    }
}
