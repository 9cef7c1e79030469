using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Diagnostics.SymbolStore;
using Mpl;
using Hex;

using METHOD_ATTRIBS = System.Reflection.MethodAttributes;
using IMPL_ATTRIBS   = System.Reflection.MethodImplAttributes;
using RECORD_STYLE   = it.aum_mpl_record_style;

namespace gen
{
	/// Manifest generation context for an mpl method, module, or record
	// 
	// Closures are shared between functions so that each closure member
	// corresponds to a single .NET CIL method.
	// 
	// Only static closure members are reflected in the .NET source type.
	// Dynamic closure members are exported when a function is called.
	// Closure of a function includes collection of all visible variables
	// that are not otherwise accessible.




	//####### A METHOD CLOSURE ########
	// 
	// A method has an exported set of variables in some order.  Module closure sees each relation as an indexed
	// dynamic method actual parameter.  The declients of this closure all desire a view of the method primitive
	// parameters.  So they don't need the exports - only the container.
	// 
	internal class MethodClo : Closure
	{
		Closure              m_module;
		MetaObj              m_clo;
		Type                 m_clo_type;

		/// <summary>
		/// One extra closure argument for the method instance is added on top of those the module
		/// closure already counts.
		/// </summary>
		public override int                ClosureArgs   ()                { int n = m_module.ClosureArgs(); return 1 + n; }
		/// <summary>
		/// Variables and methods are defined in the module closure, so every method closure of a
		/// module shares one store of definitions.
		/// </summary>
		public override unsafe MetaObj     DefineVariable(void* f)         { return m_module.DefineVariable(f); }
		public override       MetaObj      DefineVariable(string nm, Type ty) { return m_module.DefineVariable(nm, ty); }
		public override unsafe IlEmit      DefineFunction(void* f)         { return NewMethodFunction (f, this);      }

		public override  MethodFunction NewMethodFunction(string method_name, // the name of method (namespaces not included)
												 Closure clo,       // the closure which provides the method primitive
												 Type return_type,  // the type of value returned
												 Type[] param_types
											   )
		{ 
			MethodFunction f = m_module.NewMethodFunction(method_name, clo, return_type, param_types);
			return f;
		}

		public override unsafe MethodFunction NewMethodFunction(void* f             // Macro ID of the function
										  , Closure clo   // nested closure context of the method
								  ) {
			MethodFunction fn = m_module.NewMethodFunction(f, clo);
			return fn;
		}

		public override IlGenMethod              CreateMethod(string nm, Type rtype, Type[] actuals) { return m_module.CreateMethod(nm, rtype, actuals); }

		/////// CLOSURE SCOPING ////////

		public override bool                    ModuleScope() { return false; }
		/// <summary>
		/// SetInstance must be called before LdVal, because LdVal loads through m_clo and throws on
		/// null.
		/// </summary>
		public override void                     SetInstance(MetaObj loc) { m_clo = loc; }
		public override void                       LdVal (IlEmit emit) { m_clo.LdVal (emit); }
		public override bool                   HasInstance        () { return true;}
		public override Type               GetInstanceType    () { return m_clo_type; }
		public override Type               DynClosureType     () { return m_clo_type; }
		public override Type               StaClosureType     () { return m_module.StaClosureType (); }
		/// <summary>
		/// Only object-function values are forwarded to the module; any other function type gives
		/// null, which callers must handle.
		/// </summary>
		public override MetaObj            DefineFunctionValue(Callable func, ftype fty) {
			return (fty == ftype.objfn) ? m_module.DefineFunctionValue(func, ftype.objfn) : null;
		}
	}
}
