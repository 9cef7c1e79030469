namespace alnerex {
using System;
using System.Reflection;
using System.Diagnostics;

// Object equals
//
// alnerex builtin:
//

[Serializable] class Object_Equals_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 // Every builtin asserts its exact argument count; the assertion only reports and does not stop a
 // call with the wrong count.
 Trace.Assert(args.Length == 2);
 // Uses the first argument's own Equals, so a null first argument throws rather than comparing.
 return (args[0].Equals (args[1]));
}
}
// Mutex WaitOne
//
// alnerex builtin:
//

[Serializable] class SafeMutex_WaitOne_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 Trace.Assert(args.Length == 1);
 (args[0] as Engine.SafeMutex).WaitOne();
 return null;
}
}
// Mutex ReleaseMutex
//
// alnerex builtin:
//

[Serializable] class SafeMutex_ReleaseMutex_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 Trace.Assert(args.Length == 1);
 (args[0] as Engine.SafeMutex).ReleaseMutex();
 return null;
}
}
//
// alnerex builtin:
//

[Serializable] class EngQueue_AddTask_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 Trace.Assert(args.Length == 2);
 (args[0] as Engine.EngQueue).AddTask(args[1] as Engine.Function);
 return null;
}
}
//
// alnerex builtin:
//

[Serializable] class Interpreter_intern_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
  string s;
 Trace.Assert(args.Length == 2);
 // The argument is passed in as a string; any other type becomes null before it reaches intern.
 return (args[0] as Interpreter).intern (s = (args[1] as string));
}
}
//
// alnerex builtin:
//

[Serializable] class Tags_EqualsNoTags_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 Trace.Assert(args.Length == 2);
 return Engine.Tags.EqualsNoTags (args[0],args[1]);
}
}
//
// alnerex builtin:
//

[Serializable] class Tags_StripTag_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 Trace.Assert(args.Length == 1);
 return Engine.Tags.StripTag (args[0] as string);
}
}
// Monitor Enter
//
// alnerex builtin:
//

[Serializable] class SafeMonitor_Enter_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 Trace.Assert(args.Length == 1);
 Engine.SafeMonitor.Enter (args[0]);
 return null;
}
}
// Monitor Exit
//
// alnerex builtin:
//

[Serializable] class SafeMonitor_Exit_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 Trace.Assert(args.Length == 1);
 Engine.SafeMonitor.Exit (args[0]);
 return null;
}
}
//
// alnerex builtin:
//

[Serializable] class SafeMonitor_TryEnter_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 Trace.Assert(args.Length == 1);
 return Engine.SafeMonitor.TryEnter (args[0]);
}
}
// Event WaitEvent
//
// alnerex builtin:
//

[Serializable] class SafeEvent_WaitEvent_Builtin : Engine.FunctionBase
{
public override object Invoke (object[] args)
{
 Trace.Assert(args.Length == 1);
 (args[0] as Engine.SafeEvent).WaitEvent();
 return null;
}
}

}
// Abnormal exit from signal to Interpreter::rep
namespace alnerex {
using System;

/// <summary>
/// Thrown by a signal to leave evaluation abnormally; the handler reads the signal's arguments from
/// args.
/// </summary>
public class Condition : System.Exception {
	public object[] args;
	public Condition (object[] a) { args = a; }
}
}
// Interface to .NET CollectionBase classes
namespace alnerex {
using System;
using System.Collections;
using Engine;

class _fcomparer : IComparer {
  public Function f;
  public _fcomparer (Function _f) { f=_f; }

}
}
// Stream implementations
namespace alnerex {
using System.IO;
using System;

//
// The console and debug streams need no real state
//
[Serializable] public class ConsoleStream : Stream {
public ConsoleStream() {}
/// <summary>
/// Returns its argument so a script can use the written text as the value of the call.
/// </summary>
public virtual string Write (string s) {
 Console.Write(s);
 return s;
}

public virtual string WriteLine (string s) {
 Console.WriteLine(s);
 return s;
}

}
[Serializable] public class DebugStream : Stream {
public DebugStream() {}
public virtual string Write (string s) {
 System.Diagnostics.Trace.Write(s);
 return s;
}

public virtual string WriteLine (string s) {
 System.Diagnostics.Trace.WriteLine(s);
 return s;
}

}

// 
// We need multiple FileStreams to share enough to open the file
// exclusively.
//
[Serializable] public class FileStream : Stream {
string m_file;
Engine.SafeMutex m_mutex;
public FileStream (string f) {
 m_file = f;
 // The mutex is built from the file path, so every FileStream on the same file shares one lock and
 // their writes do not interleave.
 m_mutex = new Engine.SafeMutex (f, 1);
 try {
 m_mutex.WaitOne();
 // Opening the stream empties any earlier file, under the lock so no other stream is appending
 // while it is deleted.
 File.Delete(m_file);
 } finally {
 m_mutex.ReleaseMutex();
 }
}

public virtual string Write (string s) {
 StreamWriter sw;
 try {
 m_mutex.WaitOne();
  // The file is opened and closed on each call, so no handle is held between writes and another
  // stream on the same path can append after the mutex is released.
  sw = File.AppendText(m_file);
 sw.Write(s);
 sw.Close();
 return s;
 }
 finally {
 // The release sits in finally so the lock is always freed even when the append fails; the return
 // value is computed before this runs.
 m_mutex.ReleaseMutex();
 }
}

public virtual string WriteLine (string s) {
 StreamWriter sw;
 try {
 m_mutex.WaitOne();
  sw = File.AppendText(m_file);
 sw.WriteLine(s);
 sw.Close();
 return s;
 }
 finally {
 m_mutex.ReleaseMutex();
 }
}

}
}
// Core Syntax of the Language.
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
}
// External Interfaces
namespace alnerex {
using System;
using System.IO;
using System.Reflection;
using Engine;

//
// Symbols carry values and package information.
// 
public interface Symbol {
// Name access
string get_name();
string get_fullname();
string get_package();

// Value access
object get_value();
object set_value(object o);
bool not_set();
Symbol get_base();
Symbol get_tag();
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
/// <summary>
/// eval of a string may call load_file, so the load path can affect its result.
/// </summary>
object eval (object o);
object eval (string s);
object eval (TextReader t);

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
/// <summary>
/// Differs from _intern, which interns into the tagged system and returns an object rather than a
/// Symbol.
/// </summary>
Symbol intern(string name);	  // Intern into UNTAGGED system.

// Add a builtin to the interpreter by name
void add_function(string package,string name,Engine.Function f);
// Save interpteter state to a file.
void save(string path);
}

//
// Streams are pluggable objects, much as TextReader.
//
public interface Stream {
string Write (string s);
string WriteLine (string s);
}
}
