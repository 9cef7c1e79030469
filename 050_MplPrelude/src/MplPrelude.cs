/*
 * Defines small value holders (an assignment, a sized vector, and Just, Left and Right wrappers)
 * whose ToString methods pass a literal that opens a parenthesis, the public fields and a closing
 * ")" to DynamicType.MplConcat3.
 */
using Mpl.Run;

namespace MplPrelude {
public class Assignment {
public int Number;
public object Value;
public Assignment(int number, object value) { Number = number; Value = value; }
/// <summary>
/// Number + "$" makes a string with a trailing dollar sign (Number 3 gives "3$"). The inner call
/// takes the prefix, that string and a space, and the outer call adds Value and ")".
/// </summary>
public override string ToString() { return DynamicType.MplConcat3(DynamicType.MplConcat3("(:= ", Number + "$"," "),Value,")"); }
}
public class MplVec { // MplVec
public int Size;
public object Items;
/// <summary>
/// Size is stored as given and is never checked against Items.
/// </summary>
public MplVec(int size, object items) { Size = size; Items = items; }
public override string ToString() { return DynamicType.MplConcat3(DynamicType.MplConcat3("(MplVec ", Size + "$"," "),Items,")"); }
}
public class Just { // Just
public object Content;
/// <summary>The name that compiled modules read Content under.</summary>
public object Field1 { get { return Content; } set { Content = value; } }
public Just(object content) { Content = content; }
public override string ToString() { return DynamicType.MplConcat3("(Just ", Content,")"); }
}
public class Left { // Left
public object Content;
public Left(object content) { Content = content; }
public override string ToString() { return DynamicType.MplConcat3("(Left ", Content,")"); }
}
public class Right { // Right
public object Content;
public Right(object content) { Content = content; }
public override string ToString() { return DynamicType.MplConcat3("(Right ", Content,")"); }
}
}
