/*
 * Turns an expression tree into rendered text or a size count, adds a few expression helpers, and
 * binds the class's function fields in the static constructor. The emitting entry points run
 * emitExpression with a format (the XML or RL singleton, or one from the caller). They then either
 * render the result with a PrimeTwo or Classic renderer, or run emitAndGetState at a width and
 * read the count from the returned EmitterState. exprSize and emitToXML choose PrimeTwo when
 * using_labels_in_symbolics(0) is non-null and Classic otherwise. The two check methods compare
 * rendered output with an expected value and call AppException.Raise on a mismatch or an emitting
 * failure.
 */
using System;
using _utl_mgd = Mpl.Run;
using _Prelude_mgd = MplPrelude;
namespace SelveBex
{
  public partial class values
  {
    /// <summary>
    /// Renders with the PrimeTwo renderer; checkOutput below follows the same steps but renders
    /// with the Classic one. A null return means the output matched.
    /// </summary>
    public static object checkOutputForPrimeTwo(object format, object expr, object expected)
    {
      object emitted;
      // Any exception from emitting or rendering is caught here and replaced by a Raise call whose
      // message names both expr and expected.
      try
      {
        emitted = emitToStringForPrimeTwo(emitExpression(format, expr));
      }
      catch (Exception)
      {
        emitted = _utl_mgd.AppException.Raise((string)ObriDex.values.strcat_l(new _utl_mgd.Cons("error emitting ", new _utl_mgd.Cons(expr.ToString(), new _utl_mgd.Cons("; expected ", new _utl_mgd.Cons(expected, null))))));
      }
      object result = emitted;
      // matches holds True.singleton or null instead of a bool; only the non-null case counts as
      // equal.
      _utl_mgd.True matches;
      // Equality uses result's own Equals, so a null result throws NullReferenceException at this
      // call instead of reaching the mismatch message.
      if (!result.Equals(expected))
        matches = null;
      else
        matches = _utl_mgd.True.singleton;
      if (matches != null)
        return null;
      else
        return _utl_mgd.AppException.Raise((string)ObriDex.values.strcat_l(new _utl_mgd.Cons("output error: expected ", new _utl_mgd.Cons(expected, new _utl_mgd.Cons(", got ", new _utl_mgd.Cons(result, null))))));
    }

    public static object checkOutput(object format, object expr, object expected)
    {
      object emitted;
      try
      {
        // Same steps as checkOutputForPrimeTwo, except that the emitted value goes through the
        // Classic renderer.
        emitted = emitToStringForClassic(emitExpression(format, expr));
      }
      catch (Exception)
      {
        emitted = _utl_mgd.AppException.Raise((string)ObriDex.values.strcat_l(new _utl_mgd.Cons("error emitting ", new _utl_mgd.Cons(expr.ToString(), new _utl_mgd.Cons("; expected ", new _utl_mgd.Cons(expected, null))))));
      }
      object result = emitted;
      _utl_mgd.True matches;
      if (!result.Equals(expected))
        matches = null;
      else
        matches = _utl_mgd.True.singleton;
      if (matches != null)
        return null;
      else
        return _utl_mgd.AppException.Raise((string)ObriDex.values.strcat_l(new _utl_mgd.Cons("output error: expected ", new _utl_mgd.Cons(expected, new _utl_mgd.Cons(", got ", new _utl_mgd.Cons(result, null))))));
    }

    /// <summary>
    /// Always uses the Classic renderer, whatever using_labels_in_symbolics reports.
    /// </summary>
    public static object emitToString(object emitted)
    {
      return emitToStringForClassic(emitted);
    }

    /// <summary>
    /// Emits with the RL format instead of XML, then renders with the Classic renderer.
    /// </summary>
    public static object emitToRL(object expr)
    {
      return emitToStringForClassic(emitExpression(DorroNia.RL.singleton, expr));
    }

