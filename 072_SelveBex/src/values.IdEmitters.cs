/*
 * Dispatches on runtime tags to classify values, pick a conversion routine and emit identifiers as
 * strings or `ml:id` markup. Emitters are chained with `eBind`, which passes each emitted piece to
 * a function or closure that continues the output.
 */
using BrideTro = EfiSymbolicsMap;
using Mpl.Run;
namespace SelveBex {
  public partial class values {
    public static object is_log_op(object @as, object by) {
      // Tags 0, 1, 3 and 4 return null before the second argument is read. Tag 2, for example,
      // falls through to the range checks.
      switch (((Mpl.Run.Tag)@as).m_tag) {
        case 0:
        case 1:
        case 3:
        case 4: {
          return null;
        }
      }
      int byTag = ((Mpl.Run.Tag)by).m_tag;
      // Tags 133 to 144 are checked before the wider 0 to 315 range, so they return true instead
      // of null.
      if (byTag >= 133 && byTag <= 144) {
        return Mpl.Run.True.singleton;
      }
      if (byTag >= 0 && byTag <= 315) {
        return null;
      }
      // Any tag outside 0 to 315, including a negative one, counts as logical.
      return Mpl.Run.True.singleton;
    }
    public static object to_format(object @as, object by) {
      // Tag 0 converts with `to_axiom` and tags 2 to 4 return the value unchanged. Every other
      // tag, including 1, uses `to_mupad`.
      switch (((Mpl.Run.Tag)@as).m_tag) {
        case 0: {
          return BrideTro.values.to_axiom(null, by);
        }
        case 2:
        case 3:
        case 4: {
          return by;
        }
      }
      return BrideTro.values.to_mupad(null, by);
    }
    public static object emitAsXMLIdUnlabeled(object @as) {
      return emitTaggedInl("ml:id", null, emitString(@as));
    }
    public static object emitAsId(object @as, object by) {
      // The same four tags as in `is_log_op` emit the bare string. The other tags wrap it in
      // `ml:id`.
      switch (((Mpl.Run.Tag)@as).m_tag) {
        case 0:
        case 1:
        case 3:
        case 4: {
          return emitString(by);
        }
      }
      /* WRAP */ {
        object exp_2;
        exp_2 = VelriNix.values.labels_in_symbolics(null);
        // A non-null result adds a one-element list pairing "labels" with "*". Otherwise the
        // wrapper gets a null list.
        if (exp_2 != null) {
          return emitTaggedInl("ml:id", new Mpl.Run.Cons(new object[] {"labels", "*"}, /* nil */ null), emitString(by));
        }
      }
      return emitAsXMLIdUnlabeled(by);
    }
    public static object emitEmptyTag(object @as, object by) {
      // Both arguments go into `env0`, which the closure receives as its environment.
      object[] env0 = new object[] {@as, by};
      return eBind(emitString("<"), Mpl.Run.Function.closure(setFn2, env0, 2));
    }
    public static object ft(object[] env0, object by) {
      // `env0[0]` is emitted first, and `env0[1]` becomes the next closure's environment.
      object by1 = env0[1];
      return eBind(emitString(env0[0]), Mpl.Run.Function.closure(setFn1, by1, 2));
    }
    public static object fu(object @as, object by) {
      return eBind(emit_seq_map(emitAttr72, @as), setValue2);
    }
    public static object fv(object @as) {
      return eBind(emitString("/>"), setValue1);
    }
    /// <summary>
    /// The argument is ignored, and nothing is emitted.
    /// </summary>
    public static object fw(object @as) {
      return eempty(null);
    }
  }
}
