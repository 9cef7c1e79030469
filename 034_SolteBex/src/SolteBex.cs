/*
 * Declares small data records: three two-field Tag subclasses, a one-field Tag subclass and a
 * four-field ParserState. Each record's ToString builds its text by nesting MplConcat3 calls,
 * wrapping the type name and its fields, separated by spaces, in parentheses.
 */
using Mpl.Run;
using Mpl.TwoLevels;
using Mpl;
using Mpl.Lex;

namespace SolteBex {
public class SVec : Tag {
public object Field1;
public object Field2;
/// <summary>
/// The constructor passes the code 11 to the Tag base, while SVec1, SVec2 and SRaw pass 12, 13 and
/// 14, so each Tag subclass here carries its own number.
/// </summary>
public SVec(object @as, object by) : base(11) {
Field1 = @as;
Field2 = by;
}public override string ToString() {return @DynamicType.MplConcat3((object)@DynamicType.MplConcat3((object)"(SVec ", @Field1, (object)" "), @Field2, (object)")");}}


public class SVec1 : Tag {
public object Field1;
public object Field2;
public SVec1(object @as, object by) : base(12) {
Field1 = @as;
Field2 = by;
}public override string ToString() {return @DynamicType.MplConcat3((object)@DynamicType.MplConcat3((object)"(SVec1 ", @Field1, (object)" "), @Field2, (object)")");}}


public class SVec2 : Tag {
public object Field1;
public object Field2;
public SVec2(object @as, object by) : base(13) {
Field1 = @as;
Field2 = by;
}public override string ToString() {return @DynamicType.MplConcat3((object)@DynamicType.MplConcat3((object)"(SVec2 ", @Field1, (object)" "), @Field2, (object)")");}}


/// <summary>
/// This is the only Tag subclass here with a single field.
/// </summary>
public class SRaw : Tag {
public object Field1;
public SRaw(object @as) : base(14) {
Field1 = @as;
}public override string ToString() {return @DynamicType.MplConcat3((object)"(SRaw ", @Field1, (object)")");}}


/// <summary>
/// This type does not derive from Tag, so it gets no code. Its four fields are untyped objects that
/// the constructor assigns in argument order.
/// </summary>
public class ParserState {
public object Field1;
public object Field2;
public object Field3;
public object Field4;
public ParserState(object @as, object by, object ci, object cj) {
Field1 = @as;
Field2 = by;
Field3 = ci;
Field4 = cj;
}public override string ToString() {return @DynamicType.MplConcat3((object)@DynamicType.MplConcat3((object)@DynamicType.MplConcat3((object)@DynamicType.MplConcat3((object)"(ParserState ", @Field1, (object)" "), @Field2, (object)" "), @Field3, (object)" "), @Field4, (object)")");}}


}
#pragma warning disable 162
#pragma warning restore 219
