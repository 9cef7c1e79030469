/*
 * Adapts .NET callables to the interpreter's function interface, which takes an object array. The
 * interpreter binds these wrappers to package symbols. Each Invoke passes the array on to one of
 * four targets: a fixed MethodInfo, a delegate, a method found by name through reflection at call
 * time, or a constructor chosen by Activator.
 */
using System;
using System.Reflection;
using Engine;
using static alnerex.Globals;
namespace alnerex
{
[Serializable]
internal class SingleMethod : FunctionBase {
 private MethodInfo m_info;
public SingleMethod (MethodInfo m) {
m_info = m;
}
public override object Invoke (object[] args) {
 // The target is null, so the wrapped method must be static.
 return m_info.Invoke(null as object, args);
}
}
[Serializable]
internal class DelegateFunction : FunctionBase {
 private BuiltinDelegate m_delegate;
public DelegateFunction (BuiltinDelegate d) {
 m_delegate = d;
 }
public override object Invoke (object[] args) {
 return m_delegate(args);
 }
}
[Serializable]
internal class StaticMethod : FunctionBase {
 private Type m_type;
 private string m_name;
public StaticMethod (Type t, string name) {
 m_type = t;
  m_name = name;
 }
public override object Invoke (object[] args) {
try {
 // ExactBinding requires each argument's runtime type to match its parameter type exactly. When no
 // overload matches, aid reports the name and null is returned.
 return m_type.InvokeMember(m_name, BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.ExactBinding, null, null, args);
}
catch (MissingMethodException) {
 aid("Could not find method ", (object)m_name);
}
 return null;
 }
}
[Serializable]
internal class InstanceMethod : FunctionBase {
 private string m_name;
public InstanceMethod (string name) {
 m_name = name;
 }
public override object Invoke (object[] args) {
 // The first argument is the receiver and the rest become the call's arguments. The method is
 // looked up on the receiver's runtime type.
 object obj1 = args[0];
 int num = args.Length - 1;
 object[] objArray = new object[num];
 Array.Copy((args as Array), 1, (objArray as Array), 0, num);
try {
 return obj1.GetType().InvokeMember(m_name, BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.ExactBinding, null, obj1, objArray);
}
catch (MissingMethodException) {
 aid("Could not find method ", (object)m_name);
}
 return null;
 }
}
[Serializable]
internal class Constructor : FunctionBase {
 private Type m_type;
public Constructor (Type t) {
 m_type = t;
 }
public override object Invoke (object[] args) {
 // Activator picks the constructor whose parameters fit the argument array.
 return Activator.CreateInstance(m_type, args);
 }
}
}
