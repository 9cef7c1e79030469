/*
 * Implements a Lisp interpreter on top of .NET. Source text goes through a Reader, whose symbol
 * lookups call back into intern, and analyze then turns each form into an Expression tree that
 * runs with no local environment. Symbols resolve through a table of packages, a stack of used
 * packages and a current package, and load_file saves and restores these around each file. The
 * constructor binds the special-form symbols, reader macros and builtins, and reflection helpers
 * expose .NET types, enums and methods as package symbols. TRACE is defined so that the
 * Trace.Assert in save is compiled in.
 */
#define TRACE
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using alnerex;
using Engine;
using static alnerex.Globals;
namespace alnerex
{
[Serializable]
internal class InterpreterImp : Interpreter, Analyzer {
 private Reader m_reader;
 /// <summary>
 /// Maps each package name to its Package. get_package creates entries on first request, and
 /// nothing here removes them.
 /// </summary>
 private Hashtable m_packages;
 /// <summary>
 /// intern searches this stack from the most recently pushed package down, so later use-package
 /// calls take priority.
 /// </summary>
 private Stack m_used_packages;
 private Package m_current_package;
 /// <summary>
 /// Each entry is an object[2] holding the current package and the used-package stack; push_state
 /// pushes it and pop_state restores it.
 /// </summary>
 private Stack m_state_stack;
 /// <summary>
 /// These special-form symbols are resolved once in the constructor, and analyze compares form
 /// heads to them by reference.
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
 private Symbol BACKQUOTE;
 private Symbol COMMA;
 private Symbol COMMA_AT;
 private PathCache m_paths;
 /// <summary>
 /// The counter is static, so every interpreter in the process shares it, and save does not write
 /// it out.
 /// </summary>
 private static uint m_gensym_count;
 /// <summary>
 /// Returns the named package, creating and registering an empty one when it is absent, so callers
 /// never get null.
 /// </summary>
 private Package get_package (string name) {
  Package package;
  object obj = (m_packages[name] as object);
  if (obj != null) {
   return (obj as Package);
  }
  else {
   package = new Package(name);
   m_packages.Add(name, package);
   return package;
  }
 }
 private Package use_package (Package p) {
  m_used_packages.Push(p);
  return p;
 }
 private Symbol global (string name) {
  return get_package("lisp")._export(name);
 }
 /// <summary>
 /// Saves the stack object itself rather than a copy. load_file then swaps in a new stack, so
 /// pushes made while loading leave the saved one untouched.
 /// </summary>
 private void push_state () {
  object[] objArray = new object[2];
  objArray[0] = m_current_package;
  objArray[1] = (m_used_packages as object);
  m_state_stack.Push((objArray as object));
 }
 private void pop_state () {
  object[] objArray = (object[])m_state_stack.Pop();
  m_current_package = (Package)objArray[0];
  m_used_packages = (Stack)objArray[1];
 }
/// <summary>
/// With a null environment, every symbol analyzes to a GlobalVar.
/// </summary>
public virtual object eval (object o) {
 return analyze(o, null as Env).execute(null as Env);
}
/// <summary>
/// Only the first form in the string is read and evaluated.
/// </summary>
public virtual object eval (string s) {
 PushbackReader pushbackReader = new PushbackReader((new StringReader(s) as TextReader));
 Reader reader = m_reader;
 return eval((reader.read(pushbackReader) as object));
}
public virtual object eval (TextReader t) {
 PushbackReader pushbackReader = new PushbackReader((t as TextReader));
 Reader reader = m_reader;
 return eval((reader.read(pushbackReader) as object));
}
private object eval (PushbackReader r) {
 Reader reader = m_reader;
 return eval((reader.read(r) as object));
}
public InterpreterImp () {
 // The reader is given _intern, so every symbol it reads follows this interpreter's package rules.
 // The lisp package must be both used and current before any intern call below.
 m_reader = new Reader(new InternFunction(_intern));
 m_packages = new Hashtable();
 m_used_packages = new Stack();
 m_state_stack = new Stack();
 m_paths = new PathCache();
 Package package = get_package("lisp");
 m_used_packages.Push(package);
 m_current_package = package;
 string string1 = Directory.GetCurrentDirectory();
 // The working directory is the first place that find_file searches.
 m_paths.AddPaths(string1);
 string string2 = "setf";
 package = get_package("lisp");
 SETF = package._export(string2);
 string2 = "defmacro";
 package = get_package("lisp");
 DEFMACRO = package._export(string2);
 string2 = "lambda";
 package = get_package("lisp");
 LAMBDA = package._export(string2);
 string2 = "quote";
 package = get_package("lisp");
 QUOTE = package._export(string2);
 string2 = "if";
 package = get_package("lisp");
 IF = package._export(string2);
 string2 = "progn";
 package = get_package("lisp");
 PROGN = package._export(string2);
 string2 = "car";
 package = get_package("lisp");
 CAR = package._export(string2);
 string2 = "cdr";
 package = get_package("lisp");
 CDR = package._export(string2);
 string2 = "unwind-protect";
 package = get_package("lisp");
 UNWIND_PROTECT = package._export(string2);
 string2 = "ignore-errors";
 package = get_package("lisp");
 IGNORE_ERRORS = package._export(string2);
 string2 = "handler-case";
 package = get_package("lisp");
 HANDLER_CASE = package._export(string2);
 // These names start with a colon, so intern places them in the keyword package.
 BACKQUOTE = intern(":backquote");
 COMMA = intern(":comma");
 COMMA_AT = intern(":comma-at");
 ReadFunction read_macro = new ReadFunction(readm);
 // 39, 96 and 44 are the ASCII codes for quote, backquote and comma; all three are routed to
 // readm.
 m_reader.add_reader_macro(39, read_macro, true);
 m_reader.add_reader_macro(96, read_macro, true);
 m_reader.add_reader_macro(44, read_macro, true);
 StandardBuiltins_car_Builtin car_fn = new StandardBuiltins_car_Builtin();
 add_function("lisp", "car", car_fn);
 StandardBuiltins_cdr_Builtin cdr_fn = new StandardBuiltins_cdr_Builtin();
 add_function("lisp", "cdr", cdr_fn);
 StandardBuiltins_cons_Builtin cons_fn = new StandardBuiltins_cons_Builtin();
 add_function("lisp", "cons", cons_fn);
 StandardBuiltins_length_Builtin length_fn = new StandardBuiltins_length_Builtin();
 add_function("lisp", "length", length_fn);
 StandardBuiltins_mapcar_Builtin mapcar_fn = new StandardBuiltins_mapcar_Builtin();
 add_function("lisp", "mapcar", mapcar_fn);
 StandardBuiltins_every_Builtin every_fn = new StandardBuiltins_every_Builtin();
 add_function("lisp", "every", every_fn);
 StandardBuiltins_some_Builtin some_fn = new StandardBuiltins_some_Builtin();
 add_function("lisp", "some", some_fn);
 StandardBuiltins_mapenum_Builtin mapenum_fn = new StandardBuiltins_mapenum_Builtin();
 add_function("lisp", "mapenum", mapenum_fn);
 StandardBuiltins_maptree_accum_Builtin maptree_accum_fn = new StandardBuiltins_maptree_accum_Builtin();
 add_function("lisp", "maptree_accum", maptree_accum_fn);
 StandardBuiltins_remove_if_Builtin remove_if_fn = new StandardBuiltins_remove_if_Builtin();
 add_function("lisp", "remove_if", remove_if_fn);
 StandardBuiltins_nth_Builtin nth_fn = new StandardBuiltins_nth_Builtin();
 add_function("lisp", "nth", nth_fn);
 StandardBuiltins_last_Builtin last_fn = new StandardBuiltins_last_Builtin();
 add_function("lisp", "last", last_fn);
 StandardBuiltins_butlast_Builtin butlast_fn = new StandardBuiltins_butlast_Builtin();
 add_function("lisp", "butlast", butlast_fn);
 StandardBuiltins_eq_Builtin eq_fn = new StandardBuiltins_eq_Builtin();
 add_function("lisp", "eq", eq_fn);
 StandardBuiltins_atom_Builtin atom_fn = new StandardBuiltins_atom_Builtin();
 add_function("lisp", "atom", atom_fn);
 StandardBuiltins_error_Builtin error_fn = new StandardBuiltins_error_Builtin();
 add_function("lisp", "error", error_fn);
 StandardBuiltins_quit_Builtin quit_fn = new StandardBuiltins_quit_Builtin();
 add_function("lisp", "quit", quit_fn);
 StandardBuiltins__unsigned_Builtin unsigned_fn = new StandardBuiltins__unsigned_Builtin();
 add_function("lisp", "_unsigned", unsigned_fn);
 StandardBuiltins__gt_Builtin gt_fn = new StandardBuiltins__gt_Builtin();
 add_function("lisp", "_gt", gt_fn);
 StandardBuiltins__lt_Builtin lt_fn = new StandardBuiltins__lt_Builtin();
 add_function("lisp", "_lt", lt_fn);
 StandardBuiltins__eq_Builtin num_eq_fn = new StandardBuiltins__eq_Builtin();
 add_function("lisp", "_eq", num_eq_fn);
 StandardBuiltins_eqt_Builtin eqt_fn = new StandardBuiltins_eqt_Builtin();
 add_function("lisp", "eqt", eqt_fn);
 StandardBuiltins_no_tag_Builtin no_tag_fn = new StandardBuiltins_no_tag_Builtin();
 add_function("lisp", "no_tag", no_tag_fn);
 StandardBuiltins_find_tag_Builtin find_tag_fn = new StandardBuiltins_find_tag_Builtin();
 add_function("lisp", "find_tag", find_tag_fn);
 StandardBuiltins_find_tag_on_Builtin find_tag_on_fn = new StandardBuiltins_find_tag_on_Builtin();
 add_function("lisp", "find_tag_on", find_tag_on_fn);
 StandardBuiltins_set_tag_Builtin set_tag_fn = new StandardBuiltins_set_tag_Builtin();
 add_function("lisp", "set_tag", set_tag_fn);
 StandardBuiltins__append_Builtin append_fn = new StandardBuiltins__append_Builtin();
 add_function("lisp", "_append", append_fn);
 StandardBuiltins__clr_vec_Builtin clr_vec_fn = new StandardBuiltins__clr_vec_Builtin();
 add_function("lisp", "_clr_vec", clr_vec_fn);
 StandardBuiltins_print_Builtin print_fn = new StandardBuiltins_print_Builtin();
 add_function("lisp", "print", print_fn);
 StandardBuiltins_printn_Builtin printn_fn = new StandardBuiltins_printn_Builtin();
 add_function("lisp", "printn", printn_fn);
 StandardBuiltins_debug_out_Builtin debug_out_fn = new StandardBuiltins_debug_out_Builtin();
 add_function("lisp", "debug_out", debug_out_fn);
 StandardBuiltins_pass_Builtin pass_fn = new StandardBuiltins_pass_Builtin();
 add_function("lisp", "pass", pass_fn);
 StandardBuiltins_pquote_Builtin pquote_fn = new StandardBuiltins_pquote_Builtin();
 add_function("lisp", "pquote", pquote_fn);
 StandardBuiltins_make_hash_table_Builtin make_hash_table_fn = new StandardBuiltins_make_hash_table_Builtin();
 add_function("lisp", "make_hash_table", make_hash_table_fn);
 StandardBuiltins_make_hash_table1_Builtin make_hash_table1_fn = new StandardBuiltins_make_hash_table1_Builtin();
 add_function("lisp", "make_hash_table1", make_hash_table1_fn);
 StandardBuiltins_set_hash_Builtin set_hash_fn = new StandardBuiltins_set_hash_Builtin();
 add_function("lisp", "set_hash", set_hash_fn);
 StandardBuiltins_get_hash_Builtin get_hash_fn = new StandardBuiltins_get_hash_Builtin();
 add_function("lisp", "get_hash", get_hash_fn);
 StandardBuiltins_remove_hash_Builtin remove_hash_fn = new StandardBuiltins_remove_hash_Builtin();
 add_function("lisp", "remove_hash", remove_hash_fn);
 StandardBuiltins_contains_hash_Builtin contains_hash_fn = new StandardBuiltins_contains_hash_Builtin();
 add_function("lisp", "contains_hash", contains_hash_fn);
 StandardBuiltins_comparer_Builtin comparer_fn = new StandardBuiltins_comparer_Builtin();
 add_function("lisp", "comparer", comparer_fn);
 Object_ToString_Builtin to_string_fn = new Object_ToString_Builtin();
 add_function("lisp", "ToString", to_string_fn);
 Object_Equals_Builtin equals_fn = new Object_Equals_Builtin();
 add_function("lisp", "Equals", equals_fn);
 SafeMutex_WaitOne_Builtin wait_one_fn = new SafeMutex_WaitOne_Builtin();
 add_function("lisp", "WaitOne", wait_one_fn);
 SafeMutex_ReleaseMutex_Builtin release_mutex_fn = new SafeMutex_ReleaseMutex_Builtin();
 add_function("lisp", "ReleaseMutex", release_mutex_fn);
 EngQueue_AddTask_Builtin add_task_fn = new EngQueue_AddTask_Builtin();
 add_function("lisp", "AddTask", add_task_fn);
 Interpreter_intern_Builtin intern_fn = new Interpreter_intern_Builtin();
 add_function("lisp", "intern", intern_fn);
 Tags_EqualsNoTags_Builtin equals_no_tags_fn = new Tags_EqualsNoTags_Builtin();
 add_function("lisp", "EqualsNoTags", equals_no_tags_fn);
 Tags_StripTag_Builtin strip_tag_fn = new Tags_StripTag_Builtin();
 add_function("lisp", "StripTag", strip_tag_fn);
 SafeMonitor_Enter_Builtin enter_fn = new SafeMonitor_Enter_Builtin();
 add_function("lisp", "Enter", enter_fn);
 SafeMonitor_Exit_Builtin exit_fn = new SafeMonitor_Exit_Builtin();
 add_function("lisp", "Exit", exit_fn);
 SafeMonitor_TryEnter_Builtin try_enter_fn = new SafeMonitor_TryEnter_Builtin();
 add_function("lisp", "TryEnter", try_enter_fn);
 SafeEvent_WaitEvent_Builtin wait_event_fn = new SafeEvent_WaitEvent_Builtin();
 add_function("lisp", "WaitEvent", wait_event_fn);
 ApplyFunction apply_fn = new ApplyFunction();
 add_function("lisp", "apply", apply_fn);
 StrcatFunction strcat_fn = new StrcatFunction();
 add_function("lisp", "strcat", strcat_fn);
 // One class serves both + and -, told apart by the constructor argument 1 or -1.
 PlusFunction plus_fn = new PlusFunction(1);
 add_function("lisp", "+", plus_fn);
 plus_fn = new PlusFunction(-1);
 add_function("lisp", "-", plus_fn);
 SignalFunction signal_fn = new SignalFunction();
 add_function("lisp", "signal", signal_fn);
 // The tag builtins are also registered under hyphenated names, each with its own instance.
 no_tag_fn = new StandardBuiltins_no_tag_Builtin();
 add_function("lisp", "no-tag", no_tag_fn);
 find_tag_fn = new StandardBuiltins_find_tag_Builtin();
 add_function("lisp", "find-tag", find_tag_fn);
 find_tag_on_fn = new StandardBuiltins_find_tag_on_Builtin();
 add_function("lisp", "find-tag-on", find_tag_on_fn);
 set_tag_fn = new StandardBuiltins_set_tag_Builtin();
 add_function("lisp", "set-tag", set_tag_fn);
 // These builtins need interpreter state, so they wrap instance methods through BuiltinDelegate.
 DelegateFunction delegate_fn = new DelegateFunction(new BuiltinDelegate(_load));
 add_function("lisp", "load", delegate_fn);
 delegate_fn = new DelegateFunction(new BuiltinDelegate(_use_package));
 add_function("lisp", "use-package", delegate_fn);
 delegate_fn = new DelegateFunction(new BuiltinDelegate(_in_package));
 add_function("lisp", "in-package", delegate_fn);
 delegate_fn = new DelegateFunction(new BuiltinDelegate(_export));
 add_function("lisp", "export", delegate_fn);
 delegate_fn = new DelegateFunction(new BuiltinDelegate(_gensym));
 add_function("lisp", "gensym", delegate_fn);
 package = get_package("lisp");
 // Lisp code can reach the interpreter itself through *interpreter*. t is bound to true and nil to
 // null.
 string2 = "*interpreter*";
 package._export(string2).set_value(this);
 package = get_package("lisp");
 string2 = "t";
 package._export(string2).set_value((object)true);
 package = get_package("lisp");
 string2 = "nil";
 package._export(string2).set_value(null as object);
 }
/// <summary>
/// Wraps each public static method declared directly on t in a SingleMethod tied to one MethodInfo.
/// Overloads are registered one after another under the same name.
/// </summary>
public void add_as_builtins (string package, Type t) {
 System.Reflection.MethodInfo[] methods = t.GetMethods(System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
 int i = 0;
 if (0 < methods.Length) {
  do {
   SingleMethod singleMethod = new SingleMethod(methods[i]);
   string name = methods[i].Name;
   add_function(package, name, singleMethod);
   i = i + 1;
  }
  while (i < methods.Length);
 }
}
/// <summary>
/// Unlike add_as_builtins, this binds a StaticMethod that finds the method by name at call time, so
/// all overloads share one wrapper. The caller names the package.
/// </summary>
public void add_static_methods (string package, Type t) {
 System.Reflection.BindingFlags bindingFlags = (System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
 System.Reflection.MethodInfo[] methods = t.GetMethods(bindingFlags);
 int i = 0;
 if (0 < methods.Length) {
  do {
   string name = methods[i].Name;
   Package package2 = get_package(package);
   Symbol symbol = package2._export(name);
   symbol.set_value(new StaticMethod(t, name));
   i = i + 1;
  }
  while (i < methods.Length);
 }
}
/// <summary>
/// Binds each public instance method name to an InstanceMethod whose first argument is the
/// receiver. Because lookup is by name, one symbol serves every type that has a method of that
/// name.
/// </summary>
public void add_instance_methods (string package, Type t) {
 System.Reflection.BindingFlags bindingFlags = (System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
 System.Reflection.MethodInfo[] methods = t.GetMethods(bindingFlags);
 int i = 0;
 if (0 < methods.Length) {
  do {
   string name = methods[i].Name;
   Package package2 = get_package(package);
   Symbol symbol = package2._export(name);
   symbol.set_value(new InstanceMethod(name));
   i = i + 1;
  }
  while (i < methods.Length);
 }
}
public void add_enum (Type t) {
 // GetNames and GetValues list members in the same order, so index i pairs each name with its
 // value. The symbols go in a package named after the enum's full type name.
 string[] names = Enum.GetNames(t);
 Array values = Enum.GetValues(t);
 int i = 0;
 if (0 < names.Length) {
  do {
   Package package = get_package(t.FullName);
   string name = names[i];
   Symbol symbol = package._export(name);
   symbol.set_value(values.GetValue(i));
   i = i + 1;
  }
  while (i < names.Length);
 }
}
/// <summary>
/// Example: for System.Text.StringBuilder, the symbol StringBuilder in package System.Text is bound
/// to a Constructor. Its static methods go in package System.Text.StringBuilder and its instance
/// methods in package dotnet. A type name without a dot goes to lisp, and an enum gets only its
/// members.
/// </summary>
public void add_dotnet_type (Type t) {
 string string1 = t.FullName;
 int i = string1.LastIndexOf('.');
 if (t.IsEnum) {
  add_enum(t);
 }
 else {
 string string2;
 if (i < 0) {
  string2 = "lisp";
 }
 else {
  string2 = string1.Substring(0, i);
 }
 string name = t.Name;
 object obj = new Constructor(t);
 Package package = get_package(string2);
 Symbol symbol = package._export(name);
 symbol.set_value(obj as object);
 // The five listed types are bound to a constructor but get no method symbols.
 if (!string1.Equals("System.Threading.CompressedStack") && !string1.Equals("System.Security.SecurityManager") && !string1.Equals("System.Runtime.Serialization.Formatters.InternalRM") && !string1.Equals("System.Runtime.Serialization.Formatters.InternalST") && !string1.Equals("System.Threading.Thread")) {
    add_static_methods(string1, t);
    add_instance_methods("dotnet", t);
   }
  }
 }
public void reset_path_cache () {
 m_paths = new PathCache();
}
/// <summary>
/// Serializes the whole interpreter, including its packages and bindings, so every class it reaches
/// is marked Serializable. Any exception, including an I/O failure, ends in a failed Trace.Assert
/// instead of being rethrown.
/// </summary>
public virtual void save (string path) {
 try {
  BinaryFormatter formatter = new BinaryFormatter();
  string directory = Path.GetDirectoryName(path);
  // A bare file name has an empty directory part, so no directory is created for it.
  if (!string.IsNullOrEmpty(directory)) {
   Directory.CreateDirectory(directory);
  }
  Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
  ((IFormatter)formatter).Serialize(stream, (object)this);
  stream.Close();
 }
 catch (Exception) {
  Trace.Assert(false);
 }
}
public virtual object _intern (string name) {
 return intern(name);
}
/// <summary>
/// Names are resolved in this order: leading colon, then tag split, then package-qualified name,
/// then used packages, then the current package.
/// </summary>
public virtual Symbol intern (string name) {
 int i = name.Length;
 // ":foo" becomes foo exported from the keyword package. This test runs before the colon split, so
 // keywords are never tagged.
 if ((i > 0) && (name[0] == ':')) {
  Package package = get_package("keyword");
  string string1 = name.Substring(1);
  return package._export(string1);
 }
 // A name of two or more characters that starts and ends with a double quote skips both the colon
 // split and the dot split.
 bool quoted = (i > 1) && (name[0] == '"') && (name.LastIndexOf('"') == i - 1);
 if (!quoted) {
  int j = name.LastIndexOf(':');
  // Splits at the last colon and interns both sides. So "x:int" gives TaggedSymbol(intern("x"),
  // intern("int")), and "a:b:c" tags intern("a:b") with intern("c").
  if (j != -1) {
   string name1 = name.Substring(0, j);
   string name2 = name.Substring(j + 1);
   return new TaggedSymbol(intern(name1), intern(name2));
  }
  int k = name.LastIndexOf('.');
  if (k != -1 && name[0] != '"') {
   string string1 = name.Substring(0, k);
   if (string1.Length > 0) {
    char c = string1[0];
    // The prefix must not start like a number, so "1.5" and "-2.0" are not split. A leading dot
    // gives an empty prefix, which is not split either. "System.Console" interns Console in
    // package System.
    if (!char.IsDigit(c) && c != '-' && c != '+' && c != '.') {
     string string2 = name.Substring(k + 1);
     Package package2 = get_package(string1);
     return package2.intern(string2);
    }
   }
  }
 }
 // The first used package that exports the name wins. If none does, the name is interned in the
 // current package.
 IEnumerator enumerator = m_used_packages.GetEnumerator();
 while (enumerator.MoveNext()) {
  Symbol symbol = ((Package)enumerator.Current).find_export(name);
  if (symbol != null) {
   return symbol;
  }
 }
 Package current = m_current_package;
 return current.intern(name);
 }
public virtual void set_special (string name, object value) {
 Symbol symbol = intern(name) as Symbol;
 symbol.set_value(value);
}
/// <summary>
/// Turns one read form into an Expression tree. env is the analysis-time chain of parameter names
/// and is null at top level.
/// </summary>
public virtual Expression analyze (object o, Env env) {
 if ((o as Symbol) != null) {
  Symbol symbol1 = (o as Symbol);
  // A symbol bound by an enclosing lambda becomes a LocalVar carrying its frame level and slot;
  // any other symbol is global.
  LocalVar localVar = (env != null) ? env.lookup(symbol1) : null;
  if (localVar != null) {
   return localVar;
  }
  else {
   return new GlobalVar(symbol1);
  }
 }
 else if ((o as PCons) != null) {
  PCons pcons = (o as PCons);
  object obj = (pcons.hd as object);
  PCons tl = pcons.tl;
  if ((obj as Symbol) != null) {
   Symbol symbol1 = (obj as Symbol);
   // Macros are checked before special forms, and each expansion is analyzed again in the same
   // env, so a macro that expands into another macro call keeps expanding.
   MacroExpr macroExpr = (symbol1.get_value() as MacroExpr);
   if (macroExpr != null) {
    LambdaExpr lambdaExpr = macroExpr;
    // A macro call with no arguments has a null tail, so it is passed an empty argument array.
    return analyze(lambdaExpr.Invoke((tl == null) ? new object[0] : (tl.ToArray() as object[])), env);
   }
  }
  // Each special-form class receives the unevaluated tail and analyzes its own parts.
  if (obj == SETF) {
   return new SetfExpr(this, env, tl);
  }
  if (obj == DEFMACRO) {
   return new DefmacroExpr(this, env, tl);
  }
  if (obj == LAMBDA) {
   return new LambdaExpr((Analyzer)this, env, tl);
  }
  if (obj == QUOTE) {
   return new QuoteExpr(tl.hd);
  }
  if (obj == IF) {
   return new IfExpr(this, env, tl);
  }
  if (obj == PROGN) {
   return PrognExpr.NewPrognExpr(this, env, tl);
  }
  if (obj == CAR) {
   return new CarExpr(this, env, tl);
  }
  if (obj == CDR) {
   return new CdrExpr(this, env, tl);
  }
  if (obj == UNWIND_PROTECT) {
   return new UnwindProtectExpr(this, env, tl);
  }
  if (obj == HANDLER_CASE) {
   return new HandlerCaseExpr(this, env, tl);
  }
  if (obj == IGNORE_ERRORS) {
   return new IgnoreErrorsExpr(this, env, tl);
  }
	// Any other list is a call. Its head may be a symbol or any other form, such as a lambda
	// expression.
	return new ApplyExpr(this, env, obj, tl);
 }
 else {
	// Atoms other than symbols, including null, evaluate to themselves.
	return new QuoteExpr(o);
  }
 }
	/// <summary>
	/// Creates the package if needed, then binds the function as the value of the exported symbol.
	/// </summary>
	public virtual void add_function(string package, string name, Engine.Function f) {
	 Package p = get_package(package);
	 Symbol s = p._export(name);
	 s.set_value(f);
 }
 public virtual System.Reflection.Assembly add_dotnet_assembly(System.Reflection.Assembly a) {
 Type[] types = a.GetTypes();
 int index = 0;
 if (0 < types.Length) {
  do {
   // Type.IsPublic is false for nested types, so only public top-level types are added.
   if (types[index].IsPublic) {
    add_dotnet_type(types[index]);
    }
   index = index + 1;
  }
  while (index < types.Length);
 }
 return a;
}
public virtual string find_file (string name) {
  return m_paths.FindFile(name);
 }
public virtual void add_to_load_path (string path) {
  m_paths.AddPaths(path);
 }
	/// <summary>
	/// Reads and evaluates one form at a time until the reader reaches end of input.
	/// </summary>
	public virtual void load(TextReader t) {
	 if (t.Peek() != -1) {
	  do {
	   eval(t);
	  }
	  while (t.Peek() != -1);
	 }
	}
	/// <summary>
	/// The file starts with lisp as both the only used package and the current package, so any
	/// in-package or use-package calls inside it do not leak to the caller.
	/// </summary>
	public virtual void load_file(string s) {
	 push_state();
	 m_used_packages = new Stack();
	 Package package = get_package("lisp");
	 m_used_packages.Push(package);
	 m_current_package = package;
	 // The stream is closed and the caller's package state restored even if loading throws.
	 StreamReader streamReader = null;
	 try {
	  // The name is resolved through the path cache, which starts with the working directory.
	  streamReader = File.OpenText(find_file(s));
	  load((streamReader as TextReader));
	 }
	 finally {
	  if (streamReader != null) {
	   streamReader.Close();
	  }
	  pop_state();
	 }
 }
	public object _load(object[] args) {
	 if (args.Length != 1) {
	  aid("bad arguments to load");
	 }
	 if ((args[0] as string) == null) {
	  aid("bad arguments to load");
	 }
	 string arg = (args[0] as string);
	 load_file(arg);
	 Package package = get_package("lisp");
	 // Returns the symbol t from lisp to signal success.
	 return package.intern("t");
 }
	public object _use_package(object[] args) {
	 if (args.Length != 1) {
	  aid("bad arguments to use-package");
	 }
	 if ((args[0] as string) == null) {
	  aid("bad arguments to use-package");
	 }
	 string arg = (args[0] as string);
	 Package package = get_package(arg);
	 // The package is pushed on top, so intern searches it first until load_file restores the
	 // previous stack.
	 m_used_packages.Push((package as object));
	 return package;
 }
	public object _in_package(object[] args) {
	 if (args.Length != 1) {
	  aid("bad arguments to in-package");
	 }
	 if ((args[0] as string) == null) {
	  aid("bad arguments to in-package");
	 }
	 string arg = (args[0] as string);
	 Package package = get_package(arg);
	 // From now on, symbols not found in the used packages are created in this package.
	 m_current_package = package;
	 return package;
 }
	/// <summary>
	/// Exports each symbol argument from the current package and returns the last argument. It
	/// stops at the first argument that is not a symbol.
	/// </summary>
	public object _export(object[] args) {
	 int num1 = args.Length;
	 int index = 0;
	 if (0 < num1) {
	  do {
	   Symbol symbol = (args[index] as Symbol);
	   if (symbol == null) {
	    aid("bad argument to export ", args[index]);
	    break;
	   }
	   m_current_package._export(symbol);
	   index = index + 1;
	  }
	  while (index < num1);
	 }
	 return args[num1 - 1];
 }
	public object _gensym(object[] args) {
		if (args.Length > 0) {
		 aid("bad arguments to gensym: ", (args as object));
		}
		// The post-increment yields "gensyms.gensym0", then "gensyms.gensym1", and so on. intern
		// splits each at the dot, so they land in package gensyms as gensym0, gensym1 and so on.
		uint i = m_gensym_count;
		m_gensym_count = m_gensym_count + (uint)1;
		return intern(string.Format("gensyms.gensym{0}", i));
	}
	public object readm(Reader r, PushbackReader t, int ch) {
	 if (ch == 39) {
	  return new PCons((object)QUOTE, new PCons((object)r.read(t), (PCons)null));
	 }
	 else if (ch == 96) {
	  return new PCons((object)BACKQUOTE, new PCons((object)r.read(t), (PCons)null));
	 }
	 else if (ch == 44) {
	  // One character is read to check for @ (ASCII 64). Anything else is pushed back so the
	  // following form reads intact.
	  ch = t.Read();
	  if (ch == 64) {
	   return new PCons((object)COMMA_AT, new PCons((object)r.read(t), (PCons)null));
	  }
		else {
		 t.Unread(ch);
		 return new PCons((object)COMMA, new PCons((object)r.read(t), (PCons)null));
		}
	 }
	 else {
		aid("Unknown reader macro: ", ch);
		return null;
	  }
	 }
	}
}
