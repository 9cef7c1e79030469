/*
 * Turns values into symbolic expression trees, evaluates them through the external engine reached
 * by `mupad_eval`, and converts the results to numbers, booleans, ranges and matrices. Most
 * methods branch on `Mpl.Run.Tag.m_tag` and work with the `SolteBex` node types: `SMat` holds a
 * matrix, `SRaw` holds unparsed engine text that is parsed before use, and `Literal` and `App`
 * hold tokens and applications. `symeval` runs `pse` to reduce subscripts, sizes and element-wise
 * vector forms locally, then sends each remaining scalar or matrix element to the engine. The
 * static fields hold function objects and constants built once in the static constructor and then
 * `Update`, which callers must let run before any evaluation.
 */
#pragma warning disable 626
#pragma warning disable 67
#pragma warning disable 219
#pragma warning disable 162
#pragma warning disable 109
using System;
namespace WeldeMex
{
  public class values
  {
    /// <summary>
    /// Raw delegate, not a `DelegateFunction`, so `sym_vec` can close it over an environment array
    /// and leave the (row, column) arguments open for `fillmat`.
    /// </summary>
    public static System.Delegate elem_apply_fn;
    public static global::System.Object emitExpression1;
    /// <summary>
    /// Set in `Update` by partially applying `emitExpression1` to `DorroNia.MuPad.singleton`;
    /// `mupad_eval_raw` reads it on every call.
    /// </summary>
    public static global::System.Object emit_mupad;
    public static global::System.Object mupad_eval_fn;
    public static global::System.Object mupad_eval;
    public static global::System.Object svectorize3;
    public static global::System.Object symeval4;
    public static global::System.Object pse5;
    public static global::System.Object psymeval6;
    public static global::System.Object make_app_fn;
    public static System.Delegate apply_unary_fn;
    public static System.Delegate apply_binary_fn;
    public static global::System.Object mask_entry_fn;
    public static global::System.Object hold12;
    public static global::System.Object default_matrix;
    public static global::System.Object sym_zero_;
    public static global::System.Object to_symbolic13;
    public static global::System.Object sym;
    public static global::System.Object sym_op_range214;
    public static global::System.Object sym_op_range2_i;
    public static global::System.Object make_imag_fn;
    public static global::System.Object make_sym_imag;
    public static global::System.Object parseMathcadNumber16;
    public static global::System.Object make_sym_real;
    public static global::System.Object sym_mc__25_;
    public static global::System.Object sym_no_value_;
    public static global::System.Object sym_keyword_fully;

