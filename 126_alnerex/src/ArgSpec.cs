/*
 * Turns a parameter list into an ordered list of names and reshapes call arguments to fit it. The
 * constructor records each name up to a `lisp.&rest` marker, then the one name after the marker as
 * a final rest parameter. bind then folds any surplus arguments into a list placed in that last
 * slot.
 */
using System;
using Engine;
using static alnerex.Globals;
namespace alnerex
{
[Serializable]
internal class ArgSpec {
 private PCons m_param_names;
 private int m_num_params;
 private bool m_has_rest;
public ArgSpec (Analyzer i, object @params) {
 PCons pcons1 = (@params as PCons);
 // The marker is matched by reference, so it must be the same interned symbol that the reader
 // produced.
 object obj1 = (i.intern("lisp.&rest") as object);
 if (pcons1 != null) {
  bool found_rest = false;
  while (pcons1 != null) {
   object obj2 = pcons1.hd;
   if (obj2 == obj1) {
    found_rest = true;
    break;
   }
   // Names are pushed onto the front while scanning and reversed once at the end, which keeps them
   // in source order.
   m_param_names = new PCons(obj2, (m_param_names as PCons));
   m_num_params = m_num_params + 1;
   pcons1 = pcons1.tl;
  }
  if (found_rest) {
   PCons pcons2 = pcons1.tl;
   object obj3 = (pcons2 != null) ? pcons2.hd : null;
   // If no name follows the marker, m_has_rest stays false and no rest slot is counted.
   if (obj3 != null) {
    m_param_names = new PCons(obj3, (m_param_names as PCons));
    m_num_params = m_num_params + 1;
    m_has_rest = true;
   }
   else {
    aid("Invalid argument specification: ", @params);
   }
  }
 }
 m_param_names = PCons.reverse((m_param_names as PCons));
 }
public PCons @params () {
 return m_param_names;
}
/// <summary>
/// Example: with names (a b c), c as the rest name, and args [1,2,3,4], bind returns [1, 2,
/// PCons.FromArray(args, 2)]. At least n-1 args must be present.
/// </summary>
public object[] bind (object[] args) {
 if (!m_has_rest) {
  return args;
 }
 else {
  int i = m_num_params;
  object[] objs = new object[i];
  int j = 0;
  if (0 < i - 1) {
   do {
    objs[j] = args[j];
    j = j + 1;
   }
   while (j < m_num_params - 1);
  }
  PCons pcons = PCons.FromArray(args, m_num_params - 1);
  objs[m_num_params - 1] = (pcons as object);
  return objs;
 }
}
public override string ToString () {
 return PCons._ToString((m_param_names as object));
 }
}
}
