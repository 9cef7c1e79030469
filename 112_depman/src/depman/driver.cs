/*
 * Defines what invoking an Action yields: an ActionResult holding either a finished result
 * dictionary or a following Action to run; ActionFactory builds Actions from names and an
 * Engine.Function.
 */
using System;
using System.Collections;
using Engine;

namespace depman
{
  public struct ActionResult
  {
    public IDictionary result;
    public Action next;

    public ActionResult(Action a) { result = null; next = a; }
    public ActionResult(IDictionary d) { result = d; next = null; }

    public IDictionary GetResult() { return result; }
    public Action GetNext() { return next; }

    /// <summary>
    /// Returns a new value and leaves this one unchanged; result is cleared, so only next is set.
    /// </summary>
    public ActionResult ReplaceNext(Action a) 
    { 
      ActionResult r;
      r.result = null;
      r.next = a;
      return r;
    }

    public ActionResult ReplaceResult(IDictionary d) 
    { 
      ActionResult r;
      r.result = d;
      r.next = null;
      return r;
    }
  }

  public interface Action
  {
    ActionResult Invoke(Environment env);
    ICollection GetDefs();
    bool IsUndefine();
    void Release();
  }

  public interface ActionFactory
  {
    Action NewAction(ICollection /* of string */ posVars, Engine.Function eval);
  }
}
