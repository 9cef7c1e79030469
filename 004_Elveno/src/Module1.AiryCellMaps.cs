/*
 * Maps a function over every element of a matrix, in two ways. The cell maps take each element of
 * a0 through GetAt in column-major order. They test whether it is a NumVal or a MatVal, pass it
 * (and in some methods a second argument) to a helper, and store the helper's result with SetAt at
 * the same position in a new matrix of the same shape. The strided maps instead read the real and
 * imaginary backing arrays directly from m_offset, stepping m_anr per column, and pack the results
 * densely. No state is shared between calls, and every method returns a freshly built matrix
 * without modifying a0.
 */
using a = Lorrevex;
using mr = Mpl.Run;

/// <summary>
/// Module Module1 <br/>
/// </summary>
internal partial class Module1
{
    /// <summary>
    /// Walks a0 column by column, so a 2-by-2 input is visited as (0,0), (1,0), (0,1), (1,1), and
    /// each output lands at the same position. Each cell is combined with the single second
    /// argument a1, and the helper is chosen by the pair of types. A scalar cell with a scalar
    /// argument goes to ht. A scalar cell with a matrix argument goes to hv, which takes the matrix
    /// first. A matrix cell with a scalar goes to hu, and two matrices go to hw. Here neither side
    /// is checked for being single-column.
    /// </summary>
    internal static a.MatVal rv(a.MatVal a0, a.NumVal a1) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { a.NumVal argNum = (object)a1 as a.NumVal; if (argNum != null) { value = ht(cellNum, argNum); } else { a.MatVal argMat = (object)a1 as a.MatVal; if (argMat == null) { mr::AppException.Raise("must be a scalar or a vector", 2); } value = hv(argMat, cellNum); } } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } a.NumVal argNum = (object)a1 as a.NumVal; if (argNum != null) { value = hu(cellMat, argNum); } else { a.MatVal argMat = (object)a1 as a.MatVal; if (argMat == null) { mr::AppException.Raise("must be a scalar or a vector", 2); } value = hw(cellMat, argMat); } } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Uses the same cell-by-argument dispatch as rv, but with ww, xz, hv and wy as the helpers.
    /// Only the path with a scalar cell and a matrix argument requires that matrix to have exactly
    /// one column before xz is called. The matrix-cell paths pass cellMat on without a column
    /// check. hv is called here as hv(cellMat, argNum), in the same matrix-then-scalar order that
    /// rv uses.
    /// </summary>
    internal static a.MatVal ry(a.MatVal a0, a.NumVal a1) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { a.NumVal argNum = (object)a1 as a.NumVal; if (argNum != null) { value = ww(cellNum, argNum); } else { a.MatVal argMat = (object)a1 as a.MatVal; if (argMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } if (argMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 2); } value = xz(argMat, cellNum); } } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 2); } a.NumVal argNum = (object)a1 as a.NumVal; if (argNum != null) { value = hv(cellMat, argNum); } else { a.MatVal argMat = (object)a1 as a.MatVal; if (argMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } value = wy(cellMat, argMat); } } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Pairs a0 and a1 position by position rather than broadcasting one argument, and reads a1's
    /// cell before a0's at each step. The loop bounds come only from a0's rows and columns, so a1
    /// is expected to have the same shape. Two scalars go to ht, as in rv. When exactly one side is
    /// a matrix, that matrix must be single-column: kn receives (otherMat, cellNum) and km receives
    /// (cellMat, otherNum). Two matrix cells go to hw with no column check on either.
    /// </summary>
    internal static a.MatVal sb(a.MatVal a0, a.MatVal a1) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object other = a1.GetAt(row, col); object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { a.NumVal otherNum = other as a.NumVal; if (otherNum != null) { value = ht(cellNum, otherNum); } else { a.MatVal otherMat = other as a.MatVal; if (otherMat == null) { mr::AppException.Raise("must be a scalar or a vector", 2); } if (otherMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 2); } value = kn(otherMat, cellNum); } } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } a.NumVal otherNum = other as a.NumVal; if (otherNum != null) { if (cellMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 1); } value = km(cellMat, otherNum); } else { a.MatVal otherMat = other as a.MatVal; if (otherMat == null) { mr::AppException.Raise("must be a scalar or a vector", 2); } value = hw(cellMat, otherMat); } } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Unary cell map. A scalar cell is passed to hx. A matrix cell must have exactly one column
    /// and is passed to kp. Anything else raises "must be a scalar or a vector". The result has
    /// a0's rows and columns, and each output sits where its input cell was. The same shape of code
    /// repeats below with other helper pairs.
    /// </summary>
    internal static a.MatVal sf(a.MatVal a0) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { value = hx(cellNum); } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } if (cellMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 1); } value = kp(cellMat); } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Applies AiryAi to every element of a0 and returns a new rows-by-cols matrix. The source is read
    /// directly from its column-major backing arrays. It starts at m_offset, and each column starts
    /// m_anr elements after the previous one, so a0 may be a view into a larger store. For example,
    /// with rows = 2, m_anr = 3 and m_offset = 0, the elements are read at 0, 1, then 3, 4. After
    /// each column the index skips m_anr - rows slots, here 1. The output is packed densely, so
    /// outIndex and inIndex drift apart by that gap per column. Both m_rarr and m_iarr are read for
    /// every element. The imaginary output array is created only when the first nonzero imaginary
    /// result appears, so an all-real result stays a real matrix. Earlier slots of that array then
    /// stay zero, which matches the real results already written. An infinite real or imaginary
    /// part stops the whole call with "floating point error", and no partial result is returned.
    /// NaN is not checked and passes through. With no elements the loop is skipped.
    /// </summary>
    internal static a.MatVal sg(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] imag = null; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; double[] srcImag = a0.m_iarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); while (true) { arg.rp = srcReal[inIndex]; arg.ip = srcImag[inIndex]; inIndex = inIndex + 1; AiryAi(ref res, ref arg); double im = res.ip; double re = res.rp; if (double.IsInfinity(re) || double.IsInfinity(im)) { mr::AppException.Raise("floating point error"); } real[outIndex] = re; if (im != 0d) { if (imag == null) { imag = new double[count]; } imag[outIndex] = im; } outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, imag, rows, a0.Data.m_cols); }

    /// <summary>
    /// Unary cell map in the same form as sf. A scalar cell goes to hy, and a single-column matrix
    /// cell goes to kq. A matrix cell with more than one column raises "must be vector".
    /// </summary>
    internal static a.MatVal sh(a.MatVal a0) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { value = hy(cellNum); } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } if (cellMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 1); } value = kq(cellMat); } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Same strided element walk as sg, applying AiryAiPrime to each element. The offset, stride, lazy
    /// imaginary array and infinity check all behave as described there.
    /// </summary>
    internal static a.MatVal si(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] imag = null; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; double[] srcImag = a0.m_iarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); while (true) { arg.rp = srcReal[inIndex]; arg.ip = srcImag[inIndex]; inIndex = inIndex + 1; AiryAiPrime(ref res, ref arg); double im = res.ip; double re = res.rp; if (double.IsInfinity(re) || double.IsInfinity(im)) { mr::AppException.Raise("floating point error"); } real[outIndex] = re; if (im != 0d) { if (imag == null) { imag = new double[count]; } imag[outIndex] = im; } outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, imag, rows, a0.Data.m_cols); }

    /// <summary>
    /// Unary cell map in the same form as sf, using hz for scalar cells and kr for single-column
    /// matrix cells. The output keeps a0's shape, and cells are visited column by column.
    /// </summary>
    internal static a.MatVal sj(a.MatVal a0) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { value = hz(cellNum); } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } if (cellMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 1); } value = kr(cellMat); } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Same strided element walk as sg, applying AiryAiScaled.
    /// </summary>
    internal static a.MatVal sk(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] imag = null; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; double[] srcImag = a0.m_iarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); while (true) { arg.rp = srcReal[inIndex]; arg.ip = srcImag[inIndex]; inIndex = inIndex + 1; AiryAiScaled(ref res, ref arg); double im = res.ip; double re = res.rp; if (double.IsInfinity(re) || double.IsInfinity(im)) { mr::AppException.Raise("floating point error"); } real[outIndex] = re; if (im != 0d) { if (imag == null) { imag = new double[count]; } imag[outIndex] = im; } outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, imag, rows, a0.Data.m_cols); }

    /// <summary>
    /// Unary cell map in the same form as sf, using ia for scalar cells and ks for single-column
    /// matrix cells. Cells that are neither NumVal nor MatVal raise "must be a scalar or a vector".
    /// </summary>
    internal static a.MatVal sl(a.MatVal a0) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { value = ia(cellNum); } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } if (cellMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 1); } value = ks(cellMat); } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Same strided element walk as sg, applying AiryAiPrimeScaled.
    /// </summary>
    internal static a.MatVal sm(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] imag = null; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; double[] srcImag = a0.m_iarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); while (true) { arg.rp = srcReal[inIndex]; arg.ip = srcImag[inIndex]; inIndex = inIndex + 1; AiryAiPrimeScaled(ref res, ref arg); double im = res.ip; double re = res.rp; if (double.IsInfinity(re) || double.IsInfinity(im)) { mr::AppException.Raise("floating point error"); } real[outIndex] = re; if (im != 0d) { if (imag == null) { imag = new double[count]; } imag[outIndex] = im; } outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, imag, rows, a0.Data.m_cols); }

    /// <summary>
    /// Unary cell map in the same form as sf, using ib for scalar cells and kt for single-column
    /// matrix cells. The matrix cell is checked for a single column before kt is called.
    /// </summary>
    internal static a.MatVal sn(a.MatVal a0) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { value = ib(cellNum); } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } if (cellMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 1); } value = kt(cellMat); } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Same strided element walk as sg, applying AiryBi.
    /// </summary>
    internal static a.MatVal so(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] imag = null; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; double[] srcImag = a0.m_iarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); while (true) { arg.rp = srcReal[inIndex]; arg.ip = srcImag[inIndex]; inIndex = inIndex + 1; AiryBi(ref res, ref arg); double im = res.ip; double re = res.rp; if (double.IsInfinity(re) || double.IsInfinity(im)) { mr::AppException.Raise("floating point error"); } real[outIndex] = re; if (im != 0d) { if (imag == null) { imag = new double[count]; } imag[outIndex] = im; } outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, imag, rows, a0.Data.m_cols); }

    /// <summary>
    /// Unary cell map in the same form as sf, using ic for scalar cells and ku for single-column
    /// matrix cells. The result matrix is created up front with a0's rows and columns and filled
    /// through SetAt.
    /// </summary>
    internal static a.MatVal sp(a.MatVal a0) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { value = ic(cellNum); } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } if (cellMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 1); } value = ku(cellMat); } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Same strided element walk as sg, applying AiryBiPrime.
    /// </summary>
    internal static a.MatVal sq(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] imag = null; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; double[] srcImag = a0.m_iarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); while (true) { arg.rp = srcReal[inIndex]; arg.ip = srcImag[inIndex]; inIndex = inIndex + 1; AiryBiPrime(ref res, ref arg); double im = res.ip; double re = res.rp; if (double.IsInfinity(re) || double.IsInfinity(im)) { mr::AppException.Raise("floating point error"); } real[outIndex] = re; if (im != 0d) { if (imag == null) { imag = new double[count]; } imag[outIndex] = im; } outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, imag, rows, a0.Data.m_cols); }

    /// <summary>
    /// Unary cell map in the same form as sf, using id for scalar cells and kv for single-column
    /// matrix cells. Errors are raised for a cell of any other type, or for a matrix cell wider
    /// than one column.
    /// </summary>
    internal static a.MatVal sr(a.MatVal a0) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { value = id(cellNum); } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } if (cellMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 1); } value = kv(cellMat); } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Same strided element walk as sg, applying AiryBiScaled.
    /// </summary>
    internal static a.MatVal ss(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] imag = null; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; double[] srcImag = a0.m_iarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); while (true) { arg.rp = srcReal[inIndex]; arg.ip = srcImag[inIndex]; inIndex = inIndex + 1; AiryBiScaled(ref res, ref arg); double im = res.ip; double re = res.rp; if (double.IsInfinity(re) || double.IsInfinity(im)) { mr::AppException.Raise("floating point error"); } real[outIndex] = re; if (im != 0d) { if (imag == null) { imag = new double[count]; } imag[outIndex] = im; } outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, imag, rows, a0.Data.m_cols); }

    /// <summary>
    /// Unary cell map in the same form as sf, using ie for scalar cells and kw for single-column
    /// matrix cells. It is the last cell map in this set, and each one differs only in its pair of
    /// helpers.
    /// </summary>
    internal static a.MatVal st(a.MatVal a0) { int rows = a0.Data.m_rows; int cols = a0.Data.m_cols; a.MatVal result = new a.MatVal(rows, cols); for (int col = 0; col < cols; col = col + 1) { for (int row = 0; row < rows; row = row + 1) { object cell = a0.GetAt(row, col); object value; a.NumVal cellNum = cell as a.NumVal; if (cellNum != null) { value = ie(cellNum); } else { a.MatVal cellMat = cell as a.MatVal; if (cellMat == null) { mr::AppException.Raise("must be a scalar or a vector", 1); } if (cellMat.Data.m_cols != 1) { mr::AppException.Raise("must be vector", 1); } value = kw(cellMat); } result.SetAt(row, col, value); } } return result; }

    /// <summary>
    /// Same strided element walk as sg, applying AiryBiPrimeScaled.
    /// </summary>
    internal static a.MatVal su(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] imag = null; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; double[] srcImag = a0.m_iarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); while (true) { arg.rp = srcReal[inIndex]; arg.ip = srcImag[inIndex]; inIndex = inIndex + 1; AiryBiPrimeScaled(ref res, ref arg); double im = res.ip; double re = res.rp; if (double.IsInfinity(re) || double.IsInfinity(im)) { mr::AppException.Raise("floating point error"); } real[outIndex] = re; if (im != 0d) { if (imag == null) { imag = new double[count]; } imag[outIndex] = im; } outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, imag, rows, a0.Data.m_cols); }

    /// <summary>
    /// Real-only strided walk. Only m_rarr is read, and arg.ip is set to zero once before the loop
    /// and never touched again, so every call to BesselJ0Scaled sees a purely real argument. Only
    /// res.rp is tested for infinity and stored, and the imaginary array is passed as null, so the
    /// result is always a real matrix. For example, with rows = 3, m_anr = 5, m_offset = 2 and two
    /// columns, inputs are read at 2, 3, 4, then 7, 8, 9 after skipping 2 slots, and are written to
    /// outputs 0 to 5. If rows or columns is zero, count is zero, and a matrix of that shape with
    /// an empty real array is returned.
    /// </summary>
    internal static a.MatVal sv(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); arg.ip = 0d; while (true) { arg.rp = srcReal[inIndex]; inIndex = inIndex + 1; BesselJ0Scaled(ref res, ref arg); if (double.IsInfinity(res.rp)) { mr::AppException.Raise("floating point error"); } real[outIndex] = res.rp; outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, null, rows, a0.Data.m_cols); }

    /// <summary>
    /// Same real-only walk as sv, applying BesselJ1Scaled. Only res.rp is checked and stored, so an overflow in
    /// the imaginary part of the result is never reported.
    /// </summary>
    internal static a.MatVal sw(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); arg.ip = 0d; while (true) { arg.rp = srcReal[inIndex]; inIndex = inIndex + 1; BesselJ1Scaled(ref res, ref arg); if (double.IsInfinity(res.rp)) { mr::AppException.Raise("floating point error"); } real[outIndex] = res.rp; outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, null, rows, a0.Data.m_cols); }

    /// <summary>
    /// Same real-only walk as sv, applying BesselJ0. The output is always real.
    /// </summary>
    internal static a.MatVal tb(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); arg.ip = 0d; while (true) { arg.rp = srcReal[inIndex]; inIndex = inIndex + 1; BesselJ0(ref res, ref arg); if (double.IsInfinity(res.rp)) { mr::AppException.Raise("floating point error"); } real[outIndex] = res.rp; outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, null, rows, a0.Data.m_cols); }

    /// <summary>
    /// Same real-only walk as sv, applying BesselJ1. Any imaginary part of the input is ignored and any
    /// imaginary part of the result is dropped.
    /// </summary>
    internal static a.MatVal tc(a.MatVal a0) { int rows = a0.Data.m_rows; int count = a0.Data.m_cols * rows; double[] real = new double[count]; if (count != 0) { double[] srcReal = a0.m_rarr; int outIndex = 0; int columnEnd = rows; int inIndex = a0.m_offset; a.num_val res = default(a.num_val); a.num_val arg = default(a.num_val); arg.ip = 0d; while (true) { arg.rp = srcReal[inIndex]; inIndex = inIndex + 1; BesselJ1(ref res, ref arg); if (double.IsInfinity(res.rp)) { mr::AppException.Raise("floating point error"); } real[outIndex] = res.rp; outIndex = outIndex + 1; if (outIndex >= columnEnd) { if (outIndex >= count) { break; } columnEnd = columnEnd + rows; inIndex = inIndex + (a0.Data.m_anr - rows); } } } return new a.MatVal(real, null, rows, a0.Data.m_cols); }
}
