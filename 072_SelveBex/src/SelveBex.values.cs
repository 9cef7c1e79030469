/*
 * Builds MathML-style XML for Leibniz derivatives, convolutions, limits and range products.
 * Derivatives go through a chain: Analyze sends identifier literals to Dispatch and everything
 * else to WithInit. Dispatch uses freeOf to choose between WithInit and Simple. WithInit and
 * Simple first turn `by` into a one-parameter SLam, calling asLam and retrying if it is not one.
 */
using Mpl;
using Mpl.Run;

namespace SelveBex {
  public partial class values {
    public static object emitXMLDerivLeibnizAnalyze(object @as, object by, object @do) {
      // Only a Literal wrapping an Id or LabeledId takes the dispatch path; any other @do is bound
      // to a local first.
      SolteBex.Literal literal = @do as SolteBex.Literal;
      if (literal != null && (literal.Field1 is DorroNia.Id || literal.Field1 is DorroNia.LabeledId)) {
        return SelveBex.values.emitXMLDerivLeibnizDispatch(@as, by, @do);
      }
      return SelveBex.values.emitXMLDerivLeibnizWithInit(@as, by, @do);
    }
    public static object emitXMLDerivLeibnizDispatch(object @as, object by, object @do) {
      object scrutinee_0_4 = SolteBex.values.freeOf(@do, by);
      // A null from freeOf sends the case to the local-binding form; any other result lets Simple
      // emit a bare derivative of the lambda adjusted by fixLambda.
      if (scrutinee_0_4 is null) {
        return SelveBex.values.emitXMLDerivLeibnizWithInit(@as, by, @do);
      } else {
        return SelveBex.values.emitXMLDerivLeibnizSimple(@as, SelveBex.values.fixLambda(by, @do));
      }
    }
    public static object emitXMLDerivLeibnizWithInit(object @as, object by, object @do) {
      SolteBex.SLam slam = by as SolteBex.SLam;
      // The guard accepts an SLam whose parameter list is a Cons with no second cell, that is,
      // exactly one parameter.
      if (slam != null && slam.Field1 != null && ((Cons)slam.Field1).Field2 == null) {
        // The gensym names a local that holds @do, so the recursive emitXMLDerivLeibniz call
        // receives a symbol instead of the original expression.
        object gensymed_5_5 = SelveBex.values.gensymFor(by, "mc_x");
        return SelveBex.values.emitTagged("ml:program", null, SelveBex.values.emitSequence(DorroNia.XML.singleton, new Cons(SelveBex.values.emitTagged("ml:localDefine", null, SelveBex.values.emitExprSeq(DorroNia.XML.singleton, new Cons(gensymed_5_5, new Cons((@do), null)))), new Cons(SelveBex.values.emitXMLDerivLeibniz(@as, by, gensymed_5_5), null))));
      }
      return SelveBex.values.emitXMLDerivLeibnizWithInit((@as), SelveBex.values.asLam((by)), (@do));
    }
    public static object emitXMLDerivLeibnizSimple(object @as, object by) {
      SolteBex.SLam slam = by as SolteBex.SLam;
      if (slam != null && slam.Field1 != null && ((Cons)slam.Field1).Field2 == null) {
        // The degree element is built on every call, but it is emitted only when showDegree is
        // non-null.
        object scrutinee_5_6 = SelveBex.values.emitTagged("ml:degree", null, SelveBex.values.emitExprSeq(DorroNia.XML.singleton, new Cons((@as), null)));
        SolteBex.Literal literal = @as as SolteBex.Literal;
        DorroNia.ITok itok = (literal != null) ? literal.Field1 as DorroNia.ITok : null;
        object showDegree;
        if (itok != null) {
          // A numeric degree literal is compared with 1 here; any other degree expression falls
          // back to hl(null).
          showDegree = MplPrelude.values.IsGreater(itok.Field1, 1);
        } else {
          showDegree = SelveBex.values.hl(null);
        }
        object degreeSeq = (showDegree == null) ? null : new Cons((scrutinee_5_6), null);
        return SelveBex.values.emitTagged("ml:apply", null, SelveBex.values.emitSequence(DorroNia.XML.singleton, new Cons(SelveBex.values.emitEmptyTag("ml:derivative", null), MplPrelude.values.Append(new Cons(SelveBex.values.emitXMLLam((by)), null), degreeSeq))));
      }
      return SelveBex.values.emitXMLDerivLeibnizSimple(@as, SelveBex.values.asLam((by)));
    }
    public static object emitXMLConvolveLinear(object @as, object by) {
      return SelveBex.values.emitXMLConvolveAnyTwo((@as), (by), 0);
    }
    public static object emitXMLConvolveCircular(object @as, object by) {
      return SelveBex.values.emitXMLConvolveAnyTwo((@as), (by), 1);
    }
    public static object emitXMLConvolveAnyTwo(object @as, object by, object @do) {
      // The type attribute is added only when IsEqual(@do, 0) returns null, so the circular call
      // (1) gets type "1" and the linear call (0) gets none.
      object attributes = (MplPrelude.values.IsEqual((@do), 0) == null) ? new Cons(new [] { "type", ((Function)ObriDex.values.int_to_str).Call_1<object, object>((@do)) }, null) : null;
      return SelveBex.values.emitTagged("ml:apply", null, SelveBex.values.emitSequence(DorroNia.XML.singleton, new Cons(SelveBex.values.emitEmptyTag("ml:convolve", (attributes)), new Cons(SelveBex.values.emitExpr(DorroNia.XML.singleton, (@as)), new Cons(SelveBex.values.emitExpr(DorroNia.XML.singleton, (by)), null)))));
    }
    public static object emitXMLLimit(object @as, object by, object @do) {
      // @as is the attribute list of the limit tag, followed by the lambda and then the
      // expression.
      return SelveBex.values.emitTagged("ml:apply", null, SelveBex.values.emitSequence(DorroNia.XML.singleton, new Cons(SelveBex.values.emitEmptyTag("ml:limit", (@as)), new Cons(SelveBex.values.emitXMLLam((by)), new Cons(SelveBex.values.emitExpr(DorroNia.XML.singleton, (@do)), null)))));
    }
    public static object emitRangeProd(object @as, object by) {
      // This shares the range-accumulation builder and supplies only the product tag.
      return SelveBex.values.emitRangeAccumInternal("ml:product", (@as), (by));
    }
  }
}