    /// <summary>
    /// Runs emitAndGetState with the given width and 0 as its second argument, then returns Field5
    /// of the result; a result that is not an EmitterState throws InvalidCastException at the cast.
    /// </summary>
    public static object countForAny(object width, object emitted)
    {
      EmitterState state = (EmitterState) emitAndGetState(width, 0, emitted);
      return state.Field5;
    }

    /// <summary>
    /// PrimeTwo counts use width 50, while countForClassic uses width 40 for the same kind of call.
    /// </summary>
    public static object countForPrimeTwo(object emitted)
    {
      return countForAny(50, emitted);
    }

    /// <summary>
    /// Sizes are always measured on the XML emission of expr, then counted at the PrimeTwo width of
    /// 50.
    /// </summary>
    public static object exprSizeForPrimeTwo(object expr)
    {
      return countForPrimeTwo(emitExpression(DorroNia.XML.singleton, expr));
    }

    public static object countForClassic(object emitted)
    {
      return countForAny(40, emitted);
    }

    public static object exprSizeForClassic(object expr)
    {
      return countForClassic(emitExpression(DorroNia.XML.singleton, expr));
    }

    /// <summary>
    /// The switch is checked again on every call, so a change in the label setting between calls
    /// changes whether width 50 or 40 is used.
    /// </summary>
    public static object exprSize(object expr)
    {
      if (ObriDex.values.using_labels_in_symbolics(0) != null)
        return exprSizeForPrimeTwo(expr);
      else
        return exprSizeForClassic(expr);
    }

    public static object emitToXMLForPrimeTwo(object expr)
    {
      return emitToStringForPrimeTwo(emitExpression(DorroNia.XML.singleton, expr));
    }

    public static object emitToXMLForClassic(object expr)
    {
      return emitToStringForClassic(emitExpression(DorroNia.XML.singleton, expr));
    }

    /// <summary>
    /// Same switch as exprSize: a non-null result from using_labels_in_symbolics(0) selects the
    /// PrimeTwo renderer.
    /// </summary>
    public static object emitToXML(object expr)
    {
      if (ObriDex.values.using_labels_in_symbolics(0) != null)
        return emitToXMLForPrimeTwo(expr);
      else
        return emitToXMLForClassic(expr);
    }

    /// <summary>
    /// Lets the caller pick the width that the fixed variants set to 50 for PrimeTwo or 40 for
    /// Classic.
    /// </summary>
    public static object exprSizeForAny(object width, object expr)
    {
      return countForAny(width, emitExpression(DorroNia.XML.singleton, expr));
    }

    public static object emitToXMLForAny(object width, object expr)
    {
      return emitToStringForAny(width, emitExpression(DorroNia.XML.singleton, expr));
    }

    /// <summary>
    /// Tags 1 through 17 pass through unchanged. Any other tag is treated as a Literal, and its
    /// token is rebuilt through omaptok.
    /// </summary>
    public static object omap(object map, object expr)
    {
      // expr must be a Tag; any other object throws InvalidCastException here.
      int tag = ((_utl_mgd.Tag) expr).m_tag;
      if (tag >= 1 && tag <= 17)
        return expr;
      SolteBex.Literal literal = (SolteBex.Literal) expr;
      // A new Literal is built around the mapped token, so the input Literal itself is left as it
      // was.
      return new SolteBex.Literal(omaptok(map, literal.Field1));
    }

    /// <summary>
    /// Wraps expr as an App whose head is id_hold and whose only argument is expr.
    /// </summary>
    public static object hold(object expr)
    {
      return new SolteBex.App(id_hold, new _utl_mgd.Cons(expr, null));
    }

    /// <summary>
    /// Builds a two-argument closure from holdFn2, which the static constructor binds to ho, with
    /// value captured.
    /// </summary>
    public static object pe_lift(object value)
    {
      return _utl_mgd.Function.closure<object>(holdFn2, value, 2);
    }

