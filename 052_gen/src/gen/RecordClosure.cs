using System;
using System.Reflection;
using System.Reflection.Emit;
using Hex;
using Mpl;

using RECORD_STYLE = it.aum_mpl_record_style;


namespace gen
{
	//######## RECORD CLOSURE ########
	//
	/// The "construction" of a record closure creates the closure.
	//
	internal class RecordClosure : IlBuilderType
	{
		/// <summary>
		/// Field metadata is looked up by index, so field i here, entry i of m_types and the i-th
		/// constructor argument describe the same slot.
		/// </summary>
		public FieldInfo[] m_field;
		public ConstructorInfo m_ctor;
		public MetaObj m_instance;
		public Type[] m_types;

		public FieldInfo Field (int i) { return m_field [i]; }
		public int NFields () { return m_field.Length; }
		public Type[] FieldTypes() { return m_types; }
	}
}
