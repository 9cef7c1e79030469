/*
 * Renders symbolic expressions as output text. emitRLDefaultApply writes an application as a
 * space-separated parenthesized list, unless its head names an "mc_" function, in which case it
 * retries with an explicit apply operator as head. The remaining methods build a procedure header
 * and piecewise XML programs from clause lists, using shared emit combinators.
 */
using BrideTro = EfiSymbolicsMap;
using System;
using Tag = Mpl.Run.Tag;
using Function = Mpl.Run.Function;
using Cons = Mpl.Run.Cons;
using True = Mpl.Run.True;
using AppException = Mpl.Run.AppException;

namespace SelveBex
{
public partial class values
{
public static Object emitRLDefaultApply(Object @as, Object by) {
object applyOp = new SolteBex.Literal(DorroNia.T_OP_APPLY.singleton);
Object isMcApply = null;
int exprTag = ((Tag)@as).m_tag;
// Tags 1 to 17 are non-literal expression forms, so only other tags are treated as a literal.
if (exprTag < 1 || exprTag > 17) {
SolteBex.Literal literal = (SolteBex.Literal)@as;
Object token = literal.Field1;
int tokenTag = ((Tag)token).m_tag;
// Tag 2 is a labeled identifier, whose name is checked for the "mc_" prefix.
if (tokenTag == 2) {
DorroNia.LabeledId labeledId = (DorroNia.LabeledId)token;
if (BrideTro.values.starts_with(labeledId.Field1, "mc_") != null) {
isMcApply = True.singleton;
}
}
else if (tokenTag == 0 || (tokenTag >= 3 && tokenTag <= 315)) {
Object found = Hashtable.values.blookupInv(DorroNia.values.tok_id_map, literal.Field1);
if (found != null) {
MplPrelude.Just name = (MplPrelude.Just)found;
isMcApply = BrideTro.values.starts_with(name.Field1, "mc_");
}
}
else 
{
DorroNia.Id id = (DorroNia.Id)token;
if (BrideTro.values.starts_with(id.Field1, "mc_") != null) {
isMcApply = True.singleton;
}
}
}
if (isMcApply != null) {
// The original head becomes the first argument. For example, mc_f applied to x is emitted as the
// apply operator applied to (mc_f x).
return emitRLDefaultApply(applyOp, new Cons(@as, by));
}
return emitParenthesized(emitExprsDelimited(DorroNia.RL.singleton, new Cons(@as, by), " "));
}

public static Object eBeginProc(Object @as, Object by) {
// Parameters are comma-separated. eWhen, keyed on the MuPad target, governs the " begin" suffix.
return eBracketed(emitString("proc"), emitParenthesized(emitExprsDelimited(@as, by, ",")), eWhen(DorroNia.MuPad.singleton, @as, emitString(" begin")));
}

public static Object emitXMLPiecewise(Object @as) {
Object pieces = @as;
return eBind(eGetSchema, Function.closure<object>(formatFn3, pieces, 2));
}

public static Object emitPiecewiseXMLClassic(Object @as) {
return emitTagged("ml:program", null, emitSequence(DorroNia.XML.singleton, MplPrelude.values.map(((Function)emitIfThen102).Call_1<object,object>(DorroNia.XML.singleton), @as)));
}

public static Object emitPiecewiseXMLPrime(Object @as) {
Object pieces = @as;
// The first clause is required, so an empty list raises.
if (@as == null) {
return AppException.Raise("symbolics: XML emission error");
}
Cons cell = (Cons)pieces;
// Each clause is an array holding the test at index 0 and the result at index 1. The later clauses
// go to the else emitter.
Object[] clause = (Object[])cell.Field1;
return emitTagged("ml:program", null, emitTagged("ml:if", null, eThree(emitTagged("ml:test", null, emitExpr(DorroNia.XML.singleton, clause[0])), emitTaggedBreaking("ml:then", null, emitExpr(DorroNia.XML.singleton, clause[1])), emitPiecewiseXMLPrimeElse(cell.Field2))));
}
}
}