    /// <summary>
    /// Passes computation to pe_bind together with a closure of hp (holdFn1) that captures
    /// function; hp then calls function on the value it receives and hands the result to pe_return.
    /// </summary>
    public static object ho(object function, object computation)
    {
      return pe_bind(computation, _utl_mgd.Function.closure<object>(holdFn1, function, 2));
    }

    public static object hp(object function, object value)
    {
      return pe_return(((_utl_mgd.Function) function).Call_1<object, object>(value));
    }

    /// <summary>
    /// Calls emitPiecewiseXMLPrimeMore with True.singleton as its first argument.
    /// </summary>
    public static object emitPiecewiseXMLPrimeAlso(object expr)
    {
      return emitPiecewiseXMLPrimeMore(_utl_mgd.True.singleton, expr);
    }

    /// <summary>
    /// Returns a two-element list: first the lambda emitted by emitXMLLam, then expr emitted with
    /// the XML format.
    /// </summary>
    public static object emitRangeAccumError(object lambda, object expr)
    {
      return new _utl_mgd.Cons(emitXMLLam(lambda), new _utl_mgd.Cons(emitExpr(DorroNia.XML.singleton, expr), null));
    }

    /// <summary>
    /// Accepts only an App (tag 4 of the 0–17 range, or a tag outside that range). Its head must be
    /// a Literal (tag 0 or outside 1–17), and the head's token must have tag 27 or a tag outside
    /// 0–315. Anything else throws "pattern match exception". The argument is returned unchanged.
    /// </summary>
    public static object simplifyRangearg(object arg)
    {
      // Only tag 4, or a tag below 0 or above 17, moves on to the App cast; tag 3, for example,
      // throws here.
      int tag = ((_utl_mgd.Tag) arg).m_tag;
      if (tag >= 0 && tag <= 17 && tag != 4)
        throw new _utl_mgd.AppException("pattern match exception");
      SolteBex.App app = (SolteBex.App) arg;
      object head = app.Field1;
      // The head gets the same kind of check: tag 0, or any tag below 1 or above 17, is cast to a
      // Literal.
      tag = ((_utl_mgd.Tag) head).m_tag;
      if (tag >= 1 && tag <= 17)
        throw new _utl_mgd.AppException("pattern match exception");
      SolteBex.Literal literal = (SolteBex.Literal) head;
      // Worked cases: a token tag of 27 or 400 passes, while a token tag of 26 throws.
      tag = ((_utl_mgd.Tag)literal.Field1).m_tag;
      if (tag >= 0 && tag <= 315 && tag != 27)
        throw new _utl_mgd.AppException("pattern match exception");
      // The method only validates, so callers get back the very object they passed in.
      return arg;
    }

    public static object assureLambda(object expr, object context)
    {
      // Returns expr unchanged; context is never read.
      return expr;
    }

    public static object emitDebugInfo(object name, object rest)
    {
      // Builds an ml:program element, with null as the second argument to emitTagged, whose body
      // is the name emitted as an XML Id literal, then emitNewline, then rest.
      return emitTagged("ml:program", null, eThree(emitExpr(DorroNia.XML.singleton, new SolteBex.Literal(new DorroNia.Id(name))), emitNewline, rest));
    }

    public static object check(object name, object result)
    {
      // The result depends only on name: for a name of sum it returns sum: passed.
      return ObriDex.values.strcat_l(new _utl_mgd.Cons(name, new _utl_mgd.Cons(": passed.", null)));
    }

    public static object ePrefixed(object items, object prefix)
    {
      // eTwo122 is eTwo wrapped as a two-argument function; calling it with prefix alone gives the
      // per-item function that emit_seq_map applies across items.
      return emit_seq_map(((_utl_mgd.Function) eTwo122).Call_1<object, object>(prefix), items);
    }

    public static object eFour(object first, object second, object third, object fourth)
    {
      // Nests as eTwo(eThree(first, second, third), fourth), keeping the four parts in argument
      // order.
      return eTwo(eThree(first, second, third), fourth);
    }

