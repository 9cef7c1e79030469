using System;
using Mpl;
using Hex;
using System.Reflection;
using System.Reflection.Emit;


namespace gen
{
/// External constructor for native .NET constructor
/// instance is known, class instance is generated locally
/// values are only transient, so they're made to order.
///
	//######## FOREIGN CONSTRUCTOR ########
	//
	// maintains reference to associated .NET ConstructorInfo
	//
	internal class ForeignConstructor : Constructor
	{
		ConstructorInfo m_ctor;
		int             m_arity   = 0;
		Type[]          m_types  ;

		public override int        Arity                () { return m_arity; }
		public override Type       ReturnType           () { return IlAsm.ObjType (); }
		/// <summary>
		/// The value is typed as object when returned, but its representation is the .NET type that
		/// declares the constructor.
		/// </summary>
		public override Type				   RepresentationType  () { return m_ctor.DeclaringType; }
		public override Type[]       MplParameterTypes   () { return  IlAsm.GetParameterTypes (m_ctor);}
		// Constructor call copies local arg into a method arg and calls it
		public override unsafe void  CallFunc            (IlEmit emit, int nargs, bool tail, Tag* einfo, Type return_type, Type[] parameters)    {
					// Arguments must already be on the stack in constructor order, because Newobj
					// takes them all at once.
					emit.emit_instr (OpCodes.Newobj, m_ctor);
		}

		/// <summary>
		/// Constructors with arguments load as function values. Those without arguments prefer a
		/// public static field named "singleton" and fall back to building a new instance.
		/// </summary>
		public override void  LdVal                (IlEmit     emit)  { if (m_arity > 0) LdFunction (emit); else {
			// try to load singleton constructor as a value.
			Type    dt = m_ctor.DeclaringType;
			string  nm = "singleton";
			FieldInfo fi; if ((fi = dt.GetField (nm)) != null) emit.Ldsfld (fi);
			else emit.emit_instr (OpCodes.Newobj, m_ctor);
		}	}
	}

	//######## VECTOR CONSTRUCTOR ########
	//
	// maintains reference to IlBuilderType
	//
	internal class VectorConstructor : Constructor
	{
		protected Type[]      m_params;

		public VectorConstructor (IlAsm il, Type[] @params) : base (il) { m_params = @params; }

		/// <summary>
		/// Arity is the number of element types, for example three types give a three-slot tuple.
		/// </summary>
		public override int      Arity   ()                       { return m_params.Length; }
		public override Type     ReturnType () { return typeof (object); }
		public override Type     RepresentationType () { return typeof (object[]); }
		public override Type[]   MplParameterTypes () { return m_params; }

		//SETUP: gen:p2q set the variable store to a fixed array of the args length
		//CALL:  p2q arg function body emitter passes the caller the variables for a tuple arg.
		//BUILD: runtime load the element refs into the array.


		// Must arrange to build tuple value.  Result is a new Vec_Value with the args in it.
		// the dynamic allocation for the result is now more predictable (if not complete), and more amenable to garbage collection in
		// this form.  Does this mean that the access to the parameters is also faster?.
		// wanted to avoid the fn_tuple with multiple parameters and obj* nature of the thing...
		public override unsafe void  CallFunc            (IlEmit emit, int nargs, bool tail, Tag* einfo, Type return_type, Type[] parameters) { }

		/// <summary>
		/// The element array must already be on the stack. The arity pushed here becomes the second
		/// Fn_tuple constructor argument.
		/// </summary>
		public override unsafe void PartialApplyFunc     (IlEmit emit, int nargs, bool tail, Tag* einfo, Type return_type, Type[] parameters) {
			emit.emit_word (Arity ());
			emit.emit_instr (OpCodes.Newobj, typeof (Mpl.Run.Fn_tuple).GetConstructor (new Type[]{typeof (object[]), typeof (int) }));
		}

		/// <summary>
		/// The array size is taken from the parameters given here rather than from m_params.
		/// </summary>
		public override void      LdFuncArg            (IlEmit emit, Type return_type, Type[] parameters) { emit.emit_word (parameters.Length); emit.emit_instr (OpCodes.Newarr, typeof (object)); }
		public override void      BegArg               (IlEmit emit, int i, int nargs) { BegVectorArg (emit, i); }
		public override void      EndArg               (IlEmit emit, int i, Type ty, int nargs) { EndVectorArg (emit, i, ty); }
		public override void      EndArg               (IlEmit emit, int i, o ty, int nargs) { EndVectorArg (emit, i, ty); }
	}

