/*
 * Holds static values and helpers for expression trees of the SolteBex types. Update fills the
 * shared fields: an operator token table, indent, newline and schema emitter actions, and labelled
 * set identifiers. A small state-passing scheme (pe_return, pe_bind) lets each mapping helper
 * apply a function that returns an action to the direct children of an expression, to list items
 * or to matrix cells, and rebuild the node from the results. omaptok uses the token table in one
 * direction or the other, depending on a tag.
 */
using BrideTro = EfiSymbolicsMap;
using Mpl; 





namespace SelveBex

{
  
public partial class values
{
  /// <summary>
  /// Static slots read by the methods below; those handed to Mpl.Run.Function.closure with an arity
  /// count are the delegates that the closures built here will run.
  /// </summary>
  public static System.Delegate pushResultFn ; 
  public static System.Delegate bindStepFn ; 
  public static System.Delegate mapMatrixCellsFn ; 
  public static System.Delegate mapMatrixNextFn ; 
  public static System.Delegate consResultFn ; 
  public static System.Delegate mapRestFn ; 
  public static object returnSeqFn ; 
  public static object returnParensFn ; 
  public static object returnSMatFn ; 
  public static System.Delegate returnAppFn ; 
  public static System.Delegate mapAppArgsFn ; 
  public static object returnSListFn ; 
  public static System.Delegate returnPairFn ; 
  public static System.Delegate mapPieceConditionFn ; 
  public static System.Delegate mapPieceFn ; 
  public static object returnPiecewiseFn ; 
  public static object returnPrognFn ; 
  public static System.Delegate returnSVecFn ; 
  public static System.Delegate mapVecRestFn ; 
  /// <summary>
  /// Many-to-one token table built by Update from 17 pairs and read by omaptok; it is null until
  /// Update has run.
  /// </summary>
  public static object display_map ; 
  public static object _preemit19 ; 
  public static System.Delegate preemitFn1 ; 
  public static System.Delegate preemitFn2 ; 
  public static System.Delegate preemitFn3 ; 
  public static System.Delegate preemitFn4 ; 
  public static object preemitValue1 ; 
  public static System.Delegate preemitFn5 ; 
  public static System.Delegate preemitFn6 ; 
  public static object preemitValue2 ; 
  public static System.Delegate preemitFn7 ; 
  public static System.Delegate preemitFn8 ; 
  public static System.Delegate preemitFn9 ; 
  public static System.Delegate preemitFn10 ; 
  public static object preemitValue3 ; 
  public static System.Delegate preemitFn11 ; 
  public static System.Delegate preemitFn12 ; 
  public static System.Delegate preemitFn13 ; 
  public static System.Delegate preemitFn14 ; 
  public static System.Delegate preemitFn15 ; 
  public static System.Delegate preemitFn16 ; 
  public static System.Delegate preemitFn17 ; 
  public static System.Delegate preemitFn18 ; 
  public static object pfunc43 ; 
  public static object preemit44 ; 
  public static object identity45 ; 
  public static System.Delegate writerFn1 ; 
  public static System.Delegate writerFn2 ; 
  public static System.Delegate writerFn3 ; 
  public static System.Delegate writerFn4 ; 
  public static System.Delegate writerFn5 ; 
  public static System.Delegate writerFn6 ; 
  public static object write52 ; 
  public static object writerValue ; 
  public static object get_indent ; 
  public static object eGetIndent ; 
  public static object indentAction ; 
  public static object give_up_28 ; 
  public static object emitNewline ; 
  public static System.Delegate emitFn1 ; 
  public static System.Delegate emitFn2 ; 
  public static System.Delegate emitFn3 ; 
  public static System.Delegate emitFn4 ; 
  public static object emitValue1 ; 
  public static object emitValue2 ; 
  public static System.Delegate emitFn5 ; 
  public static System.Delegate emitFn6 ; 
  public static object emitValue3 ; 
  public static System.Delegate emitFn7 ; 
  public static object emitValue4 ; 
  public static System.Delegate emitFn8 ; 
  public static System.Delegate emitFn9 ; 
  public static System.Delegate emitFn10 ; 
  public static object emitValue5 ; 
  public static object emitAttr72 ; 
  public static object emitValue6 ; 
  public static System.Delegate emitFn11 ; 
  public static System.Delegate emitFn12 ; 
  public static object decr ; 
  public static object eIndentDown ; 
  public static object incr ; 
  public static object eIndentUp ; 
  public static object no_loop_ ; 
  public static object rsum_ ; 
  public static object matrow_ ; 
  public static object matcol_ ; 
  public static object subs_ ; 
  public static object emitInt_33 ; 
  public static object emitInt ; 
  /// <summary>
  /// Set by Update to the negation of the AvoidUnicodeIdentifiers registry flag.
  /// </summary>
  public static object useUnicodeIdentifiers ; 
  public static object str_dirac ; 
  public static object str_xin ; 
  public static object str_integers ; 
  public static object basic_set_labels ; 
  public static object doublestruck_Z ; 
  public static object str_reals ; 
  public static object doublestruck_R ; 
  public static object str_rationals ; 
  public static object doublestruck_Q ; 
  public static object str_complexes ; 
  public static object doublestruck_C ; 
  public static object setValue1 ; 
  public static object setValue2 ; 
  public static System.Delegate setFn1 ; 
  public static System.Delegate setFn2 ; 
  public static object setValue3 ; 
  public static System.Delegate setFn3 ; 
  public static System.Delegate setFn4 ; 
  public static object setValue4 ; 
  public static object setValue5 ; 
  public static object setValue6 ; 
  public static System.Delegate setFn5 ; 
  public static object setValue7 ; 
  public static System.Delegate setFn6 ; 
  public static System.Delegate setFn7 ; 
  public static System.Delegate setFn8 ; 
  public static object eSpace ; 
  public static System.Delegate spaceFn ; 
  /// <summary>
  /// Registry flag read by Update; only a null value selects schemaDefault, and any non-null value
  /// selects schemaMath50.
  /// </summary>
  public static object useMath50 ; 
  public static object schemaMath50 ; 
  public static object schemaDefault ; 
  public static object eGetSchema ; 
  public static object schemaValue ; 
  public static object emitExpr98 ; 
  public static object map99 ; 
  public static object emitList100 ; 
  public static System.Delegate emitListFn ; 
  public static object emitIfThen102 ; 
  public static object preemit_fmt103 ; 
  public static object formatValue1 ; 
  public static object formatValue2 ; 
  public static object formatValue3 ; 
  public static object formatValue4 ; 
  public static System.Delegate formatFn1 ; 
  public static System.Delegate formatFn2 ; 
  public static System.Delegate formatFn3 ; 
  public static object id_hold ; 
  public static System.Delegate holdFn1 ; 
  public static System.Delegate holdFn2 ; 
  public static object eTwo122 ; 

