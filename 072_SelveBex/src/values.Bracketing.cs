/*
 * Decides whether an operand under a parent node must be wrapped in Parens: gr handles left
 * operands and gu right operands, each under a given syntax value. Both keep the operand as it is
 * for exempt parent token tags, hand non-literal parents and other operand shapes to go or gt, and
 * judge App operands whose head is a Literal token. gr with gs, and gu with gv, call each other,
 * so each existing Parens layer is peeled off and the inner value is checked again. Non-null
 * results count as true.
 */
namespace SelveBex {
using global::System;
public partial class values {

public static object gr(object syntax, object parent, object operand) {
// Syntax tags 0, 1, 3 and 4 skip the exemption test; for the others it applies only when the
// parent is a Literal (tag 0).
switch (((Mpl.Run.Tag)syntax).m_tag) {
case 0:
case 1:
case 3:
case 4:
break;
default:
if (((Mpl.Run.Tag)parent).m_tag == 0) {
var parentTag = ((Mpl.Run.Tag)((SolteBex.Literal)parent).Field1).m_tag;
// Parent token tags 118 and 119, or any tag outside 0 to 315, return the operand unchanged.
if (parentTag == 118 || parentTag == 119 || parentTag < 0 || parentTag > 315) {
return operand;
}
}
break;
}
if (((Mpl.Run.Tag)parent).m_tag != 0) {
return go(syntax, parent, operand);
}
object parentToken = ((SolteBex.Literal)parent).Field1;
switch (((Mpl.Run.Tag)operand).m_tag) {
case 2:
return gs(syntax, parentToken, operand);
case 4:
object head = ((SolteBex.App)operand).Field1;
if (((Mpl.Run.Tag)head).m_tag != 0) {
return go(syntax, parent, operand);
}
object headToken = ((SolteBex.Literal)head).Field1;
// A head token that takes no left operand cannot be split by this parent, so no brackets are
// added.
if (MplPrelude.values.not(SolteBex.values.takes_left_operand(syntax, headToken)) != null) {
return operand;
}
if (gp(syntax, parentToken, operand) != null) {
return operand;
}
if (gq(syntax, parentToken) != null && SolteBex.values.tok_eq(parentToken, headToken) != null) {
return operand;
}
// Brackets are added only when IsNonPositive holds for the head's left binding power
// and the parent's right binding power.
if (MplPrelude.values.IsNonPositive(SolteBex.values.lbp(syntax, headToken), SolteBex.values.rbp(syntax, parentToken)) != null) {
return new SolteBex.Parens(operand);
}
return operand;
default:
return go(syntax, parent, operand);
}
}
/// <summary>
/// Accepts only a Parens operand and throws on any other tag. It returns the inner value when gp
/// holds; otherwise it runs gr on the inner value, with the parent token wrapped as a Literal
/// again.
/// </summary>
public static object gs(object syntax, object parentToken, object operand) {
switch (((Mpl.Run.Tag)operand).m_tag) {
case 2:
object inner = ((SolteBex.Parens)operand).Field1;
if (gp(syntax, parentToken, inner) != null) {
return inner;
}
return gr(syntax, new SolteBex.Literal(parentToken), inner);
default:
throw new Mpl.Run.AppException("pattern match exception");
}
}
/// <summary>
/// Fallback for gu; it never adds brackets.
/// </summary>
public static object gt(object syntax, object parent, object operand) {
return operand;
}
/// <summary>
/// Mirror of gr for the right operand. Only token 118 is exempt here, and the binding-power test is
/// reversed: brackets are added when the test fails.
/// </summary>
public static object gu(object syntax, object parent, object operand) {
switch (((Mpl.Run.Tag)syntax).m_tag) {
case 0:
case 1:
case 3:
case 4:
break;
default:
if (((Mpl.Run.Tag)parent).m_tag == 0) {
var parentTag = ((Mpl.Run.Tag)((SolteBex.Literal)parent).Field1).m_tag;
if (parentTag == 118 || parentTag < 0 || parentTag > 315) {
return operand;
}
}
break;
}
if (((Mpl.Run.Tag)parent).m_tag != 0) {
return gt(syntax, parent, operand);
}
object parentToken = ((SolteBex.Literal)parent).Field1;
switch (((Mpl.Run.Tag)operand).m_tag) {
case 2:
return gv(syntax, parentToken, operand);
case 4:
object head = ((SolteBex.App)operand).Field1;
if (((Mpl.Run.Tag)head).m_tag != 0) {
return gt(syntax, parent, operand);
}
object headToken = ((SolteBex.Literal)head).Field1;
if (MplPrelude.values.not(SolteBex.values.takes_right_operand(syntax, headToken)) != null) {
return operand;
}
if (gp(syntax, parentToken, operand) != null) {
return operand;
}
if (gq(syntax, parentToken) != null && SolteBex.values.tok_eq(parentToken, headToken) != null) {
return operand;
}
// Compared with gr, the arguments are swapped: the parent's left binding power against the head's
// right binding power.
if (MplPrelude.values.IsNonPositive(SolteBex.values.lbp(syntax, parentToken), SolteBex.values.rbp(syntax, headToken)) != null) {
return operand;
}
return new SolteBex.Parens(operand);
default:
return gt(syntax, parent, operand);
}
}
/// <summary>
/// Right-operand twin of gs: it strips one Parens layer and checks the inner value again through
/// gu.
/// </summary>
public static object gv(object syntax, object parentToken, object operand) {
switch (((Mpl.Run.Tag)operand).m_tag) {
case 2:
object inner = ((SolteBex.Parens)operand).Field1;
if (gp(syntax, parentToken, inner) != null) {
return inner;
}
return gu(syntax, new SolteBex.Literal(parentToken), inner);
default:
throw new Mpl.Run.AppException("pattern match exception");
}
}
/// <summary>
/// Returns its argument unchanged.
/// </summary>
public static object gw(object value) {
return value;
}
}
}
