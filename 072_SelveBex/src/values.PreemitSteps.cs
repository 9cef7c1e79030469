/*
 * Continuation-style steps for a pre-emission pass over SolteBex nodes. Most steps start a
 * sub-step with _preemit, or with pe_map over _preemit19, and hand the rest to pe_bind through a
 * closure that pairs a preemitFn function with the captured continuation and tuple slots. The
 * final steps wrap their inputs in App or SLam nodes with pe_return. preemit drives a run: en
 * keeps stepping until a list runs out, and the head of the second list is the result.
 */
#pragma warning disable

namespace SelveBex {
public partial class values {
/// <summary>
/// Applies _preemit19 to d__[0] and maps that over d__[1]; only the continuation is carried on to
/// preemitFn1.
/// </summary>
public static object ds(object[] d__, object continuation) {
object k__ = continuation;
return pe_bind(pe_map((_preemit19 as Mpl.Run.Function).Call_1<object,object>(d__[0]),d__[1]),
Mpl.Run.Function.closure<object>(preemitFn1,k__,2));}
public static object dt(object d__,object continuation) {
return pe_return(new SolteBex.App(d__,continuation));}
public static object du(object[] d__, object continuation) {
object k__ = continuation;
return pe_bind(_preemit(d__[0],d__[1]),
Mpl.Run.Function.closure<object>(preemitFn3,k__,2));}
public static object dv(object d__,object continuation) {
return pe_return(new SolteBex.SLam(d__,continuation));}
/// <summary>
/// Returns True when the tag lies in 1..17, or when it is a Literal whose tag lies in 0..315,
/// except 301 for a bare literal and 309 for a literal in the function position of an App. Anything
/// else returns null.
/// </summary>
public static object dw(object d__)
{
object pls1 = d__;
var tag1 = (pls1 as Mpl.Run.Tag).m_tag;
// The App check comes before the 1..17 range test, so an App is judged by its Field1 rather than
// by its own tag 4, which lies in that range.
if (tag1 == 4)
{
SolteBex.App e__App16 = ((SolteBex.App)(pls1));
object pls17 = e__App16.Field1;
var tag17 = (pls17 as Mpl.Run.Tag).m_tag;
// Tags 1..17 count as non-literal nodes, so the cast to Literal below is reached only for other
// tags.
if (tag17 >= 1 && tag17 <= 17)
return Mpl.Run.True.singleton;
SolteBex.Literal e__Literal18 = ((SolteBex.Literal)(pls17));
var tag18 = (e__Literal18.Field1 as Mpl.Run.Tag).m_tag;
if (tag18 >= 0 && tag18 <= 315 && tag18 != 309)
return Mpl.Run.True.singleton;
return null;
}
if (tag1 >= 1 && tag1 <= 17)
return Mpl.Run.True.singleton;
SolteBex.Literal e__Literal4 = ((SolteBex.Literal)(pls1));
var tag4 = (e__Literal4.Field1 as Mpl.Run.Tag).m_tag;
if (tag4 >= 0 && tag4 <= 315 && tag4 != 301)
return Mpl.Run.True.singleton;
return null;
}
/// <summary>
/// Same shape as ds with the indices swapped: _preemit19 is applied to d__[1] and mapped over
/// d__[0].
/// </summary>
public static object dx(object[] d__, object continuation) {
object k__ = continuation;
return pe_bind(pe_map((_preemit19 as Mpl.Run.Function).Call_1<object,object>(d__[1]),d__[0]),
Mpl.Run.Function.closure<object>(preemitFn5,k__,2));}
public static object dy(object d__,object continuation) {
return pe_return(new SolteBex.App(d__,continuation));}
/// <summary>
/// Builds an App whose head is a T_MC_INDEF_INTEGRAL literal and whose argument list holds only
/// d__.
/// </summary>
public static object dz(object d__) {
return pe_return(new SolteBex.App(new SolteBex.Literal(
DorroNia.T_MC_INDEF_INTEGRAL.singleton),
new Mpl.Run.Cons(d__,null)));}
/// <summary>
/// d__[4] is consumed here, so the tuple for preemitFn8 holds the continuation, then d__[0],
/// d__[1], d__[2], d__[3] and d__[5], in that order.
/// </summary>
public static object ea(object[] d__, object continuation) {
object[] tup0 = new object[]{continuation,d__[0],d__[1],d__[2],
d__[3],d__[5]};
return pe_bind(_preemit(d__[2],d__[4]),
Mpl.Run.Function.closure<object[]>(preemitFn8,tup0,2));}
/// <summary>
/// Pre-emits d__[3] against an SLam built from a one-element list of d__[5] and from d__[4].
/// </summary>
public static object eb(object[] d__, object continuation) {
object[] tup0 = new object[]{continuation,d__[0],d__[1],d__[2]};
return pe_bind(
_preemit(d__[3],
new SolteBex.SLam(new Mpl.Run.Cons(d__[5],null),
d__[4])),Mpl.Run.Function.closure<object[]>(preemitFn7,tup0,2));}
/// <summary>
/// Arguments are reordered: for d__ = {a, b, c, d} and continuation k the list is c, k, b, a, d.
/// </summary>
public static object ec(object[] d__, object continuation) {
return pe_return(new SolteBex.App(new SolteBex.Literal(
DorroNia.T_MC_INTEGRAL.singleton),
new Mpl.Run.Cons(d__[2],new Mpl.Run.Cons(continuation,new Mpl.Run.Cons(
d__[1],new Mpl.Run.Cons(d__[0],new Mpl.Run.Cons(d__[3],null)))))));}
public static object ed(object d__,object continuation)
{
return pe_return(preemitAxiomDeriv(d__,continuation));}
public static object ee(object d__,object continuation)
{
return new SolteBex.App(d__,continuation);}
/// <summary>
/// Calls d__ as a one-argument function on the continuation; eh, ei, ej and ek below do exactly the
/// same.
/// </summary>
public static object ef(object d__,object continuation) {
object pls1 = d__;
return pe_return((pls1 as Mpl.Run.Function).Call_1<object,object>(
continuation));}
/// <summary>
/// Appends sunbox(d__) to the end of the continuation list, so [x, y] becomes [x, y, sunbox(d__)],
/// while the preemitValue3 result is captured for preemitFn12.
/// </summary>
public static object eg(object d__,object continuation) {
object f__0 = ((preemitValue3 as Mpl.Run.Function).Call_1<object,object>(
new SolteBex.Literal(
DorroNia.T_MC_INTEGRAL.singleton)));
object pls1 = f__0;
return pe_bind(
pe_return(MplPrelude.values.Append(continuation,
new Mpl.Run.Cons(sunbox(d__),null))),
Mpl.Run.Function.closure<object>(preemitFn12,pls1,2));}
public static object eh(object d__,object continuation) {
object pls1 = d__;
return pe_return((pls1 as Mpl.Run.Function).Call_1<object,object>(
continuation));}
public static object ei(object d__,object continuation) {
object pls1 = d__;
return pe_return((pls1 as Mpl.Run.Function).Call_1<object,object>(
continuation));}
public static object ej(object d__,object continuation) {
object pls1 = d__;
return pe_return((pls1 as Mpl.Run.Function).Call_1<object,object>(
continuation));}
public static object ek(object d__,object continuation) {
object pls1 = d__;
return pe_return((pls1 as Mpl.Run.Function).Call_1<object,object>(
continuation));}
public static object el(object[] d__, object continuation) {
object k__ = continuation;
return pe_bind(pe_map((_preemit19 as Mpl.Run.Function).Call_1<object,object>(d__[0]),d__[1]),
Mpl.Run.Function.closure<object>(preemitFn17,k__,2));}
public static object em(object d__,object continuation) {
return pe_return(new SolteBex.App(d__,continuation));}
/// <summary>
/// Returns its argument unchanged.
/// </summary>
public static object pfunc(object preemit_g46) {
object pfunc_fixed47 = preemit_g46;
return pfunc_fixed47;
}
/// <summary>
/// The pair {null, null} starts both lists empty; if the second list is still empty when en stops,
/// the run raises.
/// </summary>
public static object preemit(object x, object fs) {
object[] pls48 = (object[])en(((pfunc43 as Mpl.Run.Function).Call_2<object,object,
object>(_preemit(x,fs),new object[]{null,null})));
object pls49 = pls48[1];
if (pls49 != null)
{
Mpl.Run.Cons e__Cons50 = ((Mpl.Run.Cons)(pls49));
object v51 = e__Cons50.Field1;
return v51;
}
else
return Mpl.Run.AppException.Raise("pre-emission failure");
}
/// <summary>
/// Steps only while both slots are non-empty: for {[f, g], [v]} it passes f(v) and {[g], []} to
/// pfunc43 and recurses on the result; an empty slot returns the pair as is.
/// </summary>
public static object en(object pls52) {
object[] mBind0 = ((object[])(pls52));
object pls53 = mBind0[0];
if (pls53 != null)
{
Mpl.Run.Cons e__Cons54 = ((Mpl.Run.Cons)(pls53));
object variable_55 = e__Cons54.Field1;
object pls56 = mBind0[1];
if (pls56 != null)
{
Mpl.Run.Cons e__Cons57 = ((Mpl.Run.Cons)(pls56));
object pls58 = e__Cons57.Field1;
object pls59 = pfunc43;
object preemit_g60 = variable_55;
return en(((pls59 as Mpl.Run.Function).Call_2<object,object,object>(
(preemit_g60 as Mpl.Run.Function).Call_1<object,object>(pls58),
new object[]{e__Cons54.Field2,e__Cons57.Field2})));
}
}
return pls52;
}
/// <summary>
/// Tags 0, 1 and 4 share identity45, tag 3 gets preemit44 applied to RL, and any other tag gets it
/// applied to XML.
/// </summary>
public static object preemit_fmt(object pls61) {
switch ((pls61 as Mpl.Run.Tag).m_tag)
{
case 0:
case 1:
case 4:
return identity45;
case 3:
return (preemit44 as Mpl.Run.Function).Call_1<object,object>(
DorroNia.RL.singleton);
default:
return (preemit44 as Mpl.Run.Function).Call_1<object,object>(
DorroNia.XML.singleton);
}
}
} // End of class values
} // End of namespace SelveBex