	//######## RECORD CONSTRUCTOR ########
	//
	// 
	// In addition to VectorConstructor, this version has a Record Closure attached, which determines its return type 
	// and maintains reference to IlBuilderType
	// 
	/// Constructor function for a type closure
	// 
	// In MPL style, constructor functions are equal to the record itself
	// The MSIL style they are a static method returning the instance value.
	// The "caller" is also the record itself, rather than some other context
	internal class RecordConstructor : Constructor
	{
		protected RecordClosure          m_clo;
								         
		/// <summary>
		/// Arity, parameter types and the constructor all come from the record closure, so its
		/// fields and types have to be filled in before this is used.
		/// </summary>
		public RecordConstructor    (IlAsm il, RecordClosure clo) : base (il) { m_clo = clo; }

		
		// Arity and MplParameterTypes are equal to the record abstraction sequence
		public override int        Arity                () { return m_clo.m_field.Length; }
		public override Type       ReturnType           () { return IlAsm.ObjType(); }
		public override Type       RepresentationType   () { return m_clo.GetInstanceType (); }
		public override Type[]     MplParameterTypes    () { return m_clo.m_types; }

		// The constructor function in CallFunc form corresponds to the invocation of the record closure constructor
		public override unsafe void  CallFunc              (IlEmit emit, int nargs, bool tail, Tag* einfo, Type return_type, Type[] parameters)    {
					// Newobj on the record closure constructor pops one argument per field and
					// pushes the new record.
					emit.emit_instr (OpCodes.Newobj, m_clo.m_ctor);
		}
	}
	//######## PROP CONSTRUCTOR ########
	//
	// Constructor functions, in MSIL RecordProps are distinct from the implicated record types.
	internal class PropConstructor : Constructor
	{
		Callable                    m_constructor;
		Callable[]                  m_field;

		/// <summary>
		/// m_field is kept alongside the constructor, but every member shown forwards to
		/// m_constructor alone.
		/// </summary>
		public PropConstructor      (IlAsm il, Callable constructor, Callable[] fields) : base (il) { m_constructor = constructor; m_field = fields; }
		public override int          Arity               () { return m_constructor.Arity (); }
		public override Type         ReturnType          () { return m_constructor.ReturnType (); }
		public override Type         RepresentationType  () { return ReturnType (); }
		public override Type[]       MplParameterTypes   () { return m_constructor.MplParameterTypes ();   }
		
		/// <summary>
		/// The call is passed on unchanged, including the tail flag.
		/// </summary>
		public override unsafe void  CallFunc            (IlEmit emit, int nargs, bool tail, Tag* einfo, Type return_type, Type[] parameters)    {
			m_constructor.CallFunc (emit, nargs, tail, einfo, return_type, parameters);
		}
	}

	//NullaryConstructors have a constant object representation.
	internal class NullaryConstructor : RecordConstructor
	{
		FieldInfo m_singleton;
		/// <summary>
		/// Every use loads the same static instance, so a nullary record is never allocated more
		/// than once.
		/// </summary>
		public override void         LdVal  (IlEmit emit) { emit.Ldsfld (m_singleton); }
	}

	internal class NullConstructor : Constructor
	{
		/// <summary>
		/// A null constructor's value is a null reference and takes no arguments.
		/// </summary>
		public override void         LdVal               (IlEmit emit) { emit.emit_instr (OpCodes.Ldnull);  }
		public override int          Arity               () { return 0; }
		public override Type         ReturnType          () { return IlAsm.ObjType(); }
		public override Type[]       MplParameterTypes   () { return new Type[0]; }
		public unsafe   NullConstructor (IlAsm il, void** c) : base (il) {}

		/// <summary>
		/// Nothing is bound when deconstructing, so an empty array is returned.
		/// </summary>
		public override MetaObj[]   Deconstruct       (MetaObj loc, q vs) { return new MetaObj[0]; }
	}

	internal class VoidConstructor : Constructor
	{
		/// <summary>
		/// Nothing is pushed, so callers must not expect a value on the stack.
		/// </summary>
		public override void         LdVal               (IlEmit emit) { /* don't emit anything, the value is null */ }
		public override int          Arity               () { return 0; }
		public override Type         ReturnType          () { return IlAsm.VoidType(); }
		public override Type[]       MplParameterTypes   () { return new Type[0]; }
		public unsafe   VoidConstructor (IlAsm il, void**   c) : base (il) {}
		/// <summary>
		/// Stores the variable pointer that the other overload leaves untouched.
		/// </summary>
		public unsafe   VoidConstructor (IlAsm il, void  *  v) : base (il) { m_var = v; }

		/// void constructors deconstruct as void constructors;
		public override MetaObj[]   Deconstruct         (MetaObj loc, q vs) { return new MetaObj[0]; }
	}

}