  public static void Update()
  {
    // The builder is sized for 17 entries, which matches the pushes (1 + 4×4); each pair puts a
    // T_OP_ or T_MC_ token first and a T_ token second.
    display_map = Hashtable.values.make_many_to_one_map(
      Mpl.Run.VecBuilder.make(17).Push1(
      new object[] {DorroNia.T_OP_ADD.singleton, 
      DorroNia.T_PLUS.singleton}).Push4(
      
      new object[] {DorroNia.T_OP_SUB.singleton, 
      DorroNia.T_MINUS.singleton}, 
      
      new object[] {DorroNia.T_OP_NEGATE.singleton, 
      DorroNia.T_UMINUS.singleton}, 
      
      new object[] {DorroNia.T_OP_MULT.singleton, 
      DorroNia.T_MULT.singleton}, 
      
      new object[] {DorroNia.T_OP_DIV.singleton, 
      DorroNia.T_DIVIDE.singleton}).Push4(
      
      new object[] {DorroNia.T_OP_POWER.singleton, 
      DorroNia.T_POW.singleton}, 
      
      new object[] {DorroNia.T_MC_LT.singleton, 
      DorroNia.T_LT.singleton}, 
      
      new object[] {DorroNia.T_MC_GT.singleton, 
      DorroNia.T_GT.singleton}, 
      
      new object[] {DorroNia.T_MC_LTEQ.singleton, 
      DorroNia.T_LTEQ.singleton}).Push4(
      
      new object[] {DorroNia.T_MC_GTEQ.singleton, 
      DorroNia.T_GTEQ.singleton}, 
      
      new object[] {DorroNia.T_MC_NEQ.singleton, 
      DorroNia.T_NEQ.singleton}, 
      
      new object[] {DorroNia.T_MC_EQ.singleton, 
      DorroNia.T_EQ.singleton}, 
      
      new object[] {DorroNia.T_OP_FACTORIAL.singleton, 
      DorroNia.T_FACTORIAL.singleton}).Push4(
      
      new object[] {DorroNia.T_OP_AND.singleton, 
      DorroNia.T_AND.singleton}, 
      
      new object[] {DorroNia.T_OP_OR.singleton, 
      DorroNia.T_OR.singleton}, 
      
      new object[] {DorroNia.T_OP_NOT.singleton, 
      DorroNia.T_NOT.singleton}, 
      
      new object[] {DorroNia.T_OP_XOR.singleton, 
      DorroNia.T_XOR.singleton}).AsList());
      
    // get_indent, decr and incr are only read here, so whatever they hold when Update runs is what
    // gets wrapped; they must be set first.
    eGetIndent = eDoIndent(get_indent);

    // Writes a CR LF pair through write52, then binds to give_up_28.
    emitNewline = eBind(eDoWriter(((Mpl.Run.Function)write52).
      Call_1<object, object>("\r\n")), give_up_28);
      
    eIndentDown = eDoIndent(decr);

    eIndentUp = eDoIndent(incr);

    // Fixed literal identifiers, each wrapping one Id name, built once so other code can reuse the
    // same instances.
    no_loop_ = new SolteBex.Literal(new DorroNia.Id(
      "no-loop"));
      
    rsum_ = new SolteBex.Literal(new DorroNia.Id(
      "op_rangesum"));
      
    matrow_ = new SolteBex.Literal(new DorroNia.Id(
      "op_matrow"));
      
    matcol_ = new SolteBex.Literal(new DorroNia.Id(
      "op_matcol"));
      
    subs_ = new SolteBex.Literal(new DorroNia.Id(
      "subscript"));

    // Copies emitInt_33 as it stands at this point; a later change to emitInt_33 is not seen
    // through emitInt.
    emitInt = emitInt_33;

    // The flag is inverted, so the registry key turns Unicode identifiers off rather than on.
    useUnicodeIdentifiers = MplPrelude.values.@not(
      ObriDex.values.bool_from_registry(
      "AvoidUnicodeIdentifiers", null));

    // Each str_ value comes from unmangle_hex applied to a fixed mangled string.
    str_dirac = BrideTro.values.unmangle_hex("hex_6D635FCE94");

    str_xin = BrideTro.values.unmangle_hex("hex_6D635FE28888");

    str_integers = BrideTro.values.unmangle_hex(
      "hex_6D635FE284A4");

    // One label list holding only CONSTANT, shared by all four LabeledId values below.
    basic_set_labels = VelriNix.values.make_labels(
      new Mpl.Run.Cons(VelriNix.CONSTANT.singleton, null),
      null);

    // Each LabeledId needs its str_ value and basic_set_labels to be set first, so these lines
    // must stay after those assignments.
    doublestruck_Z = new DorroNia.LabeledId(str_integers,
      basic_set_labels);

    str_reals = BrideTro.values.unmangle_hex("hex_6D635FE2849D");

    doublestruck_R = new DorroNia.LabeledId(str_reals,
      basic_set_labels);

    str_rationals = BrideTro.values.unmangle_hex(
      "hex_6D635FE2849A");

    doublestruck_Q = new DorroNia.LabeledId(str_rationals,
      basic_set_labels);

    str_complexes = BrideTro.values.unmangle_hex(
      "hex_6D635FE28482");

    doublestruck_C = new DorroNia.LabeledId(str_complexes,
      basic_set_labels);

    eSpace = emitString(" ");

    useMath50 = ObriDex.values.bool_from_registry("UseMath50",
      null);

    // Chooses the schema action once, when Update runs; changing useMath50 afterwards has no
    // effect until Update runs again.
    eGetSchema = useMath50 == null ? eDoSchema(schemaDefault) : eDoSchema(
      schemaMath50);

    id_hold = new SolteBex.Literal(new DorroNia.Id(
      "hold"));
  }

