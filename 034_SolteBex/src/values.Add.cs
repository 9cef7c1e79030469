/*
 * Builds sums of expression terms, first collapsing a negated integer literal into a plain one,
 * then letting addp fold the pair before building a plus node.
 */
using System;
using System.Numerics;
using Mpl.Run;
using DorroNia;
using MplPrelude;
using VelriNix;
using ObriDex;
namespace SolteBex {
public partial class values {
public static Object numsimp(Object @as)
{
if(((Mpl.Run.Tag)@as).m_tag!=4)
{
return @as;
}
App app = (App)@as;
Object head = app.Field1;
if(((Mpl.Run.Tag)head).m_tag!=0)
{
return @as;
}
Literal headLiteral = (Literal)head;
if(((Mpl.Run.Tag)headLiteral.Field1).m_tag!=120)
{
return @as;
}
Object args = app.Field2;
if(args==null)
{
return @as;
}
Cons argList = (Cons)args;
if(argList.Field2!=null)
{
return @as;
}
Object arg = argList.Field1;
if(((Mpl.Run.Tag)arg).m_tag!=0)
{
return @as;
}
Literal argLiteral = (Literal)arg;
Object token = argLiteral.Field1;
if(((Mpl.Run.Tag)token).m_tag!=3)
{
return @as;
}
ITok number = (ITok)token;
// Computes 0 minus the token's value, so an argument of 5 yields the literal -5.
return new Literal(new ITok(MplPrelude.values.SubtractInts(0,number.Field1)));
}
public static Object add(Object @as,Object by)
{
Object right = numsimp(by);
Object left = numsimp(@as);
// addp returns a pair: a non-null first slot means it folded the operands, and the result is in
// the second slot.
Object[] folded = (Object[])addp(left,right);
if(folded[0]!=null)
{
return folded[1];
}
return new App(new Literal(T_PLUS.singleton),new Cons(left,new Cons(right,null)));
}
public static Object predecessor(Object @as)
{
// Adds the literal -1, so the result is folded like any other sum.
return add(@as,new Literal(new ITok(MplPrelude.values.SubtractInts(0,1))));
}
}
}
