/*
 * Tracks what names mean while forms are walked. MplEnv is the read-only base: lookup resolves a
 * Symbol to a BindingInfo, LoadMacro takes the macro from it, and each Add method throws unless
 * overridden. LocalEnv is a chained scope that keys bindings by bare name, falls back to its
 * parent on lookup, and counts its depth in Level. A binding holds a source handle and a zone;
 * only MacroBindingInfo carries an MplMacro, whose expansion hooks throw unless a subclass
 * overrides them.
 */
using System;
using System.Collections.Generic;

namespace Mpl.Run {
	public abstract class MplEnv
	{
		public abstract BindingInfo lookup (Symbol s);

		public virtual int Level { get { return 0; } }

		public virtual MplEnv AddLocal (Symbol s, uint tag)
		{ MayNotModify(); return null; }

		public virtual MplEnv AddLocalEquation (Symbol s, uint tag)
		{ MayNotModify(); return null; }

		public virtual BindingInfo AddSymbolMacro (Symbol s, uint tag, Sexpr rep)
		{ MayNotModify(); return null; }

		public virtual MplEnv AddFunctionMacro (Symbol s, uint tag, MplEnv env, Sexpr rep)
		{ MayNotModify(); return null; }

		public virtual BindingInfo AddForeignMacro (Symbol s, uint tag, String sig)
		{ MayNotModify(); return null; }

		/// <summary>
		/// Keywords are never looked up, so a keyword head never resolves to a macro; a name bound
		/// without a macro also yields null.
		/// </summary>
		public MplMacro LoadMacro (Symbol s)
		{
			if (s is Keyword) return null;
			BindingInfo bi = lookup(s);
			if (bi != null) return bi.macro; else return null;
		}

		public virtual MplMacro LoadForeignMacro (String foreign_id)
		{
			CanNotResolve(foreign_id);
			return null;
		}

		public static void CanNotResolve (String sig)
		{
			throw new AppException("Can not resolve signature");
		}

		public static void MayNotModify ()
		{
			throw new AppException("May not modify import environment");
		}
	}

	public class BindingInfo
	{
		public const int Value = 0;
		public const int Macro = 1;

		private uint m_handle;	// Source handle, 0 means not from any location.
		private int m_zone;	// The region for this binding: value, macro, syntax, etc..

		/// <summary>
		/// Null for plain value bindings; only MacroBindingInfo overrides it, so only its bindings
		/// give LoadMacro a macro.
		/// </summary>
		public virtual MplMacro macro { get { return null; } }

		public BindingInfo() : this(0, 0) { }

		public BindingInfo(uint handle, int zone)
		{
			m_handle = handle;
			m_zone = zone;
		}

		public BindingInfo(uint handle) : this(handle, Value) { }
	}

	public class MacroBindingInfo : BindingInfo
	{
		private MplMacro m_macro;

		public override MplMacro macro { get { return m_macro; } }

		public MacroBindingInfo (uint handle, MplMacro m) : base (handle, Macro) { m_macro = m; }
	}

	public class LocalEnv : MplEnv
	{
		private int m_level;

		public override int Level { get { return m_level; } }

		private MplEnv m_parent;
		private SortedDictionary<String, BindingInfo> m_table;

		public LocalEnv (MplEnv parent)
		{
			// Depth of the scope: a root LocalEnv is 0, a child of a level-0 env is 1, and so on.
			m_level = parent.Level + 1;
			m_parent = parent;
			m_table = new SortedDictionary<String, BindingInfo>();
		}

		public LocalEnv ()
		{
			m_level = 0;
			m_parent = null;
			m_table = new SortedDictionary<String, BindingInfo>();
		}

		public BindingInfo lookup_local(Symbol s)
		{
			BindingInfo bi;
			// Keyed by s.name alone, so symbols that differ only in qualifier share one entry.
			m_table.TryGetValue(s.name, out bi);
			return bi;
		}

		public override BindingInfo lookup(Symbol s)
		{
			BindingInfo bi = lookup_local(s);
			if (bi != null) return bi;
			if (m_parent == null) return null;
			return m_parent.lookup(s);
		}

		public override MplMacro LoadForeignMacro (String sig)
		{
			return m_parent.LoadForeignMacro(sig);
		}

		public override MplEnv AddLocal (Symbol s, uint handle)
		{
			// SortedDictionary.Add throws on a name already in this table, so binding a name twice
			// in one scope fails, though a child LocalEnv may shadow a parent's name;
			// AddLocalEquation overwrites instead.
			m_table.Add(s.name, new BindingInfo(handle));
			return this;
		}

		public override MplEnv AddLocalEquation (Symbol s, uint handle)
		{
			m_table[s.name] = new BindingInfo(handle);
			return this;
		}

		public override BindingInfo AddSymbolMacro (Symbol s, uint handle, Sexpr e)
		{
			BindingInfo bi = new MacroBindingInfo(handle, new MplSymbolMacro(s, e));
			m_table.Add (s.name, bi);
			return bi;
		}

		public override MplEnv AddFunctionMacro (Symbol s, uint handle, MplEnv env, Sexpr def)
		{
			// Allowed only at Level 0 or 1: a LocalEnv over a level-0 env may add one, but its
			// child at level 2 throws.
			if (Level > 1) MplMacro.NotAtTopLevel(s, handle);
			m_table.Add (s.name, new MacroBindingInfo(handle, new MplLocalFunctionMacro(env, s, handle, def)));
			return this;
		}

		public override BindingInfo AddForeignMacro (Symbol s, uint handle, String sig)
		{
			BindingInfo bi = new MacroBindingInfo(handle, new MplForeignMacro(this, s, sig));
			m_table.Add (s.name, bi);
			return bi;
		}
	}

	public abstract class MplMacro
	{
		public Symbol m_name;

		public MplMacro (Symbol sym)
		{
			m_name = sym;
		}

		public virtual Sexpr ExpandRef (MplEnv e, Token s) { return IllegalMacroRef(s); }
		public virtual Sexpr ExpandCall (MplEnv e, Sexpr form) { return IllegalMacroCall(form); }

		/// <summary>
		/// Declared to return Sexpr although it always throws, so the default hooks can write
		/// return IllegalMacroCall(form).
		/// </summary>
		public Sexpr IllegalMacroCall (Sexpr form)
		{
			throw new AppException("illegal macro call", 0, form.handle);
		}

		public Sexpr IllegalMacroRef (Token form)
		{
			throw new AppException("illegal macro reference", 0, form.handle);
		}

		public static void NotAtTopLevel (Symbol s, uint handle)
		{
			throw new AppException("function macro definition not at top level", 0, handle);
		}

		public static void CanNotExpand (uint handle)
		{
			throw new AppException("Can not expand this macro in the current compilation unit.", 0, handle);
		}

		public override String ToString()
		{
			return m_name.ToString();
		}
	}

}