  public static object parseMuPad(object text)
  {
    // Passes the text straight to SolteBex's MuPad string parser and returns whatever that parser
    // returns.
    return ((Mpl.Run.Function)SolteBex.values.parseMuPadString).
      Call_1<object, object>(text);
  }

  public static object parseMathcad(object text)
  {
    // Passes the text straight to SolteBex's Mathcad string parser and returns whatever that
    // parser returns.
    return ((Mpl.Run.Function)SolteBex.values.parseMathcadString
      ).Call_1<object, object>(text);
  }

  public static object pe_return(object value)
  {
    // Builds an action that captures value and waits for one more argument, the state; per
    // pushResult, it pushes the value instead of returning it.
    return Mpl.Run.Function.closure<object>(pushResultFn, value, 2);
  }

  public static object pushResult(object value, object state)
  {
    // The state is a two-slot array; slot 0 is left as it is and the value is consed onto the list
    // in slot 1, so results pile up newest first.
    object[] pair = (object[])state;

    return new object[] {pair[0], new Mpl.Run.Cons(value, pair[1])};
  }

  public static object pe_bind(object action, object next)
  {
    // next sits in slot 0 and action in slot 1, the order that bindStep reads them in.
    object[] env = new object[] {next, action};
    return Mpl.Run.Function.closure<object[]>(bindStepFn, env, 2);
  }

