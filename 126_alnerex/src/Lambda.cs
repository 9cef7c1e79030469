/*
 * Env models lexical scopes as a chain of frames. At analysis time a frame holds parameter names,
 * and lookup(Symbol) turns a name into a level and an index. At run time a frame holds argument
 * values, and lookup(LocalVar) uses that same level and index to reach the slot. SetfExpr assigns
 * through such places.
 */
using System;
using Engine;
using static alnerex.Globals;
namespace alnerex
{
[Serializable]
internal class Env {
 private Env m_parent;
 private PCons m_vars;
 private object[] m_vals;
 private int m_size;
public Env (Env parent, object[] vals) {
 m_parent = parent;
 m_vals = vals;
 }
public Env (Env parent, PCons vars) {
 m_parent = parent;
 m_vars = vars;
 m_size = PCons.length(vars);
 }
/// <summary>
/// Climbs v.level parents and returns a reference to the slot, so callers can read or assign it.
/// The run-time chain must have the same shape as the analysis-time chain.
/// </summary>
public ref object lookup (LocalVar v) {
 Env env = this;
 int i = v.level;
 if (0 < i) {
  int num = i;
  do {
   env = env.m_parent;
   num = num - 1;
   }
  while (num != 0);
 }
 return ref env.m_vals[v.index];
 }
/// <summary>
/// Inner frames are searched first, so inner names shadow outer ones. Example: in (lambda (a)
/// (lambda (b) a)), the inner a resolves to level 1, index 0.
/// </summary>
public LocalVar lookup (Symbol s) {
 Env env = this;
 int level = 0;
 while (env != null) {
  PCons pcons = env.m_vars;
  int index = 0;
  int size = env.m_size;
  if (0 < size) {
   do {
   if (s == pcons.hd) {
    return new LocalVar(s, level, index);
    }
    pcons = pcons.tl;
    index = index + 1;
    }
   while (index < size);
  }
  level = level + 1;
  env = env.m_parent;
 }
 return null;
 }
}
[Serializable]
internal class SetfExpr : Expression {
 private Settable m_place;
 private Expression m_expr;
/// <summary>
/// The first argument must analyze to a Settable expression, such as a variable; the second is the
/// value expression.
/// </summary>
public SetfExpr (Analyzer i, Env e, PCons args) {
 if (args != null) {
  Expression place = i.analyze(args.hd, e);
  m_place = (place as Settable);
  if (m_place == null) {
   aid("Cannot be assigned to: ", args.hd);
   }
  PCons rest = args.tl;
  if (rest != null) {
   m_expr = i.analyze(rest.hd, e);
   }
 }
 else {
  aid("No arguments to define");
 }
 }
/// <summary>
/// The value is computed before the assignment, and the result of the assignment is returned.
/// </summary>
public virtual object execute (Env e) {
 Settable place = m_place;
 object test = m_expr.execute(e);
 return place.set(test, e);
}
public override string ToString () {
 object[] objArray = new object[2];
 objArray[0] = m_place;
 objArray[1] = m_expr;
 return string.Format("(setf {0} {1})",objArray);
 }
}
}
