namespace depman 
{
  //The handle of an action node can be in one of these states.
  //NODE_COMPUTING means that it is currently computing.  NODE_NOT_COMPUTING
  //means that it is not currently computing, so it need not wait on
  //dependent parts of the graph to compute, but it also doesn't have a
  //value it can return, so GetValue will return null.  NODE_SYNC means that
  //it not only has all its variables bound, but also that it has already
  //computed a value, so GetValue will give you a value.
  public enum Status {
    /// <summary>
    /// Zero is the invalid state, so a status left at its default value reads as invalid.
    /// </summary>
    NODE_INVALID = 0,
    NODE_COMPUTING,
    NODE_NOT_COMPUTING,
    NODE_READY,
    NODE_SYNC
  };

  //Whenever there is a callback, it has the form of having two parameters:
  //a handle, and a status.  See the description for Status above for a
  //definition of what the status can mean.  The appropriate action to
  //take when notify is called depends entirely upon your use of the Depman.
  public delegate void Notify(int h, Status s);

  //When you call a resolving function, you need to specify how you would
  //like the resolve to happen.  Under normal circumstances (when you are
  //trying to bind a variable defined by a node to nodes that dependon it),
  //you would want BEFORE.  When you are trying to evaluate a node, you would
  //want AT, which uses the value of variables bound due to their definition
  //at a node's position (rule mbefore and mafter).  When you are peeping
  //around in the graph, you probably want AT_OR_BEFORE in order to resolve
  //the values of variables.
  public enum ResolveMode {
    /// <summary>
    /// AT resolves at a node's own definitions, BEFORE resolves only at earlier nodes, and
    /// AT_OR_BEFORE resolves at both.
    /// </summary>
    AT = 0,
    BEFORE,
    AT_OR_BEFORE
  };

}