  /// <summary>
  /// next is not called here; it is consed onto the list in state slot 0 and action runs on that
  /// new state, so the pending steps live in the state and not on the call stack.
  /// </summary>
  public static object bindStep(object[] env, object state)
  {
    object[] pair = (object[])state;

    object action = env[1];

    return ((Mpl.Run.Function)action).Call_1<object, object>(new object[] {
      new Mpl.Run.Cons(env[0], pair[0]), pair[1]});
      
  }

  public static object pe_map_matrix(object fn, object value)
  {
    // Whatever as_matrix returns is cast to MatVal and fixed before its size is read; a value that
    // does not convert cannot pass the cast.
    object matrix = ((Lorrevex.MatVal)McdRun.values.as_matrix(value)).Fix();

    int cols = ((Lorrevex.MatVal)matrix).Cols;

    int rows = ((Lorrevex.MatVal)matrix).Rows;

    object[] info = new object[] {matrix, rows, cols};
    // Traversal begins at cell (0,0) with an empty result list.
    return mapMatrixCells(info, fn, 0, 0, null);
  }

  /// <summary>
  /// Walks the cells column by column: row rises first, and when it reaches rows, col rises and row
  /// goes back to 0. For a 2×2 matrix the visit order is (0,0), (1,0), (0,1), (1,1).
  /// </summary>
  public static object mapMatrixCells(object[] info, object fn, int row, int
    col, object results)
  {
    // The column test comes before the row test, so a matrix with zero columns goes straight to
    // init_array with an empty list.
    bool colsDone = col == (int)info[2];

    Mpl.Run.True colsDoneFlag;

    if(!(colsDone))
    {
      colsDoneFlag = null;
    }
    else
    {
      colsDoneFlag = Mpl.Run.True.singleton;
    }

    if(colsDoneFlag != null)
    {
      // Results were consed newest first, so reverse puts them back in visit order before
      // init_array builds a rows×cols array.
      return pe_return(McdRun.values.init_array((int)info[1],
        (int)info[2], ((Mpl.Run.Function)MplPrelude.values.reverse).
        Call_1<object, object>(results)));
        
    }

    bool rowsDone = row == (int)info[1];

    Mpl.Run.True rowsDoneFlag;

    if(!(rowsDone))
    {
      rowsDoneFlag = null;
    }
    else
    {
      rowsDoneFlag = Mpl.Run.True.singleton;
    }

    if(rowsDoneFlag != null)
    {
      // A column is done: this call moves to the next column directly, without an action, keeping
      // the results so far.
      return mapMatrixCells(info, fn, 0, col + 1, results);
    }

    // The closure captures info and leaves the other four arguments open; mapMatrixNext supplies
    // them to resume the walk.
    object[] env = new object[] {Mpl.Run.Function.closure<object[]>(
      mapMatrixCellsFn, info, 5), fn, row, col, results};
      
    // fn receives the cell value and must return an action; mapMatrixNext is bound to run after
    // it.
    return pe_bind(((Mpl.Run.Function)fn).Call_1<object, object>(
      ((Lorrevex.MatVal)info[0]).mcd_get_2((uint)row, (uint)col)),
      Mpl.Run.Function.closure<object[]>(mapMatrixNextFn, env, 2));
      
  }

