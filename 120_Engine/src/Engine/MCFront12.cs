/*
 * Connects engine interface calls to functions defined in a Lisp interpreter. Init0 creates a
 * shared loaded-files table and runs the Lisp init0 with the core. init then registers five native
 * helpers in the front12 package, looks up the iengine and ibuiltin Lisp functions once and caches
 * them in fields, and last runs iengine/initialize with the core and a Notify. Most public methods
 * then forward their arguments to a cached function and return its result, with GetValueAsync also
 * filtered to %-prefixed keys. The cached fields start null, so init must run before any
 * forwarding method is called.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using Lorrevex;
using Mpl.Run;
using Mpl.Run.Lisp;
using alnerex;
using depman;
namespace Engine
{
	/// <summary>
	/// Walks a Lisp list tree depth-first with an explicit stack and returns the two-element list
	/// (found-terminator found-symbolic), telling whether any atom is a block-terminator name and
	/// whether any atom is m_symbolic.
	/// </summary>
	internal class ScanBTSym : FunctionBase
	{
		/// <summary>
		/// Used only as a set: IsBT tests key presence on lowercased text, so every key here must
		/// be lowercase.
		/// </summary>
		private class BlockTerms : Hashtable
		{
			public BlockTerms()
			{
				this["mc_find"] = true;
				this["mc_minerr"] = true;
				this["mc_minimize"] = true;
				this["mc_maximize"] = true;
				this["mc_odesolve"] = true;
				this["mc_pdesolve"] = true;
			}
		}

		private static Hashtable s_block_terminators = new BlockTerms();

		private alnerex.Symbol m_symbolic = null;

		[return: MarshalAs(UnmanagedType.U1)]
		private static bool IsBT(object A_0)
		{
			if (A_0 != null)
			{
				string s = A_0.ToString();
				// The lookup uses the lowercased text after Tags.StripFontTag, so MC_Find and
				// mc_find both match.
				string b = Tags.StripFontTag(s).ToLower();
				return ScanBTSym.s_block_terminators.Contains(b);
			}
			return false;
		}

		public ScanBTSym(alnerex.Symbol s)
		{
			m_symbolic = s;
		}

		public override object Invoke(object[] args)
		{
			bool value = false;
			bool value2 = false;
			Stack stack = new Stack();
			stack.Push(args[0]);
			if (stack.Count > 0)
			{
				do
				{
					object p = stack.Pop();
					PCons pCons = p as PCons;
					if (pCons == null)
					{
						alnerex.Symbol symbol = p as alnerex.Symbol;
						if (symbol != null)
						{
							// A symbol is replaced by its base, so both the terminator test and
							// the reference comparison with m_symbolic see the base, not the
							// symbol.
							p = symbol.@base;
						}
						if (IsBT(p))
						{
							value = true;
							if (value2)
							{
								// Both flags are set, so nothing left on the stack can change the
								// result and the rest of the tree is skipped.
								break;
							}
						}
						else if (p == (object)m_symbolic)
						{
							value2 = true;
							if (value)
							{
								break;
							}
						}
					}
					else
					{
						// Every element of the cons list is pushed head first, so they are popped
						// last to first; order does not affect the flags. Example: ("x"
						// "MC_Minimize") returns (true false).
						do
						{
							stack.Push(pCons.hd);
							pCons = pCons.tl;
						}
						while (pCons != null);
					}
				}
				while (stack.Count > 0);
			}
			GC.KeepAlive(this);
			return new PCons(value, new PCons(value2, null));
		}
	}
	/// <summary>
	/// Stores args[1] as the unit system of the RuntimeOptions in args[0] and returns it; an
	/// args[1] that is not a UnitSystem is stored and returned as null.
	/// </summary>
	internal class UpdateRuntimeOptionsUnitSystem : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			UnitSystem unitSystem = args[1] as UnitSystem;
			RuntimeOptions runtimeOptions = args[0] as RuntimeOptions;
			runtimeOptions.m_unit_system = unitSystem;
			return unitSystem;
		}
	}
	/// <summary>
	/// Turns a Condition into an error dictionary. A dictionary in args[0] is returned unchanged;
	/// otherwise its text becomes the AppException tag, args[1] when present goes through
	/// Module1.dt for the begin position, and args[2] when present is parsed as the counter, each
	/// defaulting to 0.
	/// </summary>
	internal class ErrorDictFromCondition : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			Condition condition = args[0] as Condition;
			object obj = condition.args[0];
			IDictionary dictionary = obj as IDictionary;
			if (dictionary != null)
			{
				return dictionary;
			}
			string tag = obj.ToString();
			uint begin_position = 0u;
			uint tree_free_counter = 0u;
			object[] array = condition.args;
			if (array.Length > 1)
			{
				begin_position = Module1.dt(array[1].ToString());
			}
			array = condition.args;
			if (array.Length > 2)
			{
				// Convert.ToUInt32 throws unless the text is a whole number from 0 to
				// uint.MaxValue.
				tree_free_counter = Convert.ToUInt32(array[2].ToString());
			}
			ArrayList arrayList = new ArrayList();
			arrayList.Add(new AppException(tag, tree_free_counter, begin_position));
			Hashtable hashtable = new Hashtable(1);
			// The key starts with %, so FilterDict keeps this entry.
			hashtable["%errors"] = arrayList;
			return hashtable;
		}
	}
	internal class TreeFromTag : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			object result = Module1.dt(args[0].ToString());
			GC.KeepAlive(this);
			return result;
		}
	}
	/// <summary>
	/// Expands a list of n names into 3n strings, giving each name "type", "value" and "location"
	/// entries in that order after Tags.StripTag; (a b) yields type a, value a, location a, type b,
	/// value b, location b. Anything that is not a cons, null included, returns null.
	/// </summary>
	internal class ExpandTranslatorDefs : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			if (args[0] is PCons pCons)
			{
				int num = PCons.length(pCons);
				string[] array = new string[num * 3];
				if (num > 0)
				{
					// i indexes the third slot of the current triple, so each pass fills i-2, i-1
					// and i, then advances by 3.
					int i = 2;
					int num2 = num;
					do
					{
						string str = Tags.StripTag(pCons.hd.ToString());
						pCons = pCons.tl;
						string str2 = "type " + str;
						array[i - 2] = str2;
						string str3 = "value " + str;
						array[i - 1] = str3;
						string str4 = "location " + str;
						array[i] = str4;
						i += 3;
						num2--;
					}
					while (num2 > 0);
				}
				return array;
			}
			return null;
		}
	}
	public partial class MCFront12 : MarshalByRefObject, IEnginePriv, IBuiltin
	{
		private Interpreter m_interpreter = null;

		private GartaFen m_core = null;

		/// <summary>
		/// Static, so shared by every instance; Init0 replaces it with a new table, and init passes
		/// whichever table is current to its interpreter.
		/// </summary>
		private static Hashtable s_loaded_files = null;

		private Function m_addafter = null;

		private Function m_addbefore = null;

		private Function m_remove = null;

		private Function m_update = null;

		private Function m_get_value_async = null;

		private Function m_wait_value = null;

		private Function m_get_value_at = null;

		private Function m_get_last_available = null;

		private Function m_is_bound_at = null;

		private Function m_enable_threading = null;

		private Function m_stop_worker = null;

		private Function m_resume_worker = null;

		private Function m_suspend_worker = null;

		private Function m_wait_empty = null;

		private Function m_start_worker = null;

		private Function m_unload = null;

		private Function m_get_option = null;

		private Function m_set_option = null;

		private Function m_request_echo = null;

		private Function m_load_mpl_file_rec = null;

		private Function m_get_mpl_module_name = null;

		private Function m_initialize = null;

		private Notify m_notify = null;

		private Function m_get_variable = null;

		private Function m_set_variable = null;

		private Function m_unset_variable = null;

		/// <summary>
		/// Evaluates fname in the interpreter; a result that is not a Function gives null.
		/// </summary>
		private static Function lispf(Interpreter i, string fname)
		{
			return i.eval(fname) as Function;
		}

		private void init(Interpreter i, Notify notify, string appData)
		{
			i.set_special("*app-data*", appData);
			i.set_special("*loaded-files*", s_loaded_files);
			// Interned in this interpreter so ScanBTSym compares against this interpreter's own
			// symbol object.
			ScanBTSym func = new ScanBTSym(i.intern("front12.symbolic"));
			i.add_function("front12", "scan-bt-sym", func);
			UpdateRuntimeOptionsUnitSystem func2 = new UpdateRuntimeOptionsUnitSystem();
			i.add_function("front12", "update-runtime-options-unit-system", func2);
			ExpandTranslatorDefs func3 = new ExpandTranslatorDefs();
			i.add_function("front12", "expand-translator-defs", func3);
			ErrorDictFromCondition func4 = new ErrorDictFromCondition();
			i.add_function("front12", "error-dict-from-condition", func4);
			TreeFromTag func5 = new TreeFromTag();
			i.add_function("front12", "tree-from-tag", func5);
			// The native helpers are registered before these lookups and before iengine/initialize
			// runs, so Lisp code run during initialization can reach them by name.
			m_addafter = lispf(i, "iengine/add-after");
			m_addbefore = lispf(i, "iengine/add-before");
			m_remove = lispf(i, "iengine/remove");
			m_update = lispf(i, "iengine/update");
			m_get_value_async = lispf(i, "iengine/get-value-async");
			m_wait_value = lispf(i, "iengine/wait-value");
			m_get_value_at = lispf(i, "iengine/get-value-at");
			m_get_last_available = lispf(i, "iengine/get-last-available");
			m_is_bound_at = lispf(i, "iengine/is-bound-at");
			m_enable_threading = lispf(i, "iengine/enable-threading");
			m_start_worker = lispf(i, "iengine/start-worker");
			m_stop_worker = lispf(i, "iengine/stop-worker");
			m_resume_worker = lispf(i, "iengine/resume-worker");
			m_suspend_worker = lispf(i, "iengine/suspend-worker");
			m_wait_empty = lispf(i, "iengine/wait-empty");
			m_unload = lispf(i, "iengine/unload");
			m_get_option = lispf(i, "iengine/get-option");
			m_set_option = lispf(i, "iengine/set-option");
			m_request_echo = lispf(i, "iengine/request-echo");
			m_load_mpl_file_rec = lispf(i, "iengine/load-mpl-file-rec");
			m_get_mpl_module_name = lispf(i, "iengine/get-mpl-module-name");
			m_initialize = lispf(i, "iengine/initialize");
			m_get_variable = lispf(i, "ibuiltin/get-variable");
			m_set_variable = lispf(i, "ibuiltin/set-variable");
			m_unset_variable = lispf(i, "ibuiltin/unset-variable");
			m_initialize.Invoke2(m_core, notify);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Copies only entries whose key text starts with %, keeping the original key objects;
		/// {%errors: list, x: 1} becomes {%errors: list}. A null d throws.
		/// </summary>
		private IDictionary FilterDict(IDictionary d)
		{
			Hashtable hashtable = new Hashtable();
			IEnumerator enumerator = d.Keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					object obj = d[current];
					string text = current.ToString();
					string value = "%";
					if (text.StartsWith(value))
					{
						hashtable[current] = obj;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			GC.KeepAlive(this);
			return hashtable;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool CheckTimestamps(string file, string dir)
		{
			FileInfo fileInfo = new FileInfo(file);
			DirectoryInfo directoryInfo = new DirectoryInfo(dir);
			DateTime lastWriteTimeUtc = fileInfo.LastWriteTimeUtc;
			FileInfo[] files = directoryInfo.GetFiles();
			for (int num = 0; num < files.Length; num++)
			{
				DateTime lastWriteTimeUtc2 = files[num].LastWriteTimeUtc;
				if (DateTime.Compare(lastWriteTimeUtc, lastWriteTimeUtc2) < 0)
				{
					GC.KeepAlive(this);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Looks for lisp/front12.lisp under the application base directory, then under its parent;
		/// the parent path is returned without checking that it exists.
		/// </summary>
		private static string find_front12_lisp()
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			string fullName = directoryInfo.FullName;
			string fileName = "front12.lisp";
			string text = Path.Combine(Path.Combine(fullName, "lisp"), fileName);
			if (!File.Exists(text))
			{
				string fullName2 = directoryInfo.Parent.FullName;
				string fileName2 = "front12.lisp";
				text = Path.Combine(Path.Combine(fullName2, "lisp"), fileName2);
			}
			return text;
		}

		/// <summary>
		/// Only stores the core and creates the Notify; no Lisp function is bound until init runs.
		/// </summary>
		public MCFront12(GartaFen core)
		{
			m_core = core;
			m_notify = new Notify();
		}

		/// <summary>
		/// A null lease gives this remoted object an unlimited lifetime, so its proxy does not
		/// expire while idle.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Each call creates a new loaded-files table, replacing the one later init calls see, then
		/// publishes it and appData to a freshly loaded interpreter before calling the Lisp init0
		/// with the core.
		/// </summary>
		public static void Init0(string appData, GartaFen core)
		{
			s_loaded_files = new Hashtable();
			Interpreter interpreter = load_interpeter();
			interpreter.set_special("*app-data*", appData);
			interpreter.set_special("*loaded-files*", s_loaded_files);
			lispf(interpreter, "init0").Invoke1(core);
		}

		public virtual int AddAfter(int h, string expr, int lazy)
		{
			int result = to_handle(m_addafter.Invoke3(h, expr, lazy));
			GC.KeepAlive(this);
			return result;
		}

		public virtual int AddBefore(int h, string expr, int lazy)
		{
			int result = to_handle(m_addbefore.Invoke3(h, expr, lazy));
			GC.KeepAlive(this);
			return result;
		}

		public virtual void Remove(int h)
		{
			m_remove.Invoke1(h);
			GC.KeepAlive(this);
		}

		public virtual void Update(int h, string expr, int lazy)
		{
			m_update.Invoke3(h, expr, lazy);
			GC.KeepAlive(this);
		}

		public virtual IDictionary GetValueAsync(int h)
		{
			// Unlike GetValueAt and GetLastAvailable, this result goes through FilterDict, so only
			// %-prefixed keys reach the caller; the Lisp result must be a dictionary, because
			// FilterDict throws on null.
			IDictionary d = m_get_value_async.Invoke1(h) as IDictionary;
			GC.KeepAlive(this);
			return FilterDict(d);
		}

		public virtual void WaitValue(int h)
		{
			m_wait_value.Invoke1(h);
			GC.KeepAlive(this);
		}

		public virtual IDictionary GetValueAt(int h, string name)
		{
			IDictionary result = m_get_value_at.Invoke2(h, name) as IDictionary;
			GC.KeepAlive(this);
			return result;
		}

		public virtual IDictionary GetLastAvailable(string name)
		{
			IDictionary result = m_get_last_available.Invoke1(name) as IDictionary;
			GC.KeepAlive(this);
			return result;
		}

		public virtual void StartWorker()
		{
			m_start_worker.Invoke0();
			GC.KeepAlive(this);
		}

		public virtual void EnableThreading([MarshalAs(UnmanagedType.U1)] bool b)
		{
			m_enable_threading.Invoke1(b);
			GC.KeepAlive(this);
		}

		public virtual void SuspendWorker()
		{
			m_suspend_worker.Invoke0();
			GC.KeepAlive(this);
		}

		public virtual void WaitEmpty()
		{
			m_wait_empty.Invoke0();
			GC.KeepAlive(this);
		}

		public virtual void Unload()
		{
			m_unload.Invoke0();
			// Only the interpreter reference is cleared; the cached Function fields stay set.
			m_interpreter = null;
		}

		public virtual void AddNotify(int hwnd)
		{
			m_notify.Add(hwnd);
			GC.KeepAlive(this);
		}

		public virtual void RemoveNotify(int hwnd)
		{
			m_notify.Remove(hwnd);
			GC.KeepAlive(this);
		}

		public virtual void SetOption(string option, object v)
		{
			m_set_option.Invoke2(option, v);
			GC.KeepAlive(this);
		}

		public virtual object GetOption(string s)
		{
			object result = m_get_option.Invoke1(s);
			GC.KeepAlive(this);
			return result;
		}

		public virtual void RequestEcho(int h, int n)
		{
			m_request_echo.Invoke2(h, n);
			GC.KeepAlive(this);
		}

		public virtual void LoadMplFileRec(string path)
		{
			m_load_mpl_file_rec.Invoke1(path);
			GC.KeepAlive(this);
		}

		public virtual string GetMplModuleName(string path)
		{
			string result = m_get_mpl_module_name.Invoke1(path) as string;
			GC.KeepAlive(this);
			return result;
		}

		public virtual object GetVariable(string name)
		{
			object result = m_get_variable.Invoke1(name);
			GC.KeepAlive(this);
			return result;
		}

		public virtual void SetVariable(string name, object value)
		{
			m_set_variable.Invoke2(name, value);
			GC.KeepAlive(this);
		}

		public virtual void UnsetVariable(string name)
		{
			m_unset_variable.Invoke1(name);
			GC.KeepAlive(this);
		}
	}
}