    /// <summary>
    /// Wraps each method once as a function object with its arity, then calls `Update`, which reads
    /// several of these objects and so must run last.
    /// </summary>
    static values()
    {
      elem_apply_fn = new Mpl.Run.F<global::System.Object, global::System.Object[], int, int>(apply_at_elem);
      // Arity 2 lets `Update` apply it to one argument and keep a one-argument emitter.
      emitExpression1 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object, global::System.Object>(global::SelveBex.values.emitExpression), 2);
      mupad_eval_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object>(mupad_eval_raw), 1);
      svectorize3 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object, global::System.Object>(svectorize), 2);
      symeval4 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object>(symeval), 1);
      pse5 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object>(pse), 1);
      psymeval6 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object>(psymeval), 1);
      make_app_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object, global::System.Object>(make_app), 2);
      apply_unary_fn = new Mpl.Run.F<global::System.Object, global::System.Object, global::System.Object>(apply_unary);
      apply_binary_fn = new Mpl.Run.F<global::System.Object, global::System.Object, global::System.Object>(apply_binary);
      mask_entry_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object>(mask_entry), 1);
      hold12 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object>(global::SelveBex.values.hold), 1);
      to_symbolic13 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object>(to_symbolic), 1);
      sym_op_range214 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object, global::System.Object>(sym_op_range2), 2);
      make_imag_fn = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object>(parse_imag), 1);
      parseMathcadNumber16 = Mpl.Run.DelegateFunction.make(new Mpl.Run.F<global::System.Object, global::System.Object>(global::SolteBex.values.parseMathcadNumber), 1);
      // Must follow every assignment above: `Update` reads `emitExpression1`, `mupad_eval_fn`,
      // `to_symbolic13`, `sym_op_range214`, `make_imag_fn` and `parseMathcadNumber16`, and would
      // store nulls or fail if it ran earlier.
      Update();
    }

    /// <summary>
    /// Recomputes the derived fields from the function objects and from
    /// `McdRun.values.empty_matrix`, so a second call rebuilds the emitter and the constant
    /// literals from current state.
    /// </summary>
    public static void Update()
    {
      
      emit_mupad = ((global::Mpl.Run.Function)emitExpression1).Call_1<global::System.Object,global::System.Object>(global::DorroNia.MuPad.singleton); 
      mupad_eval = mupad_eval_fn; 
      // Every `sym_realloc` and `sym_upd_*` call falls back to this matrix when its target is
      // neither a matrix nor raw text.
      default_matrix = global::McdRun.values.empty_matrix; 
      // Padding value that the resize helpers put into newly created matrix cells.
      sym_zero_ = new SolteBex.Literal((new DorroNia.ITok(0))); 
      sym = to_symbolic13; 
      sym_op_range2_i = sym_op_range214; 
      make_sym_imag = make_imag_fn; 
      make_sym_real = parseMathcadNumber16; 
      sym_mc__25_ = global::SolteBex.values.parseMathcadNumber("0.01"); 
      sym_no_value_ = new SolteBex.Literal((global::DorroNia.T_UNDEFINED.singleton)); 
      sym_keyword_fully = make_sym("keyword_fully"); 
      
    }
    
    /// <summary>
    /// Renders `v` as symbolic text, combines it with the unit text `w` through
    /// `WeldeMex.unitMonomial`, and parses the result back into a tree.
    /// </summary>
    public static global::System.Object make_sym_cast(global::System.Object v, global::System.Object w){
      return SolteBex.values.parseString(WeldeMex.unitMonomial(WeldeMex.to_symbolic_string(v), (string)w));
    }
    
    /// <summary>
    /// Raw text is parsed and exported again, matrices go through `MatVal.FixForExport`, and all
    /// other values come back unchanged.
    /// </summary>
    public static global::System.Object sym_export(global::System.Object v){
      return (((Mpl.Run.Tag)v).m_tag == 14) ? sym_export((SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1))) : (((Mpl.Run.Tag)v).m_tag == 3) ? new SolteBex.SMat((Lorrevex.MatVal.FixForExport(((global::SolteBex.SMat)v).Field1))) : v;
    }
    
    /// <summary>
    /// Builds a rows×cols matrix and fills each cell with `x(row, col)`. The state array order
    /// {matrix, function, cols, rows} is the layout that `fill_rows` reads by index.
    /// </summary>
    public static global::System.Object fillmat(global::System.Object v, global::System.Object w, global::System.Object x)
    {{
      int rows = (int)v;
      int cols = (int)w;
      global::System.Object matrix = WeldeMex._sym_new_matrix(rows, cols);
      
      global::System.Object[] state = new global::System.Object[]{matrix, x, cols, rows};
      
      fill_rows(state, 0, 0);
      return matrix;
    }
    }
    
    /// <summary>
    /// Walks cells in row-major order by recursion: at the end of a row it moves to the next row,
    /// and it stops when the row index reaches the row count. For 2×2 the calls are
    /// (0,0),(0,1),(0,2)→(1,0),(1,1),(1,2)→(2,0), which returns. Recursion depth grows with the
    /// cell count.
    /// </summary>
    public static global::System.Object fill_rows(global::System.Object[] v, int w, int x)
    {{
      if (w == (int)v[3]) return null;
      if (x == (int)v[2]) return fill_rows(v, w + 1, 0);
      else {
        global::System.Object matrix = v[0];
        global::System.Object fn = v[1];
        
        ((global::Lorrevex.MatVal)matrix).mcd_upd_2(w, x, ((global::Mpl.Run.Function)fn).Call_2<global::System.Object,int,int>(w, x));
        // Moves to the next column of the same row after writing the cell with `mcd_upd_2`.
        return fill_rows(v, w, x + 1);
      }
    }
    }
    
    /// <summary>
    /// Maps an argument list to the element each argument has at (w, x): matrices give that cell
    /// and any other value passes through unchanged. An empty list gives null.
    /// </summary>
    public static global::System.Object velem(global::System.Object v, int w, int x)
    {
      if (v == null) return null;
      global::Mpl.Run.Cons cell = (global::Mpl.Run.Cons)v;
      if (((Mpl.Run.Tag)cell.Field1).m_tag == 3)
        return new Mpl.Run.Cons(((global::Lorrevex.MatVal)global::McdRun.values.as_matrix(((global::SolteBex.SMat)cell.Field1).Field1)).mcd_get_2((uint)w, (uint)x), velem(cell.Field2, w, x));
      return new Mpl.Run.Cons(cell.Field1, velem(cell.Field2, w, x));
    }
    
    /// <summary>
    /// Returns {rows, cols} for a matrix and {1, 1} for every other value, so scalars are treated
    /// as broadcastable.
    /// </summary>
    public static global::System.Object vsize1(global::System.Object v)
    {
      if (((Mpl.Run.Tag)v).m_tag == 3)
      {
        global::System.Object mat = ((global::SolteBex.SMat)v).Field1;
        return new global::System.Object[]{global::McdRun.values.rows(global::McdRun.values.as_matrix(mat)), global::McdRun.values.cols(global::McdRun.values.as_matrix(mat))};
      }
      return new global::System.Object[]{(global::System.Object)1, (global::System.Object)1};
    }
    
    /// <summary>
    /// Folds the argument list into one common size, starting from {1,1}. Scalars never change the
    /// size, the first matrix sets it, and later matrices must match it. For [scalar, 2×3 matrix,
    /// scalar] the size goes {1,1}→{2,3}→{2,3}. A 2×3 matrix followed by a 3×2 matrix raises
    /// "unequal vector dimensions".
    /// </summary>
    public static global::System.Object vsize(global::System.Object v, global::System.Object w)
    {
      global::System.Object[] dims = (global::System.Object[])w;
      if (v == null) return new global::System.Object[] {dims[0], dims[1]};
      global::Mpl.Run.Cons cell = (global::Mpl.Run.Cons)v;
      // While no matrix has been seen yet, the head's own size is taken.
      if ((int)dims[0] == 1 && (int)dims[1] == 1) return vsize(cell.Field2, vsize1(cell.Field1));
      global::System.Object[] size = (global::System.Object[])vsize1(cell.Field1);
      // A scalar head leaves the size that is already known.
      if ((int)size[0] == 1 && (int)size[1] == 1) return vsize(cell.Field2, new global::System.Object[] {dims[0], dims[1]});
      if (global::MplPrelude.values.IsEqual(dims[0], size[0]) != null && global::MplPrelude.values.IsEqual(dims[1], size[1]) != null)
        return vsize(cell.Field2, new global::System.Object[] {dims[0], dims[1]});
      return Mpl.Run.AppException.Raise("unequal vector dimensions");
    }
    
    /// <summary>
    /// Applies function `v` element-wise over argument list `w`, broadcasting scalars. If every
    /// argument is scalar, `v` is called once with the plain argument list. Otherwise a result
    /// matrix of the common size is filled by calling `v` on the arguments taken at each cell.
    /// </summary>
    public static global::System.Object sym_vec(global::System.Object v, global::System.Object w)
    {
      global::System.Object[] dims = (global::System.Object[])vsize(w, new global::System.Object[]{(global::System.Object)1, (global::System.Object)1});
      if ((int)dims[0] == 1 && (int)dims[1] == 1)
        return ((global::Mpl.Run.Function)v).Call_1<global::System.Object,global::System.Object>(velem(w, 0, 0));
      global::System.Object[] env = new global::System.Object[]{v, w};
      // Closure arity 3 with `env` bound as the first argument leaves `apply_at_elem(env, row,
      // col)`, which has the two-index shape that `fill_rows` calls.
      return new SolteBex.SMat(fillmat(dims[0], dims[1], Mpl.Run.Function.closure<global::System.Object[]>(elem_apply_fn, env, 3)));
    }
    
    /// <summary>
    /// Reads function and argument list from `env` slots 0 and 1, in the order `sym_vec` stores
    /// them.
    /// </summary>
    public static global::System.Object apply_at_elem(global::System.Object[] v, int w, int x){
      return ((global::Mpl.Run.Function)v[0]).Call_1<global::System.Object,global::System.Object>(velem(v[1], w, x));
    }
    
    /// <summary>
    /// Parses `SRaw` text (tag 14) into a tree and returns every other value unchanged.
    /// </summary>
    public static global::System.Object parseRaw(global::System.Object v){
      return (((Mpl.Run.Tag)v).m_tag == 14) ? global::SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1) : v;
    }
    
    public static global::System.Object make_raw(global::System.Object v){
      return new SolteBex.SRaw(v);
    }
    
    /// <summary>
    /// Emits the expression in the engine's syntax, turns it into a string, evaluates that string
    /// with `WeldeMex.mc_mupad_eval`, and wraps the reply as unparsed `SRaw` for `parseRaw` to read
    /// later.
    /// </summary>
    public static global::System.Object mupad_eval_raw(global::System.Object v){
      return make_raw(WeldeMex.mc_mupad_eval(global::SelveBex.values.emitToString(((global::Mpl.Run.Function)emit_mupad).Call_1<global::System.Object,global::System.Object>(v))));
    }
    
    /// <summary>
    /// For a matrix, maps itself with `v` over each element through `smap_1`, so nested matrices
    /// are handled at any depth. Any other value gets `v` applied directly.
    /// </summary>
    public static global::System.Object svectorize(global::System.Object v, global::System.Object w){
      return (((Mpl.Run.Tag)w).m_tag == 3) ? new SolteBex.SMat((global::SolteBex.values.smap_1(((global::Mpl.Run.Function)svectorize3).Call_1<global::System.Object,global::System.Object>(v), ((global::SolteBex.SMat)w).Field1))) : ((global::Mpl.Run.Function)v).Call_1<global::System.Object,global::System.Object>(w);
    }
    
    /// <summary>
    /// Unlike `to_numeric`, this goes through `maybe_to_numeric_with_eval`, so a value that is not
    /// yet numeric is evaluated symbolically once before the "must be scalar" error is raised.
    /// </summary>
    public static global::System.Object to_numeric_e(global::System.Object v){
      return to_numeric_e_or_error(v, "must be scalar");
    }
    
    /// <summary>
    /// Returns `Just` of a numeric value when `v` is already a number, a range or a negated number,
    /// and null otherwise; it never calls the engine.
    /// </summary>
    public static global::System.Object maybe_to_numeric(global::System.Object v){
      switch (((Mpl.Run.Tag)v).m_tag)
      {
        case 14:
          return maybe_to_numeric(global::SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1));
        // `SNPair` values already carry their numeric form in `Field2`.
        case 10:
          return new MplPrelude.Just(((SolteBex.SNPair)v).Field2);
        case 0:
        {
          global::System.Object tok = ((global::SolteBex.Literal)v).Field1;
          switch (((Mpl.Run.Tag)tok).m_tag)
          {
            case 3:
              return new MplPrelude.Just(global::McdRun.values.iv(((global::DorroNia.ITok)tok).Field1));
            case 4:
              return new MplPrelude.Just(Lorrevex.NumVal.RealDv(Elveno.Core.parse_number((string)(global::System.Object)((global::DorroNia.BigITok)tok).Field1)));
            case 5:
              return new MplPrelude.Just(Lorrevex.NumVal.RealDv(Elveno.Core.parse_number((string)(global::System.Object)((global::DorroNia.Float)tok).Field1)));
            // Token tag 9 becomes the `NumVal` built from (0, 1).
            case 9:
              return new MplPrelude.Just(new Lorrevex.NumVal(0d, 1d));
            case 190:
              return new MplPrelude.Just((global::Lorrevex.NumVal.One));
            case 191:
              return new MplPrelude.Just((global::Lorrevex.NumVal.Zero));
          }
          // Any other literal token, such as a plain name, is not numeric.
          return null;
        }
        case 4:
        {
          global::SolteBex.App app = (global::SolteBex.App)v;
          // Only applications whose head is a literal token are recognised here.
          if (((Mpl.Run.Tag)app.Field1).m_tag != 0) return null;
          global::Mpl.Run.Cons first = (global::Mpl.Run.Cons)app.Field2;
          switch (((Mpl.Run.Tag)((global::SolteBex.Literal)app.Field1).Field1).m_tag)
          {
            // A two-range needs exactly two arguments; both ends are converted with
            // `to_numeric_e`, which may call the engine or raise "must be scalar".
            case 27:
              if (first != null && first.Field2 != null && ((global::Mpl.Run.Cons)first.Field2).Field2 == null)
                return new MplPrelude.Just(global::Lorrevex.RngVal.mkRange2((global::Lorrevex.DimVal)to_numeric_e(first.Field1), (global::Lorrevex.DimVal)to_numeric_e(((global::Mpl.Run.Cons)first.Field2).Field1)));
              return null;
            // A three-range needs exactly three arguments, checked through the `Field2` chain of
            // the argument list.
            case 28:
              if (first != null && first.Field2 != null)
              {
                global::Mpl.Run.Cons second = (global::Mpl.Run.Cons)first.Field2;
                if (second.Field2 != null && ((global::Mpl.Run.Cons)second.Field2).Field2 == null)
                  return new MplPrelude.Just(global::Lorrevex.RngVal.mkRange3((global::Lorrevex.DimVal)to_numeric_e(first.Field1), (global::Lorrevex.DimVal)to_numeric_e(second.Field1), (global::Lorrevex.DimVal)to_numeric_e(((global::Mpl.Run.Cons)second.Field2).Field1)));
              }
              return null;
            // Tag 115 takes exactly one operand, negated with `Elveno.Core.neg`. A non-numeric
            // operand raises instead of returning null, so this shape is an error and not a "not
            // numeric" answer.
            case 115:
              if (first != null && first.Field2 == null)
              {
                global::System.Object operand = maybe_to_numeric(first.Field1);
                if (operand == null) throw new Mpl.Run.AppException("pattern match exception");
                return new MplPrelude.Just(Elveno.Core.neg(((global::MplPrelude.Just)operand).Field1));
              }
              return null;
          }
          return null;
        }
      }
      return null;
    }
    
    /// <summary>
    /// Evaluates an expression. Tag-9 values come back as they are, pairs are evaluated in their
    /// first field, and range applications rebuild their head as a `T_RANGE*` token over evaluated
    /// arguments. Everything else is reduced by `pse` and then sent to the engine element by
    /// element.
    /// </summary>
    public static global::System.Object symeval(global::System.Object v)
    {
      switch (((Mpl.Run.Tag)v).m_tag)
      {
        case 9:
          return v;
        case 10:
        {
          global::SolteBex.SNPair pair = (global::SolteBex.SNPair)v;
          // The numeric second field is kept, and only the symbolic side is evaluated again.
          return new SolteBex.SNPair(symeval(pair.Field1), pair.Field2);
        }
        case 4:
        {
          global::SolteBex.App app = (global::SolteBex.App)v;
          if (((Mpl.Run.Tag)app.Field1).m_tag != 0) break;
          switch (((Mpl.Run.Tag)((global::SolteBex.Literal)app.Field1).Field1).m_tag)
          {
            case 26:
              return new SolteBex.App(new SolteBex.Literal(DorroNia.T_RANGE.singleton), mpsym(app.Field2));
            case 27:
              return new SolteBex.App(new SolteBex.Literal(DorroNia.T_RANGE2.singleton), mpsym(app.Field2));
            case 28:
              return new SolteBex.App(new SolteBex.Literal(DorroNia.T_RANGE3.singleton), mpsym(app.Field2));
          }
          break;
        }
      }
      // Reached by all other shapes, including applications with a non-literal head; `svectorize`
      // maps the engine call over matrix elements.
      return svectorize(mupad_eval, pse(v));
    }
    
    /// <summary>
    /// Evaluates each element of a list through the `symeval4` function object.
    /// </summary>
    public static global::System.Object mpsym(global::System.Object v)
    {
      return MplPrelude.values.map(symeval4, v);
    }
    
    /// <summary>
    /// Rewrites what can be settled without the engine: element-wise vector forms are computed
    /// through `sym_vec`, numeric subscripts on literal matrices are read out, and row or column
    /// counts of literal matrices become integer literals. Shapes it cannot settle fall through to
    /// the generic sub-expression walk at the end.
    /// </summary>
    public static global::System.Object pse(global::System.Object v)
    {
      switch (((Mpl.Run.Tag)v).m_tag)
      {
        case 11:
        {
          global::SolteBex.SVec vec = (global::SolteBex.SVec)v;
          // A tag-9 head (`NLam`) carries its function directly. Any other head becomes a function
          // that builds `App(head, args)` through the partially applied `make_app_fn`.
          if (((Mpl.Run.Tag)vec.Field1).m_tag == 9)
            return sym_vec(((global::SolteBex.NLam)vec.Field1).Field1, MplPrelude.values.map(psymeval6, vec.Field2));
          return sym_vec(((global::Mpl.Run.Function)make_app_fn).Call_1<global::System.Object,global::System.Object>(vec.Field1), MplPrelude.values.map(psymeval6, vec.Field2));
        }
        case 12:
        {
          global::SolteBex.SVec1 vec = (global::SolteBex.SVec1)v;
          // Closing `apply_unary_fn` over the function gives a one-argument function of the
          // argument list, which checks that exactly one argument is present.
          return sym_vec(Mpl.Run.Function.closure<global::System.Object>(apply_unary_fn, vec.Field1, 2), MplPrelude.values.map(psymeval6, vec.Field2));
        }
        case 13:
        {
          global::SolteBex.SVec2 vec = (global::SolteBex.SVec2)v;
          return sym_vec(Mpl.Run.Function.closure<global::System.Object>(apply_binary_fn, vec.Field1, 2), MplPrelude.values.map(psymeval6, vec.Field2));
        }
        case 4:
        {
          global::SolteBex.App app = (global::SolteBex.App)v;
          if (((Mpl.Run.Tag)app.Field1).m_tag != 0) break;
          int op = ((Mpl.Run.Tag)((global::SolteBex.Literal)app.Field1).Field1).m_tag;
          global::Mpl.Run.Cons first = (global::Mpl.Run.Cons)app.Field2;
          switch (op)
          {
            // These three subscript forms take exactly (matrix, index, offset). Only a literal
            // matrix (tag 3) qualifies; any other shape breaks out to the generic walk.
            case 186:
            case 188:
            case 189:
            {
              if (first == null || ((Mpl.Run.Tag)first.Field1).m_tag != 3) break;
              global::Mpl.Run.Cons second = (global::Mpl.Run.Cons)first.Field2;
              if (second == null) break;
              global::Mpl.Run.Cons third = (global::Mpl.Run.Cons)second.Field2;
              if (third == null || third.Field2 != null) break;
              // Index and offset are evaluated and parsed before being tested for numbers.
              global::Mpl.Run.Cons evaluated = (global::Mpl.Run.Cons)MplPrelude.values.map(psymeval6, new Mpl.Run.Cons(second.Field1, new Mpl.Run.Cons(third.Field1, null)));
              if (evaluated == null || evaluated.Field2 == null || ((global::Mpl.Run.Cons)evaluated.Field2).Field2 != null)
                throw new Mpl.Run.AppException("pattern match exception");
              // Subtracts the offset from the index. For index 5 and offset 1 the element position
              // is 4. A non-numeric index leaves the whole expression unchanged.
              global::System.Object subs = get_subs(((global::Mpl.Run.Cons)evaluated.Field2).Field1, new Mpl.Run.Cons(evaluated.Field1, null));
              if (subs == null) return v;
              global::Mpl.Run.Cons index = (global::Mpl.Run.Cons)((global::MplPrelude.Just)subs).Field1;
              if (index == null || index.Field2 != null) return v;
              global::System.Object mat = ((global::SolteBex.SMat)first.Field1).Field1;
              // Tag 186 reads one element by linear position; 188 takes a whole column, 189 a
              // whole row.
              if (op == 186) return McdRun.values.GetLinear(mat, index.Field1);
              if (op == 188) return new SolteBex.SMat(Lorrevex.MatVal.mcd_column(mat, ((global::Lorrevex.DimVal)index.Field1).asDimlessInt()));
              return new SolteBex.SMat(Lorrevex.MatVal.mcd_row(mat, ((global::Lorrevex.DimVal)index.Field1).asDimlessInt()));
            }
            // Two-index form (matrix, row, column, offset). The offset is subtracted from both
            // indices, and the element is read with `GetAt` only when both results are numeric.
            case 187:
            {
              if (first == null || ((Mpl.Run.Tag)first.Field1).m_tag != 3) break;
              global::Mpl.Run.Cons second = (global::Mpl.Run.Cons)first.Field2;
              if (second == null) break;
              global::Mpl.Run.Cons third = (global::Mpl.Run.Cons)second.Field2;
              if (third == null) break;
              global::Mpl.Run.Cons fourth = (global::Mpl.Run.Cons)third.Field2;
              if (fourth == null || fourth.Field2 != null) break;
              global::Mpl.Run.Cons evaluated = (global::Mpl.Run.Cons)MplPrelude.values.map(psymeval6, new Mpl.Run.Cons(second.Field1, new Mpl.Run.Cons(third.Field1, new Mpl.Run.Cons(fourth.Field1, null))));
              if (evaluated == null || evaluated.Field2 == null)
                throw new Mpl.Run.AppException("pattern match exception");
              global::Mpl.Run.Cons evalSecond = (global::Mpl.Run.Cons)evaluated.Field2;
              if (evalSecond.Field2 == null || ((global::Mpl.Run.Cons)evalSecond.Field2).Field2 != null)
                throw new Mpl.Run.AppException("pattern match exception");
              global::System.Object subs = get_subs(((global::Mpl.Run.Cons)evalSecond.Field2).Field1, new Mpl.Run.Cons(evaluated.Field1, new Mpl.Run.Cons(evalSecond.Field1, null)));
              if (subs == null) return v;
              global::Mpl.Run.Cons rowIndex = (global::Mpl.Run.Cons)((global::MplPrelude.Just)subs).Field1;
              if (rowIndex == null || rowIndex.Field2 == null) return v;
              global::Mpl.Run.Cons colIndex = (global::Mpl.Run.Cons)rowIndex.Field2;
              if (colIndex.Field2 != null) return v;
              return McdRun.values.GetAt(((global::SolteBex.SMat)first.Field1).Field1, rowIndex.Field1, colIndex.Field1);
            }
            // With exactly one literal-matrix argument, tag 80 gives the row count and 81 the
            // column count, each as an integer literal.
            case 80:
            case 81:
            {
              if (first == null || ((Mpl.Run.Tag)first.Field1).m_tag != 3 || first.Field2 != null) break;
              global::System.Object mat = global::McdRun.values.as_matrix(((global::SolteBex.SMat)first.Field1).Field1);
              if (op == 80) return new SolteBex.Literal(new DorroNia.ITok(global::McdRun.values.rows(mat)));
              return new SolteBex.Literal(new DorroNia.ITok(global::McdRun.values.cols(mat)));
            }
            // The first argument becomes the head of a new application over the remaining
            // arguments, and that application is reduced again.
            case 126:
              if (first != null) return pse(new SolteBex.App(first.Field1, first.Field2));
              break;
          }
          break;
        }
      }
      // Reached by every shape not returned above; `mapExpr` applies `pse` to each sub-expression
      // when `maps` reports that the node has any.
      if (global::SolteBex.values.maps(v) != null) return global::SolteBex.values.mapExpr(pse5, v);
      return v;
    }
    
    /// <summary>
    /// Tries the cheap conversion first and calls the engine only when it returns null.
    /// </summary>
    public static global::System.Object maybe_to_numeric_with_eval(global::System.Object v)
    {
      return maybe_to_numeric(v) ?? maybe_to_numeric(symeval(v));
    }
    
    /// <summary>
    /// `w` is the message raised when even the evaluated form is not numeric.
    /// </summary>
    public static global::System.Object to_numeric_e_or_error(global::System.Object v, global::System.Object w)
    {
      global::System.Object found = maybe_to_numeric_with_eval(v);
      return (found == null) ? (global::System.Object)Mpl.Run.AppException.Raise((string)w) : (global::System.Object)((global::MplPrelude.Just)found).Field1;
    }
    
    /// <summary>
    /// Evaluates and then parses raw engine text, so the caller receives a tree and not `SRaw`.
    /// </summary>
    public static global::System.Object psymeval(global::System.Object v)
    {
      return parseRaw(symeval(v));
    }
    
    /// <summary>
    /// Returns `Just` of the index list with the offset `v` subtracted from each index, or null
    /// when the offset or any index is not numeric.
    /// </summary>
    public static global::System.Object get_subs(global::System.Object v, global::System.Object w){
      return maybe_to_numeric(v) != null ? ((get_subs1(((global::MplPrelude.Just)maybe_to_numeric(v)).Field1, w))) : null;
    }
    
    /// <summary>
    /// An empty list gives `Just(empty)`. The tail is converted before the head, and a null from
    /// either makes the whole result null. Offset 1 with indices [3, 2] gives `Just([2, 1])`.
    /// </summary>
    public static global::System.Object get_subs1(global::System.Object v, global::System.Object w){
      if (w == null) return new MplPrelude.Just(null);
      global::Mpl.Run.Cons cell = (global::Mpl.Run.Cons)w;
      global::System.Object rest = get_subs1(v, cell.Field2);
      global::System.Object head = maybe_to_numeric(cell.Field1);
      if (head == null || rest == null) return null;
      return new MplPrelude.Just(new Mpl.Run.Cons(Elveno.Core.sub(((global::MplPrelude.Just)head).Field1, v), ((global::MplPrelude.Just)rest).Field1));
    }
    
    public static global::System.Object make_app(global::System.Object v, global::System.Object w){
      return new SolteBex.App(v, w);
    }
    
    /// <summary>
    /// `w` is the argument list. Any length other than one raises "bad_application".
    /// </summary>
    public static global::System.Object apply_unary(global::System.Object v, global::System.Object w){
      if (w != null && ((global::Mpl.Run.Cons)w).Field2 == null)
        return ((global::Mpl.Run.Function)v).Call_1<global::System.Object,global::System.Object>(((global::Mpl.Run.Cons)w).Field1);
      return global::Mpl.Run.AppException.Raise("bad_application");
    }
    
    /// <summary>
    /// Requires exactly two arguments and passes them as separate parameters.
    /// </summary>
    public static global::System.Object apply_binary(global::System.Object v, global::System.Object w){
      if (w != null && ((global::Mpl.Run.Cons)w).Field2 != null && ((global::Mpl.Run.Cons)((global::Mpl.Run.Cons)w).Field2).Field2 == null)
        return ((global::Mpl.Run.Function)v).Call_2<global::System.Object,global::System.Object,global::System.Object>(((global::Mpl.Run.Cons)w).Field1, ((global::Mpl.Run.Cons)((global::Mpl.Run.Cons)w).Field2).Field1);
      return global::Mpl.Run.AppException.Raise("bad_application");
    }
    
    /// <summary>
    /// Same conversion as `to_numeric_e`, but with a message for conditions.
    /// </summary>
    public static global::System.Object to_numeric_bool(global::System.Object v){
      return to_numeric_e_or_error(v, "unable to evaluate conditional");
    }
    
    /// <summary>
    /// A mask containing the key "mc_ALL" turns into a list of exceptions. With mask {mc_ALL, x},
    /// "y" is masked (not null gives true) and "x" is not. Without "mc_ALL", only listed keys are
    /// masked.
    /// </summary>
    public static global::System.Object is_masked(global::System.Object v, global::System.Object w){
      return (mask_lookup(v, "mc_ALL") != null) ? MplPrelude.values.not(mask_lookup(v, w)) : mask_lookup(v, w);
    }
    
    /// <summary>
    /// A null mask means no mask. Otherwise the result is the stored value or null.
    /// </summary>
    public static global::System.Object mask_lookup(global::System.Object v, global::System.Object w)
    {
      if (v == null) return null;
      global::System.Object found = Hashtable.values.hlookup(((global::MplPrelude.Just)v).Field1, w);
      return (found == null) ? null : ((global::MplPrelude.Just)found).Field1;
    }
    
    /// <summary>
    /// A null list gives a null mask. Otherwise each item maps to `True` in a hash map wrapped in
    /// `Just`.
    /// </summary>
    public static global::System.Object make_mask(global::System.Object v){
      return (v != null) ? new MplPrelude.Just(Hashtable.values.make_hash_map(MplPrelude.values.map(mask_entry_fn, v))) : null;
    }
    
    public static global::System.Object mask_entry(global::System.Object v){
      return new object[]{v, Mpl.Run.True.singleton};
    }
    
    /// <summary>
    /// Folds keyword entries over expression `v` from left to right, wrapping it each time in an
    /// application of `keyword_&lt;name&gt;` whose arguments are `v` followed by the entry's own
    /// arguments.
    /// </summary>
    public static global::System.Object make_sym_apply_key(global::System.Object v, global::System.Object w)
    {
      if (w == null) return v;
      global::Mpl.Run.Cons cell = (global::Mpl.Run.Cons)w;
      KeyExpr key = (KeyExpr)(global::System.Object)cell.Field1;
      global::System.Object name = key.Field1;
      global::System.Object mode = Hashtable.values.hlookup(Hashtable.values.make_hash_map(null), name);
      global::System.Object args;
      // With no mode entry, the arguments are passed as they are; mode tag 2 holds every argument,
      // and other modes hold only `v`.
      if (mode == null)
      {
        args = new Mpl.Run.Cons(v, key.Field2);
      }
      else
      {
        switch (((Mpl.Run.Tag)((global::MplPrelude.Just)mode).Field1).m_tag)
        {
          case 0:
            throw new Mpl.Run.AppException("pattern match exception");
          case 2:
            args = MplPrelude.values.map(hold12, new Mpl.Run.Cons(v, key.Field2));
            break;
          default:
            args = new Mpl.Run.Cons(global::SelveBex.values.hold(v), key.Field2);
            break;
        }
      }
      // Recurses on the remaining keywords, so the last keyword in the list ends up outermost.
      return make_sym_apply_key(new SolteBex.App(new SolteBex.Literal(new DorroNia.Id(string.Concat("keyword_", name))), args), cell.Field2);
    }
    
    public static global::System.Object sym_as_bool(global::System.Object v){
      return new SolteBex.App(new SolteBex.Literal(new DorroNia.Id("as_bool")), new Mpl.Run.Cons(v, null));
    }
    
    /// <summary>
    /// Returns the second argument unchanged and ignores `v`.
    /// </summary>
    public static global::System.Object sym_unify(global::System.Object v, global::System.Object w){
      return w;
    }
    
    public static global::System.Object sym_as_matrix_value(global::System.Object v){
      return v;
    }
    
    /// <summary>
    /// Resizes a matrix so that index (w, x) exists, filling new cells with `sym_zero_`. Sizes are
    /// index+1, so (2, 3) asks for at least 3×4. Raw text is parsed first, and any other value
    /// starts from `default_matrix`.
    /// </summary>
    public static global::System.Object sym_realloc(global::System.Object v, int w, int x){
      return (((Mpl.Run.Tag)v).m_tag == 3) ? new SolteBex.SMat(WeldeMex._sym_realloc((global::Lorrevex.MatVal)(global::System.Object)((global::SolteBex.SMat)v).Field1, w + 1, x + 1, sym_zero_)) : (((Mpl.Run.Tag)v).m_tag == 14) ? sym_realloc(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1), w, x) : sym_realloc(new SolteBex.SMat(default_matrix), w, x);
    }
    
    /// <summary>
    /// Gives the literal 1 for a matrix and 0 otherwise, after parsing raw text.
    /// </summary>
    public static global::System.Object sym_is_matrix(global::System.Object v){
      return (((Mpl.Run.Tag)v).m_tag == 3) ? new SolteBex.Literal(new DorroNia.ITok(1)) : (((Mpl.Run.Tag)v).m_tag == 14) ? sym_is_matrix(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1)) : new SolteBex.Literal(new DorroNia.ITok(0));
    }
    
    public static global::System.Object sym_is_vector(global::System.Object v){
      // This yields the integer literal 1 when the matrix's column count equals 1, and 0 for other
      // matrices and for non-matrices.
      return (((Mpl.Run.Tag)v).m_tag == 3) ? new SolteBex.Literal(new DorroNia.ITok((MplPrelude.values.IsEqual(global::McdRun.values.cols(global::McdRun.values.as_matrix(((global::SolteBex.SMat)v).Field1)), 1) == null) ? (global::System.Object)(0) : (global::System.Object)(1))) : (((Mpl.Run.Tag)v).m_tag == 14) ? sym_is_vector(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1)) : new SolteBex.Literal(new DorroNia.ITok(0));
    }
    
    /// <summary>
    /// Sets row `w` of a matrix to `x`, growing both so they fit. For a 2×3 matrix, a 1×5 row and
    /// index 3, the matrix grows to 4×5 and the row keeps 1×5.
    /// </summary>
    public static global::System.Object sym_upd_matrow(global::System.Object v, global::System.Object w, global::System.Object x){
      if (((Mpl.Run.Tag)v).m_tag == 3)
      {
        global::Lorrevex.MatVal mat = (global::Lorrevex.MatVal)(global::System.Object)((global::SolteBex.SMat)v).Field1;
        global::Lorrevex.MatVal row = (global::Lorrevex.MatVal)as_row_matrix(x);
        int cols = Math.Max(mat.Cols, row.Cols);
        // The index must convert to a number, or "must be scalar" is raised.
        int index = ((global::Lorrevex.DimVal)to_numeric_e(w)).asDimlessInt();
        return new SolteBex.SMat(Lorrevex.MatVal.mcd_setrow(WeldeMex._sym_ensure_size(mat, index + 1, cols, sym_zero_), index, WeldeMex._sym_ensure_size(row, 1, cols, sym_zero_)));
      }
      return (((Mpl.Run.Tag)v).m_tag == 14) ? sym_upd_matrow(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1), w, x) : sym_upd_matrow(new SolteBex.SMat(default_matrix), w, x);
    }
    
    /// <summary>
    /// Matrices pass through; any other value becomes a 1×1 matrix holding it.
    /// </summary>
    public static global::System.Object as_row_matrix(global::System.Object v){
      return (((Mpl.Run.Tag)v).m_tag == 3) ? ((global::SolteBex.SMat)v).Field1 : (((Mpl.Run.Tag)v).m_tag == 14) ? as_row_matrix(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1)) : global::McdRun.values.init_array(1, 1, new Mpl.Run.Cons(v, null));
    }
    
    /// <summary>
    /// Round-trips through `WeldeMex.to_symbolic_string` and the parser to give a tree.
    /// </summary>
    public static global::System.Object to_symbolic(global::System.Object v){
      return SolteBex.values.parseString(WeldeMex.to_symbolic_string(v));
    }
    
    /// <summary>
    /// Builds a symbolic row-read node whose third argument is converted to symbolic form.
    /// </summary>
    public static global::System.Object symgetm_row(global::System.Object v, global::System.Object w, global::System.Object x){
      return new SolteBex.App(new SolteBex.Literal(DorroNia.T_MATROW.singleton), new Mpl.Run.Cons(v, new Mpl.Run.Cons(w, new Mpl.Run.Cons(to_symbolic(x), null))));
    }
    
    /// <summary>
    /// The column counterpart of `sym_upd_matrow`: the row count becomes the larger of the two, the
    /// column count grows to index+1, and the new column is padded to that height.
    /// </summary>
    public static global::System.Object sym_upd_matcol(global::System.Object v, global::System.Object w, global::System.Object x){
      if (((Mpl.Run.Tag)v).m_tag == 3)
      {
        global::Lorrevex.MatVal mat = (global::Lorrevex.MatVal)(global::System.Object)((global::SolteBex.SMat)v).Field1;
        global::Lorrevex.MatVal col = (global::Lorrevex.MatVal)as_col_matrix(x);
        int rows = Math.Max(mat.Rows, col.Rows);
        int index = ((global::Lorrevex.DimVal)to_numeric_e(w)).asDimlessInt();
        return new SolteBex.SMat(Lorrevex.MatVal.mcd_setcolumn(WeldeMex._sym_ensure_size(mat, rows, index + 1, sym_zero_), index, WeldeMex._sym_ensure_size(col, rows, 1, sym_zero_)));
      }
      return (((Mpl.Run.Tag)v).m_tag == 14) ? sym_upd_matcol(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1), w, x) : sym_upd_matcol(new SolteBex.SMat(default_matrix), w, x);
    }
    
    /// <summary>
    /// Same conversion as `as_row_matrix`; only the caller pads the result differently.
    /// </summary>
    public static global::System.Object as_col_matrix(global::System.Object v){
      return (((Mpl.Run.Tag)v).m_tag == 3) ? ((global::SolteBex.SMat)v).Field1 : (((Mpl.Run.Tag)v).m_tag == 14) ? as_col_matrix(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1)) : global::McdRun.values.init_array(1, 1, new Mpl.Run.Cons(v, null));
    }
    
    public static global::System.Object symgetm_col(global::System.Object v, global::System.Object w, global::System.Object x){
      return new SolteBex.App(new SolteBex.Literal(DorroNia.T_MATCOL.singleton), new Mpl.Run.Cons(v, new Mpl.Run.Cons(w, new Mpl.Run.Cons(to_symbolic(x), null))));
    }
    
    /// <summary>
    /// Grows the matrix to at least (row+1)×(col+1) before writing `y` at (row, col), so writes
    /// outside the current size extend it with `sym_zero_`.
    /// </summary>
    public static global::System.Object sym_upd_elem2(global::System.Object v, global::System.Object w, global::System.Object x, global::System.Object y){
      if (((Mpl.Run.Tag)v).m_tag == 3)
      {
        int col = ((global::Lorrevex.DimVal)to_numeric_e(x)).asDimlessInt();
        int row = ((global::Lorrevex.DimVal)to_numeric_e(w)).asDimlessInt();
        return new SolteBex.SMat(Lorrevex.MatVal.mcd_setm_2(WeldeMex._sym_ensure_size((global::Lorrevex.MatVal)(global::System.Object)((global::SolteBex.SMat)v).Field1, row + 1, col + 1, sym_zero_), row, col, y));
      }
      return (((Mpl.Run.Tag)v).m_tag == 14) ? sym_upd_elem2(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1), w, x, y) : sym_upd_elem2(new SolteBex.SMat(default_matrix), w, x, y);
    }
    
    /// <summary>
    /// One-index write: the matrix grows to at least index+1 rows and 1 column, then `matrix_set_1`
    /// stores `x`.
    /// </summary>
    public static global::System.Object sym_upd_elem1(global::System.Object v, global::System.Object w, global::System.Object x){
      if (((Mpl.Run.Tag)v).m_tag == 3)
      {
        int index = ((global::Lorrevex.DimVal)to_numeric_e(w)).asDimlessInt();
        return new SolteBex.SMat(((global::Lorrevex.DimVal)(global::System.Object)WeldeMex._sym_ensure_size((global::Lorrevex.MatVal)(global::System.Object)((global::SolteBex.SMat)v).Field1, index + 1, 1, sym_zero_)).matrix_set_1(index, x));
      }
      return (((Mpl.Run.Tag)v).m_tag == 14) ? sym_upd_elem1(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1), w, x) : sym_upd_elem1(new SolteBex.SMat(default_matrix), w, x);
    }
    
    /// <summary>
    /// Builds a symbolic two-index read node whose last argument is converted to symbolic form.
    /// </summary>
    public static global::System.Object symsubscript2(global::System.Object v, global::System.Object w, global::System.Object x, global::System.Object y){
      return new SolteBex.App(new SolteBex.Literal(DorroNia.T_SUB2.singleton), new Mpl.Run.Cons(v, new Mpl.Run.Cons(w, new Mpl.Run.Cons(x, new Mpl.Run.Cons(to_symbolic(y), null)))));
    }
    
    /// <summary>
    /// Builds the one-index counterpart of `symsubscript2`.
    /// </summary>
    public static global::System.Object symsubscript1(global::System.Object v, global::System.Object w, global::System.Object x){
      return new SolteBex.App(new SolteBex.Literal(DorroNia.T_SUB1.singleton), new Mpl.Run.Cons(v, new Mpl.Run.Cons(w, new Mpl.Run.Cons(to_symbolic(x), null))));
    }
    
    /// <summary>
    /// Only a list value (tag 6) is accepted; its items fill a matrix whose size comes from `v` and
    /// `w` converted to integers.
    /// </summary>
    public static global::System.Object make_sym_matrix(global::System.Object v, global::System.Object w, global::System.Object x){
      if (((Mpl.Run.Tag)x).m_tag == 6)
        return new SolteBex.SMat(global::McdRun.values.init_array(((global::Lorrevex.DimVal)to_numeric_e(v)).asDimlessInt(), ((global::Lorrevex.DimVal)to_numeric_e(w)).asDimlessInt(), ((global::SolteBex.SList)x).Field1));
      throw new Mpl.Run.AppException("pattern match exception");
    }
    
    public static global::System.Object i4_to_symbolic(int v){
      return new SolteBex.Literal(new DorroNia.ITok(v));
    }
    
    /// <summary>
    /// Raises "must be scalar" without first trying symbolic evaluation, unlike `to_numeric_e`.
    /// </summary>
    public static global::System.Object to_numeric(global::System.Object v){
      global::System.Object found = maybe_to_numeric(v);
      return (found == null) ? (global::System.Object)Mpl.Run.AppException.Raise("must be scalar") : (global::System.Object)((global::MplPrelude.Just)found).Field1;
    }
    
    /// <summary>
    /// Converts start, second value and end to numbers before building the iterator.
    /// </summary>
    public static global::System.Object sym_forRange3(global::System.Object v, global::System.Object w, global::System.Object x){
      return Lorrevex.Iterator.forRange((global::Lorrevex.DimVal)to_numeric_e(v), (global::Lorrevex.DimVal)to_numeric_e(w), (global::Lorrevex.DimVal)to_numeric_e(x));
    }
    
    public static global::System.Object sym_forRange2(global::System.Object v, global::System.Object w){
      return global::McdRun.values.forRange2(to_numeric_e(v), to_numeric_e(w));
    }
    
    /// <summary>
    /// Two items give a `T_RANGE2` node and three give `T_RANGE3`; an empty list, a single item or
    /// four or more raise "illegal range".
    /// </summary>
    public static global::System.Object make_sym_range(global::System.Object v){
      if (v != null)
      {
        global::Mpl.Run.Cons first = (global::Mpl.Run.Cons)v;
        if (first.Field2 != null)
        {
          global::Mpl.Run.Cons second = (global::Mpl.Run.Cons)first.Field2;
          if (second.Field2 == null) return new SolteBex.App(new SolteBex.Literal(DorroNia.T_RANGE2.singleton), v);
          if (((global::Mpl.Run.Cons)second.Field2).Field2 == null) return new SolteBex.App(new SolteBex.Literal(DorroNia.T_RANGE3.singleton), v);
        }
      }
      return Mpl.Run.AppException.Raise("illegal range");
    }
    
    public static global::System.Object sym_op_range3(global::System.Object v, global::System.Object w, global::System.Object x){
      return make_sym_range(new Mpl.Run.Cons(v, new Mpl.Run.Cons(w, new Mpl.Run.Cons(x, null))));
    }
    
    public static global::System.Object sym_op_range2(global::System.Object v, global::System.Object w){
      return make_sym_range(new Mpl.Run.Cons(v, new Mpl.Run.Cons(w, null)));
    }
    
    /// <summary>
    /// Builds the product of `v` and the `TImagUnit` literal as an unevaluated `T_MULT` node.
    /// </summary>
    public static global::System.Object make_imag(global::System.Object v){
      return new SolteBex.App(new SolteBex.Literal(DorroNia.T_MULT.singleton), new Mpl.Run.Cons(v, new Mpl.Run.Cons(new SolteBex.Literal(DorroNia.TImagUnit.singleton), null)));
    }
    
    public static global::System.Object parse_imag(global::System.Object v){
      return make_imag(SolteBex.values.parseMathcadNumber(v));
    }
    
    /// <summary>
    /// Turns `WeldeMex.to_bool`'s answer on number text into `True` or null.
    /// </summary>
    public static global::System.Object to_bool(global::System.Object v){
      return WeldeMex.to_bool((string)v) ? Mpl.Run.True.singleton : null;
    }
    
    /// <summary>
    /// Turns a literal into a boolean (`True` or null): a nonzero integer is true, and big-integer
    /// and float text go through `to_bool`. Token tag 190 is true, 191 is false and 192 raises
    /// "must be scalar".
    /// </summary>
    public static global::System.Object symbolic_to_bool(global::System.Object v){
      if (((Mpl.Run.Tag)v).m_tag == 14)
        return symbolic_to_bool(SolteBex.values.parseString(((global::SolteBex.SRaw)v).Field1));
      if (((Mpl.Run.Tag)v).m_tag == 0)
      {
        global::System.Object tok = ((global::SolteBex.Literal)v).Field1;
        switch (((Mpl.Run.Tag)tok).m_tag)
        {
          case 3:
            return MplPrelude.values.not(MplPrelude.values.IsEqual(((global::DorroNia.ITok)tok).Field1, 0));
          case 4:
            return to_bool(((global::DorroNia.BigITok)tok).Field1);
          case 5:
            return to_bool(((global::DorroNia.Float)tok).Field1);
          case 190:
            return Mpl.Run.True.singleton;
          case 191:
            return null;
          case 192:
            return Mpl.Run.AppException.Raise("must be scalar");
        }
      }
      // Any other value is wrapped in `toBool(v)`, evaluated, and tested again, so the result
      // depends on the engine returning a literal.
      return symbolic_to_bool(symeval(new SolteBex.App(new SolteBex.Literal(new DorroNia.Id("toBool")), new Mpl.Run.Cons(v, null))));
    }
    
    public static global::System.Object symbolic_as_bool(global::System.Object v){
      return symbolic_to_bool(v);
    }
    
    /// <summary>
    /// Escapes the text with `_mupad_escape` before storing it as a string token.
    /// </summary>
    public static global::System.Object make_sym_string(global::System.Object v){
      return new SolteBex.Literal(new DorroNia.STok(WeldeMex._mupad_escape((string)v)));
    }
    
    /// <summary>
    /// Variables are stored as raw engine text made from the mangled name.
    /// </summary>
    public static global::System.Object make_sym_var(global::System.Object v){
      return new SolteBex.SRaw(BrideTro.values.hxraw(BrideTro.values.to_mupad_var(BrideTro.values.mangle_hex(v))));
    }
    
    /// <summary>
    /// Returns the token that the mangled name maps to, or an `Id` of the unmangled name when it
    /// maps to none.
    /// </summary>
    public static global::System.Object to_tok(global::System.Object v){
      global::System.Object tok = DorroNia.values.to_token(BrideTro.values.mangle_hex(v));
      return (tok == null) ? (global::System.Object)new DorroNia.Id(v) : (global::System.Object)((global::MplPrelude.Just)tok).Field1;
    }
    
    public static global::System.Object make_sym(global::System.Object v){
      return new SolteBex.Literal(to_tok(v));
    }
    
    /// <summary>
    /// Interns the labels first. When `labels_in_symbolics` is non-null the name keeps its labels
    /// as a `LabeledId`; otherwise a "VARIABLE" label makes an engine variable and anything else a
    /// plain symbol.
    /// </summary>
    public static global::System.Object make_sym_labeled(global::System.Object v, global::System.Object w, global::System.Object x)
    {
      global::System.Object labels = VelriNix.values.intern_labels(w, x);
      if (VelriNix.values.labels_in_symbolics(null) != null) return new SolteBex.Literal(new DorroNia.LabeledId(v, labels));
      if (VelriNix.values.has_label("VARIABLE", labels) != null) return make_sym_var(v);
      return make_sym(v);
    }
    
  }
}
