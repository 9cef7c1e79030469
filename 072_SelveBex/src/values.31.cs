using System;
using _utl_mgd = Mpl.Run;
using _Prelude_mgd = MplPrelude;
namespace SelveBex
{
  public partial class values
  {
    /// <summary>
    /// Emits expr in the given format, renders it with the PrimeTwo string renderer and raises an
    /// application error unless the text equals expected. Returns null when it matches.
    /// </summary>
    public static object checkOutputForPrimeTwo(object format, object expr, object expected)
    {
      object emitted;
      try
      {
        // Any exception from emitting or rendering is caught and rethrown as one application error
        // that names the expression and the expected text.
        emitted = emitToStringForPrimeTwo(emitExpression(format, expr));
      }
      catch (Exception)
      {
        emitted = _utl_mgd.AppException.Raise((string) (object) ObriDex.values.strcat_l((object) new _utl_mgd.Cons((object) "error emitting ", (object) new _utl_mgd.Cons((object) expr.ToString(), (object) new _utl_mgd.Cons((object) "; expected ", (object) new _utl_mgd.Cons(expected, (object) null))))));
      }
      object result = emitted;
      _utl_mgd.True matches;
      // The comparison uses Equals on the rendered result, so expected must be of the same type
      // and content as the renderer's output for a match.
      if (!result.Equals(expected))
        matches = null;
      else
        matches = _utl_mgd.True.singleton;
      // A non-null matches means the output equalled expected. Null means it did not, and the
      // error names both texts.
      if (matches != null)
        return null;
      else
        return _utl_mgd.AppException.Raise((string) (object) ObriDex.values.strcat_l((object) new _utl_mgd.Cons((object) "output error: expected ", (object) new _utl_mgd.Cons(expected, (object) new _utl_mgd.Cons((object) ", got ", (object) new _utl_mgd.Cons(result, (object) null))))));
    }

    /// <summary>
    /// Same check as checkOutputForPrimeTwo, but the rendering goes through emitToStringForClassic.
    /// </summary>
    public static object checkOutput(object format, object expr, object expected)
    {
      object emitted;
      try
      {
        emitted = emitToStringForClassic(emitExpression(format, expr));
      }
      catch (Exception)
      {
        emitted = _utl_mgd.AppException.Raise((string) (object) ObriDex.values.strcat_l((object) new _utl_mgd.Cons((object) "error emitting ", (object) new _utl_mgd.Cons((object) expr.ToString(), (object) new _utl_mgd.Cons((object) "; expected ", (object) new _utl_mgd.Cons(expected, (object) null))))));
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
        return _utl_mgd.AppException.Raise((string) (object) ObriDex.values.strcat_l((object) new _utl_mgd.Cons((object) "output error: expected ", (object) new _utl_mgd.Cons(expected, (object) new _utl_mgd.Cons((object) ", got ", (object) new _utl_mgd.Cons(result, (object) null))))));
    }

    /// <summary>
    /// Renders an already emitted value with the Classic renderer.
    /// </summary>
    public static object emitToString(object emitted)
    {
      return emitToStringForClassic(emitted);
    }

    /// <summary>
    /// Emits expr in the RL format and renders it with the Classic renderer.
    /// </summary>
    public static object emitToRL(object expr)
    {
      return emitToStringForClassic(emitExpression(DorroNia.RL.singleton, expr));
    }

    /// <summary>
    /// Runs the emitter at the given width with a starting value of 0 and reads the sixth state
    /// field as the result. The cast fails if the emitter returns anything other than an
    /// EmitterState.
    /// </summary>
    public static object countForAny(object width, object emitted)
    {
      EmitterState state = (EmitterState) emitAndGetState(width, (object) 0, emitted);
      return state.Field5;
    }

    public static object countForPrimeTwo(object emitted)
    {
      // PrimeTwo counting runs at width 50. Classic counting uses 40, so the same expression can
      // count differently in the two modes.
      return countForAny((object) 50, emitted);
    }

