/*
 * Implements a Lisp-style interpreter on top of .NET. Source text goes through the Engine reader,
 * which calls back into the interpreter to intern symbols and to expand the quote, backquote and
 * comma reader macros. The resulting forms are analyzed into Expression objects and then executed.
 * InterpreterImp keeps a table of packages, a stack of used packages and a current package, and
 * intern resolves names against them; load_file saves and restores that context around each file.
 * ArgSpec turns a lambda list into required, optional and rest counts and lines call arguments up
 * with them. CodeGen and the FunctionBase subclasses expose .NET methods as callable functions,
 * either through reflection or through generated IL delegates.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using utl_mgd;
using Engine;

namespace alnerex
{
    //
    // The argument specification data type.
    //
    [Serializable]
    class ArgSpec
    {
        /// <summary>
        /// Parameter names without the &amp;optional and &amp;rest markers. After the constructor
        /// finishes they are in declaration order, with the rest name (if any) last.
        /// </summary>
        private Engine.PCons m_param_names;
        /// <summary>
        /// Required names always come before &amp;optional, so these counts give the slot layout
        /// that bind builds: required first, then optional, then one rest slot.
        /// </summary>
        private int m_num_required_args;
        private int m_num_optional_args;
        private bool m_has_rest;

        /// <summary>
        /// Walks the lambda list once. For example, (a b &amp;optional c &amp;rest d) gives names
        /// (a b c d), 2 required, 1 optional and a rest parameter.
        /// </summary>
        public
        ArgSpec(Analyzer i,
                object @params)
        {
            PCons param_list, arg_list;
            object hd, tl_hd;
            bool saw_optional;
            object ampOptional;
            object ampRest;

            // A null or non-list spec leaves the loop unrun, which gives a spec with no names and
            // no arguments.
            param_list = @params as PCons;

            saw_optional = false;
            // Markers are found by reference comparison against these interned symbols, so the
            // list must hold the very Symbol objects that intern returns.
            ampRest = i.intern("lisp.&rest");
            ampOptional = i.intern("lisp.&optional");

            if (param_list != null)
            {
                do
                {
                    hd = param_list.hd;
                    // &rest is accepted only when exactly one non-null name follows it and ends
                    // the list. Anything else, such as (&rest) or (&rest a b), is reported through
                    // Module1.dz.
                    if (hd == ampRest)
                    {
                        arg_list = param_list.tl;
                        if (arg_list != null)
                        {
                            tl_hd = arg_list.hd;
                            if (tl_hd != null && arg_list.tl == null)
                            {
                                // Prepended like the other names, so after the reversal at the end
                                // it lands last.
                                m_param_names = new Engine.PCons(tl_hd, m_param_names);
                                this.m_has_rest = true;
                                break;
                            }
                        }

                        Module1.dz("Invalid argument specification: ", @params);
                        break;
                    }
                    else if (hd == ampOptional)
                    {
                        // Every name after &optional counts as optional. A second &optional just
                        // leaves the flag set.
                        saw_optional = true;
                        param_list = param_list.tl;
                    }
                    else
                    {
                        // Names are prepended, which builds the list backwards until the reversal
                        // below.
                        this.m_param_names = new PCons(hd, this.m_param_names);
                        if (saw_optional)
                            this.m_num_optional_args = this.m_num_optional_args + 1;
                        else
                            this.m_num_required_args = this.m_num_required_args + 1;
                        param_list = param_list.tl;
                    }
                }
                while (param_list != null);
            }

            // Undoes the prepending. For example, the built list (d c b a) becomes (a b c d).
            this.m_param_names = PCons.reverse(this.m_param_names);

            GC.KeepAlive(this);
        }

        public
        PCons
        @params()
        {
            return m_param_names;
        }

        /// <summary>
        /// Lays arguments out in parameter order. For (a &amp;optional b c &amp;rest d) called with
        /// [1, 2], there is 1 required argument and copy_num = min(2-1, 2) = 1. The result has
        /// length 4, slots 0 and 1 get 1 and 2, slot 2 stays null, and index 2 gets
        /// PCons.FromArray(args, 2).
        /// </summary>
        public
        object[]
        bind(object[] args)
        {
            object[] ret_val;
            int num_args;
            int num_req_args;
            int num_opt_args;
            int num_to_return;
            int i;
            int j;

            // A null argument array counts as zero arguments.
            if (args == null)
                num_args = 0;
            else
                num_args = args.Length;

            num_req_args = this.m_num_required_args;

            if (num_args < num_req_args)
                Module1.dz("too_few_arguments" + "\t" + num_req_args + "\t" + num_args);

            // An upper bound exists only without &rest. For example, 1 required and 2 optional
            // allow at most 3 arguments.
            if (!this.m_has_rest)
            {
                int num_opt_and_req_args = this.m_num_optional_args + num_req_args;
                if (num_args > num_opt_and_req_args)
                    Module1.dz("too_many_arguments" + "\t"
                               + num_opt_and_req_args + "\t" + num_args);
            }

            // With only required parameters the positions already match, so the caller's own array
            // is returned, not a new one.
            if (!this.m_has_rest && this.m_num_optional_args == 0)
                return args;
            else
            {
                num_opt_args = this.m_num_optional_args;
                num_to_return = num_opt_args + num_req_args;
                if (this.m_has_rest)
                    num_to_return = num_to_return + 1;
                ret_val = new object[num_to_return];

                // i is shared by the required loop, the optional loop and the rest slot, so each
                // stage continues where the previous one stopped.
                i = 0;
                while (i < num_req_args)
                {
                    ret_val[i] = args[i];
                    i = i + 1;
                }

                // copy available optional args
                int copy_num = Math.Min(num_args - num_req_args, num_opt_args);
                j = copy_num;
                // Optional arguments the caller did not pass leave their slots at the default
                // null.
                while (j > 0)
                {
                    ret_val[i] = args[i];
                    i = i + 1;
                    j = j - 1;
                }

                // The rest list goes at index i, just after the last copied argument, and is built
                // from the arguments that start at that same index.
                if (this.m_has_rest)
                {
                    PCons rest_args = PCons.FromArray(args, i);
                    ret_val[i] = rest_args;
                }

                GC.KeepAlive(this);
                return ret_val;
            }
        }

        public
        override
        string
        ToString()
        {
            string result;
            // Prints the parameter names as a list, with the markers already removed.
            result = PCons._ToString(this.m_param_names);
            GC.KeepAlive(this);
            return result;
        }
    }

    //
    // This struct is used to store an Interpreter state.
    //
    struct InterpreterState
    {
        /// <summary>
        /// A snapshot taken by push_state: the package that receives new symbols, and the stack of
        /// used packages searched before it.
        /// </summary>
        public Package package;
        public Stack<Package> pstack;

        public InterpreterState(Package p, Stack<Package> ps)
        {
            package = p;
            pstack = ps;
        }
    }

    //
    // The Interpreter implementation.
    //
    [Serializable]
    internal class
    InterpreterImp : Interpreter, Analyzer
    {
        /// <summary>
        /// Created in the constructor with callbacks into this instance for interning, so every
        /// read goes through intern and intern_labeled.
        /// </summary>
        private Engine.Reader m_reader;
        /// <summary>
        /// Package table keyed by exact name, filled lazily by get_package.
        /// </summary>
        private Dictionary<String, Package> m_packages;
        /// <summary>
        /// Enumerated newest-first by intern. The first package that exports a name wins.
        /// </summary>
        private Stack<Package> m_used_packages;
        private Package m_current_package;
        /// <summary>
        /// Saved contexts, so a nested load_file can restore its caller's packages.
        /// </summary>
        private Stack<InterpreterState> m_state_stack;
        /// <summary>
        /// Symbols of special forms exported from the lisp package. analyze compares list heads
        /// against them by reference.
        /// </summary>
        private Symbol SETF;
        private Symbol DEFMACRO;
        private Symbol LAMBDA;
        private Symbol QUOTE;
        private Symbol IF;
        private Symbol PROGN;
        private Symbol CAR;
        private Symbol CDR;
        private Symbol UNWIND_PROTECT;
        private Symbol IGNORE_ERRORS;
        private Symbol HANDLER_CASE;
        /// <summary>
        /// Keyword symbols used by readm as heads of backquote and comma forms.
        /// </summary>
        private Symbol BACKQUOTE;
        private Symbol COMMA;
        private Symbol COMMA_AT;
        /// <summary>
        /// Search path used by find_file. It starts with the working directory.
        /// </summary>
        private PathCache m_paths;

        //
        // Return the package denoted by name.
        //
        private
        Package
        get_package(String name)
        {
            // Looks a package up by name and creates and registers it when absent, so it never
            // returns null. For example, the first call with "foo" creates package foo, and later
            // calls return that same object.
            Package result = null;

            if (m_packages.TryGetValue(name, out result))
            {
                GC.KeepAlive(this);
                return result;
            } else
            {
                result = new Package(name);
                m_packages.Add(name, result);
                GC.KeepAlive(this);
                return result;
            }

        }

        //
        // Use the unqalified names associated with a package.
        //
        private
        Package
        use_package(Package p)
        {
            // Pushes without checking for duplicates. Nothing here removes the package again
            // except pop_state replacing the whole stack.
            this.m_used_packages.Push(p);
            GC.KeepAlive(this);
            return p;
        }

        //
        // Declare 'name' to be a global builtin variable.
        //
        private
        Symbol
        global(String name)
        {
            Symbol result;

            // Exported from lisp, which is on every used-package stack the constructor and
            // load_file set up, so the name resolves unqualified.
            result = get_package("lisp")._export(name);
            GC.KeepAlive(this);
            return result;
        }

        //
        // Save the current interpreter state.
        //
        private
        void
        push_state()
        {
            InterpreterState state;

            // The stack is stored by reference. load_file then assigns a new stack instead of
            // changing this one, so the saved stack stays as it was.
            state.package = m_current_package;
            state.pstack = m_used_packages;
            m_state_stack.Push(state);
            GC.KeepAlive(this);
        }

        //
        // Restore an old interpreter state.
        //
        private
        void
        pop_state()
        {
            InterpreterState state;

            // Must pair with an earlier push_state. Stack.Pop throws InvalidOperationException
            // when nothing was saved.
            state = m_state_stack.Pop();
            this.m_current_package = state.package;
            this.m_used_packages = state.pstack;
        }

        //
        // Read an object from the input string.
        //
        public
        virtual
        object
        read(String s,
             Engine.TagFunction tf)
        {
            // String input is wrapped in a StringReader and goes through the TextReader overload.
            return read(new StringReader(s), tf);
        }

        //
        // Read an object from the input stream.
        //
        public
        virtual
        object
        read(TextReader t,
             Engine.TagFunction tf)
        {
            // A new PushbackReader wraps t on every call.
            PushbackReader r = new PushbackReader(t);
            object result;

            result = m_reader.read(r, tf);
            GC.KeepAlive(this);
            return result;
        }

        //
        // Read an object from the input string.
        //
        public
        virtual
        object
        read(String s)
        {
            // No tag function is supplied on this path.
            return read(new StringReader(s), null);
        }

        //
        // Read an object from the input stream.
        //
        public
        virtual
        object
        read(TextReader t)
        {
            PushbackReader r = new PushbackReader(t);
            object result;

            result = m_reader.read(r, null);
            GC.KeepAlive(this);
            return result;
        }

        //
        // Read an object from the input stream.
        //
        private
        object
        read(PushbackReader r,
             Engine.TagFunction tf)
        {
            // Reads from an existing PushbackReader without wrapping it again.
            object result;

            result = m_reader.read(r, tf);
            GC.KeepAlive(this);
            return result;
        }

        //
        // Create an interpreter initialized with the builtin
        // lisp functions.
        //
        public
        InterpreterImp()
        {
            // Order matters here. The reader needs the intern callbacks, and intern falls back to
            // m_current_package, so the lisp package must be current before builtins are named.
            m_packages = new Dictionary<String, Package>();
            m_used_packages = new Stack<Package>();
            m_state_stack = new Stack<InterpreterState>();
            m_paths = new PathCache();

            // First make a reader.  In order to create it,
            // we need an intern function, which is used by
            // the reader to intern strings.

            InternFunction intern_by_string = new InternFunction(this._intern);
            InternFunctionLabeled intern_by_string_labeled = new InternFunctionLabeled(this._intern_labeled);
            this.m_reader = new Reader(intern_by_string, intern_by_string_labeled);

            // Create the "lisp" package and use it.
            Package lispPackage = this.get_package("lisp");
            // Makes the exports of lisp resolve without a package prefix.
            this.m_used_packages.Push(lispPackage);
            GC.KeepAlive(this);
            this.m_current_package = lispPackage;

            // Add the current directory to the path.
            m_paths.AddPaths(System.IO.Directory.GetCurrentDirectory());

            // Declare all the builtins
            this.SETF = this.global("setf");
            // These symbols, and setf above, must be the same objects the reader later produces
            // for these names, because analyze matches them by reference.
            this.DEFMACRO = this.global("defmacro");
            this.LAMBDA = this.global("lambda");
            this.QUOTE = this.global("quote");
            this.IF = this.global("if");
            this.PROGN = this.global("progn");
            this.CAR = this.global("car");
            this.CDR = this.global("cdr");
            this.UNWIND_PROTECT = this.global("unwind-protect");
            this.IGNORE_ERRORS = this.global("ignore-errors");
            this.HANDLER_CASE = this.global("handler-case");

            // The leading ':' sends these names to the keyword package, which gives readm fixed
            // heads for backquote and comma.
            this.BACKQUOTE = this.intern(":backquote");
            this.COMMA = this.intern(":comma");
            this.COMMA_AT = this.intern(":comma-at");

            // Add the reader macros
            ReadFunction readm = new ReadFunction(this.readm);
            // All three characters go to the same readm, which branches on the character code.
            this.m_reader.add_reader_macro(39, readm, true);  // '
            this.m_reader.add_reader_macro(96, readm, true);  // `
            this.m_reader.add_reader_macro(44, readm, true);  // ,

            // Add the current set of static methods
            Type t = typeof(StandardBuiltins);
            // Each public static method of StandardBuiltins becomes a lisp export whose value
            // resolves overloads by name at call time.
            this.add_static_methods("lisp", t);

            // Add the dynamic builtins.
            ApplyFunction f = new ApplyFunction();
            this.add_function("lisp", "apply", f);

            StrcatFunction strcat = new StrcatFunction();
            this.add_function("lisp", "strcat", strcat);

            PlusFunction pf = new PlusFunction(1);
            this.add_function("lisp", "+", pf);

            PlusFunction sf = new PlusFunction(-1);
            this.add_function("lisp", "-", sf);

            SignalFunction sigf = new SignalFunction();
            this.add_function("lisp", "signal", sigf);

            // DelegateFunction lets these instance methods, which take object[], be called as lisp
            // functions bound to this interpreter.
            DelegateFunction load_f = new DelegateFunction(this._load);
            this.add_function("lisp", "load", load_f);

            DelegateFunction use_packageF = new DelegateFunction(this._use_package);
            this.add_function("lisp", "use-package", use_packageF);

            DelegateFunction in_packageF = new DelegateFunction(_in_package);
            this.add_function("lisp", "in-package", in_packageF);

            DelegateFunction export = new DelegateFunction(this._export);
            this.add_function("lisp", "export", export);

            DelegateFunction gensym = new DelegateFunction(this._gensym);
            this.add_function("lisp", "gensym", gensym);
            // Add constants
            lispPackage._export("*interpreter*").set_value(this);
            // Constants are bound as symbol values in lisp: t is true, nil is null, and
            // *interpreter* is this instance.
            lispPackage._export("t").set_value(true);
            lispPackage._export("nil").set_value(null);
            lispPackage._export("False").set_value(false);
            lispPackage._export("*tab*").set_value("\t");
            // The newline constant is the two-character CR LF sequence.
            lispPackage._export("*newline*").set_value("\r\n");

            GC.KeepAlive(this);
        }

        //
        // Add a set of builtin functions to 'package', whose definitions
        // are the public static methods defined in class 't'.
        //
        public
        void
        add_as_builtins(String package,
                        Type t)
        {
            // Wraps each public static method declared on t, not inherited ones, in a SingleMethod
            // bound to that exact MethodInfo. Overloads that share a name lead to several
            // add_function calls for that name, in the order GetMethods returns them.
            MethodInfo[] minfos;
            int l;

            minfos = t.GetMethods(BindingFlags.Static
                                  | BindingFlags.DeclaredOnly
                                  | BindingFlags.Public);
            for (l = 0; l < minfos.Length; l++)
            {
                SingleMethod f = new SingleMethod(minfos[l]);
                String name = minfos[l].Name;
                this.add_function(package, name, f);
            }

            GC.KeepAlive(this);
        }

        //
        // Add a set of builtin functions to 'package', whose definitions
        // are the public static methods defined in class 't'.
        //
        public
        void
        add_static_methods(String package, Type t)
        {
            // Unlike add_as_builtins, this stores only the type and the name, so the overload is
            // picked when the function is invoked. The target package is the package argument.
            MethodInfo[] minfos;
            int l;

            minfos = t.GetMethods(BindingFlags.Static
                                  | BindingFlags.DeclaredOnly
                                  | BindingFlags.Public);
            for (l = 0; l < minfos.Length; l++)
            {
                String name = minfos[l].Name;
                Package p = this.get_package(package);
                p._export(name).set_value(new StaticOrInstanceMethod(t, name));
            }

            GC.KeepAlive(this);
        }

        //
        // Add a set of builtin functions to 'package', whose definitions
        // are the public instance methods defined in class 't'.
        //
        public
        void
        add_instance_methods(String package, Type t)
        {
            // Stores only the method name, not the type. The receiver's runtime type is used to
            // find the method when the function is called.
            MethodInfo[] minfos;
            int l;

            minfos = t.GetMethods(BindingFlags.Instance
                                  | BindingFlags.DeclaredOnly
                                  | BindingFlags.Public);
            for (l = 0; l < minfos.Length; l++)
            {
                String name = minfos[l].Name;
                Package p = this.get_package(package);
                p._export(name).set_value(new InstanceMethod(name));
            }

            GC.KeepAlive(this);
        }

        //
        // Add all the symbol in the enum class t to the dotnet
        // package as constant:
        //
        public
        void
        add_enum(Type t)
        {
            string[] names;
            object values;
            int l;

            // Enum.GetNames and Enum.GetValues return members in the same order, so index l pairs
            // each name with its value. For example, enum N.Color { Red, Green } exports Red and
            // Green in package N.Color.
            names = Enum.GetNames(t);
            values = Enum.GetValues(t);

            for (l = 0; l < names.Length; ++l)
            {
                Package p = this.get_package(t.FullName);
                p._export(names[l]).set_value(((Array)values).GetValue(l));
            }

            GC.KeepAlive(this);
        }

        //
        // Intern a dotnet type. For now, just enter a constructor
        // for it, as well, any interesting static and instance methods
        // it may contain.
        //
        public
        void
        add_dotnet_type(Type t)
        {
            Package package;
            String shortName;
            String fullName;
            int lastDotPos;

            // FullName splits at its last dot. For System.Text.StringBuilder the namespace package
            // is System.Text, and the constructor is exported there under StringBuilder.
            fullName = t.FullName;
            lastDotPos = fullName.LastIndexOf('.');

            // Enums get only their named values, with no constructor and no methods.
            if (t.IsEnum)
                add_enum(t);
            else
            {
                // Extract the namespace
                if (lastDotPos < 0)
                    package = this.get_package("lisp");
                else
                    package = this.get_package(fullName.Substring(0, lastDotPos));

                object ctor = new Constructor(t);
                shortName = t.Name;
                package._export(shortName).set_value(ctor);

                // For the five listed types only the constructor is exported. For other types,
                // static methods go to a package named by the full type name, and instance methods
                // of every type share the single dotnet package.
                if (!fullName.Equals("System.Threading.CompressedStack") && !fullName.Equals("System.Security.SecurityManager") && !fullName.Equals("System.Runtime.Serialization.Formatters.InternalRM") && !fullName.Equals("System.Runtime.Serialization.Formatters.InternalST") && !fullName.Equals("System.Threading.Thread"))
                {
                    add_static_methods(fullName, t);
                    add_instance_methods("dotnet", t);
                } else
                    GC.KeepAlive(this);
            }
        }

        //
        // Flush the cache of local "pathnames".
        //
        public
        void
        reset_path_cache()
        {
            // Replaces the cache with a new, empty one. That also drops the working directory and
            // any paths added through add_to_load_path.
            m_paths = new PathCache();
        }

        //
        // Save Interpreter to a local file.
        //
        public
        virtual
        void
        save(string path)
        {

            // Serializes this interpreter as XML with DataContractSerializer. FileMode.Create
            // truncates an existing file, and any exception ends in Trace.Assert(false).
            try
            {
                System.IO.Stream stream;
                XmlDictionaryWriter writer;
                DataContractSerializer ser;

                ser = new DataContractSerializer(typeof(InterpreterImp));

                // Make sure the directory exists before trying to create a
                // file there.
                string dir = Path.GetDirectoryName(path);
                // A bare file name has an empty directory part, so no directory is created for it.
                if (!String.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);

                stream = new System.IO.FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
                writer = XmlDictionaryWriter.CreateTextWriter(stream);

                // Writes the start element, the content and the end element separately, which
                // together make up the whole object.
                ser.WriteStartObject(writer, this);
                ser.WriteObjectContent(writer, this);
                ser.WriteEndObject(writer);

                writer.Flush();
                stream.Close();
            }
            catch (Exception)
            {
                System.Diagnostics.Trace.Assert(false);
            }

            GC.KeepAlive(this);
        }

        //
        #region "interpreter implementation"
        //

        public
        virtual
        object
        _intern(String name)
        {
            // Returns object so it fits the InternFunction delegate that the reader is given.
            return this.intern(name);
        }

        /// <summary>
        /// Tries four rules in order: keyword, explicit package prefix, exports of used packages,
        /// then the current package. For example, ":x" gives x in keyword, and "a.b.c" gives c
        /// interned in package a.b.
        /// </summary>
        public
        virtual
        Symbol
        intern(String name)
        {
            String pname;
            int li;
            char c;

            // First check for the special "keyword" package.
            if (name.Length > 0 && name[0] == ':')
            {
                // Keyword symbols are exported, so they are also found by export lookup in that
                // package.
                Symbol result;

                result =
                  get_package("keyword")._export(name.Substring(1));
                GC.KeepAlive(this);
                return result;
            }

            // Then check for explicit package prefixes.
            li = name.LastIndexOf('.');
            // Only the last dot splits. A name that starts with '"' is never treated as qualified.
            if (li != -1 && name[0] != '"')
            {
                pname = name.Substring(0, li);
                if (pname.Length > 0)
                {
                    c = pname[0];
                    // A prefix that starts with a digit, '-' or '+' is not a package name. That
                    // keeps text such as "1.5" or "-2.0" out of this branch.
                    if (!Char.IsDigit(c) && c != '-' && c != '+')
                    {
                        Symbol result;

                        result = get_package(pname).intern(name.Substring(li + 1));
                        GC.KeepAlive(this);
                        return result;
                    }
                }
            }

            // See if it's exported by one of the used packages

            foreach (Package p in this.m_used_packages)
            {
                Symbol result;

                result = p.find_export(name);
                if (result != null)
                {
                    GC.KeepAlive(this);
                    return result;
                }
            }

            {
                // Otherwise, intern into the current package
                Symbol result;

                // Names that match none of the rules above land in the current package, which may
                // be changed by in-package.
                result = m_current_package.intern(name);
                GC.KeepAlive(this);
                return result;
            }
        }

        public
        virtual
        object
        _intern_labeled(String name,
                        String labels,
                        String tag)
        {
            return this.intern_labeled(name, labels, tag);
        }

        //
        // Intern with labels or tag
        //
        public
        virtual
        Symbol
        intern_labeled(String name,
                       String labels,
                       String tag)
        {
            // Each call returns a new TaggedSymbol around the normally interned symbol. The tag is
            // interned under the same rules as any other name.
            utl_mgd.LabelSet labelset = null;
            Symbol tagsym;
            if (labels != null)
                labelset = LabelTrie.InternLabels(labels);
            if (tag != null)
                tagsym = this.intern(tag);
            else
                tagsym = null;
            return new TaggedSymbol(this.intern(name),
                                    tagsym,
                                    labelset);
        }


        //
        // Evaluate an object.
        //
        public
        virtual
        object
        eval(object o)
        {
            object result;

            // A null environment means top level, so analyze turns every symbol into a GlobalVar.
            result = analyze(o, null).execute(null);
            GC.KeepAlive(this);
            return result;
        }

        //
        // Evaluate an input string.
        //
        public
        virtual
        object
        eval(String s)
        {
            // Reads and evaluates only the first form in s.
            return eval(read(s));
        }

        //
        // Evaluate an input character stream.
        //
        public
        virtual
        object
        eval(TextReader t)
        {
            // Consumes one form from t per call. load calls this repeatedly until the stream is
            // exhausted.
            return eval(read(t));
        }

        //
        // Special form a global variable with the given value.
        //
        public
        virtual
        void
        set_special(String name,
                    object value)
        {
            Symbol sym;

            // The name follows intern's rules, so a keyword or a package-qualified name reaches
            // that package's symbol.
            sym = intern(name);
            sym.set_value(value);
            GC.KeepAlive(this);
        }

        //
        // Analyze an object for efficient evaluation.
        //
        public
        virtual
        Expression
        analyze(object o,
                Env env)
        {
            PCons cdr;
            object car;

            Symbol s1;
            // A symbol becomes the matching local variable when env binds it, and otherwise a
            // global variable reference.
            if ((s1 = o as Symbol) != null)
            {
                Symbol sym;

                sym = s1;
                LocalVar v;

                v = (env != null) ? env.lookup(sym) : null;
                if (v != null)
                {
                    GC.KeepAlive(this);
                    return v;
                }
                else

                    return new GlobalVar(sym);
            }


            // Lists are dispatched below. Any other object, null included, evaluates to itself
            // through QuoteExpr.
            PCons p1;




            if ((p1 = o as PCons) != null)
            {
                car = p1.hd;
                cdr = p1.tl;
                Symbol s;

                // The macro check comes before the special forms, so a symbol whose value is a
                // MacroExpr always expands. The expansion is analyzed again and may itself be a
                // macro call.
                if ((s = car as Symbol) != null)
                {
                    MacroExpr me = s.get_value() as MacroExpr;

                    if (me != null)
                    {
                        Expression e;

                        // A macro call with no arguments has a null tail and gets no arguments.
                        e = analyze(me.Invoke(cdr == null ? new object[0] : cdr.ToArray()), env);
                        GC.KeepAlive(this);
                        return e;
                    }
                }
                if (car == SETF)
                    return new SetfExpr(this, env, cdr);
                if (car == DEFMACRO)
                    return new DefmacroExpr(this, env, cdr);
                if (car == LAMBDA)
                    return new LambdaExpr(this, env, cdr);
                // Only the first element after quote is kept. For example, (quote a b) analyzes to
                // a.
                if (car == QUOTE)
                    return new QuoteExpr(cdr.hd);
                if (car == IF)
                    return new IfExpr(this, env, cdr);
                if (car == PROGN)
                    return PrognExpr.NewPrognExpr(this, env, cdr);
                if (car == CAR)
                    return new CarExpr(this, env, cdr);
                if (car == CDR)
                    return new CdrExpr(this, env, cdr);
                if (car == UNWIND_PROTECT)
                    return new UnwindProtectExpr(this, env, cdr);
                if (car == HANDLER_CASE)
                    return new HandlerCaseExpr(this, env, cdr);
                if (car == IGNORE_ERRORS)
                    return new IgnoreErrorsExpr(this, env, cdr);
                // Any other head, including one that is not a symbol, becomes a function
                // application.
                return new ApplyExpr(this, env, car, cdr);
            }
            else

                return new QuoteExpr(o);
        }

        //
        // Add a new function to the environment.
        //
        public virtual void add_function(string package, string name, utl_mgd.Function f)
        {
            // Functions are stored as the value of the exported symbol, so a later add under the
            // same package and name replaces the earlier one.
            this.get_package(package)._export(name).set_value(f);
            GC.KeepAlive(this);
        }

        public virtual Assembly add_dotnet_assembly(Assembly a)
        {
            Type[] types;
            int l;

            // Types whose IsPublic is true are added. Nested public types report false there and
            // are skipped. Exceptions from GetTypes propagate to the caller.
            types = a.GetTypes();
            for (l = 0; l < types.Length; l++)
            {
                if (types[l].IsPublic)
                    this.add_dotnet_type(types[l]);
            }

            return a;
        }

        // Find a file using the load path.
        public
        virtual
        string
        find_file(String name)
        {
            string result;

            // Returns whatever the path cache resolves for name. load_file opens that result
            // directly.
            result = m_paths.FindFile(name);
            GC.KeepAlive(this);
            return result;
        }

        // Add a new entry to the lookup path
        public
        virtual
        void
        add_to_load_path(String path)
        {
            m_paths.AddPaths(path);
            GC.KeepAlive(this);
        }

        //
        // Load file, which is a TextReader
        //
        public
        virtual
        void
        load(TextReader t)
        {
            // Evaluates forms one at a time while characters remain and discards each result.
            if (t.Peek() != -1)
            {
                do
                {
                    eval(t);
                }
                while (t.Peek() != -1);
            }
        }

        //
        // Load a lisp file.
        //
        public
        virtual
        void
        load_file(String s)
        {
            // Gives the file its own context: lisp used and current, with a new used-package
            // stack. in-package and use-package inside the file therefore end with pop_state and
            // do not reach the caller.
            push_state();
            m_used_packages = new Stack<Package>();
            Package lisp = get_package("lisp");
            m_used_packages.Push(lisp);
            GC.KeepAlive(this);
            m_current_package = lisp;
            TextReader t;

            t = null;
            // The reader is closed and the caller's state restored even when loading throws.
            try
            {
                t = File.OpenText(find_file(s));
                load(t);
            }
            finally
            {
                if (t != null)
                    t.Close();
                pop_state();
            }
        }

        //
        // load implementation.
        //
        public
        object
        _load(object[] args)
        {
            // Expects exactly one string argument. It returns the t symbol of the lisp package
            // itself, not that symbol's value.
            if (args.Length != 1)
                Module1.dz("bad arguments to load");
            string s;

            s = args[0] as string;
            if (s == null)
                Module1.dz("bad arguments to load");
            load_file(s);
            Symbol result;

            result = get_package("lisp").intern("t");
            GC.KeepAlive(this);
            return result;
        }

        //
        // use-package implementation.
        //
        public
        object
        _use_package(object[] args)
        {
            // Pushes onto whatever stack is active. During load_file that is the file's own stack,
            // which pop_state drops.
            if (args.Length != 1)
                Module1.dz("bad arguments to use-package");
            Package result;

            string s;

            s = args[0] as string;
            if (s == null)
                Module1.dz("bad arguments to use-package");
            result = get_package(s);
            m_used_packages.Push(result);
            GC.KeepAlive(this);
            return result;
        }

        //
        // in-package implementation.
        //
        public
        object
        _in_package(object[] args)
        {
            // The named package is created when absent and becomes the target of fallback
            // interning until changed or until load_file restores the caller's state.
            if (args.Length != 1)
                Module1.dz("bad arguments to in-package");
            Package result;

            string s;

            s = args[0] as string;
            if (s == null)
                Module1.dz("bad arguments to in-package");

            GC.KeepAlive(this);
            result = get_package(s);
            m_current_package = result;
            return result;
        }

        //
        // export implementation.
        //
        public
        object
        _export(object[] args)
        {
            // Exports each symbol into the current package and returns the last argument, so at
            // least one argument is needed.
            int n;
            int l;

            n = args.Length;
            for (l = 0; l < n; l++)
            {
                Symbol s;

                s = args[l] as Symbol;
                if (s == null)
                {
                    Module1.dz("bad argument to export ", args[l]);
                    break;
                }
                this.m_current_package._export(s);
            }
            GC.KeepAlive(this);

            return args[n - 1];
        }

        //
        // _gensym implementation.
        //
        public
        object
        _gensym(object[] args)
        {
            // Reads Module1.cr and then increments it. If it held 7, intern("gensyms.gensym7")
            // puts gensym7 into package gensyms through the dotted-prefix rule.
            if (args.Length > 0)
                Module1.dz("bad arguments to gensym: ", args);
            uint l;

            l = Module1.cr;
            Module1.cr = Module1.cr + 1;
            Symbol result;

            result = intern(String.Format("gensyms.gensym{0}", l));
            GC.KeepAlive(this);
            return result;
        }

        //
        // read implementation.
        //
        public object _read(string s)
        {
            return this.read(s);
        }

        //
        // Eval implementation.
        //
        public object _eval(string s)
        {
            return this.eval(read(s));
        }

        //
        // Read macros
        //
        public
        object
        readm(Reader r, PushbackReader t, TagFunction tf, int ch)
        {
            // Rewrites the prefix characters into two-element lists. For example, 'x gives (quote
            // x), `x gives (:backquote x), ,x gives (:comma x) and ,@x gives (:comma-at x).
            if (ch == 39)
            {
                PCons result = new PCons(QUOTE, new PCons(r.read(t, tf), null));
                GC.KeepAlive(this);
                return result;
            }
            else if (ch == 96)
            {
                PCons result = new PCons(this.BACKQUOTE, new PCons(r.read(t, tf), null));
                GC.KeepAlive(this);
                return result;
            }
            else if (ch == 44)
            {
                // Looks one character past the comma. If it is not '@' (64) it is pushed back, so
                // the next read starts with it.
                ch = t.Read();
                if (ch == 64)
                {
                    PCons result = new PCons(this.COMMA_AT, new PCons(r.read(t, tf), null));
                    GC.KeepAlive(this);
                    return result;
                } else
                {
                    t.Unread(ch);
                    PCons result = new PCons(this.COMMA, new PCons(r.read(t, tf), null));
                    GC.KeepAlive(this);
                    return result;
                }
            }

            // Reached only when readm is registered for a character it has no case for.
            Module1.dz("Unknown reader macro: ", ch);
            return null;
        }
        #endregion
    }

    //
    // Factory methods.
    //
    public
    class
    Factory
    {
        //
        // Create a new Interpreter.
        //
        public static
        Interpreter
        NewInterpreter()
        {
            return new InterpreterImp();
        }

        public static
        Interpreter
        LoadInterpreter(string path)
        {
            return null;
        }
    }
    //
    //
    // CodeGen: helper methods for 'compiling' lisp and inlining
    //          generated methods.
    //
    internal class
    CodeGen
    {
        /// <summary>
        /// Indexed by arity. For example, arity 2 selects Func2, so arities 0 through 6 have a
        /// delegate type here.
        /// </summary>
        public static System.Type[] s_dtype;

        static
        CodeGen()
        {
            s_dtype = new System.Type[7];
            s_dtype[0] = typeof(Func0);
            s_dtype[1] = typeof(Func1);
            s_dtype[2] = typeof(Func2);
            s_dtype[3] = typeof(Func3);
            s_dtype[4] = typeof(Func4);
            s_dtype[5] = typeof(Func5);
            s_dtype[6] = typeof(Func6);
        }

        /// <summary>
        /// Uses the one-byte opcodes for arguments 0 to 3 and the general Ldarg with a short
        /// operand for larger indexes.
        /// </summary>
        public static
        void
        EmitLdarg(System.Reflection.Emit.ILGenerator g,
                  short i)
        {
            int j;

            j = i;
            switch (j)
            {
                case 0:
                    g.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
                    break;
                case 1:
                    g.Emit(System.Reflection.Emit.OpCodes.Ldarg_1);
                    break;
                case 2:
                    g.Emit(System.Reflection.Emit.OpCodes.Ldarg_2);
                    break;
                case 3:
                    g.Emit(System.Reflection.Emit.OpCodes.Ldarg_3);
                    break;
                default:
                    g.Emit(System.Reflection.Emit.OpCodes.Ldarg, i);
                    break;
            }
        }

        //
        // Emit Lda instructions for the arguments, with casting if necessary
        // to the parameter types, using the given offset and arity.
        //
        public static
        void
        EmitLdargs(System.Reflection.Emit.ILGenerator g,
                   short offset,
                   short arity,
                   System.Reflection.ParameterInfo[] p)
        {
            // Loads arguments offset through arity-1 and matches argument idx with parameter
            // idx-offset. For example, offset 1 and arity 3 load arguments 1 and 2 for parameters
            // 0 and 1. Value-type parameters are unboxed from the object arguments.
            short idx;

            for (idx = offset; idx < arity; idx += 1)
            {
                CodeGen.EmitLdarg(g, idx);
                if (p[idx - offset].ParameterType.IsValueType)
                    g.Emit(System.Reflection.Emit.OpCodes.Unbox_Any,
                           p[idx - offset].ParameterType);
            }
        }



        //
        // If type is a value type, box it for the return
        // value, if it is void, push null
        //
        public static
        void
        MaybeBox(System.Reflection.Emit.ILGenerator g,
                 Type t)
        {
            // Reference return values stay as they are. Value types are boxed and void pushes
            // null, so the generated method always leaves an object.
            if (t == typeof(void))
                g.Emit(System.Reflection.Emit.OpCodes.Ldnull);
            else if (t.IsValueType)
                g.Emit(System.Reflection.Emit.OpCodes.Box, t);
        }

        //
        // Produce a delegate with the given arity
        // that calls f.  GenCall.Emit generates the
        // body of the function.
        //
        public static
        object
        GenDelegate(object f,
                    int arity)
        {
            // Builds a DynamicMethod that takes arity object parameters, returns object and is
            // owned by CodeGen, and lets the GenCall write its body. It returns null when f is not
            // a GenCall, when Emit reports false, or when anything throws, which includes an arity
            // with no entry in s_dtype.
            GenCall g;
            Type[] dtypes;
            short i;
            System.Reflection.Emit.DynamicMethod m;
            System.Reflection.Emit.ILGenerator il;

            try
            {
                g = f as GenCall;
                if (g == null)
                    return null;

                dtypes = new Type[arity];
                for (i = 0; i < arity; i += 1)
                    dtypes[i] = typeof(Object);

                m = new System.Reflection.Emit.DynamicMethod(f.ToString(),
                                                             typeof(Object),
                                                             dtypes,
                                                             typeof(CodeGen));

                il = m.GetILGenerator();

                return g.Emit(il, (short)arity) ? m.CreateDelegate(s_dtype[arity]) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
    //
    //
    // SingleMethod
    //
    [Serializable]
    class
    SingleMethod : FunctionBase
    {
        /// <summary>
        /// Calls the stored static method with no target. The argument array has to fit its
        /// parameters.
        /// </summary>
        private MethodInfo m_info;

        public
        SingleMethod(MethodInfo m)
        {
            m_info = m;
        }

        public
        override
        object
        Invoke(object[] args)
        {
            object result;

            result = m_info.Invoke(null, args);
            GC.KeepAlive(this);
            return result;
        }

        public
        override
        String ToString()
        {
            string result;

            result = "alnerex.SingleMethod: " + m_info;
            GC.KeepAlive(this);
            return result;
        }
    }
    //
    //
    // DelegateFunction
    //
    [Serializable]
    class
    DelegateFunction : FunctionBase
    {
        /// <summary>
        /// Passes the argument array straight to the wrapped delegate and returns its result.
        /// </summary>
        private BuiltinDelegate m_delegate;

        public
        DelegateFunction(BuiltinDelegate d)
        {
            m_delegate = d;
        }

        public
        override
        object
        Invoke(object[] args)
        {
            object result;

            result = m_delegate.Invoke(args);
            GC.KeepAlive(this);
            return result;
        }

        public
        override
        String ToString()
        {
            string result;
            result = "alnerex.DelegateFunction: " + m_delegate;
            GC.KeepAlive(this);
            return result;
        }
    }
    //
    //
    // StaticOrInstanceMethod
    //
    [Serializable]
    class
    StaticOrInstanceMethod : FunctionBase, GenCall
    {
        /// <summary>
        /// Invoke looks only for public static methods, inherited ones included, through
        /// FlattenHierarchy. ExactBinding asks the default binder for parameter types that match
        /// the arguments exactly.
        /// </summary>
        private Type m_type;
        private String m_name;

        public
        StaticOrInstanceMethod(Type t,
                               String name)
        {
            m_type = t;
            m_name = name;
        }

        public
        override
        object
        Invoke(object[] args)
        {
            object result;

            try
            {
                result = m_type.InvokeMember(m_name,
                                             BindingFlags.ExactBinding
                                             | BindingFlags.FlattenHierarchy
                                             | BindingFlags.InvokeMethod
                                             | BindingFlags.Public
                                             | BindingFlags.Static,
                                             null,
                                             null,
                                             args);
                GC.KeepAlive(this);
                return result;
            }
            catch (MissingMethodException)
            {
                // A missing method is reported with its name. If that call returns, Invoke returns
                // null.
                Module1.dz("Could not find method ", m_name);
            }

            return null;
        }

        public
        virtual
        bool
        Emit(System.Reflection.Emit.ILGenerator g,
             short arity)
        {
            // Takes the candidates that Module1.fj returns for this name and arity. A single
            // candidate is used as is, and otherwise the first virtual one is chosen. With no
            // choice the method returns false, and GenDelegate then yields null.
            MethodInfo[] minfos;
            MethodInfo m;
            short offset;

            minfos = Module1.fj(m_type, m_name, arity);
            m = null;
            if (minfos.Length == 1)
                m = minfos[0];
            else
            {
                int l;

                for (l = 0; l < minfos.Length; l++)
                {
                    if (minfos[l].IsVirtual)
                    {
                        m = minfos[l];
                        break;
                    }
                }
            }
            if (m == null)
            {
                GC.KeepAlive(this);
                return false;
            }
            // For an instance method, argument 0 is the receiver and is loaded uncast, and
            // parameters start at argument 1. For example, arity 3 passes two parameters.
            offset = (short)(m.IsStatic ? 0 : 1);
            if (!m.IsStatic)
                g.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
            CodeGen.EmitLdargs(g, offset, arity, m.GetParameters());
            // Virtual methods are called with callvirt, so the receiver's override runs.
            if (m.IsVirtual)
                g.Emit(System.Reflection.Emit.OpCodes.Callvirt, m);
            else
                g.Emit(System.Reflection.Emit.OpCodes.Call, m);
            CodeGen.MaybeBox(g, m.ReturnType);
            g.Emit(System.Reflection.Emit.OpCodes.Ret);
            GC.KeepAlive(this);
            return true;
        }

        public
        override
        String ToString()
        {
            string result;

            result = "alnerex.StaticOrInstanceMethod: " + m_name;
            GC.KeepAlive(this);
            return result;
        }
    }
    //
    //
    // InstanceMethod
    //
    [Serializable]
    class
    InstanceMethod : FunctionBase
    {
        private String m_name;

        public
        InstanceMethod(String name)
        {
            m_name = name;
        }

        public
        override
        object
        Invoke(object[] args)
        {
            // args[0] is the receiver and the rest are the method's arguments. An empty array
            // fails on the index, and a null receiver fails on GetType.
            object ip;
            object[] rargs;
            int n;
            object result;

            ip = args[0];
            n = args.Length - 1;
            rargs = new object[n];
            Array.Copy(args, 1, rargs, 0, n);
            try
            {
                // The method is looked up on the receiver's runtime type, so one InstanceMethod in
                // the dotnet package serves every type that declares a public method with this
                // name.
                result = ip.GetType().
                    InvokeMember(m_name,
                                 BindingFlags.ExactBinding
                                  | BindingFlags.FlattenHierarchy
                                  | BindingFlags.InvokeMethod
                                  | BindingFlags.Instance
                                  | BindingFlags.Public,
                                 null,
                                 ip,
                                 rargs);
                GC.KeepAlive(this);
                return result;
            }
            catch (MissingMethodException)
            {
                Module1.dz("Could not find method ", m_name);
            }

            return null;
        }

        public
        override
        String ToString()
        {
            string result;

            result = "alnerex.InstanceMethod: " + m_name;
            GC.KeepAlive(this);
            return result;
        }
    }
}
