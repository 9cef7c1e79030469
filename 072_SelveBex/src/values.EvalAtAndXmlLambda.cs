/*
 * Renders lambda and evaluation-at expressions as text for the RL, XML and Axiom targets, with a
 * generic procedure form for any other language. Each emitter builds its output by nesting
 * combinators such as emitTagged, emitWrapped and eThree. For XML, emitEvalAt repeatedly unwraps
 * parentheses and operator applications whose condition is an equation, collecting each equation's
 * sides as bindings before emitting a single ml:program element. Bounds and basic constraints bind
 * a closure over their captured arguments to the schema instead of rendering immediately.
 */
namespace SelveBex {
public partial class values {
private const int evalAtOperatorTag = 214;
private const int equationOperatorTag = 141;
private const int altEquationOperatorTag = 135;

/// <summary>
/// Succeeds only when expr is an App whose head Literal carries operatorTag and whose argument list
/// has exactly two elements; on any failure both outputs stay null.
/// </summary>
private static bool matchOperatorApp(object expr, int operatorTag, out object first, out object second) {
  first = null;
  second = null;
  SolteBex.App app = expr as SolteBex.App;
  if(app == null) {
  return false;
}
  SolteBex.Literal literal = app.Field1 as SolteBex.Literal;
  if(literal == null || ((Mpl.Run.Tag)literal.Field1).m_tag != operatorTag) {
  return false;
}
  Mpl.Run.Cons args = (Mpl.Run.Cons)app.Field2;
  if(args == null) {
  return false;
}
  Mpl.Run.Cons rest = (Mpl.Run.Cons)args.Field2;
  // Rejects lists with one argument and lists with three or more.
  if(rest == null || rest.Field2 != null) {
  return false;
}
  first = args.Field1;
  second = rest.Field1;
  return true;
}

public static object emitEvalAt(object language,object body,object bindings) {
  if(language is DorroNia.RL) {
  return emitWrapped("let",eThree(emitParenthesized(emitSequence(DorroNia.RL.singleton,MplPrelude.values.map(formatValue4,bindings))),emitString(" "),emitExpr(DorroNia.RL.singleton,body)));
}
  // Languages other than RL and XML fail with a pattern-match exception.
  if(!(language is DorroNia.XML)) {
  throw new Mpl.Run.AppException("pattern match exception");
}
  if(body is SolteBex.Parens) {
  return emitEvalAt(DorroNia.XML.singleton,((SolteBex.Parens)body).Field1,bindings);
}
  object operand;
  object condition;
  if(matchOperatorApp(body,evalAtOperatorTag,out operand,out condition)) {
  object left;
  object right;
  // Each match prepends its pair, so `(B at y=2) at x=1` ends with bindings [y,2],[x,1]; a
  // condition that is not an equation falls through and the whole body is emitted unpeeled.
  if(matchOperatorApp(condition,equationOperatorTag,out left,out right) || matchOperatorApp(condition,altEquationOperatorTag,out left,out right)) {
  return emitEvalAt(DorroNia.XML.singleton,operand,new Mpl.Run.Cons(new object[]{left,right},bindings));
}
}
  return emitTagged("ml:program",null,eTwo(emitSequence(DorroNia.XML.singleton,MplPrelude.values.map(formatValue3,bindings)),emitExpr(DorroNia.XML.singleton,body)));
}

public static object emitXMLDefaultApply(object head,object args) {
  return emitTagged("ml:apply",null,emitExprSeq(DorroNia.XML.singleton,new Mpl.Run.Cons(head,args)));
}

public static object emitLam(object language,object parameters,object body) {
  if(language is DorroNia.XML) {
  return emitTagged("ml:lambda",null,eThree(emitTagged("ml:boundVars",null,emitExprSeq(DorroNia.XML.singleton,parameters)),emitNewline,emitExpr(DorroNia.XML.singleton,body)));
}
  if(language is DorroNia.RL) {
  return emitWrapped("lambda",eTwo(emitParenthesized(emitExprSeq(DorroNia.RL.singleton,parameters)),emitExpr(DorroNia.RL.singleton,body)));
}
  if(language is DorroNia.Axiom) {
  object parameterText;
  Mpl.Run.Cons parameterList = (Mpl.Run.Cons)parameters;
  // A single parameter is emitted directly; an empty or longer list goes through hi.
  if(parameterList != null && parameterList.Field2 == null) {
  parameterText = emitExpr(DorroNia.Axiom.singleton,parameterList.Field1);
} else {
  parameterText = hi(parameters);
}
  return eThree(parameterText,emitString("+->"),emitExpr(DorroNia.Axiom.singleton,body));
}
  // Any other language wraps the body between its begin- and end-procedure text.
  return eBracketed(eBeginProc(language,parameters),eTwo(eSpace,emitExpr(language,body)),eTwo(eSpace,eEndProc(language)));
}

public static object emitXMLBounds(object lower,object upper) {
  object[] captured = new object[]{lower,upper};
  return eBind(eGetSchema,Mpl.Run.Function.closure<object[]>(formatFn1,captured,2));
}

public static object emitXMLLam(object expr) {
  if(expr is SolteBex.SLam) {
  SolteBex.SLam lambda = (SolteBex.SLam)expr;
  return emitLam(DorroNia.XML.singleton,lambda.Field1,lambda.Field2);
}
  if(expr is SolteBex.NLam) {
  SolteBex.NLam lambda = (SolteBex.NLam)expr;
  // An NLam's body is produced by applying its function field to its parameter list.
  return emitLam(DorroNia.XML.singleton,lambda.Field2,((Mpl.Run.Function)lambda.Field1).Call_1<object, object>(lambda.Field2));
}
  return emitExpr(DorroNia.XML.singleton,expr);
}

public static object emitXMLBasicConstraint(object element,object set) {
  // The membership symbol depends only on whether useUnicodeIdentifiers is null.
  object membership = useUnicodeIdentifiers==null?DorroNia.T__IN.singleton:DorroNia.T_XIN.singleton;
  object[] captured = new object[]{membership,element,set};
  return eBind(eGetSchema,Mpl.Run.Function.closure<object[]>(formatFn2,captured,2));
}
}

}