    /// <summary>
    /// Sizes are always measured on the XML emission of the expression, whichever mode is used.
    /// </summary>
    public static object exprSizeForPrimeTwo(object expr)
    {
      return countForPrimeTwo(emitExpression(DorroNia.XML.singleton, expr));
    }

    public static object countForClassic(object emitted)
    {
      return countForAny((object) 40, emitted);
    }

    public static object exprSizeForClassic(object expr)
    {
      return countForClassic(emitExpression(DorroNia.XML.singleton, expr));
    }

    /// <summary>
    /// A non-null result from using_labels_in_symbolics selects the PrimeTwo mode. A null result
    /// selects Classic.
    /// </summary>
    public static object exprSize(object expr)
    {
      if ((object) ObriDex.values.using_labels_in_symbolics((object) 0) != null)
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
    /// Mode selection follows the same rule as exprSize.
    /// </summary>
    public static object emitToXML(object expr)
    {
      if ((object) ObriDex.values.using_labels_in_symbolics((object) 0) != null)
        return emitToXMLForPrimeTwo(expr);
      else
        return emitToXMLForClassic(expr);
    }

    /// <summary>
    /// Lets the caller choose the width instead of the fixed 50 or 40.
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
    /// Tags 1 through 15 pass through unchanged. Any other tag is treated as a Literal, and its
    /// token is rebuilt through omaptok.
    /// </summary>
    public static object omap(object map, object expr)
    {
      int tag = ((_utl_mgd.Tag) expr).m_tag;
      if (tag >= 1 && tag <= 15)
        return expr;
      SolteBex.Literal literal = (SolteBex.Literal) expr;
      return new SolteBex.Literal(omaptok(map, (object) literal.Field1));
    }

    public static object hold(object expr)
    {
      // Wraps expr as a one-argument application of id_hold.
      return new SolteBex.App(id_hold, (object) new _utl_mgd.Cons(expr, (object) null));
    }

    public static object pe_lift(object value)
    {
      // Builds a closure of cx over value with arity 2.
      return _utl_mgd.Function.closure<object>(cx, value, 2);
    }

    public static object ho(object function, object computation)
    {
      // Binds computation to a closure of cw over function, with arity 2.
      return pe_bind(computation, _utl_mgd.Function.closure<object>(cw, function, 2));
    }

    public static object hp(object function, object value)
    {
      // Applies function to value and returns the result through pe_return.
      return pe_return(((_utl_mgd.Function) function).Call_1<object, object>(value));
    }

    public static object emitPiecewiseXMLPrimeAlso(object expr)
    {
      // Calls emitPiecewiseXMLPrimeMore with True as its first argument.
      return emitPiecewiseXMLPrimeMore(_utl_mgd.True.singleton, expr);
    }

    public static object emitRangeAccumError(object lambda, object expr)
    {
      // Returns a two-element list: the emitted lambda, then expr emitted as XML.
      return new _utl_mgd.Cons(emitXMLLam(lambda), (object) new _utl_mgd.Cons(emitExpr(DorroNia.XML.singleton, expr), (object) null));
    }

    /// <summary>
    /// Accepts only an App (tag 4 of the 0–15 range, or a tag outside that range). Its head must be
    /// a Literal (tag 0 or outside 1–15), and the head's token must have tag 26 or a tag outside
    /// 0–305. Anything else throws "pattern match exception". The argument is returned unchanged.
    /// </summary>
    public static object simplifyRangearg(object arg)
    {
      int tag = ((_utl_mgd.Tag) arg).m_tag;
      if (tag >= 0 && tag <= 15 && tag != 4)
        throw new _utl_mgd.AppException("pattern match exception");
      SolteBex.App app = (SolteBex.App) arg;
      object head = app.Field1;
      tag = ((_utl_mgd.Tag) head).m_tag;
      if (tag >= 1 && tag <= 15)
        throw new _utl_mgd.AppException("pattern match exception");
      SolteBex.Literal literal = (SolteBex.Literal) head;
      tag = ((_utl_mgd.Tag) (object) literal.Field1).m_tag;
      if (tag >= 0 && tag <= 305 && tag != 26)
        throw new _utl_mgd.AppException("pattern match exception");
      return arg;
    }

