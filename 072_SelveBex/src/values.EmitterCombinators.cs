/*
 * Builds text emitters as closures. epusher wraps an operation object (return, bind, do-writer or
 * do-indent) in a closure, and eBind chains an emitter with a continuation function. Larger
 * emitters are therefore trees of such closures. Strings, brackets, quotes, attributes, tags,
 * delimited lists and indented blocks are composed from emitString, eBind and eempty. Small
 * continuation methods receive their captured values through object arrays in a fixed slot order.
 * Three helpers work on syntax nodes instead: separateProgramBar, partition and
 * destructure_lambda.
 */
namespace SelveBex {
  using System.IO;
  using Mpl.Run;

  public partial class values {
    /// <summary>
    /// Chooses by node tag whether a node needs Parens: tag 8 always gets them, tag 4 only when its
    /// head passes the checks below, and any other tag is returned unchanged.
    /// </summary>
    public static object separateProgramBar(object _star_)
    {
      switch ((_star_ as Mpl.Run.Tag).m_tag)
      {
      case 4:
        SolteBex.App app = (SolteBex.App)_star_;
        // A head whose tag is not 0 returns early, so the Literal cast below runs only on tag 0
        // heads.
        if ((app.Field1 as Mpl.Run.Tag).m_tag != 0)
          return _star_;
        SolteBex.Literal literal = (SolteBex.Literal)app.Field1;
        // Only an application whose head is a literal with tag 214 gets parenthesised; every other
        // application prints as is.
        if (((Mpl.Run.Tag)literal.Field1).m_tag != 214)
          return _star_;
        return new SolteBex.Parens(_star_);
      case 8:
        SolteBex.SPiecewise piecewise = (SolteBex.SPiecewise)_star_;
        return new SolteBex.Parens(_star_);
      default:
        return _star_;
      }
    }
    /// <summary>
    /// A null list gives null. Otherwise split_at yields a two-element array: its first half
    /// becomes one Cons cell, and its second half is partitioned again with the same _o_, building
    /// a list of successive pieces.
    /// </summary>
    public static object partition(object _o_, object _by_)
    {
      if (_by_ == null)
        return null;
      object[] halves = (object[])(MplPrelude.values.split_at(_o_, _by_));
      return new Mpl.Run.Cons(halves[0], partition(_o_, halves[1]));
    }
    public static object epusher(object _e_)
    {
      object _e29_ = (_e_);
      // Wraps the operation in a writerFn1 closure so it can be passed wherever other emitters are
      // expected.
      return Mpl.Run.Function.closure<object>(writerFn1, _e29_, 2);
    }
    public static object eo(object _x_, object _xs_)
    {
      return new Mpl.Run.Cons( _x_, _xs_);
    }
    public static object eempty(object _x_)
    {
      // An emitter that writes nothing and yields _x_. The combinators below use eempty(null) to
      // end a chain or to stand in for an empty list.
      return epusher(new OP_EM_RETURN(_x_));
    }
    public static object efunc(object _e_)
    {
      // Identity; eq relies on this to return the function's result as is.
      object _e32_ = (_e_);
      return (_e32_);
    }
    /// <summary>
    /// Stores _f_ in slot 0 and the emitter in slot 1 of the array captured by the writerFn3
    /// closure.
    /// </summary>
    public static object eBind(object _e_, object _f_)
    {
      object _e36_ = (_e_);
      object[] pair = new object[]{_f_, _e36_};
      return Mpl.Run.Function.closure<object[]>(writerFn3, pair, 2);
    }
    public static object ep(object[] _ef_, object _e_)
    {
      object _e36_ = _ef_[0];
      object _f_ = _ef_[1];
      // Wraps slot 0 in a writerFn2 closure inside an OP_EM_BIND, conses that operation onto _e_,
      // and calls slot 1 with the resulting cell.
      return ((Mpl.Run.Function)_f_).Call_1<object, object>(new Mpl.Run.Cons(new OP_EM_BIND(Mpl.Run.Function.closure<object>(writerFn2, _e36_, 2)), _e_));
    }
    public static object eq(object _f_, object _e_)
    {
      object _f41_ = (_f_);
      return efunc(((Mpl.Run.Function)_f41_).Call_1<object, object>(_e_));
    }
    /// <summary>
    /// Runs _l_ first, then continues through writerFn6 with the middle and right emitters captured
    /// in that order.
    /// </summary>
    public static object eBracketed(object _l_, object _m_, object _r_)
    {
      object[] middleRight = new object[]{_m_, _r_};
      return eBind(_l_, Mpl.Run.Function.closure<object[]>(writerFn6, middleRight, 2));
    }
    public static object er(object[] _lmr_, object _e_)
    {
      object _r_ = _lmr_[1];
      // Binds slot 0, the middle emitter, and keeps slot 1 for writerFn5.
      return eBind(_lmr_[0], Mpl.Run.Function.closure<object>(writerFn5, _r_, 2));
    }
    public static object es(object _e_, object _s_)
    {
      object _s_1_ = (_s_);
      // Runs _e_, then continues through writerFn4 with _s_ captured.
      return eBind(_e_, Mpl.Run.Function.closure<object>(writerFn4, _s_1_, 2));
    }
    public static object et(object _e_, object _a_)
    {
      return eempty(_e_);
    }
    public static object eDoWriter(object _w_)
    {
      return epusher(new OP_EM_DO_WRITER(_w_));
    }
    /// <summary>
    /// A null target writes nothing and returns null. Otherwise _s_ is written to the Just's
    /// TextWriter, and a new Just around that same writer is returned.
    /// </summary>
    public static object write(object _s_, object _t_)
    {
      if (_t_ == null)
        return _t_;
      MplPrelude.Just just = (MplPrelude.Just)(_t_);
      ((TextWriter)just.Field1).Write((string)(_s_));
      return new MplPrelude.Just(just.Field1);
    }
    public static object emitString(object _s_)
    {
      // Applies write52 to _s_ to get a writer action, runs it as a do-writer operation, and binds
      // writerValue as the continuation.
      return eBind(eDoWriter(((Mpl.Run.Function)write52).Call_1<object, object>(_s_)), writerValue);
    }
    public static object eu(object _x_)
    {
      return eempty(null);
    }
    public static object emitSquareBracketed(object _x_)
    {
      return eBracketed(emitString("["), _x_, emitString("]"));
    }
    public static object eDoIndent(object _e_)
    {
      return epusher(new OP_EM_DO_INDENT(_e_));
    }
    public static object ev(object _i_)
    {
      return (_i_);
    }
    public static object ew(object _e_)
    {
      // Ignores _e_ and binds eGetIndent to indentAction.
      return eBind(eGetIndent, indentAction);
    }
    public static object ex(object _i_)
    {
      // Writes as many spaces as the indent value: 4 gives four spaces and 0 gives an empty
      // string.
      int _n_ = (int)(_i_);
      return emitString(new string(' ', _n_));
    }
    /// <summary>
    /// Tags 0, 1 and 4 separate items with a comma, tag 2 with a newline, and any other tag with a
    /// single space.
    /// </summary>
    public static object delimiter(object _x_)
    {
      switch ((_x_ as Mpl.Run.Tag).m_tag)
      {
      case 0:
      case 1:
      case 4:
        return emitString(",");
      case 2:
        return emitNewline;
      default:
        return emitString(" ");
      }
    }
    public static object eTwo(object _e_, object _s_)
    {
      object _s_51_ = (_s_);
      // Runs _e_, then continues through emitFn1 with _s_ captured.
      return eBind(_e_, Mpl.Run.Function.closure<object>(emitFn1, _s_51_, 2));
    }
    public static object ey(object _e_, object _x_)
    {
      return (_e_);
    }
    /// <summary>
    /// An empty list gives eempty(null). Otherwise _e_ is applied to the head and the result is
    /// bound. _e_ and the tail go to emitFn2, and ez restarts the walk on that tail.
    /// </summary>
    public static object emit_seq_map(object _e_, object _l_)
    {
      if (_l_ == null)
        return eempty(null);
      Mpl.Run.Cons cell = (Mpl.Run.Cons)(_l_);
      object[] rest = new object[]{_e_, cell.Field2};
      return eBind(((Mpl.Run.Function)_e_).Call_1<object, object>(cell.Field1), Mpl.Run.Function.closure<object[]>(emitFn2, rest, 2));
    }
    public static object ez(object[] _efxs_, object _e_)
    {
      return emit_seq_map(_efxs_[0], _efxs_[1]);
    }
    /// <summary>
    /// The first element is emitted with _e0_ alone, and each later element goes through the
    /// emitFn4 closure over {_e0_, _e1_}. This is what places _e1_ between items.
    /// </summary>
    public static object eDelimitedMap(object _e0_, object _l_, object _e1_)
    {
      if (_l_ == null)
        return eempty(null);
      Mpl.Run.Cons cell = (Mpl.Run.Cons)(_l_);
      object[] emitters = new object[]{_e0_, _e1_};
      return eTwo(((Mpl.Run.Function)_e0_).Call_1<object, object>(cell.Field1), emit_seq_map(Mpl.Run.Function.closure<object[]>(emitFn4, emitters, 2), cell.Field2));
    }
    public static object fa(object[] _efe01_, object _e_)
    {
      // Binds the delimiter in slot 1 first, then hands {element, _e0_} to emitFn3, so each later
      // element is preceded by a delimiter.
      object[] pair = new object[]{(_e_), _efe01_[0]};
      return eBind(_efe01_[1], Mpl.Run.Function.closure<object[]>(emitFn3, pair, 2));
    }
    public static object fb(object[] _fee_, object _fe_)
    {
      object _e1_ = _fee_[1];
      // Applies the element emitter in slot 1 to the element in slot 0.
      return ((Mpl.Run.Function)_e1_).Call_1<object, object>(_fee_[0]);
    }
    public static object eDelimited(object _l_, object _e_)
    {
      return eDelimitedMap(identity45, _l_, _e_);
    }
    public static object emitSequence(object _x_, object _l_)
    {
      // The separator is picked from _x_'s tag by delimiter.
      return eDelimited(_l_, delimiter(_x_));
    }
    public static object emitParenthesized(object _x_)
    {
      return eBracketed(emitString("("), _x_, emitString(")"));
    }
    public static object eThree(object _e_, object _s_, object _t_)
    {
      return eTwo(eTwo(_e_, _s_), _t_);
    }
    /// <summary>
    /// Produces a parenthesised form: the name, a space, then _e_.
    /// </summary>
    public static object emitWrapped(object _a_, object _e_)
    {
      return emitParenthesized(eThree(emitString(_a_), emitString(" "), _e_));
    }
    public static object emitCloseTag(object _s_)
    {
      object _s_79_ = (_s_);
      // Writes "</" and then, through fc and fd, the tag name and the closing ">".
      return eBind(emitString("</"), Mpl.Run.Function.closure<object>(emitFn5, _s_79_, 2));
    }
    public static object fc(object _s_, object _e_)
    {
      return eBind(emitString(_s_), emitValue2);
    }
    public static object fd(object _e_)
    {
      return eBind(emitString(">"), emitValue1);
    }
    public static object fe(object _s_)
    {
      return eempty(null);
    }
    public static object emitQuoted(object _s_)
    {
      object _s_87_ = (_s_);
      // Writes an opening quote, then ff runs the captured emitter and fg writes the closing
      // quote. fk shows that the argument is an emitter, not raw text.
      return eBind(emitString("\""), Mpl.Run.Function.closure<object>(emitFn7, _s_87_, 2));
    }
    public static object ff(object _e_, object _s_)
    {
      return eBind(_e_, emitValue3);
    }
    public static object fg(object _s_)
    {
      object _s_93_ = (_s_);
      return eBind(emitString("\""), Mpl.Run.Function.closure<object>(emitFn6, _s_93_, 2));
    }
    public static object fh(object _e_, object _s_)
    {
      return eempty(_e_);
    }
    public static object emitAttr(object _kv_)
    {
      // Expects a two-element key/value array. After the leading space, fi writes the key, fj the
      // "=", and fk the quoted value, giving for example id="x".
      object[] _kv_100_ = (object[])(_kv_);
      object[] pair = new object[]{_kv_100_[0], _kv_100_[1]};
      return eBind(emitString(" "), Mpl.Run.Function.closure<object[]>(emitFn10, pair, 2));
    }
    public static object fi(object[] _skv_, object _e_)
    {
      object _kv_ = _skv_[1];
      return eBind(emitString(_skv_[0]), Mpl.Run.Function.closure<object>(emitFn9, _kv_, 2));
    }
    public static object fj(object _kv_, object _s_)
    {
      object _kv_110_ = (_kv_);
      return eBind(emitString("="), Mpl.Run.Function.closure<object>(emitFn8, _kv_110_, 2));
    }
    public static object fk(object _v_, object _s_)
    {
      return eBind(emitQuoted(emitString(_v_)), emitValue4);
    }
    public static object fl(object _kv_)
    {
      return eempty(null);
    }
    public static object emitOpenTag(object _a_, object _kvs_)
    {
      // Writes "<", then fm writes the tag name, fn each attribute through emitAttr72, and fo the
      // closing ">". A null attribute list adds nothing, because emit_seq_map stops at null.
      object[] pair = new object[]{_a_, _kvs_};
      return eBind(emitString("<"), Mpl.Run.Function.closure<object[]>(emitFn12, pair, 2));
    }
    public static object fm(object[] _as_, object _e_)
    {
      object _kvs_ = _as_[1];
      return eBind(emitString(_as_[0]), Mpl.Run.Function.closure<object>(emitFn11, _kvs_, 2));
    }
    public static object fn(object _kvs_, object _e_)
    {
      return eBind(emit_seq_map(emitAttr72, _kvs_), emitValue6);
    }
    public static object fo(object _e_)
    {
      return eBind(emitString(">"), emitValue5);
    }
    public static object fp(object _e_)
    {
      return eempty(null);
    }
    public static object emitTaggedInl(object _a_, object _kvs_, object _e_)
    {
      return eBracketed(emitOpenTag(_a_, _kvs_), _e_, emitCloseTag(_a_));
    }
    public static object fq(object _a_)
    {
      // fq and fr subtract or add 1 to an integer through the prelude arithmetic.
      return MplPrelude.values.SubtractInts(_a_, 1);
    }
    public static object fr(object _a_)
    {
      return MplPrelude.values.AddInts(_a_, 1);
    }
    public static object eIndented(object _e_)
    {
      // Raises the indent and starts a new line before _e_, then lowers the indent and starts a
      // new line after it.
      return eBracketed(eTwo(eIndentUp, emitNewline), _e_, eTwo(eIndentDown, emitNewline));
    }
    public static object emitTagged(object _a_, object _kvs_, object _e_)
    {
      return emitTaggedInl(_a_, _kvs_, eIndented(_e_));
    }
    /// <summary>
    /// Uses the same tag groups as delimiter. Tags 0, 1 and 4 get square brackets, tag 2 an
    /// ml:sequence element, and other tags a "(list ...)" form. The last two pass a singleton as
    /// the delimiter selector.
    /// </summary>
    public static object emitList(object _l_, object _e_)
    {
      switch ((_l_ as Mpl.Run.Tag).m_tag)
      {
      case 0:
      case 1:
      case 4:
        return emitSquareBracketed(emitSequence(_l_, _e_));
      case 2:
        return emitTagged("ml:sequence", null, emitSequence(DorroNia.XML.singleton, _e_));
      default:
        return emitWrapped("list", emitSequence(DorroNia.RL.singleton, _e_));
      }
    }
    public static object destructure_lambda(object _efm_)
    {
      object _e_ = (_efm_);
      // SLam yields its two fields. NLam yields its second field paired with the result of calling
      // its first field on that second field.
      switch ((_efm_ as Mpl.Run.Tag).m_tag)
      {
      case 5:
        SolteBex.SLam simpleLambda = (SolteBex.SLam)(_e_);
        return new object[]{simpleLambda.Field1, simpleLambda.Field2};
      case 10:
        SolteBex.NLam namedLambda = (SolteBex.NLam)(_e_);
        object[] result = new object[2];
        result[0] = namedLambda.Field2;
        object _f_ = namedLambda.Field1;
        result[1] = ((Mpl.Run.Function)_f_).Call_1<object, object>(namedLambda.Field2);
        return result;
      default:
        // Only SLam (tag 5) and NLam (tag 10) can be split; any other node raises an emission
        // failure instead of returning a pair.
        return Mpl.Run.AppException.Raise("emission failure: not lambda");
      }
    }
  }

}
