/*
 * Wraps Efi.Solver.Solve in fixed-arity entry points for four modes (maximize, minimize, minerr,
 * find), each in a plain and a _cb form. Each public op_X calls op_X_tup. That method calls
 * op_solveblock or op_solveblock_cb with its own pattern of null and True.singleton arguments.
 * slvtup2dyn then reshapes the array Solve returns. The _cb forms pass a caller's function where
 * the plain forms pass id0. The static constructor builds the shared static fields, and Update
 * rebuilds some of them.
 */
using System;
using Mpl.Run;

namespace EfiSolver
{
  public class values
  {
    /// <summary>
    /// Arity-1 function object wrapping MplPrelude.values.id, passed to Solve as the default
    /// function argument.
    /// </summary>
    public static object id0;
    /// <summary>
    /// no_constraints reads trivial_constraint1, so that field must already be set when this runs.
    /// </summary>
    public static void Update()
    {
      matval_unit = Lorrevex.MatVal.reserve(0);
      no_sense =
        MplPrelude.values.vector(new Mpl.Run.Cons(new Lorrevex.StrVal("E"),
                                                          null));
      no_constraints =
        MplPrelude.values.vector(new Mpl.Run.Cons(trivial_constraint1,
                                                          null));
    }
    /// <summary>
    /// The `= null` field initializers below run before this body, so they do not undo these
    /// assignments. trivial_constraint1 is set before Update is called because Update wraps it into
    /// no_constraints.
    /// </summary>
    static values()
    {
      id0 =
        Mpl.Run.DelegateFunction.make((Mpl.Run.F<System.
                                         Object, System.
                                         Object>)MplPrelude.
                                       values.id,
                                      1);
      trivial_constraint1 =
        Mpl.Run.DelegateFunction.make((Mpl.Run.F<System.
                                         Object, System.
                                         Object>)
                                       trivial_constraint,
                                      1);
      Update();
    }
    /// <summary>
    /// Empty MatVal that tuple2matval returns for a zero-length tuple.
    /// </summary>
    public static object matval_unit = null;
    public static object no_sense = null;
    public static object trivial_constraint1 = null;
    public static object no_constraints = null;
    /// <summary>
    /// Solve gets e first, and c and d converted to doubles by as_f8. f goes with its tuple length,
    /// g with its array length, and h as object[]. The i and j arguments become 0/1 flags in the
    /// fourth and fourteenth slots. l fills the thirteenth slot, where op_solveblock passes id0.
    /// </summary>
    public static object op_solveblock_cb(object c, object d, int e, object f,
                                          object g, object h, object i,
                                          object j, object k, object l, int m,
                                          int n) =>
      Efi.Solver.Solve(e, McdRun.values.as_f8(c), McdRun.values.as_f8(d),
                       IsNotNothingCb(i), k, Mpl.Run.Tuple.tuple_length(f),
                       f, ((Array)g).Length, g, (object[])h,
                       null, (Function)id0, (Function)l,
                       IsNotNothingCb(j), null, m, n);
    /// <summary>
    /// Any non-null value gives 1; only null gives 0.
    /// </summary>
    public static int IsNotNothingCb(object c)
    {
      if (c == null)
        return 0;
      return 1;
    }
    /// <summary>
    /// Maximize: i is null and j is True.singleton, so only the fourteenth-slot flag is 1. l is
    /// passed on as k, and e as the function.
    /// </summary>
    public static object op_maximize_tup_cb(object c, object d, object e, int f,
                                            object g, object h, object i,
                                            int j, int k, object l) =>
      op_solveblock_cb(c, d, f, g, h, i, null, Mpl.Run.True.singleton, l, e, j, k);
    /// <summary>
    /// Length 0 gives matval_unit. Length 1 returns c itself, not wrapped. Length 3 builds a MatVal
    /// over the three-element array.
    /// </summary>
    public static object tuple2matval(object c)
    {
      int d = Mpl.Run.Tuple.tuple_length(c);
      if (d == 0)
        return matval_unit;
      if (d == 1)
        return c;
      return new Lorrevex.MatVal((object[])c);
    }
    /// <summary>
    /// d must be an object[] with a result in index 0, and with a second item when c is non-null.
    /// Only c's nullness matters, never its value.
    /// </summary>
    public static object slvtup2dyn(object c, object d)
    {
      object[] e = (object[])d;
      object f = tuple2matval(e[0]);
      if (c != null)
        return Lorrevex.MatVal.Pair(f, e[1]);
      else
        return f;
    }
    /// <summary>
    /// c is used only as slvtup2dyn's flag; the rest shift left by one into op_maximize_tup_cb.
    /// </summary>
    public static object op_maximize_cb(object c, object d, object e,
                                        object f, int g, object h, object i,
                                        object j, int k, int l, object m) =>
      slvtup2dyn(c, op_maximize_tup_cb(d, e, f, g, h, i, j, k, l, m));
    /// <summary>
    /// Minimize: both flags are 0, but l is still passed on as k, unlike find.
    /// </summary>
    public static object op_minimize_tup_cb(object c, object d, object e,
                                            int f, object g, object h,
                                            object i, int j, int k, object l) =>
      op_solveblock_cb(c, d, f, g, h, i, null, null, l, e, j, k);
    public static object op_minimize_cb(object c, object d, object e, object f,
                                        int g, object h, object i, object j,
                                        int k, int l, object m) =>
      slvtup2dyn(c, op_minimize_tup_cb(d, e, f, g, h, i, j, k, l, m));
    /// <summary>
    /// Minerr: i is True.singleton, so the fourth-slot flag is 1, and k is null.
    /// </summary>
    public static object op_minerr_tup_cb(object c, object d, object e, int f,
                                          object g, object h, object i, int j,
                                          int k) =>
      op_solveblock_cb(c, d, f, g, h, i, Mpl.Run.True.singleton, null, null, e, j,
                       k);
    public static object op_minerr_cb(object c, object d, object e, object f,
                                      int g, object h, object i, object j,
                                      int k, int l) =>
      slvtup2dyn(c, op_minerr_tup_cb(d, e, f, g, h, i, j, k, l));
    /// <summary>
    /// Find: i, j and k are all null, so both flags are 0 and Solve's fifth argument is null.
    /// </summary>
    public static object op_find_tup_cb(object c, object d, object e, int f,
                                        object g, object h, object i, int j,
                                        int k) =>
      op_solveblock_cb(c, d, f, g, h, i, null, null, null, e, j, k);
    public static object op_find_cb(object c, object d, object e, object f,
                                    int g, object h, object i, object j,
                                    int k, int l) =>
      slvtup2dyn(c, op_find_tup_cb(d, e, f, g, h, i, j, k, l));
    /// <summary>
    /// Same mapping as op_solveblock_cb, except id0 fills both function slots.
    /// </summary>
    public static object op_solveblock(object c, object d, int e, object f,
                                       object g, object h, object i, object j,
                                       object k, int l, int m) =>
      Efi.Solver.Solve(e, McdRun.values.as_f8(c), McdRun.values.as_f8(d),
                       IsNotNothing(i), k, Mpl.Run.Tuple.tuple_length(f),
                       f, ((Array)g).Length, g, (object[])h,
                       null, (Function)id0, (Function)id0,
                       IsNotNothing(j), null, l, m);
    /// <summary>
    /// Same rule as IsNotNothingCb: null gives 0, and anything else gives 1.
    /// </summary>
    public static int IsNotNothing(object c)
    {
      if (c == null)
        return 0;
      return 1;
    }
    /// <summary>
    /// Plain maximize: j is True.singleton, so the fourteenth-slot flag is 1.
    /// </summary>
    public static object op_maximize_tup(object c, object d, int e, object f,
                                         object g, object h, int i, int j,
                                         object k) =>
      op_solveblock(c, d, e, f, g, h, null, Mpl.Run.True.singleton, k, i, j);
    public static object op_maximize(object c, object d, object e, int f,
                                     object g, object h, object i, int j, int k,
                                     object l) =>
      slvtup2dyn(c, op_maximize_tup(d, e, f, g, h, i, j, k, l));
    /// <summary>
    /// Plain minimize: both flags are 0, and k is passed on.
    /// </summary>
    public static object op_minimize_tup(object c, object d, int e, object f,
                                         object g, object h, int i, int j,
                                         object k) =>
      op_solveblock(c, d, e, f, g, h, null, null, k, i, j);
    public static object op_minimize(object c, object d, object e, int f,
                                     object g, object h, object i, int j, int k,
                                     object l) =>
      slvtup2dyn(c, op_minimize_tup(d, e, f, g, h, i, j, k, l));
    /// <summary>
    /// Plain minerr: i is True.singleton, and k is null.
    /// </summary>
    public static object op_minerr_tup(object c, object d, int e, object f,
                                       object g, object h, int i, int j) =>
      op_solveblock(c, d, e, f, g, h, Mpl.Run.True.singleton, null, null, i, j);
    public static object op_minerr(object c, object d, object e, int f,
                                   object g, object h, object i, int j, int k) =>
      slvtup2dyn(c, op_minerr_tup(d, e, f, g, h, i, j, k));
    /// <summary>
    /// Plain find: i, j and k are all null.
    /// </summary>
    public static object op_find_tup(object c, object d, int e, object f,
                                     object g, object h, int i, int j) =>
      op_solveblock(c, d, e, f, g, h, null, null, null, i, j);
    public static object op_find(object c, object d, object e, int f,
                                 object g, object h, object i, int j, int k) =>
      slvtup2dyn(c, op_find_tup(d, e, f, g, h, i, j, k));
    /// <summary>
    /// Ignores c and always returns zero; the static constructor wraps it as trivial_constraint1
    /// for no_constraints.
    /// </summary>
    public static object trivial_constraint(object c) =>
      Lorrevex.NumVal.Zero;
    /// <summary>
    /// Returns c minus d as computed by Efi.Core.sub.
    /// </summary>
    public static object constraint(object c, object d) =>
      Efi.Core.sub(c, d);
    /// <summary>
    /// Unlike op_solveblock, d and e arrive as doubles, and the counts h and j come from the caller
    /// instead of being computed. The last two Solve arguments are fixed at 0.
    /// </summary>
    public static object op_solve(int c, double d, double e, int f, object g,
                                  int h, object i, int j, object k, object l,
                                  object m, object n, object o, int p, object q)
    {
      object t = g, u;
      // A null g is passed through as null instead of going through tup2vec_1.
      if (g == null)
        u = null;
      else
      {
        object r = t;
        u = MplPrelude.values.tup2vec_1(r);
      }
      object s = u;
      // k and i land in the seventh and ninth slots, where op_solveblock puts f and g, with h and
      // j as their counts. m fills the string slot.
      return Efi.Solver.Solve(c, d, e, f, s, h, k, j, i, (object[])l, (string)m,
                              (Function)n, (Function)id0, p, q, 0, 0);
    }
  }
}