    /// <summary>
    /// Returns expr unchanged. The context is not used.
    /// </summary>
    public static object assureLambda(object expr, object context)
    {
      return expr;
    }

    public static object emitDebugInfo(object name, object rest)
    {
      // Wraps the name emitted as an XML identifier, a newline, and rest inside an ml:program
      // element with no attributes.
      return emitTagged((object) "ml:program", (object) null, eThree(emitExpr(DorroNia.XML.singleton, new SolteBex.Literal((object) new DorroNia.Id(name))), emitNewline, rest));
    }

    /// <summary>
    /// The result argument is ignored, so this always reports "&lt;name&gt;: passed.".
    /// </summary>
    public static object check(object name, object result)
    {
      return ObriDex.values.strcat_l((object) new _utl_mgd.Cons(name, (object) new _utl_mgd.Cons((object) ": passed.", (object) null)));
    }

    public static object ePrefixed(object items, object prefix)
    {
      // Applies eTwo122 to prefix and maps the resulting function over items with emit_seq_map.
      return emit_seq_map(((_utl_mgd.Function) eTwo122).Call_1<object, object>(prefix), items);
    }

    public static object eFour(object first, object second, object third, object fourth)
    {
      // Chains four emissions by nesting eThree inside eTwo.
      return eTwo(eThree(first, second, third), fourth);
    }