  public static object mapMatrixNext(object[] env, object result)
  {
    // Resumes at the next row of the same column, with the mapped cell consed onto the results.
    return ((Mpl.Run.Function)env[0]).Call_4<object, object, int, int, object>(
      env[1], (int)env[2] + 1, (int)env[3], new Mpl.Run.Cons(result, env[4]));
      
  }

  /// <summary>
  /// Maps fn over a cons list in order, running the head's action before the tail's; an empty
  /// (null) list yields an action that returns null, which is the empty list.
  /// </summary>
  public static object pe_map(object fn, object list)
  {
    if(
    
      list != null)
    
    {
      Mpl.Run.Cons cell = (Mpl.Run.Cons)list;

      object[] env = new object[] {fn, cell.Field2};

      return pe_bind(((Mpl.Run.Function)fn).Call_1<object, object>(
        cell.Field1), Mpl.Run.Function.closure<object[]>(mapRestFn, env, 2));
        
    }

    return pe_return(null);
  }

  public static object mapRest(object[] env, object head)
  {
    // head is the already mapped first item; the tail is mapped next and consResult then rebuilds
    // the list, so order is kept.
    return pe_bind(pe_map(env[0], env[1]), Mpl.Run.Function.closure<object>(
      consResultFn, head, 2));
      
  }

  public static object consResult(object head, object tail)
  {
    return pe_return(new Mpl.Run.Cons(head, tail));
  }

  /// <summary>
  /// Applies fn one level deep, to each direct child of expr, and rebuilds a node of the same kind;
  /// fn must return an action, and this method does not recurse into grandchildren.
  /// </summary>
  public static object pe_mapExpr(object fn, object expr)
  {
    switch(((Mpl.Run.Tag)expr).m_tag)
    {
      case 0:
      case 5:
      case 10:
      case 11:
      case 13:
      case 14:
      case 15:
      case 17:
        // These tags have no case here and throw at once.
        throw new Mpl.Run.AppException("pattern match exception");

      case 2:
      {
        SolteBex.Parens parens = (SolteBex.Parens)expr;

        return pe_bind(((Mpl.Run.Function)fn).Call_1<object, object>(
          parens.Field1), returnParensFn);
      }

      case 3:
      {
        SolteBex.SMat smat = (SolteBex.SMat)expr;

        return pe_bind(pe_map_matrix(fn, smat.Field1), returnSMatFn);
      }

      case 4:
      {
        SolteBex.App app = (SolteBex.App)expr;

        object[] env = new object[] {fn, app.Field2};

        return pe_bind(((Mpl.Run.Function)fn).Call_1<object, object>(
          app.Field1), Mpl.Run.Function.closure<object[]>(mapAppArgsFn, env,
          2));
      }

      case 7:
      {
        SolteBex.SList slist = (SolteBex.SList)expr;

        return pe_bind(pe_map(fn, slist.Field1), returnSListFn);
      }

      case 8:
      {
        SolteBex.SPiecewise piecewise = (
          SolteBex.SPiecewise)expr;

        // Each piece is wrapped with mapPiece so that fn reaches both parts of the pair.
        return pe_bind(pe_map(Mpl.Run.Function.closure<object>(mapPieceFn, fn,
          2), piecewise.Field1), returnPiecewiseFn);
      }

      case 9:
      {
        SolteBex.Progn progn = (SolteBex.Progn)expr;

        return pe_bind(pe_map(fn, progn.Field1), returnPrognFn);
      }

      case 12:
      {
        SolteBex.SVec svec = (SolteBex.SVec)expr;

        object[] env = new object[] {fn, svec.Field2};

        return pe_bind(((Mpl.Run.Function)fn).Call_1<object, object>(
          svec.Field1), Mpl.Run.Function.closure<object[]>(mapVecRestFn, env,
          2));
      }
    }

