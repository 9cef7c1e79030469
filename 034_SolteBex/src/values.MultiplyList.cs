/*
 * Multiplies every item of a cons list by folding pairs left to right with multiply2; an empty
 * list gives a literal 1, one item returns itself.
 */
using Mpl.Run;
using VelriNix;
using ObriDex;
using DorroNia;
namespace SolteBex {
public partial class values {

public static object multiplyx (object @as)
{
object list = @as;
if (@as == null) return new Literal(new ITok(1));
Mpl.Run.Cons first = (Mpl.Run.Cons)list;
object rest = first.Field2;
if (rest == null) return first.Field1;
Mpl.Run.Cons second = (Mpl.Run.Cons)rest;
if (second.Field2 == null) return multiply2(first.Field1, second.Field1);
// Replaces the first two items with their product and recurses, so the list a, b, c becomes (a*b),
// c.
return multiplyx(new Mpl.Run.Cons(multiply2(first.Field1, second.Field1), second.Field2));
}
}
}
