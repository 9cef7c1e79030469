/*
 * Builds the code generator's records of data types and constructors, and turns a nested stream of
 * begin/end calls into emitted code through a chain of contexts. DataRep keeps an external data
 * type descriptor, its category, span, nullary count and one Constructor per constructor index,
 * choosing special runtime-backed constructors for certain module and name pairs. IlAsm receives
 * the calls: each beg_ method pushes a Ctxt whose parent is the current one, each matching end_
 * method pops it, and other calls are forwarded to whichever context is current. Static types and
 * shared constructors are set up once by the first IlAsm built. Ctxt's default members either
 * forward to the parent or call IlAsm.Raise, so a call works only inside a context that overrides
 * it.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using Hex;
using HostRuntime.Run;
using System.Reflection.Emit;
using System.Reflection;


namespace Generation {
    partial class DataRep {
        /// <summary>
        /// Address of the external data type descriptor; IlAsm.GetConstructor(m_data, i) reaches
        /// constructor i, and IlAsm.GetDataRep uses this address, cast to int, as its cache key.
        /// </summary>
        public unsafe void*** m_data;
        /* category of data type implementation */
        public DataTypeImplementationCategory m_category;
        /* span of data type */
        public int m_span;
        /* number of nullary constructors */
        public int m_nullary;
        /// <summary>
        /// One slot per constructor index, sized by Init; slots stay null until a filler such as
        /// MaybeTypeConstructors or BoolTypeConstructors writes them.
        /// </summary>
        public Constructor[] m_constructors;
        public IlAsm m_asm;
        /// <summary>
        /// Both fields are assigned before InitializeDataRep runs, so that call can already use the
        /// descriptor and the assembler.
        /// </summary>
        public unsafe DataRep(void*** d, IlAsm bcasm) {
            m_data=d; m_asm=bcasm;
            InitializeDataRep(d);
        }
        /// <summary>
        /// Single-constructor form: the array always has exactly one element, whatever span says.
        /// </summary>
        public void Init(DataTypeImplementationCategory dc, int span, int nullary,Constructor con) {
            m_category=dc; m_span=span; m_nullary=nullary;
            m_constructors=new Constructor[1];
            m_constructors[0]=con;
        }
        /// <summary>
        /// Allocates span empty slots; MaybeTypeConstructors writes indices 0 and 1, so it needs
        /// span of at least 2.
        /// </summary>
        public void Init(DataTypeImplementationCategory dc, int span,int nullary) {
            m_category=dc; m_span=span;m_nullary=nullary;
            m_constructors=new Constructor[span];
        }
        /// <summary>
        /// Shorthand that passes tag -1 to the two-argument overload.
        /// </summary>
        public unsafe Constructor RecordTypeConstructor(void** c) {
            return RecordTypeConstructor(c,-1);
        }
        /// <summary>
        /// Returns null when no rule matches, so callers must handle null. Rules are tried in order
        /// and the first match wins: a boxed single parameter, then a dyn name for any module, then
        /// the Mpl and MplSexpr names, then StrVal names for any non-null module.
        /// </summary>
        public unsafe Constructor SpecialConstructor(void** c,Type[] ty,String mod,String nm,int tag) {
            // Only a single parameter type with tag -1 is tried for lifting; for example ty={int}
            // with tag 0, or two types, skips straight to the name checks.
            if (ty.Length==1 && tag==-1) {
                Type t=LiftConstructorParameter(c,ty,mod,nm);
                if (t!=null)
                    return new BoxConstructor(m_asm,t);
            }
            // Checked before the module null test, so a dyn name matches even when mod is null and
            // returns the one shared constructor built in IlAsm's static setup.
            if (Module1.IsDyn(nm))
                return IlAsm.DynConstructor();
            if (mod != null) {
                // Tuple names become a VectorConstructor over ty; True and ":" bind by reflection
                // to the runtime True and Cons constructors with the exact parameter types listed.
                if (mod.Equals("Mpl")) {
                    if (Module1.IsTuple(nm))
                        return new VectorConstructor(m_asm,ty);
                    if (nm.Equals("True")) {
                        ConstructorInfo ctr=typeof(True).GetConstructor(new Type[0]);
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals(":")) {
                        ConstructorInfo ctr=typeof(Cons).GetConstructor(new Type[] {typeof(Object),typeof(Object)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                }
                // Each name maps to a runtime class constructor found by its exact parameter list;
                // Type.GetConstructor yields null if no constructor has that signature.
                if (mod.Equals("MplSexpr")) {
                    if (nm.Equals("Nul")) {
                        ConstructorInfo ctr=typeof(Nul).GetConstructor(new Type[0]);
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("Cons")) {
                        ConstructorInfo ctr=typeof(SCons).GetConstructor(new Type[] {typeof(Object),typeof(Object)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("Tok")) {
                        ConstructorInfo ctr=typeof(Tok).GetConstructor(new Type[] {typeof(Object),typeof(int)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("Qt")) {
                        ConstructorInfo ctr=typeof(Qt).GetConstructor(new Type[] {typeof(Object)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("Bq")) {
                        ConstructorInfo ctr=typeof(Bq).GetConstructor(new Type[] {typeof(Object)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("Cm")) {
                        ConstructorInfo ctr=typeof(Cm).GetConstructor(new Type[] {typeof(Object)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("Ca")) {
                        ConstructorInfo ctr=typeof(Ca).GetConstructor(new Type[] {typeof(Object)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("SAppend")) {
                        ConstructorInfo ctr=typeof(SAppend).GetConstructor(new Type[] {typeof(Object),typeof(Object)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("SList")) {
                        ConstructorInfo ctr=typeof(SList).GetConstructor(new Type[] {typeof(Object),typeof(Object)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("Sym")) {
                        ConstructorInfo ctr=typeof(Sym).GetConstructor(new Type[] {typeof(Object)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    // Key does not use reflection here; it returns the shared PropConstructor
                    // built once in IlAsm's constructor.
                    if (nm.Equals("Key"))
                        return IlAsm.KeyConstructor();
                    if (nm.Equals("IntCon")) {
                        ConstructorInfo ctr=typeof(int_constant).GetConstructor(new Type[] {typeof(int)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("RealCon")) {
                        ConstructorInfo ctr=typeof(real_constant).GetConstructor(new Type[] {typeof(double)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("CharCon")) {
                        ConstructorInfo ctr=typeof(char_constant).GetConstructor(new Type[] {typeof(char)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                    if (nm.Equals("StrCon")) {
                        ConstructorInfo ctr=typeof(str_constant).GetConstructor(new Type[] {typeof(String)});
                        return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                    }
                }
                // Reached for any non-null module, including Mpl or MplSexpr when none of their
                // names matched above.
                if (Module1.IsStrVal(nm)) {
                    ConstructorInfo ctr=typeof(NumericCore.StrVal).GetConstructor(new Type[] {typeof(String)});
                    return new ForeignConstructor(m_asm,mod,nm,ctr,ty);
                }
            }
            return null;
        }
        /// <summary>
        /// Two-constructor case: only constructor 0's arity is checked. If it is 0, slot 0 is
        /// nullary and slot 1 a record; otherwise the reverse, with constructor 1 taken as nullary
        /// without checking.
        /// </summary>
        public unsafe void MaybeTypeConstructors() {
            void** ctr=IlAsm.GetConstructor(m_data,0);
            if (IlAsm.Arity(ctr)==0) {
                m_constructors[0]=new NullConstructor(m_asm,ctr);
                void** ctr1=IlAsm.GetConstructor(m_data,1);
                Constructor c=RecordTypeConstructor(ctr1,-1);
                m_constructors[1]=c;
            }
            else {
                Constructor c=RecordTypeConstructor(ctr,-1);
                m_constructors[0]=c;
                void** ctr1=IlAsm.GetConstructor(m_data,1);
                m_constructors[1]=new NullConstructor(m_asm,ctr1);
            }
        }
        /// <summary>
        /// Chooses by tag, not arity: tag 0 gets a NullConstructor and any other tag a record
        /// constructor. For example, span 2 with tags 0 and 1 fills slot 0 nullary and slot 1
        /// record.
        /// </summary>
        public unsafe void BoolTypeConstructors() {
            for(int i=0;i<m_span;i++) {
                void** ctr=IlAsm.GetConstructor(m_data,i);
                if (IlAsm.GetTag(ctr)==0) {
                    m_constructors[i]=new NullConstructor(m_asm,ctr);
                }
                else {
                    Constructor c=RecordTypeConstructor(ctr,-1);
                    m_constructors[i]=c;
                }
            }
        }
        /// <summary>
        /// Counts constructors with arity 0 among indices 0 to span-1; for arities 0, 2, 0 and span
        /// 3 the result is 2.
        /// </summary>
        public static unsafe int GetNullary(void*** d, int span) {
            int n=0;
            for(int i=0;i<span;i++) {
                if (IlAsm.Arity(IlAsm.GetConstructor(d,i))==0) n++;
            }
            return n;
        }
    }
    partial class IlAsm {
        /// <summary>
        /// Guards the once-only static setup in the constructor; only the first IlAsm instance runs
        /// that block.
        /// </summary>
        static bool m_statics_initialized=false;
        /// <summary>
        /// Static, yet every constructor call overwrites it, so it holds the info passed to the
        /// most recently built instance.
        /// </summary>
        private static unsafe AstInfo* m_info;
        /// <summary>
        /// Suffix counter for NewName, shared by every prefix and every instance; it is zeroed only
        /// during the first static setup.
        /// </summary>
        static int m_counter;
        static Type m_int_type;
        static Type m_dbl_type;
        static Type m_obj_type;
        static Type m_fcn_type;
        static Type m_del_type;
        static Type m_tag_type;
        static Type m_voidtype;
        static MethodInfo m_num_ctor;
        static Constructor m_dyn_cons;
        static Constructor m_key_cons;
        static MetaObj[] m_primitive;
        /// <summary>
        /// Holds a GCHandle as a raw pointer; the constructor reads a TypeBuilder from its target,
        /// and Finish may replace that target with a delegate.
        /// </summary>
        private unsafe void *m_handle;
        /// <summary>
        /// Cache of DataRep objects keyed by descriptor address cast to int.
        /// </summary>
        private Hashtable m_datatypes;
        /// <summary>
        /// Current context, the top of a chain linked through Parent; m_mod is the module context
        /// at its root.
        /// </summary>
        private Ctxt m_ctxt;
        private CtxtMod m_mod;
        /// <summary>
        /// Current emitter; null until SetEmitter installs one, so Push, Return, Branch and Throw
        /// rely on it having been set.
        /// </summary>
        private IlEmit m_emit;
        public unsafe IlAsm(void* m_handle,AstInfo* info, uint compilation_options) {
            this.m_handle=m_handle; m_emit=null;
            m_info=info;
            if (!m_statics_initialized) {
                m_statics_initialized=true;
                m_counter=0;
                m_obj_type=Type.GetType("System.Object");
                m_int_type=Type.GetType("System.Int32");
                m_dbl_type=Type.GetType("System.Double");
                m_fcn_type=RuntimeSupport.FcnType();
                m_del_type=Type.GetType("System.Delegate");
                m_tag_type=RuntimeSupport.TagType();
                m_voidtype=RuntimeSupport.VoidType();

                // The shared key constructor wraps Keyword.key and takes a single parameter
                // accessor, Keyword's KeyNum getter.
                Callable[] key_param=new Callable[1];
                key_param[0]=new IlMethod("KeyNum",typeof(Keyword).
                    GetMethod("get_KeyNum"),CallConv.BEGDYN);
                m_key_cons=new PropConstructor(null,new IlMethod("Key",
                    typeof(Keyword).GetMethod("key"),CallConv.C),
                    key_param);
                m_num_ctor = typeof(NumericCore.NumVal).GetMethod("NumDv");

                // The shared dyn constructor wraps DimVal.dyn with two parameter accessors:
                // primitive table entry 46 and DimVal.DimOf.
                Callable[] dyn_param=new Callable[2];
                dyn_param[0]=MetaObj.NewMetaObj(Primitive.m_primitive[46]);
                dyn_param[1]=new IlMethod("DimOf",typeof(NumericCore.DimVal).GetMethod("DimOf"),
                                           CallConv.C);
                m_dyn_cons=new PropConstructor(null,new IlMethod("dyn",
                    typeof(NumericCore.DimVal).GetMethod("dyn"),CallConv.C),
                    dyn_param);
            }

            // Bit 8 of the options selects 'd', otherwise 'r', for Module1.hs; for example options
            // 9 give 'd' and options 1 give 'r'.
            sbyte b=(((compilation_options & 8)==0) ? (sbyte)'r' : (sbyte)'d');
            Module1.hs(b);
        TypeBuilder tb=null;
        // With bit 1 clear the handle is a GCHandle to a TypeBuilder; with it set, tb stays null
        // and the handle is not read here.
        if ((compilation_options & 1) == 0) {
		    System.Runtime.InteropServices.GCHandle th=
		    System.Runtime.InteropServices.GCHandle.FromIntPtr
		      ((System.IntPtr)m_handle);
		    tb=(TypeBuilder)th.Target;
		  }
	      m_datatypes=new Hashtable();
	      // The module context is both m_mod and the first m_ctxt, so it is the root of every
	      // later chain; its BegCtxt starts here and its EndCtxt runs in Finish.
	      CtxtMod am=new CtxtMod(this,compilation_options,tb);
	      m_mod=am;
	      m_ctxt=am;
	      am.BegCtxt(this);
	    }	  

      /// <summary>
      /// Must be the last call: it ends the module context and then clears m_ctxt, so later calls
      /// that use the context throw NullReferenceException.
      /// </summary>
      public unsafe void Finish() {
          m_mod.EndCtxt(this);
	      // Lightweight modules hand their result back by storing the delegate from UpdateDelegate
	      // into the same GCHandle the caller passed in.
	      if (m_mod.IsLightweightModule()) {
		    System.Runtime.InteropServices.GCHandle th=
		      System.Runtime.InteropServices.GCHandle.FromIntPtr
		      ((System.IntPtr)m_handle);
		    th.Target=m_mod.UpdateDelegate();
		  }
	      m_ctxt=null;
	    }
      /// <summary>
      /// Confirms the current context is a CtxtFix before popping it, so a mismatched end call is
      /// reported instead of closing the wrong context.
      /// </summary>
      public void end_fix() {
          if (!(m_ctxt is CtxtFix))
              Raise("assembly error");	    
	      PopCtxt();
	    }
      /// <summary>
      /// Casts without checking, so calling it outside a CtxtFix throws InvalidCastException.
      /// </summary>
      public unsafe void def_function(int i,Record16B parameters,Tag *einfo) {
          ((CtxtFix)m_ctxt).DeclareFunction(i,parameters,einfo);
      }
      /// <summary>
      /// The current context supplies the function's emitter; Ctxt's default BegFunction returns
      /// null, which makes this raise.
      /// </summary>
      public unsafe void beg_function(Record16B parameters,Tag* einfo) {
          IlEmit emit=m_ctxt.BegFunction();
	      if (emit!=null) {
		    LambdaContext clo=new LambdaContext(m_ctxt,emit,parameters,einfo);
            PushCtxt(clo);
	      }
	      else Raise("bad function context");
	    }
      /// <summary>
      /// Walks up from the current context to the nearest LambdaContext and ends only that one;
      /// contexts above it get no EndCtxt. Trace: Let over Lambda over Fix ends the Lambda and
      /// leaves Fix current, which must then accept EndFunction. If there is no LambdaContext, lam
      /// is null and the call throws.
      /// </summary>
      public void end_function() {
	      Ctxt ctxt=m_ctxt;
	      LambdaContext lam;
	      do {
		    lam=ctxt as LambdaContext;
		    ctxt=ctxt.Parent();
	      } while (ctxt!=null && lam==null);
	      lam.EndCtxt(this);
	      m_ctxt=ctxt;
          if (!ctxt.EndFunction())
              Raise("assembly error");	    
	    }
      public void beg_fix_body() {
          if (m_ctxt is CtxtFix)
              ((CtxtFix)m_ctxt).BegFixBody(this);
          else Raise("assembly error");
	    }
      public void end_fix_body() {
          if (m_ctxt is CtxtFix)
              ((CtxtFix)m_ctxt).EndFixBody(this);
          else Raise("assembly error");
	    }
      /// <summary>
      /// The variable's address is kept in the LetContext; end_let checks the type before popping.
      /// </summary>
      public unsafe void beg_let(void *var) {
          PushCtxt(new LetContext(m_ctxt,var));
	    }
      public void end_let() {
          if (!(m_ctxt is LetContext))
              Raise("assembly error");
	      PopCtxt();
	    }
      /// <summary>
      /// The beg_app overloads differ only in the operator: none, a constructor, a primitive index,
      /// a variable looked up in the chain, or a foreign name. Each pushes a CtxtApp for n
      /// arguments, and end_app pops it.
      /// </summary>
      public unsafe void beg_app(Record16D ty,int n,[MarshalAs(UnmanagedType.U1)]bool tail_call,Tag* einfo) {
          PushCtxt(new CtxtApp(m_ctxt,null,n,ty,tail_call,einfo));
	    }
      public unsafe void beg_app(void **op,Record16D ty, int n,[MarshalAs(UnmanagedType.U1)]bool tail_call,Tag* einfo) {
          ConRep con=GetConRep(op);
          PushCtxt(new CtxtApp(m_ctxt,con,n,ty,tail_call,einfo));
	    }
      public unsafe void beg_app(int op,Record16D ty,int n,[MarshalAs(UnmanagedType.U1)]bool tail_call,Tag* einfo) {
          PushCtxt(new CtxtApp(m_ctxt,PrimitiveValue(op),n,ty,tail_call,einfo));
	    }
      public unsafe void beg_app(void *f,Record16D ty, int n,[MarshalAs(UnmanagedType.U1)]bool tail_call,Tag* einfo) {
          MetaObj v=m_ctxt.lookup(f);
          PushCtxt(new CtxtApp(m_ctxt,v,n,ty,tail_call,einfo));
	    }
      public unsafe void beg_app(Record16D f,Record16D ty,int n,[MarshalAs(UnmanagedType.U1)]bool tail_call,Tag* einfo) {
          PushCtxt(new CtxtApp(m_ctxt,ForeignValue(f),n,ty,tail_call,einfo));
	    }
      /// <summary>
      /// Argument calls go to the current context; Ctxt's defaults raise, so they work only where
      /// the current context overrides them.
      /// </summary>
      public void beg_args() {
	      m_ctxt.BegArgs(this);
	    }
      public void beg_arg(Record16D a) {
	      m_ctxt.BegArg(this);
        }
      public void end_arg(Record16D a) {
	      m_ctxt.EndArg(this,a);
	    }
      public void end_app() {
	      PopCtxt();
	    }
      /// <summary>
      /// Return and Branch act through the current context using the current emitter, and at the
      /// root they raise.
      /// </summary>
      public void Return() {
	      m_ctxt.EmitReturn(m_emit);
        }
      public void Branch(Closure cont,Label la) {
	      m_ctxt.EmitBranch(m_emit,cont,la);
	    }
      public unsafe void Throw(sbyte *e) {
	      m_emit.emit_raise(e);
        }
      /// <summary>
      /// Looks the variable up through the context chain; a variable found nowhere gives null and
      /// LdVal then throws.
      /// </summary>
      public unsafe void Push(void* var) {
          MetaObj mp=lookup(var);
          mp.LdVal(m_emit);
	    }
      public void Push(Record16D cs) {
          m_emit.emit_string(Module1.jm(cs));
        }
      public unsafe void Push(void **c) {
          Callable cl=(Callable)(GetConRep(c));
          cl.LdVal(m_emit);
	    }
      /// <summary>
      /// In the default unchecked context the cast keeps the 32-bit pattern, so 4294967295 is
      /// emitted as -1.
      /// </summary>
      public void Push(uint x) {
	      EmitWord((int)x);
	    }
      public void Push(int x) {
	      EmitWord(x);
	    }
      public void PushWord(uint x) {
	      EmitWord((int)x);
	    }
      public void EmitWord(int x) {
	      m_emit.emit_word(x);
	   }

      /// <summary>
      /// Two doubles form a complex constant made by the module; the one-double overload emits a
      /// plain double instead.
      /// </summary>
      public void Push(double d,double d2) {
          MetaObj con=m_mod.MplConstant(d,d2);
          con.LdVal(m_emit);
        }
      public void Push(double a) {
	      m_emit.emit_double(a);
	    }
      /// <summary>
      /// Converts the qualified name with Module1.jm and loads the module's foreign value for it.
      /// </summary>
      public void Link(Record16D QualifiedName) {
          Record16D QualifiedName1=QualifiedName;
          String name=Module1.jm(QualifiedName1);

          m_mod.ForeignValue(name).LdVal(m_emit);
	    }
      public unsafe void DynamicDef(void *v,int ord) {
          m_mod.DefineDynamicVariable(v,ord);
        }
      /// <summary>
      /// The result is discarded; the call only makes sure the descriptor's DataRep is created and
      /// cached.
      /// </summary>
      public unsafe void def_data(void*** dp) {
          GetDataRep(dp);
	    }
      /// <summary>
      /// The case context gets the cached DataRep, so every case over one descriptor shares the
      /// same constructor records.
      /// </summary>
      public unsafe void beg_case(void*** dp,int nalts) {
          PushCtxt(new CtxtCase(m_ctxt,GetDataRep(dp),nalts));
	    }
      public void end_case() {
	      PopCtxt();
	    }
      public void beg_alt(double d) {
	      m_ctxt.BegLiteralAlternative(this,d);
	    }
      public void beg_alt(int i) {
	      m_ctxt.BegLiteralAlternative(this,i);
        }
      public unsafe void beg_alt(void **cp) {
	      m_ctxt.BegConstructorAlternative(this,cp);
	    }
      public unsafe void beg_alt(void **cp,Record16B vs) {
	      m_ctxt.BegConstructorAlternative(this,cp,vs);
	    }
      public void end_alt() {
	    }
      public void beg_default() {
	      m_ctxt.BegDefaultAlternative(this);
	    }
      public void beg_exception_block(Type t) {
	      PushCtxt(new CtxtTry(m_ctxt,t));	  
	    }
      public void beg_exception_block(Record16D cs) {
	      Type t=TranslateType(cs);
	      PushCtxt(new CtxtTry(m_ctxt,t));
	    }
      /// <summary>
      /// Each form casts the current context to CtxtTry, so it throws InvalidCastException outside
      /// a try block; the parameterless form passes a null MetaObj.
      /// </summary>
      public void beg_catch_block(MetaObj v) {
          ((CtxtTry)m_ctxt).BegHandler(this,v);
        }
      public void beg_catch_block() {
          ((CtxtTry)m_ctxt).BegHandler(this,(MetaObj)null);
        }
      public unsafe void beg_catch_block(void *v) {
	      ((CtxtTry)m_ctxt).BegHandler(this,v);
	    }
      /// <summary>
      /// Unlike PopCtxt, the parent becomes current before the try context's EndCtxt runs, so that
      /// end code runs with the parent as m_ctxt.
      /// </summary>
      public void end_exception_block() {
          if (!(m_ctxt is CtxtTry))
              Raise("assembly error");
	      PopCtxtFirst();
	    }
      [return:MarshalAs(UnmanagedType.U1)]
      public bool Alternative() {
	      return m_ctxt.Alternative();
      }
      [return:MarshalAs(UnmanagedType.U1)]
      public bool TopLevel() {
	      return m_ctxt.TopLevel();
      }
      public MetaObj MplConstant(double re, double im) {
	      return m_mod.MplConstant(re,im);
      }
      public static String FieldName(int i) {
	      return DynamicType.FieldName(i);
	    }
      public static String[] FieldNames(int n) {
	      return DynamicType.FieldNames(n);
	    }
      /// <summary>
      /// Appends the shared counter to the prefix and then increments it; the first two calls give
      /// "$T0" and "$T1".
      /// </summary>
      public static String NewName() {
	      return NewName("$T");
	    }
      public static String NewName(String prefix) {
	      return prefix+(m_counter++);
	    }
      /// <summary>
      /// Repeated calls with the same descriptor return the same DataRep, so InitializeDataRep runs
      /// once per descriptor.
      /// </summary>
      public unsafe DataRep GetDataRep(void*** d) {
	      if (m_datatypes.Contains((int)d))
	        return (DataRep)m_datatypes[(int)d];
	      DataRep dr=new DataRep(d,this);
	      m_datatypes.Add((int)d,dr);
	      return dr;
	    }
      /// <summary>
      /// The type is named ScopeName + "." + name. The nullary layout is used only when
      /// constructor_type is true and there are no field types; CreateType is left to the caller,
      /// as NewConstructorType does.
      /// </summary>
      public RecordClosure NewRecordType(String name,int tag,Type[] types,[MarshalAs(UnmanagedType.U1)]bool constructor_type) {
          TypeBuilder tb;
          FieldInfo[] tys=null;
          ConstructorInfo ctor=null;
          String qualified_name=m_mod.Builder().ScopeName+"."+name;
          if (constructor_type && types.Length==0)
              tb=DynamicType.
                      DefineNullaryRecord(m_mod.Builder(),qualified_name,
                                          tag,out ctor,out tys);
	      else tb=DynamicType.DefineRecord(m_mod.Builder(),qualified_name,
					                    types,tag,out ctor,out tys);
	      return new RecordClosure(this,tb,tag,types,ctor,tys);
	    }
      public RecordClosure NewConstructorType(String name,int tag,Type[] types) {
	      RecordClosure pc=NewRecordType(name,tag,types,true);
	      pc.CreateType();
	      return pc;
	    }
      public static ConstructorBuilder GetTypeInitializer(TypeBuilder tb) {
	      return RuntimeSupport.GetTypeInitializer(tb);
	    }
      public static Type GenericType() {
          return m_obj_type;
        }
      /// <summary>
      /// The unit type and the int type are the same Int32 type.
      /// </summary>
      public static Type UnitType() {
	      return m_int_type;
	    }
      public static Type IntType() {
	      return m_int_type;
	    }
      public static Type DblType() {
	      return m_dbl_type;
	    }
      public static Type ObjType() {
	      return m_obj_type;
	    }
      public static Type FcnType() {
	      return m_fcn_type;
	    }
      public static Type DelegateType() {
	      return m_del_type;
	    }
      public static Type TagType() {
	      return m_tag_type;
	    }
      public static Type VoidType() {
	      return m_voidtype;
	    }
      public static MethodInfo NumValCtor() {
	      return m_num_ctor;
	    }
      public static Constructor DynConstructor() {
	      return m_dyn_cons;
	    }
      public static Constructor KeyConstructor() {
	      return m_key_cons;
	    }
      /// <summary>
      /// For an instance method the declaring type is inserted as parameter 0: instance f(String)
      /// gives [DeclaringType, String], static f(String) gives [String]. The one-argument overload
      /// treats the method as static.
      /// </summary>
      public static Type[] GetParameterTypes(MethodBase mb,[MarshalAs(UnmanagedType.U1)]bool is_static) {
	      ParameterInfo[] pi=mb.GetParameters();
          int b,n;
	      if (!is_static) b=1; else b=0;
          n=pi.Length+b;
	      Type[] ty=new Type[n];
          if (b != 0)
              ty[0]=mb.DeclaringType;
          for(int i=b;i<n;++i)
              ty[i]=pi[i-b].ParameterType;
	      return ty;
	    }
      public static Type[] GetParameterTypes(MethodBase mb) {
	      return GetParameterTypes(mb,true);
	    }
      /// <summary>
      /// The new context becomes current before its BegCtxt runs; callers build it with the old
      /// m_ctxt as parent so PopCtxt can return there.
      /// </summary>
      public void PushCtxt(Ctxt m) {
	      m_ctxt=m; m.BegCtxt(this);
	    }
      /// <summary>
      /// EndCtxt runs while the context is still current, then its parent takes over.
      /// </summary>
      public void PopCtxt() {
	      m_ctxt.EndCtxt(this);
	      m_ctxt=m_ctxt.Parent();
	    }
      public void PopCtxtFirst() {
	      Ctxt m=m_ctxt;
	      m_ctxt=m.Parent();
	      m.EndCtxt(this);
	    }
      public unsafe MetaObj lookup(void* v) {
          return m_ctxt.lookup(v);
	    }
      public MetaObj ForeignValue(String fid) {
	      return m_mod.ForeignValue(fid);
	    }
      public MetaObj ForeignValue(Record16D fid) {
          String s=Module1.jm(fid);
	      return m_mod.ForeignValue(s);
	    }
      /// <summary>
      /// The index selects an entry in the runtime primitive table, and the module returns its
      /// MetaObj.
      /// </summary>
      public MetaObj PrimitiveValue(int prim_index) {
	      return m_mod.PrimitiveValue(HostRuntime.Run.Primitive.m_primitive[prim_index]);
	    }
      public IlEmit Emitter() {
	      return m_emit;
	    }
      /// <summary>
      /// Returns the previous emitter so the caller can reinstall it later.
      /// </summary>
      public IlEmit SetEmitter(IlEmit emit) {
	      IlEmit cur_emit=m_emit;
	      m_emit=emit;
	      return cur_emit;
	    }
      public Closure ModuleClosure() {
	      return m_mod.ModuleClosure();
	    }
      public Ctxt ModuleCtxt() {
	      return m_mod;
	    }
      /// <summary>
      /// True only if every bit of f is set: with module flags 9, f=8 gives true and f=10 gives
      /// false, because 9&amp;10 is 8.
      /// </summary>
      [return:MarshalAs(UnmanagedType.U1)]
      public bool CompilationFlags(uint f) {
          return ((m_mod.CompilationFlags() & f)==f);
	    }
      public uint CompilationFlags() {
	      return m_mod.CompilationFlags();
	    }
      public MetaObj StackDepth() {
	      return m_mod.StackDepth();
	    }
      public MethodInfo GetApplyMethod(Type return_type,Type[] parameters) {
	      return m_mod.GetApplyMethod(return_type,parameters);
	    }
    }
    /// <summary>
    /// Base of the context chain; overriding members handle a call, and the rest pass it to the
    /// parent or raise.
    /// </summary>
    abstract class Ctxt {
	  private Ctxt m_parent;
	  public Ctxt(Ctxt parent) {
	    m_parent=parent;
	  }
	  public abstract void BegCtxt(IlAsm bcasm);
	  public abstract void EndCtxt(IlAsm bcasm);
	  /// <summary>
	  /// Forwards to the parent, so a context with no parent that does not override this throws
	  /// NullReferenceException.
	  /// </summary>
	  public virtual unsafe MetaObj lookup(void *v) {
	    return m_parent.lookup(v);
	  }
	  public Ctxt Parent() { return m_parent; }
	  public Ctxt Root() {
	    Ctxt p=m_parent;
	    return (p!=null ? p.Root() : this);
	  }
	  /// <summary>
	  /// The new array's slots start null; local_lookup may only scan slots that have been filled.
	  /// </summary>
	  public static MetaObj[] NewCtxtEnv(int sz) {
	    return new MetaObj[sz];
	  }
	  /// <summary>
	  /// Linear scan of the first entries slots, returning the first match or null; a null slot
	  /// within that range throws.
	  /// </summary>
	  public static unsafe MetaObj local_lookup(MetaObj[] env,int entries,void *v) {
	      for(int i=0;i<entries;++i)
              if (env[i].IsVar(v))
                  return env[i];
	      return null;
	    }
	  public static unsafe MetaObj local_lookup(MetaObj[] env,void *v) {
	      return local_lookup(env,env.Length,v);
	    }
	  /// <summary>
	  /// Defaults: declaring does nothing, BegFunction returns null and EndFunction false, so
	  /// beg_function and end_function raise unless a context overrides them.
	  /// </summary>
	  public virtual unsafe void DeclareFunction(int i,Record16B a,Tag *e) {}
	  public virtual IlEmit BegFunction() { return null; }
	  [return:MarshalAs(UnmanagedType.U1)]
	  public virtual bool EndFunction() { return false; }
	  public virtual void BegArgs(IlAsm bcasm) { IlAsm.Raise("assembly error"); }
	  public virtual void BegArg(IlAsm bcasm) {IlAsm.Raise("assembly error"); }
	  public virtual void EndArg(IlAsm bcasm,Record16D s) { IlAsm.Raise("assembly error"); }
	  public virtual unsafe void BegConstructorAlternative(IlAsm bcasm,void **c,Record16B vs) {
	    IlAsm.Raise("assembly error");
	  }
	  public virtual unsafe void BegConstructorAlternative(IlAsm bcasm,void **c) {
	    IlAsm.Raise("assembly error");
	  }
	  public virtual void BegDefaultAlternative(IlAsm bcasm) {
	    IlAsm.Raise("assembly error");
	  }
	  public virtual void BegLiteralAlternative(IlAsm bcasm,int i) {
	    IlAsm.Raise("assembly error");
	  }
	  public virtual void BegLiteralAlternative(IlAsm bcasm,double d) {
	    IlAsm.Raise("assembly error");
	  }
	  /// <summary>
	  /// At the root TopLevel is true and Alternative false, unless some context on the way up
	  /// answers differently.
	  /// </summary>
	  [return:MarshalAs(UnmanagedType.U1)]
	  public virtual bool TopLevel() {
	    Ctxt p=m_parent;
	    return (p!=null ? p.TopLevel() : true);
	  }
	  [return:MarshalAs(UnmanagedType.U1)]
	  public virtual bool Alternative() {
	    Ctxt p=m_parent;
	    return (p!=null ? p.Alternative() : false);
	  }
	  /// <summary>
	  /// Both forms forward upward and give null at the root, so callers must handle a null
	  /// variable.
	  /// </summary>
	  public virtual MetaObj DefineLetVar(String nm,Type ty) {
	    Ctxt p=m_parent;
	    return (p!=null ? p.DefineLetVar(nm,ty) : null);
	  }
	  public virtual unsafe MetaObj DefineLetVar(void *v) {
	    Ctxt p=m_parent;
	    return (p!=null ? p.DefineLetVar(v) : null);
	  }
	  /// <summary>
	  /// A return or branch that no context handles raises at the root; branches report the
	  /// continuation as out of scope.
	  /// </summary>
	  public virtual void EmitReturn(IlEmit emit) {
	    Ctxt p=m_parent;
	    if (p!=null)
	      p.EmitReturn(emit);
	    else IlAsm.Raise("assembly error");
	  }
	  public virtual void EmitBranch(IlEmit emit,Closure clo,Label lab) {
	    Ctxt p=m_parent;
	    if (p!=null)
	      p.EmitBranch(emit,clo,lab);
	    else IlAsm.Raise("call to continuation out of scope");
	  }
	}
}
