// Stand-in for the native MPL interpreter "Hex" that the engine core (109_Engine, mccore) drives:
// its names table, interpreters (the translator from RL to MPL and the MPL compiler), modules
// (units of translation) and module environments (the imported MPL modules). The native objects
// are structs holding a GCHandle to their managed state, so the core keeps its pointers to them.
// The translation and compilation themselves are in Rl.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Hex
{
    static class Handles
    {
        public static unsafe T* Alloc<T>(object o) where T : unmanaged
        {
            long* p = (long*)Marshal.AllocHGlobal(sizeof(long));
            *p = (long)GCHandle.ToIntPtr(GCHandle.Alloc(o));
            return (T*)p;
        }

        public static unsafe object Get(void* p) { return GCHandle.FromIntPtr((IntPtr)(*(long*)p)).Target; }

        public static unsafe void Free(void* p)
        {
            if (p == null) return;
            GCHandle.FromIntPtr((IntPtr)(*(long*)p)).Free();
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    /// <summary>
    /// The interpreter's table of names.
    /// </summary>
    public unsafe struct Names
    {
        long m_h;

        public static Names* New() { return Handles.Alloc<Names>(new Dictionary<string, string>()); }

        public static void Delete(Names* n) { Handles.Free(n); }
    }

    /// <summary>
    /// A module environment: the MPL modules imported so far, each under its prefix. Names are
    /// looked up in them, in import order, before they count as variables of the worksheet.
    /// </summary>
    public unsafe struct Environment
    {
        long m_h;

        public static Environment* New() { return Handles.Alloc<Environment>(new ModuleTable()); }

        public static void Delete(Environment* e) { Handles.Free(e); }

        internal ModuleTable Table { get { fixed (Environment* p = &this) return (ModuleTable)Handles.Get(p); } }

        /// <summary>
        /// Imports the MPL module named module (its class module.values, loaded by assembly name)
        /// under prefix. Throws when the module cannot be found.
        /// </summary>
        public void Import(string module, string prefix) { Table.Import(module, prefix); }

        /// <summary>
        /// Sets the host's variable name (null unsets it), which the regions then read.
        /// </summary>
        public void SetVariable(string name, object value) { Table.SetVariable(name, value); }
    }

    /// <summary>
    /// One unit of translation and compilation: its name and the region compiled from it.
    /// </summary>
    public unsafe struct Module
    {
        long m_h;

        class Data { public string name; public Mpl.IRegion region; public Exception error; }

        public static Module* New(string name) { return Handles.Alloc<Module>(new Data { name = name }); }

        public static void Delete(Module* m) { Handles.Free(m); }

        Data D { get { fixed (Module* p = &this) return (Data)Handles.Get(p); } }

        public string Name { get { return D.name; } }

        public Mpl.IRegion Region { get { return D.region; } set { D.region = value; } }

        /// <summary>
        /// Why the translation or compilation of this module failed, if it did.
        /// </summary>
        public Exception Error { get { return D.error; } set { D.error = value; } }
    }

    /// <summary>
    /// An interpreter: the core keeps one as its translator, which turns RL into MPL source, and
    /// uses it to compile MPL source into regions.
    /// </summary>
    public unsafe struct Interpreter
    {
        long m_h;

        /// <summary>
        /// An interpreter over the names table that resolves module names in modenv.
        /// </summary>
        public static Interpreter* New(Names* names, Environment* modenv) { return Handles.Alloc<Interpreter>((IntPtr)modenv); }

        public static void Delete(Interpreter* i) { Handles.Free(i); }

        Environment* ModEnv { get { fixed (Interpreter* p = &this) return (Environment*)(IntPtr)Handles.Get(p); } }

        /// <summary>
        /// Translates the RL text into the MPL source of one region. lookup answers the
        /// definitions made before, by key ("type x"); a name that is neither defined there nor in
        /// an imported module is reported as undefined. engine_id is the engine whose region it is,
        /// whose components the region calls.
        /// </summary>
        public string Translate(string rl, Func<string, IDictionary> lookup, int engine_id)
        {
            return Rl.Translate(rl, ModEnv->Table, lookup, engine_id);
        }

        /// <summary>
        /// The names that the RL uses and does not define itself: those Translate looks up among
        /// the worksheet's definitions before it tries the imported modules.
        /// </summary>
        public ICollection FreeNames(string rl)
        {
            return Rl.FreeNames(rl, ModEnv->Table);
        }

        /// <summary>
        /// Compiles MPL source made by Translate into module m's region.
        /// </summary>
        public bool Compile(Module* m, string source, Environment* modenv)
        {
            m->Region = Rl.Compile(source, modenv->Table);
            return m->Region != null;
        }
    }

    /// <summary>
    /// An error of translation or compilation: bad syntax or an undefined name.
    /// </summary>
    public class Error : Mpl.Run.AppException
    {
        public Error(string message) : base(message) { }
    }
}
