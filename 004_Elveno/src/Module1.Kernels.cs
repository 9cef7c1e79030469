using System;
using System.Numerics;
using Lorrevex;
using MathNet.Numerics;
using Mpl.Run;

/// <summary>
/// The parts of Module1 that the decompiled files call and do not hold: the 38 kernels of the native
/// half (each computes one value into its first argument, in the order of the functions in
/// Bessel.cs), the scalar routines that apply them, and the element-wise routines over vectors. The
/// kernels hand on to MathNet.Numerics; the order of Jn, Yn, In, Kn, H1, H2, js and ys must be real,
/// the argument may be complex. The names and their argument order follow the routines that call them.
/// </summary>
internal partial class Module1
{
    internal delegate void Kernel1(ref num_val r, ref num_val x);
    internal delegate void Kernel2(ref num_val r, ref num_val n, ref num_val x);

    // One-argument kernels: the E forms are the scaled functions.
    internal static void BesselJ0Scaled(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselJScaled(0d, z), v => SpecialFunctions.BesselJScaled(0d, v), true); }
    internal static void BesselJ1Scaled(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselJScaled(1d, z), v => SpecialFunctions.BesselJScaled(1d, v), true); }
    internal static void BesselJ0(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselJ(0d, z), v => SpecialFunctions.BesselJ(0d, v), true); }
    internal static void BesselJ1(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselJ(1d, z), v => SpecialFunctions.BesselJ(1d, v), true); }
    internal static void BesselY0Scaled(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselYScaled(0d, z), v => SpecialFunctions.BesselYScaled(0d, v), x.rp > 0d); }
    internal static void BesselY1Scaled(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselYScaled(1d, z), v => SpecialFunctions.BesselYScaled(1d, v), x.rp > 0d); }
    internal static void BesselY0(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselY(0d, z), v => SpecialFunctions.BesselY(0d, v), x.rp > 0d); }
    internal static void BesselY1(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselY(1d, z), v => SpecialFunctions.BesselY(1d, v), x.rp > 0d); }
    internal static void BesselI0Scaled(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselIScaled(0d, z), v => SpecialFunctions.BesselIScaled(0d, v), true); }
    internal static void BesselI1Scaled(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselIScaled(1d, z), v => SpecialFunctions.BesselIScaled(1d, v), true); }
    internal static void BesselI0(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselI(0d, z), v => SpecialFunctions.BesselI(0d, v), true); }
    internal static void BesselI1(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselI(1d, z), v => SpecialFunctions.BesselI(1d, v), true); }
    internal static void BesselK0Scaled(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselKScaled(0d, z), v => SpecialFunctions.BesselKScaled(0d, v), x.rp > 0d); }
    internal static void BesselK1Scaled(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselKScaled(1d, z), v => SpecialFunctions.BesselKScaled(1d, v), x.rp > 0d); }
    internal static void BesselK0(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselK(0d, z), v => SpecialFunctions.BesselK(0d, v), x.rp > 0d); }
    internal static void BesselK1(ref num_val r, ref num_val x) { r = Value(x, z => SpecialFunctions.BesselK(1d, z), v => SpecialFunctions.BesselK(1d, v), x.rp > 0d); }
    internal static void AiryAi(ref num_val r, ref num_val x) { r = Value(x, SpecialFunctions.AiryAi, SpecialFunctions.AiryAi, true); }
    internal static void AiryAiPrime(ref num_val r, ref num_val x) { r = Value(x, SpecialFunctions.AiryAiPrime, SpecialFunctions.AiryAiPrime, true); }
    internal static void AiryAiScaled(ref num_val r, ref num_val x) { r = Value(x, SpecialFunctions.AiryAiScaled, SpecialFunctions.AiryAiScaled, true); }
    internal static void AiryAiPrimeScaled(ref num_val r, ref num_val x) { r = Value(x, SpecialFunctions.AiryAiPrimeScaled, SpecialFunctions.AiryAiPrimeScaled, true); }
    internal static void AiryBi(ref num_val r, ref num_val x) { r = Value(x, SpecialFunctions.AiryBi, SpecialFunctions.AiryBi, true); }
    internal static void AiryBiPrime(ref num_val r, ref num_val x) { r = Value(x, SpecialFunctions.AiryBiPrime, SpecialFunctions.AiryBiPrime, true); }
    internal static void AiryBiScaled(ref num_val r, ref num_val x) { r = Value(x, SpecialFunctions.AiryBiScaled, SpecialFunctions.AiryBiScaled, true); }
    internal static void AiryBiPrimeScaled(ref num_val r, ref num_val x) { r = Value(x, SpecialFunctions.AiryBiPrimeScaled, SpecialFunctions.AiryBiPrimeScaled, true); }

    // Two-argument kernels: the order first, then the argument.
    internal static void BesselJScaledOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.BesselJScaled, SpecialFunctions.BesselJScaled, true); }
    internal static void BesselJOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.BesselJ, SpecialFunctions.BesselJ, true); }
    internal static void BesselYScaledOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.BesselYScaled, SpecialFunctions.BesselYScaled, x.rp > 0d); }
    internal static void BesselYOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.BesselY, SpecialFunctions.BesselY, x.rp > 0d); }
    internal static void SphericalBesselJOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.SphericalBesselJ, SpecialFunctions.SphericalBesselJ, true); }
    internal static void SphericalBesselYOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.SphericalBesselY, SpecialFunctions.SphericalBesselY, x.rp > 0d); }
    internal static void BesselIScaledOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.BesselIScaled, SpecialFunctions.BesselIScaled, true); }
    internal static void BesselIOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.BesselI, SpecialFunctions.BesselI, true); }
    internal static void BesselKScaledOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.BesselKScaled, SpecialFunctions.BesselKScaled, x.rp > 0d); }
    internal static void BesselKOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.BesselK, SpecialFunctions.BesselK, x.rp > 0d); }
    internal static void HankelH1ScaledOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.HankelH1Scaled, null, false); }
    internal static void HankelH1OfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.HankelH1, null, false); }
    internal static void HankelH2ScaledOfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.HankelH2Scaled, null, false); }
    internal static void HankelH2OfOrder(ref num_val r, ref num_val n, ref num_val x) { r = Value(n, x, SpecialFunctions.HankelH2, null, false); }

    /// <summary>
    /// f of x: the real form where x is real and the function is real there (realForm), else the
    /// complex form.
    /// </summary>
    static num_val Value(num_val x, Func<Complex, Complex> f, Func<double, double> real, bool realForm)
    {
        if (x.ip == 0d && realForm) return new num_val(real(x.rp));
        Complex c = f(new Complex(x.rp, x.ip));
        return new num_val(c.Real, c.Imaginary);
    }

    static num_val Value(num_val n, num_val x, Func<double, Complex, Complex> f, Func<double, double, double> real, bool realForm)
    {
        if (n.ip != 0d) AppException.Raise("must be real", 1u);
        if (x.ip == 0d && realForm && real != null) return new num_val(real(n.rp, x.rp));
        Complex c = f(n.rp, new Complex(x.rp, x.ip));
        return new num_val(c.Real, c.Imaginary);
    }

    static void Unitless(DimVal v, uint arg)
    {
        if (!object.ReferenceEquals(v.m_dim, Dim.identity)) Dim.Id(v.m_dim, arg);
    }

    static NumVal Result(num_val v)
    {
        if (double.IsInfinity(v.rp) || double.IsInfinity(v.ip)) AppException.Raise("floating point error");
        return new NumVal(v.rp, v.ip);
    }

    static num_val At(MatVal m, int i, int j)
    {
        int k = m.m_offset + i + j * m.Data.m_anr;
        return new num_val(m.m_rarr[k], m.m_iarr == null ? 0d : m.m_iarr[k]);
    }

    /// <summary>
    /// A matrix of a's shape, column by column, from f at each cell position. An infinite part is a
    /// floating point error; the imaginary array is made only when needed.
    /// </summary>
    static MatVal Cells(MatVal a, Func<int, int, num_val> f)
    {
        int rows = a.Data.m_rows, cols = a.Data.m_cols;
        double[] re = new double[rows * cols];
        double[] im = null;
        for (int j = 0; j < cols; j++)
            for (int i = 0; i < rows; i++)
            {
                num_val v = f(i, j);
                if (double.IsInfinity(v.rp) || double.IsInfinity(v.ip)) AppException.Raise("floating point error");
                re[i + j * rows] = v.rp;
                if (v.ip != 0d)
                {
                    if (im == null) im = new double[rows * cols];
                    im[i + j * rows] = v.ip;
                }
            }
        return new MatVal(re, im, rows, cols);
    }

    /// <summary>k of one number; the number must be unitless.</summary>
    static NumVal Scalar1(Kernel1 k, NumVal a)
    {
        Unitless(a, 1u);
        num_val r = default(num_val);
        k(ref r, ref a.Data);
        return Result(r);
    }

    /// <summary>k of the two numbers, in worksheet order (b first when swapped); both unitless.</summary>
    static NumVal Scalar2(Kernel2 k, NumVal a, NumVal b, bool swapped)
    {
        if (swapped) { NumVal t = a; a = b; b = t; }
        Unitless(a, 1u);
        Unitless(b, 2u);
        num_val r = default(num_val);
        k(ref r, ref a.Data, ref b.Data);
        return Result(r);
    }

    /// <summary>k of each cell of the flat matrix a with the number b: k(cell, b), or k(b, cell) when swapped.</summary>
    static MatVal Cells2(Kernel2 k, MatVal a, num_val b, bool swapped)
    {
        return Cells(a, (i, j) =>
        {
            num_val x = At(a, i, j), y = b, r = default(num_val);
            if (swapped) k(ref r, ref y, ref x); else k(ref r, ref x, ref y);
            return r;
        });
    }

    /// <summary>k of the cells of the flat matrices a and b at one position: k(a, b), or k(b, a) when swapped.</summary>
    static MatVal Pairs2(Kernel2 k, MatVal a, MatVal b, bool swapped)
    {
        if (a.Data.m_rows != b.Data.m_rows || a.Data.m_cols != b.Data.m_cols) AppException.Raise("array size mismatch", uint.MaxValue);
        return Cells(a, (i, j) =>
        {
            num_val x = At(a, i, j), y = At(b, i, j), r = default(num_val);
            if (swapped) k(ref r, ref y, ref x); else k(ref r, ref x, ref y);
            return r;
        });
    }

    /// <summary>A vector with a number, unitless, flat (nested vectors go to the family's walk).</summary>
    static MatVal Vector2(Kernel2 k, MatVal a, NumVal b, bool swapped)
    {
        Unitless(a, swapped ? 2u : 1u);
        Unitless(b, swapped ? 1u : 2u);
        return Cells2(k, a, b.Data, swapped);
    }

    /// <summary>Two vectors, unitless, flat (nested ones go to the family's walk).</summary>
    static MatVal Vectors2(Kernel2 k, MatVal a, MatVal b, bool swapped)
    {
        Unitless(a, swapped ? 2u : 1u);
        Unitless(b, swapped ? 1u : 2u);
        return Pairs2(k, a, b, swapped);
    }

    // The vector forms of J0.sc and J1.sc, laid out as iq: a nested vector cell by cell, a real or a
    // complex one through the kernel's array walk.
    internal static MatVal ig(MatVal mx) { return mx.HasPtrs ? ll(mx) : Unitless(mx, mx.m_iarr == null ? sv(mx) : lm(mx)); }
    internal static MatVal ih(MatVal mx) { return mx.HasPtrs ? ln(mx) : Unitless(mx, mx.m_iarr == null ? sw(mx) : lo(mx)); }

    static MatVal Unitless(MatVal mx, MatVal result)
    {
        Dim z = mx.m_dim;
        result.m_dim = object.ReferenceEquals(z, Dim.identity) ? z : Dim.Id(z, 1u);
        return result;
    }

    // The scalar routines, the walks of a vector against a number or of two vectors (flat ones here,
    // nested ones through the family's cell-by-cell walk) and the flat array walks, one line each.
    internal static MatVal eb(MatVal a, NumVal b) { return a.HasPtrs ? lp(a, b) : Vector2(BesselJScaledOfOrder, a, b, false); }
    internal static MatVal ec(NumVal a, MatVal b) { return b.HasPtrs ? ls(b, a) : Vector2(BesselJScaledOfOrder, b, a, true); }
    internal static MatVal ed(MatVal a, NumVal b) { return a.HasPtrs ? lz(a, b) : Vector2(BesselJOfOrder, a, b, false); }
    internal static MatVal ee(NumVal a, MatVal b) { return b.HasPtrs ? mc(b, a) : Vector2(BesselJOfOrder, b, a, true); }
    internal static MatVal ef(MatVal a, NumVal b) { return a.HasPtrs ? mr(a, b) : Vector2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal eg(NumVal a, MatVal b) { return b.HasPtrs ? mu(b, a) : Vector2(BesselYScaledOfOrder, b, a, true); }
    internal static MatVal eh(MatVal a, NumVal b) { return a.HasPtrs ? nc(a, b) : Vector2(BesselYOfOrder, a, b, false); }
    internal static MatVal ei(NumVal a, MatVal b) { return b.HasPtrs ? nf(b, a) : Vector2(BesselYOfOrder, b, a, true); }
    internal static MatVal ej(MatVal a, NumVal b) { return a.HasPtrs ? nq(a, b) : Vector2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal ek(NumVal a, MatVal b) { return b.HasPtrs ? nt(b, a) : Vector2(SphericalBesselJOfOrder, b, a, true); }
    internal static MatVal el(MatVal a, NumVal b) { return a.HasPtrs ? oa(a, b) : Vector2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal em(NumVal a, MatVal b) { return b.HasPtrs ? od(b, a) : Vector2(SphericalBesselYOfOrder, b, a, true); }
    internal static MatVal en(MatVal a, NumVal b) { return a.HasPtrs ? op(a, b) : Vector2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal eo(NumVal a, MatVal b) { return b.HasPtrs ? ot(b, a) : Vector2(BesselIScaledOfOrder, b, a, true); }
    internal static MatVal ep(MatVal a, NumVal b) { return a.HasPtrs ? pa(a, b) : Vector2(BesselIOfOrder, a, b, false); }
    internal static MatVal eq(NumVal a, MatVal b) { return b.HasPtrs ? pd(b, a) : Vector2(BesselIOfOrder, b, a, true); }
    internal static MatVal er(MatVal a, NumVal b) { return a.HasPtrs ? ps(a, b) : Vector2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal es(NumVal a, MatVal b) { return b.HasPtrs ? pv(b, a) : Vector2(BesselKScaledOfOrder, b, a, true); }
    internal static MatVal et(MatVal a, NumVal b) { return a.HasPtrs ? qc(a, b) : Vector2(BesselKOfOrder, a, b, false); }
    internal static MatVal eu(NumVal a, MatVal b) { return b.HasPtrs ? qf(b, a) : Vector2(BesselKOfOrder, b, a, true); }
    internal static MatVal ev(MatVal a, NumVal b) { return a.HasPtrs ? qq(a, b) : Vector2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal ew(NumVal a, MatVal b) { return b.HasPtrs ? qt(b, a) : Vector2(HankelH1ScaledOfOrder, b, a, true); }
    internal static MatVal ex(MatVal a, NumVal b) { return a.HasPtrs ? ra(a, b) : Vector2(HankelH1OfOrder, a, b, false); }
    internal static MatVal ey(NumVal a, MatVal b) { return b.HasPtrs ? rd(b, a) : Vector2(HankelH1OfOrder, b, a, true); }
    internal static MatVal ez(MatVal a, NumVal b) { return a.HasPtrs ? rk(a, b) : Vector2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal fa(NumVal a, MatVal b) { return b.HasPtrs ? rn(b, a) : Vector2(HankelH2ScaledOfOrder, b, a, true); }
    internal static MatVal fb(MatVal a, NumVal b) { return a.HasPtrs ? rv(a, b) : Vector2(HankelH2OfOrder, a, b, false); }
    internal static MatVal fc(NumVal a, MatVal b) { return b.HasPtrs ? ry(b, a) : Vector2(HankelH2OfOrder, b, a, true); }
    internal static NumVal fd(NumVal a) { return Scalar1(BesselJ0Scaled, a); }
    internal static NumVal fe(NumVal a) { return Scalar1(BesselJ1Scaled, a); }
    internal static NumVal ff(NumVal a, NumVal b) { return EvalScalar1(a, b); }
    internal static MatVal fg(MatVal a, NumVal b) { return a.HasPtrs ? lp(a, b) : Vector2(BesselJScaledOfOrder, a, b, false); }
    internal static MatVal fh(MatVal a, NumVal b) { return a.HasPtrs ? ls(a, b) : Vector2(BesselJScaledOfOrder, a, b, true); }
    internal static MatVal fi(MatVal a, MatVal b) { return EvalVector1(a, b); }
    internal static NumVal fj(NumVal a, NumVal b) { return EvalScalar2(a, b); }
    internal static MatVal fk(MatVal a, NumVal b) { return a.HasPtrs ? lz(a, b) : Vector2(BesselJOfOrder, a, b, false); }
    internal static MatVal fl(MatVal a, NumVal b) { return a.HasPtrs ? mc(a, b) : Vector2(BesselJOfOrder, a, b, true); }
    internal static MatVal fm(MatVal a, MatVal b) { return EvalVector2(a, b); }
    internal static NumVal fn(NumVal a) { return Scalar1(BesselJ0, a); }
    internal static NumVal fo(NumVal a) { return Scalar1(BesselJ1, a); }
    internal static NumVal fp(NumVal a) { return Scalar1(BesselY0Scaled, a); }
    internal static NumVal fq(NumVal a) { return Scalar1(BesselY1Scaled, a); }
    internal static NumVal fr(NumVal a, NumVal b) { return EvalScalar3(a, b); }
    internal static MatVal fs(MatVal a, NumVal b) { return a.HasPtrs ? mr(a, b) : Vector2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal ft(MatVal a, NumVal b) { return a.HasPtrs ? mu(a, b) : Vector2(BesselYScaledOfOrder, a, b, true); }
    internal static MatVal fu(MatVal a, MatVal b) { return EvalVector3(a, b); }
    internal static NumVal fv(NumVal a, NumVal b) { return EvalScalar4(a, b); }
    internal static MatVal fw(MatVal a, NumVal b) { return a.HasPtrs ? nc(a, b) : Vector2(BesselYOfOrder, a, b, false); }
    internal static MatVal fx(MatVal a, NumVal b) { return a.HasPtrs ? nf(a, b) : Vector2(BesselYOfOrder, a, b, true); }
    internal static MatVal fy(MatVal a, MatVal b) { return EvalVector4(a, b); }
    internal static NumVal fz(NumVal a) { return Scalar1(BesselY0, a); }
    internal static NumVal ga(NumVal a) { return Scalar1(BesselY1, a); }
    internal static NumVal gb(NumVal a, NumVal b) { return EvalScalar5(a, b); }
    internal static MatVal gc(MatVal a, NumVal b) { return a.HasPtrs ? nq(a, b) : Vector2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal gd(MatVal a, NumVal b) { return a.HasPtrs ? nt(a, b) : Vector2(SphericalBesselJOfOrder, a, b, true); }
    internal static MatVal ge(MatVal a, MatVal b) { return EvalVector5(a, b); }
    internal static NumVal gf(NumVal a, NumVal b) { return EvalScalar6(a, b); }
    internal static MatVal gg(MatVal a, NumVal b) { return a.HasPtrs ? oa(a, b) : Vector2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal gh(MatVal a, NumVal b) { return a.HasPtrs ? od(a, b) : Vector2(SphericalBesselYOfOrder, a, b, true); }
    internal static MatVal gi(MatVal a, MatVal b) { return EvalVector6(a, b); }
    internal static NumVal gj(NumVal a) { return Scalar1(BesselI0Scaled, a); }
    internal static NumVal gk(NumVal a) { return Scalar1(BesselI1Scaled, a); }
    internal static NumVal gl(NumVal a, NumVal b) { return EvalScalar7(a, b); }
    internal static MatVal gm(MatVal a, NumVal b) { return a.HasPtrs ? op(a, b) : Vector2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal gn(MatVal a, NumVal b) { return a.HasPtrs ? ot(a, b) : Vector2(BesselIScaledOfOrder, a, b, true); }
    internal static MatVal go(MatVal a, MatVal b) { return EvalVector7(a, b); }
    internal static NumVal gp(NumVal a, NumVal b) { return EvalScalar8(a, b); }
    internal static MatVal gq(MatVal a, NumVal b) { return a.HasPtrs ? pa(a, b) : Vector2(BesselIOfOrder, a, b, false); }
    internal static MatVal gr(MatVal a, NumVal b) { return a.HasPtrs ? pd(a, b) : Vector2(BesselIOfOrder, a, b, true); }
    internal static MatVal gs(MatVal a, MatVal b) { return EvalVector8(a, b); }
    internal static NumVal gt(NumVal a) { return Scalar1(BesselI0, a); }
    internal static NumVal gu(NumVal a) { return Scalar1(BesselI1, a); }
    internal static NumVal gv(NumVal a) { return Scalar1(BesselK0Scaled, a); }
    internal static NumVal gw(NumVal a) { return Scalar1(BesselK1Scaled, a); }
    internal static NumVal gx(NumVal a, NumVal b) { return EvalScalar9(a, b); }
    internal static MatVal gy(MatVal a, NumVal b) { return a.HasPtrs ? ps(a, b) : Vector2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal gz(MatVal a, NumVal b) { return a.HasPtrs ? pv(a, b) : Vector2(BesselKScaledOfOrder, a, b, true); }
    internal static MatVal ha(MatVal a, MatVal b) { return EvalVector9(a, b); }
    internal static NumVal hb(NumVal a, NumVal b) { return EvalScalar10(a, b); }
    internal static MatVal hc(MatVal a, NumVal b) { return a.HasPtrs ? qc(a, b) : Vector2(BesselKOfOrder, a, b, false); }
    internal static MatVal hd(MatVal a, NumVal b) { return a.HasPtrs ? qf(a, b) : Vector2(BesselKOfOrder, a, b, true); }
    internal static MatVal he(MatVal a, MatVal b) { return EvalVector10(a, b); }
    internal static NumVal hf(NumVal a) { return Scalar1(BesselK0, a); }
    internal static NumVal hg(NumVal a) { return Scalar1(BesselK1, a); }
    internal static NumVal hh(NumVal a, NumVal b) { return EvalScalar11(a, b); }
    internal static MatVal hi(MatVal a, NumVal b) { return a.HasPtrs ? qq(a, b) : Vector2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal hj(MatVal a, NumVal b) { return a.HasPtrs ? qt(a, b) : Vector2(HankelH1ScaledOfOrder, a, b, true); }
    internal static MatVal hk(MatVal a, MatVal b) { return EvalVector11(a, b); }
    internal static NumVal hl(NumVal a, NumVal b) { return EvalScalar12(a, b); }
    internal static MatVal hm(MatVal a, NumVal b) { return a.HasPtrs ? ra(a, b) : Vector2(HankelH1OfOrder, a, b, false); }
    internal static MatVal hn(MatVal a, NumVal b) { return a.HasPtrs ? rd(a, b) : Vector2(HankelH1OfOrder, a, b, true); }
    internal static MatVal ho(MatVal a, MatVal b) { return EvalVector12(a, b); }
    internal static NumVal hp(NumVal a, NumVal b) { return EvalScalar13(a, b); }
    internal static MatVal hq(MatVal a, NumVal b) { return a.HasPtrs ? rk(a, b) : Vector2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal hr(MatVal a, NumVal b) { return a.HasPtrs ? rn(a, b) : Vector2(HankelH2ScaledOfOrder, a, b, true); }
    internal static MatVal hs(MatVal a, MatVal b) { return EvalVector13(a, b); }
    internal static NumVal ht(NumVal a, NumVal b) { return EvalScalar14(a, b); }
    internal static MatVal hu(MatVal a, NumVal b) { return a.HasPtrs ? rv(a, b) : Vector2(HankelH2OfOrder, a, b, false); }
    internal static MatVal hv(MatVal a, NumVal b) { return a.HasPtrs ? ry(a, b) : Vector2(HankelH2OfOrder, a, b, true); }
    internal static MatVal hw(MatVal a, MatVal b) { return EvalVector14(a, b); }
    internal static NumVal hx(NumVal a) { return Scalar1(AiryAi, a); }
    internal static NumVal hy(NumVal a) { return Scalar1(AiryAiPrime, a); }
    internal static NumVal hz(NumVal a) { return Scalar1(AiryAiScaled, a); }
    internal static NumVal ia(NumVal a) { return Scalar1(AiryAiPrimeScaled, a); }
    internal static NumVal ib(NumVal a) { return Scalar1(AiryBi, a); }
    internal static NumVal ic(NumVal a) { return Scalar1(AiryBiPrime, a); }
    internal static NumVal id(NumVal a) { return Scalar1(AiryBiScaled, a); }
    internal static NumVal ie(NumVal a) { return Scalar1(AiryBiPrimeScaled, a); }
    internal static MatVal ii(MatVal a, NumVal b) { return a.HasPtrs ? lp(a, b) : Vector2(BesselJScaledOfOrder, a, b, false); }
    internal static MatVal ij(MatVal a, NumVal b) { return a.HasPtrs ? ls(a, b) : Vector2(BesselJScaledOfOrder, a, b, true); }
    internal static MatVal ma(MatVal a, ref num_val b) { return Cells2(BesselJOfOrder, a, b, false); }
    internal static MatVal mb(MatVal a, ref num_val b) { return Cells2(BesselJOfOrder, a, b, false); }
    internal static MatVal md(MatVal a, ref num_val b) { return Cells2(BesselJOfOrder, a, b, true); }
    internal static MatVal me(MatVal a, ref num_val b) { return Cells2(BesselJOfOrder, a, b, true); }
    internal static MatVal mg(MatVal a, MatVal b) { return Pairs2(BesselJOfOrder, a, b, false); }
    internal static MatVal mh(MatVal a, MatVal b) { return Pairs2(BesselJOfOrder, a, b, false); }
    internal static MatVal mi(MatVal a, MatVal b) { return Pairs2(BesselJOfOrder, a, b, false); }
    internal static MatVal ms(MatVal a, ref num_val b) { return Cells2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal mt(MatVal a, ref num_val b) { return Cells2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal mv(MatVal a, ref num_val b) { return Cells2(BesselYScaledOfOrder, a, b, true); }
    internal static MatVal mw(MatVal a, ref num_val b) { return Cells2(BesselYScaledOfOrder, a, b, true); }
    internal static MatVal mz(MatVal a, MatVal b) { return Pairs2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal na(MatVal a, MatVal b) { return Pairs2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal nb(MatVal a, MatVal b) { return Pairs2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal nd(MatVal a, ref num_val b) { return Cells2(BesselYOfOrder, a, b, false); }
    internal static MatVal ne(MatVal a, ref num_val b) { return Cells2(BesselYOfOrder, a, b, false); }
    internal static MatVal ng(MatVal a, ref num_val b) { return Cells2(BesselYOfOrder, a, b, true); }
    internal static MatVal nh(MatVal a, ref num_val b) { return Cells2(BesselYOfOrder, a, b, true); }
    internal static MatVal nj(MatVal a, MatVal b) { return Pairs2(BesselYOfOrder, a, b, false); }
    internal static MatVal nk(MatVal a, MatVal b) { return Pairs2(BesselYOfOrder, a, b, false); }
    internal static MatVal nl(MatVal a, MatVal b) { return Pairs2(BesselYOfOrder, a, b, false); }
    internal static MatVal nr(MatVal a, ref num_val b) { return Cells2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal ns(MatVal a, ref num_val b) { return Cells2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal nu(MatVal a, ref num_val b) { return Cells2(SphericalBesselJOfOrder, a, b, true); }
    internal static MatVal nv(MatVal a, ref num_val b) { return Cells2(SphericalBesselJOfOrder, a, b, true); }
    internal static MatVal nx(MatVal a, MatVal b) { return Pairs2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal ny(MatVal a, MatVal b) { return Pairs2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal nz(MatVal a, MatVal b) { return Pairs2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal ob(MatVal a, ref num_val b) { return Cells2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal oc(MatVal a, ref num_val b) { return Cells2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal oe(MatVal a, ref num_val b) { return Cells2(SphericalBesselYOfOrder, a, b, true); }
    internal static MatVal of(MatVal a, ref num_val b) { return Cells2(SphericalBesselYOfOrder, a, b, true); }
    internal static MatVal oh(MatVal a, MatVal b) { return Pairs2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal oi(MatVal a, MatVal b) { return Pairs2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal oj(MatVal a, MatVal b) { return Pairs2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal oq(MatVal a, ref num_val b) { return Cells2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal os(MatVal a, ref num_val b) { return Cells2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal ou(MatVal a, ref num_val b) { return Cells2(BesselIScaledOfOrder, a, b, true); }
    internal static MatVal ov(MatVal a, ref num_val b) { return Cells2(BesselIScaledOfOrder, a, b, true); }
    internal static MatVal ox(MatVal a, MatVal b) { return Pairs2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal oy(MatVal a, MatVal b) { return Pairs2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal oz(MatVal a, MatVal b) { return Pairs2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal pb(MatVal a, ref num_val b) { return Cells2(BesselIOfOrder, a, b, false); }
    internal static MatVal pc(MatVal a, ref num_val b) { return Cells2(BesselIOfOrder, a, b, false); }
    internal static MatVal pe(MatVal a, ref num_val b) { return Cells2(BesselIOfOrder, a, b, true); }
    internal static MatVal pf(MatVal a, ref num_val b) { return Cells2(BesselIOfOrder, a, b, true); }
    internal static MatVal ph(MatVal a, MatVal b) { return Pairs2(BesselIOfOrder, a, b, false); }
    internal static MatVal pi(MatVal a, MatVal b) { return Pairs2(BesselIOfOrder, a, b, false); }
    internal static MatVal pj(MatVal a, MatVal b) { return Pairs2(BesselIOfOrder, a, b, false); }
    internal static MatVal pt(MatVal a, ref num_val b) { return Cells2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal pu(MatVal a, ref num_val b) { return Cells2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal pw(MatVal a, ref num_val b) { return Cells2(BesselKScaledOfOrder, a, b, true); }
    internal static MatVal px(MatVal a, ref num_val b) { return Cells2(BesselKScaledOfOrder, a, b, true); }
    internal static MatVal pz(MatVal a, MatVal b) { return Pairs2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal qa(MatVal a, MatVal b) { return Pairs2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal qb(MatVal a, MatVal b) { return Pairs2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal qd(MatVal a, ref num_val b) { return Cells2(BesselKOfOrder, a, b, false); }
    internal static MatVal qe(MatVal a, ref num_val b) { return Cells2(BesselKOfOrder, a, b, false); }
    internal static MatVal qg(MatVal a, ref num_val b) { return Cells2(BesselKOfOrder, a, b, true); }
    internal static MatVal qh(MatVal a, ref num_val b) { return Cells2(BesselKOfOrder, a, b, true); }
    internal static MatVal qj(MatVal a, MatVal b) { return Pairs2(BesselKOfOrder, a, b, false); }
    internal static MatVal qk(MatVal a, MatVal b) { return Pairs2(BesselKOfOrder, a, b, false); }
    internal static MatVal ql(MatVal a, MatVal b) { return Pairs2(BesselKOfOrder, a, b, false); }
    internal static MatVal qr(MatVal a, ref num_val b) { return Cells2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal qs(MatVal a, ref num_val b) { return Cells2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal qu(MatVal a, ref num_val b) { return Cells2(HankelH1ScaledOfOrder, a, b, true); }
    internal static MatVal qv(MatVal a, ref num_val b) { return Cells2(HankelH1ScaledOfOrder, a, b, true); }
    internal static MatVal qx(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal qy(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal qz(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal rb(MatVal a, ref num_val b) { return Cells2(HankelH1OfOrder, a, b, false); }
    internal static MatVal rc(MatVal a, ref num_val b) { return Cells2(HankelH1OfOrder, a, b, false); }
    internal static MatVal re(MatVal a, ref num_val b) { return Cells2(HankelH1OfOrder, a, b, true); }
    internal static MatVal rf(MatVal a, ref num_val b) { return Cells2(HankelH1OfOrder, a, b, true); }
    internal static MatVal rh(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal ri(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal rj(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal rl(MatVal a, ref num_val b) { return Cells2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal rm(MatVal a, ref num_val b) { return Cells2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal ro(MatVal a, ref num_val b) { return Cells2(HankelH2ScaledOfOrder, a, b, true); }
    internal static MatVal rq(MatVal a, ref num_val b) { return Cells2(HankelH2ScaledOfOrder, a, b, true); }
    internal static MatVal rs(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal rt(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal ru(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal rw(MatVal a, ref num_val b) { return Cells2(HankelH2OfOrder, a, b, false); }
    internal static MatVal rx(MatVal a, ref num_val b) { return Cells2(HankelH2OfOrder, a, b, false); }
    internal static MatVal rz(MatVal a, ref num_val b) { return Cells2(HankelH2OfOrder, a, b, true); }
    internal static MatVal sa(MatVal a, ref num_val b) { return Cells2(HankelH2OfOrder, a, b, true); }
    internal static MatVal sc(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal sd(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal se(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal sx(MatVal a, MatVal b) { return Pairs2(BesselJScaledOfOrder, a, b, false); }
    internal static MatVal sz(MatVal a, MatVal b) { return Pairs2(BesselJOfOrder, a, b, false); }
    internal static MatVal ta(MatVal a, ref num_val b) { return Cells2(BesselJOfOrder, a, b, false); }
    internal static MatVal tf(MatVal a, MatVal b) { return Pairs2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal tg(MatVal a, ref num_val b) { return Cells2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal th(MatVal a, MatVal b) { return Pairs2(BesselYOfOrder, a, b, false); }
    internal static MatVal ti(MatVal a, ref num_val b) { return Cells2(BesselYOfOrder, a, b, false); }
    internal static MatVal tl(MatVal a, MatVal b) { return Pairs2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal tm(MatVal a, ref num_val b) { return Cells2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal tn(MatVal a, MatVal b) { return Pairs2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal to(MatVal a, ref num_val b) { return Cells2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal tr(MatVal a, MatVal b) { return Pairs2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal ts(MatVal a, ref num_val b) { return Cells2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal tt(MatVal a, MatVal b) { return Pairs2(BesselIOfOrder, a, b, false); }
    internal static MatVal tu(MatVal a, ref num_val b) { return Cells2(BesselIOfOrder, a, b, false); }
    internal static MatVal tz(MatVal a, MatVal b) { return Pairs2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal ua(MatVal a, ref num_val b) { return Cells2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal ub(MatVal a, MatVal b) { return Pairs2(BesselKOfOrder, a, b, false); }
    internal static MatVal uc(MatVal a, ref num_val b) { return Cells2(BesselKOfOrder, a, b, false); }
    internal static MatVal uf(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal ug(MatVal a, ref num_val b) { return Cells2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal uh(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal ui(MatVal a, ref num_val b) { return Cells2(HankelH1OfOrder, a, b, false); }
    internal static MatVal uj(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal uk(MatVal a, ref num_val b) { return Cells2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal ul(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal um(MatVal a, ref num_val b) { return Cells2(HankelH2OfOrder, a, b, false); }
    internal static MatVal uw(MatVal a, ref num_val b) { return Cells2(BesselJOfOrder, a, b, true); }
    internal static MatVal ux(MatVal a, ref num_val b) { return Cells2(BesselYScaledOfOrder, a, b, true); }
    internal static MatVal uy(MatVal a, ref num_val b) { return Cells2(BesselYOfOrder, a, b, true); }
    internal static MatVal uz(MatVal a, ref num_val b) { return Cells2(SphericalBesselJOfOrder, a, b, true); }
    internal static MatVal va(MatVal a, ref num_val b) { return Cells2(SphericalBesselYOfOrder, a, b, true); }
    internal static MatVal vb(MatVal a, ref num_val b) { return Cells2(BesselIScaledOfOrder, a, b, true); }
    internal static MatVal vc(MatVal a, ref num_val b) { return Cells2(BesselIOfOrder, a, b, true); }
    internal static MatVal vd(MatVal a, ref num_val b) { return Cells2(BesselKScaledOfOrder, a, b, true); }
    internal static MatVal ve(MatVal a, ref num_val b) { return Cells2(BesselKOfOrder, a, b, true); }
    internal static MatVal vf(MatVal a, ref num_val b) { return Cells2(HankelH1ScaledOfOrder, a, b, true); }
    internal static MatVal vg(MatVal a, ref num_val b) { return Cells2(HankelH1OfOrder, a, b, true); }
    internal static MatVal vh(MatVal a, ref num_val b) { return Cells2(HankelH2ScaledOfOrder, a, b, true); }
    internal static MatVal vi(MatVal a, ref num_val b) { return Cells2(HankelH2OfOrder, a, b, true); }
    internal static MatVal wd(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? zu(a, b) : Vectors2(BesselIScaledOfOrder, a, b, true); }
    internal static NumVal we(NumVal a, NumVal b) { return Scalar2(BesselIOfOrder, a, b, true); }
    internal static MatVal wf(MatVal a, NumVal b) { return a.HasPtrs ? pa(a, b) : Vector2(BesselIOfOrder, a, b, false); }
    internal static MatVal wg(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aab(a, b) : Vectors2(BesselIOfOrder, a, b, true); }
    internal static NumVal wh(NumVal a, NumVal b) { return Scalar2(BesselKScaledOfOrder, a, b, true); }
    internal static MatVal wi(MatVal a, NumVal b) { return a.HasPtrs ? ps(a, b) : Vector2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal wj(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aai(a, b) : Vectors2(BesselKScaledOfOrder, a, b, true); }
    internal static NumVal wk(NumVal a, NumVal b) { return Scalar2(BesselKOfOrder, a, b, true); }
    internal static MatVal wl(MatVal a, NumVal b) { return a.HasPtrs ? qc(a, b) : Vector2(BesselKOfOrder, a, b, false); }
    internal static MatVal wm(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aap(a, b) : Vectors2(BesselKOfOrder, a, b, true); }
    internal static NumVal wn(NumVal a, NumVal b) { return Scalar2(HankelH1ScaledOfOrder, a, b, true); }
    internal static MatVal wo(MatVal a, NumVal b) { return a.HasPtrs ? qq(a, b) : Vector2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal wp(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? aaw(a, b) : Vectors2(HankelH1ScaledOfOrder, a, b, true); }
    internal static NumVal wq(NumVal a, NumVal b) { return Scalar2(HankelH1OfOrder, a, b, true); }
    internal static MatVal wr(MatVal a, NumVal b) { return a.HasPtrs ? ra(a, b) : Vector2(HankelH1OfOrder, a, b, false); }
    internal static MatVal ws(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abd(a, b) : Vectors2(HankelH1OfOrder, a, b, true); }
    internal static NumVal wt(NumVal a, NumVal b) { return Scalar2(HankelH2ScaledOfOrder, a, b, true); }
    internal static MatVal wu(MatVal a, NumVal b) { return a.HasPtrs ? rk(a, b) : Vector2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal wv(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? abk(a, b) : Vectors2(HankelH2ScaledOfOrder, a, b, true); }
    internal static NumVal ww(NumVal a, NumVal b) { return Scalar2(HankelH2OfOrder, a, b, true); }
    internal static MatVal wx(MatVal a, NumVal b) { return a.HasPtrs ? rv(a, b) : Vector2(HankelH2OfOrder, a, b, false); }
    internal static MatVal wy(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ApplyElementwise(a, b) : Vectors2(HankelH2OfOrder, a, b, true); }
    internal static MatVal wz(MatVal a, NumVal b) { return a.HasPtrs ? lp(a, b) : Vector2(BesselJScaledOfOrder, a, b, false); }
    internal static MatVal xa(MatVal a, MatVal b) { return Pairs2(BesselJScaledOfOrder, a, b, true); }
    internal static MatVal xb(MatVal a, NumVal b) { return a.HasPtrs ? lz(a, b) : Vector2(BesselJOfOrder, a, b, false); }
    internal static MatVal xc(MatVal a, MatVal b) { return Pairs2(BesselJOfOrder, a, b, true); }
    internal static MatVal xd(MatVal a, NumVal b) { return a.HasPtrs ? mr(a, b) : Vector2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal xe(MatVal a, MatVal b) { return Pairs2(BesselYScaledOfOrder, a, b, true); }
    internal static MatVal xf(MatVal a, NumVal b) { return a.HasPtrs ? nc(a, b) : Vector2(BesselYOfOrder, a, b, false); }
    internal static MatVal xg(MatVal a, MatVal b) { return Pairs2(BesselYOfOrder, a, b, true); }
    internal static MatVal xh(MatVal a, NumVal b) { return a.HasPtrs ? nq(a, b) : Vector2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal xi(MatVal a, MatVal b) { return Pairs2(SphericalBesselJOfOrder, a, b, true); }
    internal static MatVal xj(MatVal a, NumVal b) { return a.HasPtrs ? oa(a, b) : Vector2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal xk(MatVal a, MatVal b) { return Pairs2(SphericalBesselYOfOrder, a, b, true); }
    internal static MatVal xl(MatVal a, NumVal b) { return a.HasPtrs ? op(a, b) : Vector2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal xn(MatVal a, NumVal b) { return a.HasPtrs ? pa(a, b) : Vector2(BesselIOfOrder, a, b, false); }
    internal static MatVal xp(MatVal a, NumVal b) { return a.HasPtrs ? ps(a, b) : Vector2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal xr(MatVal a, NumVal b) { return a.HasPtrs ? qc(a, b) : Vector2(BesselKOfOrder, a, b, false); }
    internal static MatVal xt(MatVal a, NumVal b) { return a.HasPtrs ? qq(a, b) : Vector2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal aax(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal aay(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal aaz(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal abb(MatVal a, ref num_val b) { return Cells2(HankelH1OfOrder, a, b, false); }
    internal static MatVal abc(MatVal a, ref num_val b) { return Cells2(HankelH1OfOrder, a, b, false); }
    internal static MatVal abe(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal abf(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal abg(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal abi(MatVal a, ref num_val b) { return Cells2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal abj(MatVal a, ref num_val b) { return Cells2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal abl(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal abm(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal abn(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal abp(MatVal a, ref num_val b) { return Cells2(HankelH2OfOrder, a, b, false); }
    internal static MatVal abq(MatVal a, ref num_val b) { return Cells2(HankelH2OfOrder, a, b, false); }
    internal static MatVal abr(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal abs(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal abt(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal abu(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal acf(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal acg(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal ach(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal aci(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static NumVal acj(NumVal a, NumVal b) { return Scalar2(BesselJScaledOfOrder, a, b, false); }
    internal static MatVal ack(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? lv(a, b) : Vectors2(BesselJScaledOfOrder, a, b, false); }
    internal static NumVal acl(NumVal a, NumVal b) { return Scalar2(BesselJOfOrder, a, b, false); }
    internal static MatVal acm(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? mf(a, b) : Vectors2(BesselJOfOrder, a, b, false); }
    internal static NumVal acn(NumVal a, NumVal b) { return Scalar2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal aco(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? my(a, b) : Vectors2(BesselYScaledOfOrder, a, b, false); }
    internal static NumVal acp(NumVal a, NumVal b) { return Scalar2(BesselYOfOrder, a, b, false); }
    internal static MatVal acq(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ni(a, b) : Vectors2(BesselYOfOrder, a, b, false); }
    internal static NumVal acr(NumVal a, NumVal b) { return Scalar2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal acs(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? nw(a, b) : Vectors2(SphericalBesselJOfOrder, a, b, false); }
    internal static NumVal act(NumVal a, NumVal b) { return Scalar2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal acu(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? og(a, b) : Vectors2(SphericalBesselYOfOrder, a, b, false); }
    internal static NumVal acv(NumVal a, NumVal b) { return Scalar2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal acw(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? ow(a, b) : Vectors2(BesselIScaledOfOrder, a, b, false); }
    internal static NumVal acx(NumVal a, NumVal b) { return Scalar2(BesselIOfOrder, a, b, false); }
    internal static MatVal acy(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? pg(a, b) : Vectors2(BesselIOfOrder, a, b, false); }
    internal static NumVal acz(NumVal a, NumVal b) { return Scalar2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal ada(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? py(a, b) : Vectors2(BesselKScaledOfOrder, a, b, false); }
    internal static NumVal adb(NumVal a, NumVal b) { return Scalar2(BesselKOfOrder, a, b, false); }
    internal static MatVal adc(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? qi(a, b) : Vectors2(BesselKOfOrder, a, b, false); }
    internal static NumVal ade(NumVal a, NumVal b) { return Scalar2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal adf(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? qw(a, b) : Vectors2(HankelH1ScaledOfOrder, a, b, false); }
    internal static NumVal adg(NumVal a, NumVal b) { return Scalar2(HankelH1OfOrder, a, b, false); }
    internal static MatVal adh(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? rg(a, b) : Vectors2(HankelH1OfOrder, a, b, false); }
    internal static NumVal adi(NumVal a, NumVal b) { return Scalar2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal adj(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? rr(a, b) : Vectors2(HankelH2ScaledOfOrder, a, b, false); }
    internal static NumVal adk(NumVal a, NumVal b) { return Scalar2(HankelH2OfOrder, a, b, false); }
    internal static MatVal adl(MatVal a, MatVal b) { return a.HasPtrs || b.HasPtrs ? sb(a, b) : Vectors2(HankelH2OfOrder, a, b, false); }
    internal static MatVal aeb(MatVal a, MatVal b) { return Pairs2(BesselJScaledOfOrder, a, b, false); }
    internal static MatVal aec(MatVal a, MatVal b) { return Pairs2(BesselJScaledOfOrder, a, b, false); }
    internal static MatVal aed(MatVal a, MatVal b) { return Pairs2(BesselJScaledOfOrder, a, b, false); }
    internal static MatVal aef(MatVal a, MatVal b) { return Pairs2(BesselJOfOrder, a, b, false); }
    internal static MatVal aeg(MatVal a, MatVal b) { return Pairs2(BesselJOfOrder, a, b, false); }
    internal static MatVal aeh(MatVal a, MatVal b) { return Pairs2(BesselJOfOrder, a, b, false); }
    internal static MatVal aej(MatVal a, MatVal b) { return Pairs2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal aek(MatVal a, MatVal b) { return Pairs2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal ael(MatVal a, MatVal b) { return Pairs2(BesselYScaledOfOrder, a, b, false); }
    internal static MatVal aen(MatVal a, MatVal b) { return Pairs2(BesselYOfOrder, a, b, false); }
    internal static MatVal aeo(MatVal a, MatVal b) { return Pairs2(BesselYOfOrder, a, b, false); }
    internal static MatVal aep(MatVal a, MatVal b) { return Pairs2(BesselYOfOrder, a, b, false); }
    internal static MatVal aer(MatVal a, MatVal b) { return Pairs2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal aes(MatVal a, MatVal b) { return Pairs2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal aet(MatVal a, MatVal b) { return Pairs2(SphericalBesselJOfOrder, a, b, false); }
    internal static MatVal aev(MatVal a, MatVal b) { return Pairs2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal aew(MatVal a, MatVal b) { return Pairs2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal aex(MatVal a, MatVal b) { return Pairs2(SphericalBesselYOfOrder, a, b, false); }
    internal static MatVal aez(MatVal a, MatVal b) { return Pairs2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal afa(MatVal a, MatVal b) { return Pairs2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal afb(MatVal a, MatVal b) { return Pairs2(BesselIScaledOfOrder, a, b, false); }
    internal static MatVal afd(MatVal a, MatVal b) { return Pairs2(BesselIOfOrder, a, b, false); }
    internal static MatVal afe(MatVal a, MatVal b) { return Pairs2(BesselIOfOrder, a, b, false); }
    internal static MatVal aff(MatVal a, MatVal b) { return Pairs2(BesselIOfOrder, a, b, false); }
    internal static MatVal afh(MatVal a, MatVal b) { return Pairs2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal afi(MatVal a, MatVal b) { return Pairs2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal afj(MatVal a, MatVal b) { return Pairs2(BesselKScaledOfOrder, a, b, false); }
    internal static MatVal afl(MatVal a, MatVal b) { return Pairs2(BesselKOfOrder, a, b, false); }
    internal static MatVal afm(MatVal a, MatVal b) { return Pairs2(BesselKOfOrder, a, b, false); }
    internal static MatVal afn(MatVal a, MatVal b) { return Pairs2(BesselKOfOrder, a, b, false); }
    internal static MatVal afo(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal afp(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal afq(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal afr(MatVal a, MatVal b) { return Pairs2(HankelH1ScaledOfOrder, a, b, false); }
    internal static MatVal afs(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal aft(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal afu(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal afv(MatVal a, MatVal b) { return Pairs2(HankelH1OfOrder, a, b, false); }
    internal static MatVal afw(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal afx(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal afy(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal afz(MatVal a, MatVal b) { return Pairs2(HankelH2ScaledOfOrder, a, b, false); }
    internal static MatVal aga(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal agb(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal agc(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
    internal static MatVal agd(MatVal a, MatVal b) { return Pairs2(HankelH2OfOrder, a, b, false); }
}
