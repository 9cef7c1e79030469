// Core types of the interpreter that this version uses and no file of it holds. Analyzer,
// Expression, Settable, BuiltinDelegate, Interpreter and Constructor are brought over from
// 126_alnerex (msl.cs, MethodWrappers.cs), which stays out of the build for its older copies of
// this part's classes; Symbol and Stream take the form this version's subclasses override.
using System;
using System.IO;
using System.Reflection;
using utl_mgd;

namespace alnerex {
internal delegate object BuiltinDelegate (object[] args);
internal interface Analyzer {

//
// Analyze an Object, returning an executable Expression
//
  Expression analyze(object o,Env env);
Symbol intern (string name);
}

internal interface Expression {
object execute(Env e);
}

//
// Settable objects have set methods.
//
internal interface Settable {
object set (object o, Env e);
}

//
// Symbols carry values and package information; a tagged symbol also carries a tag and labels
// around its base symbol.
//
[Serializable]
public abstract class Symbol {
// Name access
public abstract string get_name();
public abstract string get_fullname();
public abstract string get_package();

// Value access
public abstract object get_value();
public abstract object set_value(object o);
public abstract bool not_set();

// Tag and labels
public abstract Symbol Base { get; }
public abstract Symbol Tag { get; }
public abstract LabelSet Labels { get; }
public abstract bool Wild { get; }
public abstract Symbol WithWild(bool bWild);
}

public interface Interpreter {
//
// Interpreter capabilities:
// Load:  parses an object file into a list of commands loaded in.
// load_file:  like load, with a filename found in load_path
// eval:  an object or a string.  eval(string) will call load_file, if needed.
//
void load (TextReader t);
void load_file (string s);
object eval (object o);
object eval (string s);
object eval (TextReader t);

//
// Read an object from a string; tf maps the tag of each tagged symbol.
//
object read (string s, Engine.TagFunction tf);

//
// Special Handling (mostly debugging):
// This sets variables directly by namen regardless of packaging.
//
void set_special(string name,object value);
Assembly add_dotnet_assembly(Assembly a);


//
// Load-path maintainence
//
string find_file(string name);
void add_to_load_path (string path);

//
// Intern symbols and add dotnet functions.
//
object _intern(string name);  // Intern into tagged system.
Symbol intern(string name);	  // Intern into UNTAGGED system.

// Add a builtin to the interpreter by name
void add_function(string package,string name,Function f);
// Save interpteter state to a file.
void save(string path);
}

//
// Streams are pluggable objects, much as TextReader.
//
[Serializable]
public abstract class Stream {
public abstract string Write (string s);
public abstract string WriteLine (string s);
}

[Serializable]
internal class Constructor : FunctionBase {
 private Type m_type;
public Constructor (Type t) {
 m_type = t;
 }
/// <summary>
/// Constructor overload is chosen by the runtime types of the arguments.
/// </summary>
public override object Invoke (object[] args) {
 return Activator.CreateInstance(m_type, args);
 }
}

//
// A function object that can emit the IL of its own call (see CodeGen.GenDelegate); false when
// it cannot pick a single method for the arity.
//
internal interface GenCall {
bool Emit (System.Reflection.Emit.ILGenerator g, short arity);
}

// Delegate types of the methods CodeGen generates, by arity.
internal delegate object Func0 ();
internal delegate object Func1 (object a0);
internal delegate object Func2 (object a0, object a1);
internal delegate object Func3 (object a0, object a1, object a2);
internal delegate object Func4 (object a0, object a1, object a2, object a3);
internal delegate object Func5 (object a0, object a1, object a2, object a3, object a4);
internal delegate object Func6 (object a0, object a1, object a2, object a3, object a4, object a5);
}
