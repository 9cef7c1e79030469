/*
 * Element-wise numeric routines for Lorrevex scalars and matrices: two-operand RoundToMultiple and
 * RoundToPlaces dispatch, complex secant, hyperbolic secant, sign, and two-operand signum. Each
 * entry point first checks HasPtrs. Matrices with HasPtrs set go to a column-major walker that
 * reads cells as NumVal or MatVal objects and calls the scalar or vector routine for each cell.
 * Flat matrices get a result Dim and a real or complex kernel, chosen by whether m_iarr is null.
 * The flat unary kernels read strided storage through m_offset and m_anr, write a dense result,
 * and raise "floating point error" on any infinite part; argument errors go to bp with an operand
 * code.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Combines two flat matrices with one of the RoundToMultiple kernels, chosen by which operands
    /// carry an imaginary array: real/real, real/complex, complex/real or complex/complex. Operands
    /// with HasPtrs set go to aiu instead.
    /// </summary>
    internal static Lorrevex.MatVal ais(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Lorrevex.Dim dimB = b.m_dim;
            Lorrevex.Dim dimA = a.m_dim;
            // Identical Dim references skip Dim.Eq; otherwise Dim.Eq(dimA, dimB) supplies the
            // result's dimension.
            Lorrevex.Dim id = object.ReferenceEquals(dimA, dimB) ? dimA : Lorrevex.Dim.Eq(dimA, dimB);
            Lorrevex.MatVal matVal = object.ReferenceEquals(a.m_iarr, null) ? (object.ReferenceEquals(b.m_iarr, null) ? Module1.RoundToMultipleRealRealMatrices(a, b) : Module1.RoundToMultipleRealComplexMatricesSwappedInner(a, b)) : (object.ReferenceEquals(b.m_iarr, null) ? Module1.RoundToMultipleComplexRealMatricesSwappedInner(a, b) : Module1.RoundToMultipleComplexComplexMatricesSwappedInner(a, b));
            // The dimension is attached after the kernel returns, replacing whatever the kernel's
            // MatVal carried.
            matVal.m_dim = id;
            return matVal;
        }
        return Module1.aiu(a, b);
    }

    /// <summary>
    /// Same dispatch as ais but with the RoundToPlaces kernels and aiy as the fallback. The
    /// result's dimension comes from b alone: Dim.Id(dimB, 2U), or dimB itself when it is
    /// Dim.identity.
    /// </summary>
    internal static Lorrevex.MatVal ait(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            Lorrevex.Dim dimB = b.m_dim;
            Lorrevex.Dim dimA = a.m_dim;
            // a's dimension goes through Dim.Id with 1U, but the returned Dim is discarded, so it
            // does not reach the result.
            if (!object.ReferenceEquals(dimA, Dim.identity))
                Lorrevex.Dim.Id(dimA, 1U);
            Lorrevex.Dim id = object.ReferenceEquals(dimB, Dim.identity) ? dimB : Lorrevex.Dim.Id(dimB, 2U);
            Lorrevex.MatVal matVal = object.ReferenceEquals(a.m_iarr, null) ? (object.ReferenceEquals(b.m_iarr, null) ? Module1.RoundToPlacesRealRealMatrices(a, b) : Module1.RoundToPlacesRealComplexMatricesSwappedInner(a, b)) : (object.ReferenceEquals(b.m_iarr, null) ? Module1.RoundToPlacesComplexRealMatricesSwappedInner(a, b) : Module1.RoundToPlacesComplexComplexMatricesSwappedInner(a, b));
            matVal.m_dim = id;
            return matVal;
        }
        return Module1.aiy(a, b);
    }

    /// <summary>
    /// Walks a column by column, and row by row within each column, pairing each cell with b's cell
    /// at the same row and column. Each pairwise result is stored at the same place in a new matrix
    /// of a's size. Only a's rows and columns set the loop bounds.
    /// </summary>
    internal static Lorrevex.MatVal aiu(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int num1 = a.Data.m_rows;
        int num2 = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(num1, num2);
        int index1 = 0;
        // With zero columns or zero rows, no cell of a or b is read and the new result is returned
        // as allocated.
        if (0 < num2)
        {
            int index2;
            do
            {
                index2 = 0;
                if (0 < num1)
                {
                    do
                    {
                        object input1 = b.GetAt(index2, index1);
                        object input2 = a.GetAt(index2, index1);
                        object obj;
                        // Scalar/scalar goes to aip, scalar a with matrix b goes to afs with the
                        // matrix passed first, matrix a with scalar b goes to aho, and
                        // matrix/matrix goes to aio.
                        if (input2 is Lorrevex.NumVal)
                        {
                            if (input1 is Lorrevex.NumVal)
                                obj = Module1.aip((Lorrevex.NumVal)input2, (Lorrevex.NumVal)input1);
                            else if (input1 is Lorrevex.MatVal)
                                obj = Module1.afs((Lorrevex.MatVal)input1, (Lorrevex.NumVal)input2);
                            else
                            {
                                // A b cell that is neither NumVal nor MatVal is reported through
                                // aim with codes from ahq; if aim returns, result holds only the
                                // cells computed before this one.
                                Module1.aim(Module1.ahq(2UL));
                                Module1.aim(Module1.ahq(2UL));
                                Module1.aim(Module1.ahq(1UL));
                                return result;
                            }
                        }
                        else if (input2 is Lorrevex.MatVal)
                        {
                            if (input1 is Lorrevex.NumVal)
                                obj = Module1.aho((Lorrevex.MatVal)input2, (Lorrevex.NumVal)input1);
                            else if (input1 is Lorrevex.MatVal)
                                obj = Module1.aio((Lorrevex.MatVal)input2, (Lorrevex.MatVal)input1);
                            else
                            {
                                Module1.aim(Module1.ahq(2UL));
                                Module1.aim(Module1.ahq(1UL));
                                return result;
                            }
                        }
                        else
                        {
                            // a's cell is neither kind; b's cell is not examined.
                            Module1.aim(Module1.ahq(1UL));
                            return result;
                        }
                        // SetAt writes to the same row and column the inputs were read from, so
                        // the result mirrors a's layout.
                        result.SetAt(index2, index1, obj);
                    }
                    while (++index2 < num1);
                }
            }
            while (++index1 < num2);
        }
        return result;
    }

    /// <summary>
    /// Counterpart of aiu for ait's fallback, with the same traversal and type dispatch. It calls
    /// air, afw, ahl and aiq, and reports bad cells through ain and ahr.
    /// </summary>
    internal static Lorrevex.MatVal aiy(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int num1 = a.Data.m_rows;
        int num2 = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(num1, num2);
        int index1 = 0;
        if (0 < num2)
        {
            int index2;
            do
            {
                index2 = 0;
                if (0 < num1)
                {
                    do
                    {
                        object input1 = b.GetAt(index2, index1);
                        object input2 = a.GetAt(index2, index1);
                        object obj;
                        if (input2 is Lorrevex.NumVal)
                        {
                            // As in aiu, a scalar a with a matrix b passes the matrix first, here
                            // to afw.
                            if (input1 is Lorrevex.NumVal)
                                obj = Module1.air((Lorrevex.NumVal)input2, (Lorrevex.NumVal)input1);
                            else if (input1 is Lorrevex.MatVal)
                                obj = Module1.afw((Lorrevex.MatVal)input1, (Lorrevex.NumVal)input2);
                            else
                            {
                                // If ain returns, result holds only the cells computed before the
                                // bad one.
                                Module1.ain(Module1.ahr(2UL));
                                Module1.ain(Module1.ahr(2UL));
                                Module1.ain(Module1.ahr(1UL));
                                return result;
                            }
                        }
                        else if (input2 is Lorrevex.MatVal)
                        {
                            if (input1 is Lorrevex.NumVal)
                                obj = Module1.ahl((Lorrevex.MatVal)input2, (Lorrevex.NumVal)input1);
                            else if (input1 is Lorrevex.MatVal)
                                obj = Module1.aiq((Lorrevex.MatVal)input2, (Lorrevex.MatVal)input1);
                            else
                            {
                                Module1.ain(Module1.ahr(2UL));
                                Module1.ain(Module1.ahr(1UL));
                                return result;
                            }
                        }
                        else
                        {
                            Module1.ain(Module1.ahr(1UL));
                            return result;
                        }
                        result.SetAt(index2, index1, obj);
                    }
                    while (++index2 < num1);
                }
            }
            while (++index1 < num2);
        }
        return result;
    }

    /// <summary>
    /// Sends the wrong-kind-cell message for the secant walker ajg to bp with code 1UL.
    /// </summary>
    internal static void ajc()
    {
        Module1.bp("must be a scalar or a vector", 1UL);
    }

    /// <summary>
    /// Accepts a matrix cell only when it has a single column, reporting a non-vector to bp with
    /// code 1UL, then computes its secant through ajf.
    /// </summary>
    internal static Lorrevex.MatVal ajd(Lorrevex.MatVal mx)
    {
        if (mx.Data.m_cols != 1)
            Module1.bp("must be vector", 1UL);
        return Module1.ajf(mx);
    }

    /// <summary>
    /// Scalar secant. The result keeps a's dimension when it is Dim.identity and otherwise takes
    /// Dim.Id(dim, 1U). mcsec writes straight into numVal.Data, and an infinite real or imaginary
    /// part raises AppException.
    /// </summary>
    internal static Lorrevex.NumVal aje(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal numVal = new Lorrevex.NumVal();
        Lorrevex.Dim dim = a.m_dim;
        Lorrevex.Dim id = !object.ReferenceEquals(dim, Dim.identity) ? Lorrevex.Dim.Id(dim, 1U) : dim;
        numVal.m_dim = id;
        Module1.mcsec(ref numVal.Data, ref a.Data);
        if (double.IsInfinity(numVal.Data.rp) || double.IsInfinity(numVal.Data.ip))
            Mpl.Run.AppException.Raise("floating point error");
        return numVal;
    }

    /// <summary>
    /// Secant of a matrix. Operands with HasPtrs set go to ajg cell by cell; otherwise the
    /// dimension is resolved as in aje, and ajh or aji is chosen by whether an imaginary array
    /// exists.
    /// </summary>
    internal static Lorrevex.MatVal ajf(Lorrevex.MatVal mx)
    {
        if (mx.HasPtrs)
            return Module1.ajg(mx);
        Lorrevex.Dim dim = mx.m_dim;
        Lorrevex.Dim id = !object.ReferenceEquals(dim, Dim.identity) ? Lorrevex.Dim.Id(dim, 1U) : dim;
        Lorrevex.MatVal matVal = !object.ReferenceEquals(mx.m_iarr, null) ? Module1.ajh(mx) : Module1.aji(mx);
        // ajh and aji build the MatVal from arrays and sizes only, so the dimension is attached
        // here.
        matVal.m_dim = id;
        return matVal;
    }

    /// <summary>
    /// Rebuilds a HasPtrs matrix cell by cell in column-major order: scalar cells go to aje, matrix
    /// cells go to ajd (which demands one column), and anything else goes to ajc.
    /// </summary>
    internal static Lorrevex.MatVal ajg(Lorrevex.MatVal x)
    {
        int num1 = x.Data.m_rows;
        int num2 = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(num1, num2);
        int index1 = 0;
        if (0 < num2)
        {
            int index2;
            do
            {
                index2 = 0;
                if (0 < num1)
                {
                    do
                    {
                        object input = x.GetAt(index2, index1);
                        object obj;
                        if (input is Lorrevex.NumVal)
                            obj = Module1.aje((Lorrevex.NumVal)input);
                        else if (input is Lorrevex.MatVal)
                            obj = Module1.ajd((Lorrevex.MatVal)input);
                        else
                        {
                            // If ajc returns, result holds only the earlier cells.
                            Module1.ajc();
                            return result;
                        }
                        result.SetAt(index2, index1, obj);
                    }
                    while (++index2 < num1);
                }
            }
            while (++index1 < num2);
        }
        return result;
    }

    /// <summary>
    /// Secant of a complex matrix into a dense column-major result. Reading starts at m_offset, and
    /// after each column index2 skips m_anr - rows entries. For example, with rows 2, cols 3,
    /// m_offset 1 and m_anr 5, it reads source indices 1,2, then 6,7, then 11,12 into result
    /// indices 0 to 5.
    /// </summary>
    internal static Lorrevex.MatVal ajh(Lorrevex.MatVal x)
    {
        int num1 = x.Data.m_rows;
        int num2 = x.Data.m_cols * num1;
        double[] numArray1 = new double[num2];
        // The imaginary array stays null until some result element has a non-zero imaginary part,
        // so an all-real outcome yields a real matrix.
        double[] numArray2 = null;
        // With zero rows or columns the loop is skipped, giving an empty real array and no
        // imaginary array.
        if (num2 != 0)
        {
            double[] numArray3 = x.m_rarr;
            double[] iarr = x.m_iarr;
            int index1 = 0;
            int num3 = num1;
            int index2 = x.m_offset;
            Lorrevex.num_val val = new Lorrevex.num_val();
            Lorrevex.num_val dat = new Lorrevex.num_val();
            // num3 is the destination index at which the current column ends; reaching it either
            // finishes (at num2) or moves the source to the next column.
            while (true)
            {
                dat.rp = numArray3[index2];
                double num4 = iarr[index2];
                ++index2;
                dat.ip = num4;
                Module1.mcsec(ref val, ref dat);
                if (double.IsInfinity(val.ip) || double.IsInfinity(val.rp))
                    Mpl.Run.AppException.Raise("floating point error");
                numArray1[index1] = val.rp;
                double num5 = val.ip;
                // Zero imaginary parts need no write: an allocated array already holds 0 there,
                // and before allocation nothing is stored.
                if (num5 != 0.0)
                {
                    if (numArray2 == null)
                        numArray2 = new double[num2];
                    numArray2[index1] = num5;
                }
                ++index1;
                if (index1 >= num3)
                {
                    if (index1 >= num2)
                        break;
                    num3 += num1;
                    // Skips the storage rows outside the view before the next column starts.
                    index2 += x.Data.m_anr - num1;
                }
            }
        }
        return new Lorrevex.MatVal(numArray1, numArray2, num1, x.Data.m_cols);
    }

    /// <summary>
    /// Real-matrix counterpart of ajh with the same strided walk. The imaginary input is fixed at 0
    /// once, so mcsec always takes its real branch and the result has no imaginary array.
    /// </summary>
    internal static Lorrevex.MatVal aji(Lorrevex.MatVal x)
    {
        int num1 = x.Data.m_rows;
        int length = x.Data.m_cols * num1;
        double[] numArray = new double[length];
        if (length != 0)
        {
            double[] rarr = x.m_rarr;
            int index1 = 0;
            int num2 = num1;
            int index2 = x.m_offset;
            Lorrevex.num_val val1 = new Lorrevex.num_val();
            Lorrevex.num_val dat = new Lorrevex.num_val();
            dat.ip = 0.0;
            while (true)
            {
                double num3 = rarr[index2];
                ++index2;
                dat.rp = num3;
                Module1.mcsec(ref val1, ref dat);
                // With ip 0, mcsec sets the imaginary part to 0, so only the real part is checked.
                if (double.IsInfinity(val1.rp))
                    Mpl.Run.AppException.Raise("floating point error");
                numArray[index1] = val1.rp;
                ++index1;
                if (index1 >= num2)
                {
                    if (index1 >= length)
                        break;
                    num2 += num1;
                    index2 += x.Data.m_anr - num1;
                }
            }
        }
        return new Lorrevex.MatVal(numArray, null, num1, x.Data.m_cols);
    }

    /// <summary>
    /// Complex secant 1/cos(x + iy), written into r. The complex branch uses (cos x cosh y + i sin
    /// x sinh y) / (cos²x + sinh²y) with the module's sinh and cosh. For z = i this gives cosh 1 /
    /// (1 + sinh²1) ≈ 1.5431 / 2.3811 ≈ 0.648, which is 1/cosh 1.
    /// </summary>
    internal static void mcsec(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
    {
        double ip = a.ip;
        if (ip != 0.0)
        {
            double input = ip;
            // For |y| above 706, the true magnitude is near 2e^-706 and sinh²y would exceed the
            // double range, so exact 0 is returned. This test runs before the real-part check, so
            // such inputs return without the significance error.
            if (input > 706.0 || input < -706.0)
            {
                r.rp = 0.0;
                r.ip = 0.0;
                return;
            }
        }
        double rp = a.rp;
        double num1 = rp;
        // Real parts beyond ±1e12 go to bp as "significance lost" with ulong.MaxValue rather than
        // an operand code, since cos of such arguments keeps few meaningful digits.
        if (num1 > 1000000000000.0 || num1 < -1000000000000.0)
            Module1.bp("significance lost", ulong.MaxValue);
        if (ip != 0.0)
        {
            double num2 = Math.Cos(rp);
            double num3 = Module1.sinh(ip);
            double num4 = num3 * num3 + num2 * num2;
            double num5 = num2 * Module1.cosh(ip);
            double num6 = num3 * Math.Sin(rp);
            // num4 is the squared modulus of cos z; it is zero only when cos x and sinh y both
            // are, which bp reports as overflow.
            if (num4 == 0.0)
                Module1.bp("overflow", ulong.MaxValue);
            r.rp = num5 / num4;
            r.ip = num6 / num4;
        }
        else
        {
            // Real input takes the plain 1/cos x, and a cosine of exactly 0 is reported as a
            // singularity.
            double input = Math.Cos(rp);
            if (input == 0.0)
                Module1.bp("singularity", ulong.MaxValue);
            r.rp = 1.0 / input;
            r.ip = 0.0;
        }
    }

    /// <summary>
    /// Same bp report as ajc, for the hyperbolic secant walker ajn.
    /// </summary>
    internal static void ajj()
    {
        Module1.bp("must be a scalar or a vector", 1UL);
    }

    /// <summary>
    /// Applies the single-column check to a matrix cell, then takes its hyperbolic secant through
    /// ajm.
    /// </summary>
    internal static Lorrevex.MatVal ajk(Lorrevex.MatVal mx)
    {
        if (mx.Data.m_cols != 1)
            Module1.bp("must be vector", 1UL);
        return Module1.ajm(mx);
    }

    /// <summary>
    /// Scalar hyperbolic secant, built like aje but calling mcsech.
    /// </summary>
    internal static Lorrevex.NumVal ajl(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal numVal = new Lorrevex.NumVal();
        Lorrevex.Dim dim = a.m_dim;
        Lorrevex.Dim id = !object.ReferenceEquals(dim, Dim.identity) ? Lorrevex.Dim.Id(dim, 1U) : dim;
        numVal.m_dim = id;
        Module1.mcsech(ref numVal.Data, ref a.Data);
        if (double.IsInfinity(numVal.Data.rp) || double.IsInfinity(numVal.Data.ip))
            Mpl.Run.AppException.Raise("floating point error");
        return numVal;
    }

    /// <summary>
    /// Hyperbolic secant of a matrix, mirroring ajf. HasPtrs operands go to ajn; otherwise ajo
    /// handles complex storage and ajp real storage, and the dimension is attached afterwards.
    /// </summary>
    internal static Lorrevex.MatVal ajm(Lorrevex.MatVal mx)
    {
        if (mx.HasPtrs)
            return Module1.ajn(mx);
        Lorrevex.Dim dim = mx.m_dim;
        Lorrevex.Dim id = !object.ReferenceEquals(dim, Dim.identity) ? Lorrevex.Dim.Id(dim, 1U) : dim;
        Lorrevex.MatVal matVal = !object.ReferenceEquals(mx.m_iarr, null) ? Module1.ajo(mx) : Module1.ajp(mx);
        matVal.m_dim = id;
        return matVal;
    }

    /// <summary>
    /// Column-major walk over cells: scalars go through ajl, matrices through ajk, and anything
    /// else to ajj.
    /// </summary>
    internal static Lorrevex.MatVal ajn(Lorrevex.MatVal x)
    {
        int num1 = x.Data.m_rows;
        int num2 = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(num1, num2);
        int index1 = 0;
        if (0 < num2)
        {
            int index2;
            do
            {
                index2 = 0;
                if (0 < num1)
                {
                    do
                    {
                        object input = x.GetAt(index2, index1);
                        object obj;
                        if (input is Lorrevex.NumVal)
                            obj = Module1.ajl((Lorrevex.NumVal)input);
                        else if (input is Lorrevex.MatVal)
                            obj = Module1.ajk((Lorrevex.MatVal)input);
                        else
                        {
                            Module1.ajj();
                            return result;
                        }
                        result.SetAt(index2, index1, obj);
                    }
                    while (++index2 < num1);
                }
            }
            while (++index1 < num2);
        }
        return result;
    }

    /// <summary>
    /// Same strided complex walk as ajh but applying mcsech; the imaginary result array appears
    /// only once a non-zero imaginary part is produced.
    /// </summary>
    internal static Lorrevex.MatVal ajo(Lorrevex.MatVal x)
    {
        int num1 = x.Data.m_rows;
        int num2 = x.Data.m_cols * num1;
        double[] numArray1 = new double[num2];
        double[] numArray2 = null;
        if (num2 != 0)
        {
            double[] numArray3 = x.m_rarr;
            double[] iarr = x.m_iarr;
            int index1 = 0;
            int num3 = num1;
            int index2 = x.m_offset;
            Lorrevex.num_val val = new Lorrevex.num_val();
            Lorrevex.num_val dat = new Lorrevex.num_val();
            while (true)
            {
                dat.rp = numArray3[index2];
                double num4 = iarr[index2];
                ++index2;
                dat.ip = num4;
                Module1.mcsech(ref val, ref dat);
                if (double.IsInfinity(val.ip) || double.IsInfinity(val.rp))
                    Mpl.Run.AppException.Raise("floating point error");
                numArray1[index1] = val.rp;
                double num5 = val.ip;
                if (num5 != 0.0)
                {
                    if (numArray2 == null)
                        numArray2 = new double[num2];
                    numArray2[index1] = num5;
                }
                ++index1;
                if (index1 >= num3)
                {
                    if (index1 >= num2)
                        break;
                    num3 += num1;
                    index2 += x.Data.m_anr - num1;
                }
            }
        }
        return new Lorrevex.MatVal(numArray1, numArray2, num1, x.Data.m_cols);
    }

    /// <summary>
    /// Same strided real walk as aji but applying mcsech; with ip fixed at 0, mcsech returns a real
    /// value, so no imaginary array is built.
    /// </summary>
    internal static Lorrevex.MatVal ajp(Lorrevex.MatVal x)
    {
        int num1 = x.Data.m_rows;
        int length = x.Data.m_cols * num1;
        double[] numArray = new double[length];
        if (length != 0)
        {
            double[] rarr = x.m_rarr;
            int index1 = 0;
            int num2 = num1;
            int index2 = x.m_offset;
            Lorrevex.num_val val1 = new Lorrevex.num_val();
            Lorrevex.num_val dat = new Lorrevex.num_val();
            dat.ip = 0.0;
            while (true)
            {
                double num3 = rarr[index2];
                ++index2;
                dat.rp = num3;
                Module1.mcsech(ref val1, ref dat);
                if (double.IsInfinity(val1.rp))
                    Mpl.Run.AppException.Raise("floating point error");
                numArray[index1] = val1.rp;
                ++index1;
                if (index1 >= num2)
                {
                    if (index1 >= length)
                        break;
                    num2 += num1;
                    index2 += x.Data.m_anr - num1;
                }
            }
        }
        return new Lorrevex.MatVal(numArray, null, num1, x.Data.m_cols);
    }

    /// <summary>
    /// Complex hyperbolic secant 1/cosh(x + iy), written into res. The general branch uses (cosh x
    /// cos y - i sinh x sin y) / (sin²y sinh²x + cos²y cosh²x), computed with the module's sinh and
    /// cosh.
    /// </summary>
    internal static void mcsech(ref Lorrevex.num_val res, ref Lorrevex.num_val a)
    {
        double rp = a.rp;
        double ip = a.ip;
        double a1;
        double r;
        // For |x| above 706, cosh x nears the top of the double range and the true value is near
        // 0, so exact 0 is returned whatever y is.
        if (rp > 706.0 || rp < -706.0)
        {
            r = 0.0;
            a1 = 0.0;
        }
        else if (ip == 0.0)
        {
            // Real input reduces to 1/cosh x with a zero imaginary part.
            r = 1.0 / Module1.cosh(rp);
            a1 = 0.0;
        }
        else if (rp == 0.0)
        {
            // Purely imaginary input uses cosh(iy) = cos y, giving a real 1/cos y; for example, y
            // = π gives cos π = -1 and a result of -1. A cosine of exactly 0 goes to bp as a
            // singularity.
            double input = Math.Cos(ip);
            if (input == 0.0)
                Module1.bp("singularity", ulong.MaxValue);
            r = 1.0 / input;
            a1 = 0.0;
        }
        else
        {
            double num1 = Math.Cos(ip);
            double num2 = Module1.cosh(rp);
            double num3 = Math.Sin(ip);
            double num4 = Module1.sinh(rp);
            // Example: x = 1, y = π/2 gives a denominator of about sinh²1 ≈ 1.3811, a real part
            // near 0 and an imaginary part of -sinh 1 / 1.3811 ≈ -0.851, matching 1/(i sinh 1).
            double num5 = num3 * num3 * num4 * num4 + num1 * num1 * num2 * num2;
            r = num1 * num2 / num5;
            a1 = -num3 * num4 / num5;
        }
        res.rp = r;
        res.ip = a1;
    }

    /// <summary>
    /// Real sign: 1 for positive, -1 for negative, 0 for zero. A non-zero imaginary part goes to bp
    /// as "must be real" with code 1UL, and r.ip is set to 0 on every path that continues.
    /// </summary>
    internal static void mcsign(ref Lorrevex.num_val r, ref Lorrevex.num_val a)
    {
        if (a.ip != 0.0)
            Module1.bp("must be real", 1UL);
        r.ip = 0.0;
        double rp = a.rp;
        // Negative zero compares equal to 0.0 and so yields 0.
        if (rp == 0.0)
            r.rp = 0.0;
        else if (rp > 0.0)
            r.rp = 1.0;
        else
            r.rp = -1.0;
    }

    /// <summary>
    /// Same bp report as ajc, for the sign walker aju.
    /// </summary>
    internal static void ajq()
    {
        Module1.bp("must be a scalar or a vector", 1UL);
    }

    /// <summary>
    /// Applies the single-column check, then takes the sign of the vector through ajt.
    /// </summary>
    internal static Lorrevex.MatVal ajr(Lorrevex.MatVal mx)
    {
        if (mx.Data.m_cols != 1)
            Module1.bp("must be vector", 1UL);
        return Module1.ajt(mx);
    }

    /// <summary>
    /// Scalar sign. Unlike aje, the result's dimension is always Dim.identity, whatever a's
    /// dimension.
    /// </summary>
    internal static Lorrevex.NumVal ajs(Lorrevex.NumVal a)
    {
        Lorrevex.NumVal numVal = new Lorrevex.NumVal();
        numVal.m_dim = Lorrevex.Dim.identity;
        Module1.mcsign(ref numVal.Data, ref a.Data);
        if (double.IsInfinity(numVal.Data.rp) || double.IsInfinity(numVal.Data.ip))
            Mpl.Run.AppException.Raise("floating point error");
        return numVal;
    }

    /// <summary>
    /// Sign of a matrix: HasPtrs operands go to aju, otherwise ajv (complex storage) or ajw (real),
    /// with the result made dimensionless.
    /// </summary>
    internal static Lorrevex.MatVal ajt(Lorrevex.MatVal mx)
    {
        if (mx.HasPtrs)
            return Module1.aju(mx);
        Lorrevex.Dim identity = Lorrevex.Dim.identity;
        Lorrevex.MatVal matVal = !object.ReferenceEquals(mx.m_iarr, null) ? Module1.ajv(mx) : Module1.ajw(mx);
        matVal.m_dim = identity;
        return matVal;
    }

    /// <summary>
    /// Column-major walk over cells: scalars go through ajs, matrices through ajr, and anything
    /// else to ajq.
    /// </summary>
    internal static Lorrevex.MatVal aju(Lorrevex.MatVal x)
    {
        int num1 = x.Data.m_rows;
        int num2 = x.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(num1, num2);
        int index1 = 0;
        if (0 < num2)
        {
            int index2;
            do
            {
                index2 = 0;
                if (0 < num1)
                {
                    do
                    {
                        object input = x.GetAt(index2, index1);
                        object obj;
                        if (input is Lorrevex.NumVal)
                            obj = Module1.ajs((Lorrevex.NumVal)input);
                        else if (input is Lorrevex.MatVal)
                            obj = Module1.ajr((Lorrevex.MatVal)input);
                        else
                        {
                            Module1.ajq();
                            return result;
                        }
                        result.SetAt(index2, index1, obj);
                    }
                    while (++index2 < num1);
                }
            }
            while (++index1 < num2);
        }
        return result;
    }

    /// <summary>
    /// Strided walk over complex storage applying mcsign, which rejects any non-zero imaginary
    /// input. Because mcsign always writes a zero imaginary part, the lazy imaginary array stays
    /// null and the result is real.
    /// </summary>
    internal static Lorrevex.MatVal ajv(Lorrevex.MatVal x)
    {
        int num1 = x.Data.m_rows;
        int num2 = x.Data.m_cols * num1;
        double[] numArray1 = new double[num2];
        double[] numArray2 = null;
        if (num2 != 0)
        {
            double[] numArray3 = x.m_rarr;
            double[] iarr = x.m_iarr;
            int index1 = 0;
            int num3 = num1;
            int index2 = x.m_offset;
            Lorrevex.num_val val = new Lorrevex.num_val();
            Lorrevex.num_val dat = new Lorrevex.num_val();
            while (true)
            {
                dat.rp = numArray3[index2];
                double num4 = iarr[index2];
                ++index2;
                dat.ip = num4;
                Module1.mcsign(ref val, ref dat);
                if (double.IsInfinity(val.ip) || double.IsInfinity(val.rp))
                    Mpl.Run.AppException.Raise("floating point error");
                numArray1[index1] = val.rp;
                double num5 = val.ip;
                if (num5 != 0.0)
                {
                    if (numArray2 == null)
                        numArray2 = new double[num2];
                    numArray2[index1] = num5;
                }
                ++index1;
                if (index1 >= num3)
                {
                    if (index1 >= num2)
                        break;
                    num3 += num1;
                    index2 += x.Data.m_anr - num1;
                }
            }
        }
        return new Lorrevex.MatVal(numArray1, numArray2, num1, x.Data.m_cols);
    }

    /// <summary>
    /// Real sign kernel over the same strided walk as aji, with the comparison written inline
    /// instead of calling mcsign.
    /// </summary>
    internal static Lorrevex.MatVal ajw(Lorrevex.MatVal x)
    {
        int num1 = x.Data.m_rows;
        int length = x.Data.m_cols * num1;
        double[] numArray = new double[length];
        if (length != 0)
        {
            double[] rarr = x.m_rarr;
            int index1 = 0;
            int num2 = num1;
            int index2 = x.m_offset;
            while (true)
            {
                double num3 = rarr[index2];
                ++index2;
                // Positive gives 1, negative gives -1, and 0 or -0 gives 0.
                double num4 = num3 <= 0.0 ? (num3 >= 0.0 ? 0.0 : -1.0) : 1.0;
                if (double.IsInfinity(num4))
                    Mpl.Run.AppException.Raise("floating point error");
                numArray[index1] = num4;
                ++index1;
                if (index1 >= num2)
                {
                    if (index1 >= length)
                        break;
                    num2 += num1;
                    index2 += x.Data.m_anr - num1;
                }
            }
        }
        return new Lorrevex.MatVal(numArray, null, num1, x.Data.m_cols);
    }

    /// <summary>
    /// Two-argument signum. For real a, the result is 1 or -1 by sign, and when a is zero both
    /// parts of b are copied into r, so b matters only then. For complex a, each part is divided by
    /// the real part that mcabs writes for a.
    /// </summary>
    internal static void mcsignum(ref Lorrevex.num_val r, ref Lorrevex.num_val a, ref Lorrevex.num_val b)
    {
        if (a.ip == 0.0)
        {
            double rp = a.rp;
            if (rp > 0.0)
            {
                r.rp = 1.0;
                r.ip = 0.0;
            }
            else if (rp < 0.0)
            {
                r.rp = -1.0;
                r.ip = 0.0;
            }
            else
            {
                r.rp = b.rp;
                r.ip = b.ip;
            }
        }
        else
        {
            Lorrevex.num_val a1 = new Lorrevex.num_val();
            Module1.mcabs(ref a1, ref a);
            double num1 = a1.rp;
            r.rp = a.rp / num1;
            r.ip = a.ip / num1;
        }
    }

    /// <summary>
    /// Reports a signum cell of the wrong kind, passing the operand code i straight to bp.
    /// </summary>
    internal static void ajx(ulong i)
    {
        Module1.bp("must be a scalar or a vector", i);
    }

    /// <summary>
    /// Returns its code unchanged; used where the operand position needs no remapping, unlike akd.
    /// </summary>
    internal static ulong ajy(ulong i)
    {
        return i;
    }

    /// <summary>
    /// Matrix/matrix signum cell. A non-single-column a goes to bp with code 1 and b with code 2,
    /// and unequal row counts use ulong.MaxValue; the work is then done by ake.
    /// </summary>
    internal static Lorrevex.MatVal ajz(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (a.Data.m_cols != 1)
            Module1.bp("must be vector", 1UL);
        if (b.Data.m_cols != 1)
            Module1.bp("must be vector", 2UL);
        if (a.Data.m_rows != b.Data.m_rows)
            Module1.bp("array size mismatch", ulong.MaxValue);
        return Module1.ake(a, b);
    }

    /// <summary>
    /// aki calls this with the matrix taken from its b and the scalar from its a. A non-vector
    /// matrix is therefore reported with akd(1) = 2, the position it held in the original call.
    /// </summary>
    internal static Lorrevex.MatVal aka(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
            Module1.bp("must be vector", Module1.akd(1UL));
        return Module1.akf(a, b);
    }

    /// <summary>
    /// Matrix from a, scalar from b, in original order, so the vector error keeps position ajy(1) =
    /// 1.
    /// </summary>
    internal static Lorrevex.MatVal akb(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.Data.m_cols != 1)
            Module1.bp("must be vector", Module1.ajy(1UL));
        return Module1.akg(a, b);
    }

    /// <summary>
    /// Scalar signum cell. If b's dimension is not Dim.identity, it is passed to Dim.Eq against
    /// Dim.identity and the returned Dim discarded; the result is always dimensionless.
    /// </summary>
    internal static Lorrevex.NumVal akc(Lorrevex.NumVal a, Lorrevex.NumVal b)
    {
        Lorrevex.NumVal numVal = new Lorrevex.NumVal();
        if (!object.ReferenceEquals(b.m_dim, Dim.identity))
            Lorrevex.Dim.Eq(b.m_dim, Lorrevex.Dim.identity);
        numVal.m_dim = Lorrevex.Dim.identity;
        Module1.mcsignum(ref numVal.Data, ref a.Data, ref b.Data);
        if (double.IsInfinity(numVal.Data.rp) || double.IsInfinity(numVal.Data.ip))
            Mpl.Run.AppException.Raise("floating point error");
        return numVal;
    }

    /// <summary>
    /// Swaps operand codes 1 and 2: 3 - 1 = 2 and 3 - 2 = 1.
    /// </summary>
    internal static ulong akd(ulong i)
    {
        return 3UL - i;
    }

    /// <summary>
    /// Signum of two flat matrices picks one of four kernels by which operands have imaginary
    /// storage; HasPtrs operands go to aki. b's dimension goes through Dim.Eq against Dim.identity,
    /// and the result is dimensionless.
    /// </summary>
    internal static Lorrevex.MatVal ake(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        if (!a.HasPtrs && !b.HasPtrs)
        {
            if (!object.ReferenceEquals(b.m_dim, Dim.identity))
                Lorrevex.Dim.Eq(b.m_dim, Lorrevex.Dim.identity);
            Lorrevex.Dim identity = Lorrevex.Dim.identity;
            Lorrevex.MatVal matVal = !object.ReferenceEquals(a.m_iarr, null) ? (!object.ReferenceEquals(b.m_iarr, null) ? Module1.SignumComplexComplexMatrices(a, b) : Module1.SignumComplexRealMatrices(a, b)) : (!object.ReferenceEquals(b.m_iarr, null) ? Module1.SignumRealComplexMatrices(a, b) : Module1.SignumRealRealMatrices(a, b));
            matVal.m_dim = identity;
            return matVal;
        }
        return Module1.aki(a, b);
    }

    /// <summary>
    /// Flat matrix a (aki's b operand) with scalar b. A real matrix picks the real-scalar or
    /// complex-scalar kernel by b's imaginary part, while a complex matrix uses one kernel for
    /// either scalar; b's data is passed by reference.
    /// </summary>
    internal static Lorrevex.MatVal akf(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
            return Module1.SignumNestedScalarMatrix(a, b);
        // akh checks only a's dimension, which here belongs to aki's b operand.
        Lorrevex.Dim dim = Module1.akh(a.m_dim, b.m_dim);
        Lorrevex.MatVal matVal = object.ReferenceEquals(a.m_iarr, null) ? (b.Data.ip == 0.0 ? Module1.SignumRealScalarRealMatrix(a, ref b.Data) : Module1.SignumComplexScalarRealMatrix(a, ref b.Data)) : Module1.SignumScalarComplexMatrix(a, ref b.Data);
        matVal.m_dim = dim;
        return matVal;
    }

    /// <summary>
    /// Matrix a with scalar b in original order, using the same kernel choice as akf; b's dimension
    /// goes through Dim.Eq against Dim.identity.
    /// </summary>
    internal static Lorrevex.MatVal akg(Lorrevex.MatVal a, Lorrevex.NumVal b)
    {
        if (a.HasPtrs)
            return Module1.SignumNestedMatrixScalar(a, b);
        if (!object.ReferenceEquals(b.m_dim, Dim.identity))
            Lorrevex.Dim.Eq(b.m_dim, Lorrevex.Dim.identity);
        Lorrevex.Dim identity = Lorrevex.Dim.identity;
        Lorrevex.MatVal matVal = object.ReferenceEquals(a.m_iarr, null) ? (b.Data.ip == 0.0 ? Module1.SignumRealMatrixRealScalar(a, ref b.Data) : Module1.SignumRealMatrixComplexScalar(a, ref b.Data)) : Module1.SignumComplexMatrixScalar(a, ref b.Data);
        matVal.m_dim = identity;
        return matVal;
    }

    /// <summary>
    /// Sends a to Dim.Eq against Dim.identity when it is a different reference, and always returns
    /// Dim.identity; b is not used.
    /// </summary>
    internal static Lorrevex.Dim akh(Lorrevex.Dim a, Lorrevex.Dim b)
    {
        if (!object.ReferenceEquals(a, Dim.identity))
            Lorrevex.Dim.Eq(a, Lorrevex.Dim.identity);
        return Lorrevex.Dim.identity;
    }

    /// <summary>
    /// Column-major walk pairing each cell of a with b's cell at the same place. Scalar/scalar goes
    /// to akc, scalar a with matrix b to aka (matrix first), matrix a with scalar b to akb, and
    /// matrix/matrix to ajz. Loop bounds come from a alone.
    /// </summary>
    internal static Lorrevex.MatVal aki(Lorrevex.MatVal a, Lorrevex.MatVal b)
    {
        int num1 = a.Data.m_rows;
        int num2 = a.Data.m_cols;
        Lorrevex.MatVal result = new Lorrevex.MatVal(num1, num2);
        int index1 = 0;
        if (0 < num2)
        {
            int index2;
            do
            {
                index2 = 0;
                if (0 < num1)
                {
                    do
                    {
                        object input1 = b.GetAt(index2, index1);
                        object input2 = a.GetAt(index2, index1);
                        object obj;
                        if (input2 is Lorrevex.NumVal)
                        {
                            if (input1 is Lorrevex.NumVal)
                                obj = Module1.akc((Lorrevex.NumVal)input2, (Lorrevex.NumVal)input1);
                            else if (input1 is Lorrevex.MatVal)
                                obj = Module1.aka((Lorrevex.MatVal)input1, (Lorrevex.NumVal)input2);
                            else
                            {
                                // A b cell of the wrong kind is reported through ajx with codes
                                // from ajy; if ajx returns, result holds only the earlier cells.
                                Module1.ajx(Module1.ajy(2UL));
                                Module1.ajx(Module1.ajy(2UL));
                                Module1.ajx(Module1.ajy(1UL));
                                return result;
                            }
                        }
                        else if (input2 is Lorrevex.MatVal)
                        {
                            if (input1 is Lorrevex.NumVal)
                                obj = Module1.akb((Lorrevex.MatVal)input2, (Lorrevex.NumVal)input1);
                            else if (input1 is Lorrevex.MatVal)
                                obj = Module1.ajz((Lorrevex.MatVal)input2, (Lorrevex.MatVal)input1);
                            else
                            {
                                Module1.ajx(Module1.ajy(2UL));
                                Module1.ajx(Module1.ajy(1UL));
                                return result;
                            }
                        }
                        else
                        {
                            // a's cell is neither kind, so the report uses code 1 and b's cell is
                            // not examined.
                            Module1.ajx(Module1.ajy(1UL));
                            return result;
                        }
                        result.SetAt(index2, index1, obj);
                    }
                    while (++index2 < num1);
                }
            }
            while (++index1 < num2);
        }
        return result;
    }
}
