/*
 * Represents a type's static initializer as an emitted function with no parameters and a void
 * result, writing IL into the initializer that the closure type provides.
 */
using System;
using Mpl;
using Hex;
using System.Reflection;
using System.Reflection.Emit;

namespace gen
{
	internal class CctorFunction : IlEmit
	{
		MetaObj                 m_value;
		ConstructorBuilder      m_ctor;

		/// <summary>
		/// The base constructor receives a null generator, so m_il must be set here from the type
		/// initializer's own generator before any IL is emitted.
		/// </summary>
		public CctorFunction    (IlBuilderType clo) : base (".cctor", clo, (ILGenerator) null) { m_value = null; m_ctor = clo.TypeInitializer (); m_il = m_ctor.GetILGenerator (); }
		public override int     Arity               () { return 0; }
		public override Type    ReturnType          () { return IlAsm.VoidType (); }
		public override Type[]  MplParameterTypes   () { return new Type[0]; }

		public override MethodInfo GetMethod (bool may_emit) { IlAsm.Raise ("not implemented"); return null; }
	}
}