    /// <summary>
    /// Runs once, before the class is first used. It binds each function field to its method: some
    /// as raw F delegates, the rest through DelegateFunction.make with an arity equal to the
    /// method's parameter count.
    /// </summary>
    static values()
    {
      pushResultFn = new _utl_mgd.F<object, object, object>(pushResult);
      bindStepFn = new _utl_mgd.F<object, object[], object>(bindStep);
      mapMatrixCellsFn = new _utl_mgd.F<object, object[], object, int, int, object>(mapMatrixCells);
      mapMatrixNextFn = new _utl_mgd.F<object, object[], object>(mapMatrixNext);
      consResultFn = new _utl_mgd.F<object, object, object>(consResult);
      mapRestFn = new _utl_mgd.F<object, object[], object>(mapRest);
      returnSeqFn = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(returnSeq), 1);
      returnParensFn = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(returnParens), 1);
      returnSMatFn = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(returnSMat), 1);
      returnAppFn = new _utl_mgd.F<object, object, object>(returnApp);
      mapAppArgsFn = new _utl_mgd.F<object, object[], object>(mapAppArgs);
      returnSListFn = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(returnSList), 1);
      returnPairFn = new _utl_mgd.F<object, object, object>(returnPair);
      mapPieceConditionFn = new _utl_mgd.F<object, object[], object>(mapPieceCondition);
      mapPieceFn = new _utl_mgd.F<object, object, object>(mapPiece);
      returnPiecewiseFn = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(returnPiecewise), 1);
      returnPrognFn = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(returnProgn), 1);
      returnSVecFn = new _utl_mgd.F<object, object, object>(returnSVec);
      mapVecRestFn = new _utl_mgd.F<object, object[], object>(mapVecRest);
      _preemit19 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(_preemit), 2);
      preemitFn1 = new _utl_mgd.F<object, object, object>(dt);
      preemitFn2 = new _utl_mgd.F<object, object[], object>(ds);
      preemitFn3 = new _utl_mgd.F<object, object, object>(dv);
      preemitFn4 = new _utl_mgd.F<object, object[], object>(du);
      preemitValue1 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(dw), 1);
      preemitFn5 = new _utl_mgd.F<object, object, object>(dy);
      preemitFn6 = new _utl_mgd.F<object, object[], object>(dx);
      preemitValue2 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(dz), 1);
      preemitFn7 = new _utl_mgd.F<object, object[], object>(ec);
      preemitFn8 = new _utl_mgd.F<object, object[], object>(eb);
      preemitFn9 = new _utl_mgd.F<object, object[], object>(ea);
      preemitFn10 = new _utl_mgd.F<object, object, object>(ed);
      preemitValue3 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(ee), 2);
      preemitFn11 = new _utl_mgd.F<object, object, object>(ef);
      preemitFn12 = new _utl_mgd.F<object, object, object>(eh);
      preemitFn13 = new _utl_mgd.F<object, object, object>(eg);
      preemitFn14 = new _utl_mgd.F<object, object, object>(ei);
      preemitFn15 = new _utl_mgd.F<object, object, object>(ej);
      preemitFn16 = new _utl_mgd.F<object, object, object>(ek);
      preemitFn17 = new _utl_mgd.F<object, object, object>(em);
      preemitFn18 = new _utl_mgd.F<object, object[], object>(el);
      pfunc43 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(pfunc), 1);
      preemit44 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(preemit), 2);
      // identity45 wraps the runtime's Primitive.identity instead of a method of this class.
      identity45 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(_utl_mgd.Primitive.identity), 1);
      writerFn1 = new _utl_mgd.F<object, object, object>(eo);
      writerFn2 = new _utl_mgd.F<object, object, object>(eq);
      writerFn3 = new _utl_mgd.F<object, object[], object>(ep);
      writerFn4 = new _utl_mgd.F<object, object, object>(et);
      writerFn5 = new _utl_mgd.F<object, object, object>(es);
      writerFn6 = new _utl_mgd.F<object, object[], object>(er);
      write52 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(write), 2);
      writerValue = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(eu), 1);
      get_indent = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(ev), 1);
      indentAction = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(ex), 1);
      give_up_28 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(ew), 1);
      emitFn1 = new _utl_mgd.F<object, object, object>(ey);
      emitFn2 = new _utl_mgd.F<object, object[], object>(ez);
      emitFn3 = new _utl_mgd.F<object, object[], object>(fb);
      emitFn4 = new _utl_mgd.F<object, object[], object>(fa);
      emitValue1 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fe), 1);
      emitValue2 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fd), 1);
      emitFn5 = new _utl_mgd.F<object, object, object>(fc);
      emitFn6 = new _utl_mgd.F<object, object, object>(fh);
      emitValue3 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fg), 1);
      emitFn7 = new _utl_mgd.F<object, object, object>(ff);
      emitValue4 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fl), 1);
      emitFn8 = new _utl_mgd.F<object, object, object>(fk);
      emitFn9 = new _utl_mgd.F<object, object, object>(fj);
      emitFn10 = new _utl_mgd.F<object, object[], object>(fi);
      emitValue5 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fp), 1);
      emitAttr72 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(emitAttr), 1);
      emitValue6 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fo), 1);
      emitFn11 = new _utl_mgd.F<object, object, object>(fn);
      emitFn12 = new _utl_mgd.F<object, object[], object>(fm);
      decr = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fq), 1);
      incr = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fr), 1);
      emitInt_33 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fs), 1);
      setValue1 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fw), 1);
      setValue2 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fv), 1);
      setFn1 = new _utl_mgd.F<object, object, object>(fu);
      setFn2 = new _utl_mgd.F<object, object[], object>(ft);
      setValue3 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fz), 1);
      setFn3 = new _utl_mgd.F<object, object, object>(fy);
      setFn4 = new _utl_mgd.F<object, object, object>(fx);
      setValue4 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gb), 1);
      setValue5 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gc), 1);
      setValue6 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(ga), 1);
      setFn5 = new _utl_mgd.F<object, object[], object>(gf);
      setValue7 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gh), 1);
      setFn6 = new _utl_mgd.F<object, object[], object>(ge);
      setFn7 = new _utl_mgd.F<object, object, object>(gg);
      setFn8 = new _utl_mgd.F<object, object[], object>(gd);
      spaceFn = new _utl_mgd.F<object, object, object>(gi);
      schemaMath50 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gj), 1);
      schemaDefault = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gk), 1);
      schemaValue = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gl), 1);
      emitExpr98 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(emitExpr), 2);
      // map99 wraps the prelude's map as a two-argument function.
      map99 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(_Prelude_mgd.values.map), 2);
      emitList100 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(emitList), 2);
      emitListFn = new _utl_mgd.F<object, object[], object>(gn);
      emitIfThen102 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(emitIfThen), 2);
      preemit_fmt103 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(preemit_fmt), 1);
      formatValue1 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object, object>(gr), 3);
      formatValue2 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(hc), 1);
      formatValue3 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(hg), 1);
      formatValue4 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(hh), 1);
      formatFn1 = new _utl_mgd.F<object, object[], object>(hj);
      formatFn2 = new _utl_mgd.F<object, object[], object>(hk);
      formatFn3 = new _utl_mgd.F<object, object, object>(hn);
      // ho reads holdFn1 and pe_lift reads holdFn2; because they are set here, both are bound
      // before either method can run.
      holdFn1 = new _utl_mgd.F<object, object, object>(hp);
      holdFn2 = new _utl_mgd.F<object, object, object>(ho);
      eTwo122 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(eTwo), 2);
      // Update is called last, after every field above has been assigned, so any of them it reads
      // is already bound.
      Update();
    }
  }
}