    // Every tag not listed above falls through to here and is cast to Seq; a node of any other
    // type makes the cast throw InvalidCastException.
    SolteBex.Seq seq = (SolteBex.Seq)expr;

    return pe_bind(pe_map(fn, seq.Field1), returnSeqFn);
  }

  public static object returnSeq(object items)
  {
    return pe_return(new SolteBex.Seq(items));
  }

  public static object returnParens(object inner)
  {
    return pe_return(new SolteBex.Parens(inner));
  }

  public static object returnSMat(object matrix)
  {
    return pe_return(new SolteBex.SMat(matrix));
  }

  public static object mapAppArgs(object[] env, object head)
  {
    return pe_bind(pe_map(env[0], env[1]), Mpl.Run.Function.closure<object>(
      returnAppFn, head, 2));
      
  }

  public static object returnApp(object head, object args)
  {
    return pe_return(new SolteBex.App(head, args));
  }

  public static object returnSList(object items)
  {
    return pe_return(new SolteBex.SList(items));
  }

  public static object mapPiece(object fn, object piece)
  {
    // A piece is a two-slot array; slot 0 is mapped first and slot 1 is carried in env for
    // mapPieceCondition.
    object[] parts = (object[])piece;

    object[] env = new object[] {fn, parts[1]};

    return pe_bind(((Mpl.Run.Function)fn).Call_1<object, object>(parts[0]),
      Mpl.Run.Function.closure<object[]>(mapPieceConditionFn, env, 2));
      
  }

  public static object mapPieceCondition(object[] env, object mappedValue)
  {
    object fn = env[0];

    // Maps the second slot; returnPair then rebuilds the pair with the mapped first slot still in
    // front.
    return pe_bind(((Mpl.Run.Function)fn).Call_1<object, object>(env[1]),
      Mpl.Run.Function.closure<object>(returnPairFn, mappedValue, 2));
      
  }

  public static object returnPair(object first, object second)
  {
    return pe_return(new object[] {first, second});
  }

  public static object returnPiecewise(object pieces)
  {
    return pe_return(new SolteBex.SPiecewise(pieces));
  }

  public static object returnProgn(object items)
  {
    return pe_return(new SolteBex.Progn(items));
  }

  public static object mapVecRest(object[] env, object head)
  {
    // head is the mapped first field; the rest list is mapped after it and returnSVec rebuilds the
    // vector.
    return pe_bind(pe_map(env[0], env[1]), Mpl.Run.Function.closure<object>(
      returnSVecFn, head, 2));
      
  }

  public static object returnSVec(object head, object rest)
  {
    return pe_return(new SolteBex.SVec(head, rest));
  }

  /// <summary>
  /// Translates a token through display_map in a direction chosen by kind's tag, and returns the
  /// token unchanged when no entry matches.
  /// </summary>
  public static object omaptok(object kind, object token)
  {
    switch(((Mpl.Run.Tag)kind).m_tag)
    {
      // For these tags no lookup is made.
      case 0:
      case 1:
      case 4:
        return token;

      case 3:
      {
        // Tag 3 uses the reverse direction of the table; since it is many-to-one, a reverse lookup
        // may have several candidates and returns whatever mlookupInv picks.
        object inverse = Hashtable.values.mlookupInv(display_map, token);

        if(inverse == null)
        {
          return token;
        }

        MplPrelude.Just inverseFound = (MplPrelude.Just)inverse;

        return inverseFound.Field1;
      }
    }

    // All other tags, including any not listed, use the forward lookup; e.g. T_OP_ADD would map to
    // T_PLUS, the pair it was stored with.
    object mapped = Hashtable.values.mlookup(display_map, token);

    // A null result means no entry matched, so the input token is passed through.
    if(mapped == null)
    {
      return token;
    }

    MplPrelude.Just found = (MplPrelude.Just)mapped;

    return found.Field1;
  }
}
}