    /// <summary>
    /// Builds every cached delegate once, when the class is first used. Members made with
    /// DelegateFunction.make carry the given arity for partial application.
    /// </summary>
    static values()
    {
      a = new _utl_mgd.F<object, object, object>(cy);
      b = new _utl_mgd.F<object, object[], object>(cz);
      c = new _utl_mgd.F<object, object[], object, int, int, object>(da);
      d = new _utl_mgd.F<object, object[], object>(db);
      e = new _utl_mgd.F<object, object, object>(dd);
      f = new _utl_mgd.F<object, object[], object>(dc);
      g = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(de), 1);
      h = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(df), 1);
      i = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(dg), 1);
      j = new _utl_mgd.F<object, object, object>(di);
      k = new _utl_mgd.F<object, object[], object>(dh);
      l = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(dj), 1);
      m = new _utl_mgd.F<object, object, object>(dm);
      n = new _utl_mgd.F<object, object[], object>(dl);
      o = new _utl_mgd.F<object, object, object>(dk);
      p = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(dn), 1);
      q = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(dp), 1);
      r = new _utl_mgd.F<object, object, object>(dr);
      s = new _utl_mgd.F<object, object[], object>(dq);
      _preemit19 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(_preemit), 2);
      t = new _utl_mgd.F<object, object, object>(dt);
      u = new _utl_mgd.F<object, object[], object>(ds);
      v = new _utl_mgd.F<object, object, object>(dv);
      w = new _utl_mgd.F<object, object[], object>(du);
      x = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(dw), 1);
      y = new _utl_mgd.F<object, object, object>(dy);
      z = new _utl_mgd.F<object, object[], object>(dx);
      aa = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(dz), 1);
      ab = new _utl_mgd.F<object, object[], object>(ec);
      ac = new _utl_mgd.F<object, object[], object>(eb);
      ad = new _utl_mgd.F<object, object[], object>(ea);
      ae = new _utl_mgd.F<object, object, object>(ed);
      af = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(ee), 2);
      ag = new _utl_mgd.F<object, object, object>(ef);
      ah = new _utl_mgd.F<object, object, object>(eh);
      ai = new _utl_mgd.F<object, object, object>(eg);
      aj = new _utl_mgd.F<object, object, object>(ei);
      ak = new _utl_mgd.F<object, object, object>(ej);
      al = new _utl_mgd.F<object, object, object>(ek);
      am = new _utl_mgd.F<object, object, object>(em);
      an = new _utl_mgd.F<object, object[], object>(el);
      pfunc43 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(pfunc), 1);
      preemit44 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(preemit), 2);
      identity45 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(_utl_mgd.Primitive.identity), 1);
      ao = new _utl_mgd.F<object, object, object>(eo);
      ap = new _utl_mgd.F<object, object, object>(eq);
      aq = new _utl_mgd.F<object, object[], object>(ep);
      ar = new _utl_mgd.F<object, object, object>(et);
      at = new _utl_mgd.F<object, object, object>(es);
      au = new _utl_mgd.F<object, object[], object>(er);
      write52 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(write), 2);
      av = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(eu), 1);
      aw = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(ev), 1);
      ax = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(ex), 1);
      ay = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(ew), 1);
      az = new _utl_mgd.F<object, object, object>(ey);
      ba = new _utl_mgd.F<object, object[], object>(ez);
      bb = new _utl_mgd.F<object, object[], object>(fb);
      bc = new _utl_mgd.F<object, object[], object>(fa);
      bd = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fe), 1);
      be = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fd), 1);
      bf = new _utl_mgd.F<object, object, object>(fc);
      bg = new _utl_mgd.F<object, object, object>(fh);
      bh = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fg), 1);
      bi = new _utl_mgd.F<object, object, object>(ff);
      bj = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fl), 1);
      bk = new _utl_mgd.F<object, object, object>(fk);
      bl = new _utl_mgd.F<object, object, object>(fj);
      bm = new _utl_mgd.F<object, object[], object>(fi);
      bn = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fp), 1);
      emitAttr72 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(emitAttr), 1);
      bo = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fo), 1);
      bp = new _utl_mgd.F<object, object, object>(fn);
      bq = new _utl_mgd.F<object, object[], object>(fm);
      br = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fq), 1);
      bs = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fr), 1);
      bt = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fs), 1);
      bu = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fw), 1);
      bv = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fv), 1);
      bw = new _utl_mgd.F<object, object, object>(fu);
      bx = new _utl_mgd.F<object, object[], object>(ft);
      bz = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(fz), 1);
      ca = new _utl_mgd.F<object, object, object>(fy);
      cb = new _utl_mgd.F<object, object, object>(fx);
      cc = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gb), 1);
      cd = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gc), 1);
      ce = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(ga), 1);
      cf = new _utl_mgd.F<object, object[], object>(gf);
      cg = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gh), 1);
      ch = new _utl_mgd.F<object, object[], object>(ge);
      ci = new _utl_mgd.F<object, object, object>(gg);
      cj = new _utl_mgd.F<object, object[], object>(gd);
      ck = new _utl_mgd.F<object, object, object>(gi);
      cl = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gj), 1);
      cm = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gk), 1);
      cn = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(gl), 1);
      emitExpr98 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(emitExpr), 2);
      map99 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(_Prelude_mgd.values.map), 2);
      emitList100 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(emitList), 2);
      co = new _utl_mgd.F<object, object[], object>(gn);
      emitIfThen102 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(emitIfThen), 2);
      preemit_fmt103 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(preemit_fmt), 1);
      cp = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object, object>(gr), 3);
      cq = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(hc), 1);
      cr = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(hg), 1);
      cs = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object>(hh), 1);
      ct = new _utl_mgd.F<object, object[], object>(hj);
      cu = new _utl_mgd.F<object, object[], object>(hk);
      cv = new _utl_mgd.F<object, object, object>(hn);
      cw = new _utl_mgd.F<object, object, object>(hp);
      cx = new _utl_mgd.F<object, object, object>(ho);
      eTwo122 = _utl_mgd.DelegateFunction.make(new _utl_mgd.F<object, object, object>(eTwo), 2);
      // Update runs last, after every delegate field has been assigned.
      Update();
    }
  }
}
