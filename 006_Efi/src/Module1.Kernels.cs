using System;
using Lorrevex;
using Mpl.Run;

/// <summary>
/// The members of Module1 that the decompiled files call and that none of them holds: the flat
/// element-wise kernels (one loop per real/complex pairing, applying the scalar routine mcX of the
/// function), the nested-cell walks, the index and error helpers of a few families, the sin, sinc
/// and sinh families, and the scalar routines of the native half (mcmod, mcsin, mcsinh, mcsinc, the
/// complex erf/erfc forms, the real cot, atan2). Each kernel names its routine and the operand order
/// of the dispatcher that calls it: a scalar-first dispatcher (the scalar was the left argument)
/// computes op(s, a[i]), a swapped one op(b[i], a[i]).
/// </summary>
internal partial class Module1
{
    internal delegate void Op1(ref num_val r, ref num_val a);
    internal delegate void Op2(ref num_val r, ref num_val a, ref num_val b);

    static num_val Cell(MatVal m, int i, int j)
    {
        int k = m.m_offset + i + j * m.Data.m_anr;
        return new num_val(m.m_rarr[k], m.m_iarr == null ? 0d : m.m_iarr[k]);
    }

    /// <summary>
    /// A dense matrix of a's shape from f at each cell, column by column. An infinite part is a
    /// floating point error; the imaginary array is made only when a result needs it.
    /// </summary>
    static MatVal Fill(MatVal a, Func<int, int, num_val> f)
    {
        int rows = a.Data.m_rows, cols = a.Data.m_cols;
        double[] re = new double[rows * cols];
        double[] im = null;
        for (int j = 0; j < cols; j++)
            for (int i = 0; i < rows; i++)
            {
                num_val r = f(i, j);
                if (double.IsInfinity(r.rp) || double.IsInfinity(r.ip))
                    AppException.Raise("floating point error");
                re[i + j * rows] = r.rp;
                if (r.ip != 0d)
                {
                    if (im == null) im = new double[rows * cols];
                    im[i + j * rows] = r.ip;
                }
            }
        return new MatVal(re, im, rows, cols);
    }

    static MatVal Each(MatVal a, Op1 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), r = default; op(ref r, ref x); return r; });
    static MatVal Pairs(MatVal a, MatVal b, Op2 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), y = Cell(b, i, j), r = default; op(ref r, ref x, ref y); return r; });
    static MatVal PairsSwapped(MatVal a, MatVal b, Op2 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), y = Cell(b, i, j), r = default; op(ref r, ref y, ref x); return r; });
    static MatVal ScalarFirst(MatVal a, num_val s, Op2 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), r = default; op(ref r, ref s, ref x); return r; });
    static MatVal ScalarLast(MatVal a, num_val s, Op2 op) => Fill(a, (i, j) => { num_val x = Cell(a, i, j), r = default; op(ref r, ref x, ref s); return r; });

    /// <summary>
    /// Walks a matrix of cells column by column: a number goes to scalar, a matrix to vector, and
    /// anything else is reported, returning the cells done so far.
    /// </summary>
    static MatVal Cells(MatVal x, Func<NumVal, object> scalar, Func<MatVal, object> vector, Action error)
    {
        int rows = x.Data.m_rows, cols = x.Data.m_cols;
        MatVal result = new MatVal(rows, cols);
        for (int col = 0; col < cols; col++)
            for (int row = 0; row < rows; row++)
            {
                object element = x.GetAt(row, col);
                object value;
                if (element is NumVal number) value = scalar(number);
                else if (element is MatVal matrix) value = vector(matrix);
                else { error(); return result; }
                result.SetAt(row, col, value);
            }
        return result;
    }

    /// <summary>Cells against one scalar; a cell of any other kind is reported as argument index(1).</summary>
    static MatVal CellsWithScalar(MatVal a, NumVal s, Func<NumVal, NumVal, object> number, Func<MatVal, NumVal, object> vector, Action<ulong> error, Func<ulong, ulong> index)
    {
        return Cells(a, e => number(e, s), m => vector(m, s), () => error(index(1uL)));
    }

    static void CeilOpt(ref num_val r, ref num_val a, ref num_val b) { if (RuntimeOptions.strict_comparisons) mcCeilStrict(ref r, ref a, ref b); else mcCeilFuzzy(ref r, ref a, ref b); }
    static void CeilUnaryOpt(ref num_val r, ref num_val a) { if (RuntimeOptions.strict_comparisons) mcceilStrict(ref r, ref a); else mcceilFuzzy(ref r, ref a); }
    static void FloorOpt(ref num_val r, ref num_val a, ref num_val b) { if (RuntimeOptions.strict_comparisons) mcFloorStrict(ref r, ref a, ref b); else mcFloorFuzzy(ref r, ref a, ref b); }
    static void TruncOpt(ref num_val r, ref num_val a, ref num_val b) { if (RuntimeOptions.strict_comparisons) mcTruncStrict(ref r, ref a, ref b); else mcTruncFuzzy(ref r, ref a, ref b); }

    // add
    internal static MatVal dq(MatVal a, ref num_val b) => ScalarFirst(a, b, mcadd);
    internal static MatVal dr(MatVal a, ref num_val b) => ScalarFirst(a, b, mcadd);
    internal static MatVal dw(MatVal a, ref num_val b) => ScalarFirst(a, b, mcadd);
    internal static MatVal dt(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    internal static MatVal du(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    internal static MatVal dx(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    internal static MatVal ek(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    internal static MatVal el(MatVal a, ref num_val b) => ScalarLast(a, b, mcadd);
    internal static MatVal dz(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal ea(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal eb(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal ec(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal en(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal eo(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal ep(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal eq(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal ex(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal ey(MatVal a, MatVal b) => Pairs(a, b, mcadd);
    internal static MatVal ez(MatVal a, MatVal b) => Pairs(a, b, mcadd);

    // angle
    internal static double gu(double y, double x) => Math.Atan2(y, x);
    internal static MatVal fw(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal fl(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal fm(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal fn(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal gr(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal gs(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal gt(MatVal a, MatVal b) => Pairs(a, b, mcangle);
    internal static MatVal gl(MatVal a, MatVal b) => PairsSwapped(a, b, mcangle);
    internal static MatVal gf(MatVal a, MatVal b) => PairsSwapped(a, b, mcangle);
    internal static MatVal gg(MatVal a, MatVal b) => PairsSwapped(a, b, mcangle);
    internal static MatVal gh(MatVal a, MatVal b) => PairsSwapped(a, b, mcangle);
    internal static MatVal fu(MatVal a, ref num_val b) => ScalarFirst(a, b, mcangle);
    internal static MatVal fp(MatVal a, ref num_val b) => ScalarFirst(a, b, mcangle);
    internal static MatVal fq(MatVal a, ref num_val b) => ScalarFirst(a, b, mcangle);
    internal static MatVal fv(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);
    internal static MatVal fs(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);
    internal static MatVal ft(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);
    internal static MatVal gj(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);
    internal static MatVal gk(MatVal a, ref num_val b) => ScalarLast(a, b, mcangle);

    // atan2
    internal static MatVal jm(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal jb(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal jc(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal jd(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal kh(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal ki(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal kj(MatVal a, MatVal b) => Pairs(a, b, mcatan2);
    internal static MatVal kb(MatVal a, MatVal b) => PairsSwapped(a, b, mcatan2);
    internal static MatVal jv(MatVal a, MatVal b) => PairsSwapped(a, b, mcatan2);
    internal static MatVal jw(MatVal a, MatVal b) => PairsSwapped(a, b, mcatan2);
    internal static MatVal jx(MatVal a, MatVal b) => PairsSwapped(a, b, mcatan2);
    internal static MatVal jk(MatVal a, ref num_val b) => ScalarFirst(a, b, mcatan2);
    internal static MatVal jf(MatVal a, ref num_val b) => ScalarFirst(a, b, mcatan2);
    internal static MatVal jg(MatVal a, ref num_val b) => ScalarFirst(a, b, mcatan2);
    internal static MatVal jl(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);
    internal static MatVal ji(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);
    internal static MatVal jj(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);
    internal static MatVal jz(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);
    internal static MatVal ka(MatVal a, ref num_val b) => ScalarLast(a, b, mcatan2);

    // CeilFuzzy and Ceil, with the unary forms and their nested walks
    internal static MatVal mu(MatVal a, MatVal b) => Pairs(a, b, mcCeilFuzzy);
    internal static MatVal lu(MatVal a, MatVal b) => Pairs(a, b, mcCeilFuzzy);
    internal static MatVal lv(MatVal a, MatVal b) => Pairs(a, b, mcCeilFuzzy);
    internal static MatVal lw(MatVal a, MatVal b) => Pairs(a, b, mcCeilFuzzy);
    internal static MatVal ms(MatVal a, ref num_val b) => ScalarFirst(a, b, mcCeilFuzzy);
    internal static MatVal ly(MatVal a, ref num_val b) => ScalarFirst(a, b, mcCeilFuzzy);
    internal static MatVal lz(MatVal a, ref num_val b) => ScalarFirst(a, b, mcCeilFuzzy);
    internal static MatVal mt(MatVal a, ref num_val b) => ScalarLast(a, b, mcCeilFuzzy);
    internal static MatVal mb(MatVal a, ref num_val b) => ScalarLast(a, b, mcCeilFuzzy);
    internal static MatVal mc(MatVal a, ref num_val b) => ScalarLast(a, b, mcCeilFuzzy);
    internal static MatVal mv(MatVal x) => Each(x, mcceilFuzzy);
    internal static MatVal me(MatVal x) => Each(x, mcceilFuzzy);
    internal static MatVal my(MatVal a, MatVal b) => Pairs(a, b, CeilOpt);
    internal static MatVal mg(MatVal a, MatVal b) => Pairs(a, b, CeilOpt);
    internal static MatVal mh(MatVal a, MatVal b) => Pairs(a, b, CeilOpt);
    internal static MatVal mi(MatVal a, MatVal b) => Pairs(a, b, CeilOpt);
    internal static MatVal mr(MatVal a, ref num_val b) => ScalarFirst(a, b, CeilOpt);
    internal static MatVal mk(MatVal a, ref num_val b) => ScalarFirst(a, b, CeilOpt);
    internal static MatVal ml(MatVal a, ref num_val b) => ScalarFirst(a, b, CeilOpt);
    internal static MatVal mw(MatVal a, ref num_val b) => ScalarLast(a, b, CeilOpt);
    internal static MatVal mn(MatVal a, ref num_val b) => ScalarLast(a, b, CeilOpt);
    internal static MatVal mo(MatVal a, ref num_val b) => ScalarLast(a, b, CeilOpt);
    internal static MatVal mz(MatVal x) => Each(x, CeilUnaryOpt);
    internal static MatVal mq(MatVal x) => Each(x, CeilUnaryOpt);
    internal static MatVal md(MatVal x) => Cells(x, CeilFuzzyUnaryScalar, CeilFuzzyUnaryVector, CeilFuzzyNotScalarOrVectorFirst);
    internal static MatVal mp(MatVal x) => Cells(x, CeilUnaryScalar, CeilUnaryVector, CeilNotScalarOrVectorFirst);
    internal static MatVal mj(MatVal a, NumVal b) => CellsWithScalar(a, b, (e, s) => CeilScalarScalar(s, e), CeilScalarVector, CeilNotScalarOrVector, CeilSwappedArgumentIndex);
    internal static MatVal mm(MatVal a, NumVal b) => CellsWithScalar(a, b, CeilScalarScalar, CeilVectorScalar, CeilNotScalarOrVector, CeilArgumentIndex);
    internal static NumVal nh(NumVal a, NumVal b) => CeilFuzzyScalarScalar(b, a);
    internal static MatVal nf(MatVal a, MatVal b) => CeilFuzzyVectorVector(b, a);

    // delta
    internal static MatVal sg(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal rv(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal rw(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal rx(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal tb(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal tc(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal td(MatVal a, MatVal b) => Pairs(a, b, mcdelta);
    internal static MatVal sv(MatVal a, MatVal b) => PairsSwapped(a, b, mcdelta);
    internal static MatVal sp(MatVal a, MatVal b) => PairsSwapped(a, b, mcdelta);
    internal static MatVal sq(MatVal a, MatVal b) => PairsSwapped(a, b, mcdelta);
    internal static MatVal sr(MatVal a, MatVal b) => PairsSwapped(a, b, mcdelta);
    internal static MatVal se(MatVal a, ref num_val b) => ScalarFirst(a, b, mcdelta);
    internal static MatVal rz(MatVal a, ref num_val b) => ScalarFirst(a, b, mcdelta);
    internal static MatVal sa(MatVal a, ref num_val b) => ScalarFirst(a, b, mcdelta);
    internal static MatVal sf(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);
    internal static MatVal sc(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);
    internal static MatVal sd(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);
    internal static MatVal st(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);
    internal static MatVal su(MatVal a, ref num_val b) => ScalarLast(a, b, mcdelta);

    // erf, erfc, cot: the complex forms combine the value with the offset mcerfc hands back
    internal static unsafe void mcerfc(ref num_val r, ref num_val a)
    {
        double unit;
        mcerfc(ref r, &unit, ref a);
        r.rp += unit;
    }

    internal static unsafe void mcerf(ref num_val r, ref num_val a)
    {
        if (a.ip == 0d)
        {
            r.rp = mcerf(a.rp);
            r.ip = 0d;
            return;
        }
        double unit;
        mcerfc(ref r, &unit, ref a);
        r.rp = 1d - unit - r.rp;
        r.ip = -r.ip;
    }

    internal static bool te(double x) => uj(x) == 0;

    internal static double mccot(double x) => 1d / Math.Tan(x);

    // FloorFuzzy and Floor (the swapped forms in Module1.11, the paired forms in Module1.12)
    internal static MatVal wn(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal vn(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal vo(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal vp(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal yf(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal yg(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal yh(MatVal a, MatVal b) => Pairs(a, b, mcFloorFuzzy);
    internal static MatVal xv(MatVal a, MatVal b) => PairsSwapped(a, b, mcFloorFuzzy);
    internal static MatVal xo(MatVal a, MatVal b) => PairsSwapped(a, b, mcFloorFuzzy);
    internal static MatVal xp(MatVal a, MatVal b) => PairsSwapped(a, b, mcFloorFuzzy);
    internal static MatVal xq(MatVal a, MatVal b) => PairsSwapped(a, b, mcFloorFuzzy);
    internal static MatVal wl(MatVal a, ref num_val b) => ScalarFirst(a, b, mcFloorFuzzy);
    internal static MatVal vr(MatVal a, ref num_val b) => ScalarFirst(a, b, mcFloorFuzzy);
    internal static MatVal vs(MatVal a, ref num_val b) => ScalarFirst(a, b, mcFloorFuzzy);
    internal static MatVal wm(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    internal static MatVal vu(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    internal static MatVal vv(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    internal static MatVal xs(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    internal static MatVal xt(MatVal a, ref num_val b) => ScalarLast(a, b, mcFloorFuzzy);
    internal static MatVal wq(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal vz(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal wa(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal wb(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal yj(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal yk(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal yl(MatVal a, MatVal b) => Pairs(a, b, FloorOpt);
    internal static MatVal xu(MatVal a, MatVal b) => PairsSwapped(a, b, FloorOpt);
    internal static MatVal xh(MatVal a, MatVal b) => PairsSwapped(a, b, FloorOpt);
    internal static MatVal xi(MatVal a, MatVal b) => PairsSwapped(a, b, FloorOpt);
    internal static MatVal xj(MatVal a, MatVal b) => PairsSwapped(a, b, FloorOpt);
    internal static MatVal wk(MatVal a, ref num_val b) => ScalarFirst(a, b, FloorOpt);
    internal static MatVal wd(MatVal a, ref num_val b) => ScalarFirst(a, b, FloorOpt);
    internal static MatVal we(MatVal a, ref num_val b) => ScalarFirst(a, b, FloorOpt);
    internal static MatVal wp(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);
    internal static MatVal wg(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);
    internal static MatVal wh(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);
    internal static MatVal xl(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);
    internal static MatVal xm(MatVal a, ref num_val b) => ScalarLast(a, b, FloorOpt);

    // logb (value first, base second), log, log0
    internal static MatVal aac(MatVal a, MatVal b) => Pairs(a, b, mclogb);
    internal static MatVal zn(MatVal a, MatVal b) => Pairs(a, b, mclogb);
    internal static MatVal zo(MatVal a, MatVal b) => Pairs(a, b, mclogb);
    internal static MatVal zp(MatVal a, MatVal b) => Pairs(a, b, mclogb);
    internal static MatVal aaa(MatVal a, ref num_val b) => ScalarFirst(a, b, mclogb);
    internal static MatVal zr(MatVal a, ref num_val b) => ScalarFirst(a, b, mclogb);
    internal static MatVal zs(MatVal a, ref num_val b) => ScalarFirst(a, b, mclogb);
    internal static MatVal aab(MatVal a, ref num_val b) => ScalarLast(a, b, mclogb);
    internal static MatVal zu(MatVal a, ref num_val b) => ScalarLast(a, b, mclogb);
    internal static MatVal zv(MatVal a, ref num_val b) => ScalarLast(a, b, mclogb);
    internal static MatVal aad(MatVal x) => Each(x, mclog);
    internal static MatVal aae(MatVal x) => Each(x, mclog0);
    internal static MatVal zz(MatVal x) => Each(x, mclog0);
    internal static NumVal aai(NumVal a, NumVal b) => LogbScalars(b, a);
    internal static MatVal aag(MatVal a, MatVal b) => LogbVectors(b, a);

    // mod: the head of the family (index, scalar-first and matrix-scalar entries) and its kernels
    internal static void mcmod(ref num_val r, ref num_val a, ref num_val b)
    {
        if (a.ip != 0d) bp("must be real", 1uL);
        if (b.ip != 0d) bp("must be real", 2uL);
        r.rp = a.rp % b.rp;
        r.ip = 0d;
    }

    internal static ulong abd(ulong i) => i;
    internal static ulong ace(ulong i) => i;
    internal static ulong abi(ulong i) => 3uL - i;

    /// <summary>mod(b, a[i]): the scalar was the left argument, so a reports as argument 2.</summary>
    internal static MatVal abf(MatVal a, NumVal b)
    {
        if (a.Data.m_cols != 1) bp("must be vector", abi(1uL));
        if (a.HasPtrs)
            return CellsWithScalar(a, b, (e, s) => ModScalars(s, e), abf, ReportModOperand, abi);
        Dim dim = ReferenceEquals(b.m_dim, a.m_dim) ? b.m_dim : Dim.Eq(b.m_dim, a.m_dim);
        MatVal result = ScalarFirst(a, b.Data, mcmod);
        result.m_dim = dim;
        return result;
    }

    /// <summary>mod(a[i], b).</summary>
    internal static MatVal abg(MatVal a, NumVal b)
    {
        if (a.Data.m_cols != 1) bp("must be vector", abd(1uL));
        if (a.HasPtrs)
            return ModNestedByScalar(a, b);
        Dim dim = ReferenceEquals(a.m_dim, b.m_dim) ? a.m_dim : Dim.Eq(a.m_dim, b.m_dim);
        MatVal result = ScalarLast(a, b.Data, mcmod);
        result.m_dim = dim;
        return result;
    }

    internal static MatVal acc(MatVal a, NumVal b) => abg(a, b);
    internal static NumVal acd(NumVal a, NumVal b) => ModScalars(b, a);
    internal static MatVal acb(MatVal a, MatVal b) => ModVectors(b, a);
    internal static MatVal abz(MatVal a, MatVal b) => Pairs(a, b, mcmod);
    internal static MatVal acu(MatVal a, MatVal b) => Pairs(a, b, mcmod);
    internal static MatVal acv(MatVal a, MatVal b) => Pairs(a, b, mcmod);
    internal static MatVal acw(MatVal a, MatVal b) => Pairs(a, b, mcmod);

    // mult
    internal static MatVal adl(MatVal a, ref num_val b) => ScalarFirst(a, b, mcmult);
    internal static MatVal adg(MatVal a, ref num_val b) => ScalarFirst(a, b, mcmult);
    internal static MatVal adh(MatVal a, ref num_val b) => ScalarFirst(a, b, mcmult);
    internal static MatVal adm(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    internal static MatVal adj(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    internal static MatVal adk(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    internal static MatVal adz(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    internal static MatVal aea(MatVal a, ref num_val b) => ScalarLast(a, b, mcmult);
    internal static MatVal adr(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal ado(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal adp(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal adq(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal aem(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal aen(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal aeo(MatVal a, MatVal b) => Pairs(a, b, mcmult);
    internal static MatVal aef(MatVal a, MatVal b) => PairsSwapped(a, b, mcmult);
    internal static MatVal aec(MatVal a, MatVal b) => PairsSwapped(a, b, mcmult);
    internal static MatVal aed(MatVal a, MatVal b) => PairsSwapped(a, b, mcmult);
    internal static MatVal aee(MatVal a, MatVal b) => PairsSwapped(a, b, mcmult);

    // Round (mcRound) and round (mcround)
    internal static MatVal ahf(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal agj(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal agk(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal agl(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal aiv(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal aiw(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal aix(MatVal a, MatVal b) => Pairs(a, b, mcRound);
    internal static MatVal ail(MatVal a, MatVal b) => PairsSwapped(a, b, mcRound);
    internal static MatVal aie(MatVal a, MatVal b) => PairsSwapped(a, b, mcRound);
    internal static MatVal aif(MatVal a, MatVal b) => PairsSwapped(a, b, mcRound);
    internal static MatVal aig(MatVal a, MatVal b) => PairsSwapped(a, b, mcRound);
    internal static MatVal ahd(MatVal a, ref num_val b) => ScalarFirst(a, b, mcRound);
    internal static MatVal agn(MatVal a, ref num_val b) => ScalarFirst(a, b, mcRound);
    internal static MatVal ago(MatVal a, ref num_val b) => ScalarFirst(a, b, mcRound);
    internal static MatVal ahe(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    internal static MatVal agq(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    internal static MatVal agr(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    internal static MatVal aij(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    internal static MatVal aii(MatVal a, ref num_val b) => ScalarLast(a, b, mcRound);
    internal static MatVal ahh(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal agt(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal agu(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal agv(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal aiz(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal aja(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal ajb(MatVal a, MatVal b) => Pairs(a, b, mcround);
    internal static MatVal aik(MatVal a, MatVal b) => PairsSwapped(a, b, mcround);
    internal static MatVal ahx(MatVal a, MatVal b) => PairsSwapped(a, b, mcround);
    internal static MatVal ahy(MatVal a, MatVal b) => PairsSwapped(a, b, mcround);
    internal static MatVal ahz(MatVal a, MatVal b) => PairsSwapped(a, b, mcround);
    internal static MatVal agy(MatVal a, ref num_val b) => ScalarFirst(a, b, mcround);
    internal static MatVal ahc(MatVal a, ref num_val b) => ScalarFirst(a, b, mcround);
    internal static MatVal agx(MatVal a, ref num_val b) => ScalarFirst(a, b, mcround);
    internal static MatVal ahb(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);
    internal static MatVal ahg(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);
    internal static MatVal aha(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);
    internal static MatVal aic(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);
    internal static MatVal aib(MatVal a, ref num_val b) => ScalarLast(a, b, mcround);

    // signum
    internal static MatVal akl(MatVal a, MatVal b) => Pairs(a, b, mcsignum);
    internal static MatVal akk(MatVal a, MatVal b) => Pairs(a, b, mcsignum);
    internal static MatVal akj(MatVal a, MatVal b) => Pairs(a, b, mcsignum);
    internal static MatVal aku(MatVal a, MatVal b) => Pairs(a, b, mcsignum);
    internal static MatVal aks(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsignum);
    internal static MatVal akn(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsignum);
    internal static MatVal ako(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsignum);
    internal static MatVal akt(MatVal a, ref num_val b) => ScalarLast(a, b, mcsignum);
    internal static MatVal akq(MatVal a, ref num_val b) => ScalarLast(a, b, mcsignum);
    internal static MatVal akr(MatVal a, ref num_val b) => ScalarLast(a, b, mcsignum);
    internal static MatVal akm(MatVal a, NumVal b) => CellsWithScalar(a, b, (e, s) => akc(s, e), aka, ajx, akd);
    internal static MatVal akp(MatVal a, NumVal b) => CellsWithScalar(a, b, akc, akb, ajx, ajy);

    // sin, sinc, sinh
    internal static void mcsin(ref num_val r, ref num_val a)
    {
        if (a.rp > 1e12 || a.rp < -1e12) RaiseNativeError("significance lost", ulong.MaxValue);
        r.rp = Math.Sin(a.rp) * Math.Cosh(a.ip);
        r.ip = Math.Cos(a.rp) * Math.Sinh(a.ip);
    }

    internal static void mcsinh(ref num_val r, ref num_val a)
    {
        if (a.ip > 1e12 || a.ip < -1e12) RaiseNativeError("significance lost", ulong.MaxValue);
        r.rp = Math.Sinh(a.rp) * Math.Cos(a.ip);
        r.ip = Math.Cosh(a.rp) * Math.Sin(a.ip);
    }

    /// <summary>sin(z)/z, with sinc(0) = 1.</summary>
    internal static void mcsinc(ref num_val r, ref num_val a)
    {
        if (a.rp == 0d && a.ip == 0d)
        {
            r = new num_val(1d);
            return;
        }
        num_val s = default;
        mcsin(ref s, ref a);
        mcdiv(ref r, ref s, ref a);
    }

    /// <summary>The scalar form of a dimensionless unary function: the unit must be none.</summary>
    static NumVal UnaryScalar(NumVal a, Op1 op)
    {
        NumVal result = new NumVal();
        result.m_dim = ReferenceEquals(a.m_dim, Dim.identity) ? a.m_dim : Dim.Id(a.m_dim, 1u);
        op(ref result.Data, ref a.Data);
        if (double.IsInfinity(result.Data.rp) || double.IsInfinity(result.Data.ip))
            AppException.Raise("floating point error");
        return result;
    }

    /// <summary>The vector form: one column, cells walked when nested, else element by element.</summary>
    static MatVal UnaryVector(MatVal mx, Op1 op, Func<NumVal, object> scalar, Func<MatVal, object> vector, Action error)
    {
        if (mx.Data.m_cols != 1) RaiseNativeError("must be vector", 1uL);
        if (mx.HasPtrs) return Cells(mx, scalar, vector, error);
        Dim dim = ReferenceEquals(mx.m_dim, Dim.identity) ? mx.m_dim : Dim.Id(mx.m_dim, 1u);
        MatVal result = Each(mx, op);
        result.m_dim = dim;
        return result;
    }

    internal static void als() => RaiseNativeError("must be a scalar or a vector", 1uL);
    internal static MatVal alt(MatVal mx) => UnaryVector(mx, mcsin, alu, alt, als);
    internal static NumVal alu(NumVal a) => UnaryScalar(a, mcsin);
    internal static void alz() => RaiseNativeError("must be a scalar or a vector", 1uL);
    internal static MatVal ama(MatVal mx) => UnaryVector(mx, mcsinc, amb, ama, alz);
    internal static NumVal amb(NumVal a) => UnaryScalar(a, mcsinc);
    internal static void amg() => RaiseNativeError("must be a scalar or a vector", 1uL);
    internal static MatVal amh(MatVal mx) => UnaryVector(mx, mcsinh, ami, amh, amg);
    internal static NumVal ami(NumVal a) => UnaryScalar(a, mcsinh);

    // sleep
    internal static void amn() => bp("must be a scalar or a vector", 1uL);

    // sub
    internal static MatVal any(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal anv(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal anw(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal anx(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal aot(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal aou(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal aov(MatVal a, MatVal b) => Pairs(a, b, mcsub);
    internal static MatVal aom(MatVal a, MatVal b) => PairsSwapped(a, b, mcsub);
    internal static MatVal aoj(MatVal a, MatVal b) => PairsSwapped(a, b, mcsub);
    internal static MatVal aok(MatVal a, MatVal b) => PairsSwapped(a, b, mcsub);
    internal static MatVal aol(MatVal a, MatVal b) => PairsSwapped(a, b, mcsub);
    internal static MatVal anr(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsub);
    internal static MatVal anm(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsub);
    internal static MatVal ann(MatVal a, ref num_val b) => ScalarFirst(a, b, mcsub);
    internal static MatVal ant(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);
    internal static MatVal anp(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);
    internal static MatVal anq(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);
    internal static MatVal aog(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);
    internal static MatVal aoh(MatVal a, ref num_val b) => ScalarLast(a, b, mcsub);

    // TruncFuzzy and Trunc
    internal static MatVal aro(MatVal a, MatVal b) => Pairs(a, b, mcTruncFuzzy);
    internal static MatVal aqn(MatVal a, MatVal b) => Pairs(a, b, mcTruncFuzzy);
    internal static MatVal aqo(MatVal a, MatVal b) => Pairs(a, b, mcTruncFuzzy);
    internal static MatVal aqp(MatVal a, MatVal b) => Pairs(a, b, mcTruncFuzzy);
    internal static MatVal asy(MatVal a, MatVal b) => PairsSwapped(a, b, mcTruncFuzzy);
    internal static MatVal asr(MatVal a, MatVal b) => PairsSwapped(a, b, mcTruncFuzzy);
    internal static MatVal ass(MatVal a, MatVal b) => PairsSwapped(a, b, mcTruncFuzzy);
    internal static MatVal ast(MatVal a, MatVal b) => PairsSwapped(a, b, mcTruncFuzzy);
    internal static MatVal arm(MatVal a, ref num_val b) => ScalarFirst(a, b, mcTruncFuzzy);
    internal static MatVal aqr(MatVal a, ref num_val b) => ScalarFirst(a, b, mcTruncFuzzy);
    internal static MatVal aqs(MatVal a, ref num_val b) => ScalarFirst(a, b, mcTruncFuzzy);
    internal static MatVal arn(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    internal static MatVal aqu(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    internal static MatVal aqv(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    internal static MatVal asv(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    internal static MatVal asw(MatVal a, ref num_val b) => ScalarLast(a, b, mcTruncFuzzy);
    internal static MatVal arr(MatVal a, MatVal b) => Pairs(a, b, TruncOpt);
    internal static MatVal aqz(MatVal a, MatVal b) => Pairs(a, b, TruncOpt);
    internal static MatVal ara(MatVal a, MatVal b) => Pairs(a, b, TruncOpt);
    internal static MatVal arb(MatVal a, MatVal b) => Pairs(a, b, TruncOpt);
    internal static MatVal asx(MatVal a, MatVal b) => PairsSwapped(a, b, TruncOpt);
    internal static MatVal ask(MatVal a, MatVal b) => PairsSwapped(a, b, TruncOpt);
    internal static MatVal asl(MatVal a, MatVal b) => PairsSwapped(a, b, TruncOpt);
    internal static MatVal asm(MatVal a, MatVal b) => PairsSwapped(a, b, TruncOpt);
    internal static MatVal arl(MatVal a, ref num_val b) => ScalarFirst(a, b, TruncOpt);
    internal static MatVal ard(MatVal a, ref num_val b) => ScalarFirst(a, b, TruncOpt);
    internal static MatVal are(MatVal a, ref num_val b) => ScalarFirst(a, b, TruncOpt);
    internal static MatVal arq(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    internal static MatVal arh(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    internal static MatVal ari(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    internal static MatVal aso(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    internal static MatVal asp(MatVal a, ref num_val b) => ScalarLast(a, b, TruncOpt);
    internal static NumVal ate(NumVal a, NumVal b) => arz(b, a);
    internal static NumVal atc(NumVal a, NumVal b) => asc(b, a);
    internal static MatVal atf(MatVal a, MatVal b) => aqe(a, b);
}

/// <summary>nthroot as a two-argument function that MatVal.vectorize applies cell by cell.</summary>
internal static class NthManaged
{
    internal static readonly Function NthFunction = DelegateFunction.make(new F<object, object, object>(Efi.Core.nthroot), 2);
}

/// <summary>rootn as a two-argument function that MatVal.vectorize applies cell by cell.</summary>
internal static class RootNManaged
{
    internal static readonly Function RootNFunction = DelegateFunction.make(new F<object, object, object>(Efi.Core.rootn), 2);
}
