// The module-level helpers that Efi.Matrix, Efi.Affine and the lookup predicates call: argument
// checks and the scalar and matrix arithmetic behind mult, div, pwr, sqr, abs, det and inv. The
// native module that held them is not in the tree; they are written from their callers, the
// dense linear algebra handed on to Math.NET Numerics.
using System;
using System.Numerics;
using MathNet.Numerics.LinearAlgebra;
using Lorrevex;
using Mpl.Run;
using Matrix = Efi.Matrix;

internal partial class Module1
{
    // ---- argument checks

    // A string, or a value that holds one.
    internal static bool gp(object v)
    {
        string s = null;
        return gp(v, ref s);
    }

    internal static bool gp(object v, ref string ret)
    {
        string s = v as string ?? (v as DimVal)?.IsString;
        if (s == null)
            return false;
        ret = s;
        return true;
    }

    internal static string gq(object v, uint param, string msg)
    {
        string s = null;
        if (!gp(v, ref s))
            AppException.Raise(msg, param);
        return s;
    }

    // A real number.
    internal static double gs(object v, uint param)
    {
        NumVal n = v as NumVal;
        if (n == null || n.Data.ip != 0.0)
            AppException.Raise("must be real", param);
        return n.Data.rp;
    }

    // Finite: neither infinite nor NaN.
    internal static bool kn(double d)
    {
        return !double.IsNaN(d) && !double.IsInfinity(d);
    }

    internal static MatVal ha(object v, uint param)
    {
        MatVal m = v as MatVal;
        if (m == null)
            AppException.Raise("must be matrix", param);
        return m;
    }

    // ---- dense forms of scalar matrices

    // The matrix of numbers of one unit; anything else raises against param.
    internal static Matrix<Complex> Dense(MatVal m, uint param)
    {
        if (!m.IsUniformScalar)
            AppException.Raise("must be scalar matrix", param);
        var a = Matrix<Complex>.Build.Dense(m.Rows, m.Cols);
        for (int j = 0; j < m.Cols; j++)
            for (int i = 0; i < m.Rows; i++)
            {
                NumVal n = (NumVal)m.GetAt(i, j);
                a[i, j] = new Complex(n.Data.rp, n.Data.ip);
            }
        return a;
    }

    internal static Matrix<double> DenseReal(MatVal m, uint param)
    {
        if (!m.IsRealMatrix)
            AppException.Raise("must be real matrix", param);
        var a = Matrix<double>.Build.Dense(m.Rows, m.Cols);
        for (int j = 0; j < m.Cols; j++)
            for (int i = 0; i < m.Rows; i++)
                a[i, j] = ((NumVal)m.GetAt(i, j)).Data.rp;
        return a;
    }

    // The unit that every element of a scalar matrix carries.
    internal static Dim UnitOf(MatVal m)
    {
        return m.IsUniformScalar ? Dim.FixDimension(m.m_dim) : Dim.mixed_matrix_dim;
    }

    internal static MatVal ToMatVal(Matrix<Complex> a, Dim d)
    {
        MatVal r = new MatVal(a.RowCount, a.ColumnCount);
        r.m_dim = Dim.FixDimension(d);
        for (int j = 0; j < a.ColumnCount; j++)
            for (int i = 0; i < a.RowCount; i++)
                r.set_2(i, j, a[i, j].Real, a[i, j].Imaginary, r.m_dim);
        return r;
    }

    internal static MatVal ToMatVal(Matrix<double> a, Dim d)
    {
        MatVal r = new MatVal(a.RowCount, a.ColumnCount);
        r.m_dim = Dim.FixDimension(d);
        for (int j = 0; j < a.ColumnCount; j++)
            for (int i = 0; i < a.RowCount; i++)
                r.set_2(i, j, a[i, j], r.m_dim);
        return r;
    }

    internal static NumVal ToNumVal(Complex z, Dim d)
    {
        return new NumVal(z.Real, z.Imaginary, Dim.FixDimension(d));
    }

    // ---- abs, det, inv

    internal static NumVal abs_num(NumVal n)
    {
        return new NumVal(Complex.Abs(new Complex(n.Data.rp, n.Data.ip)), 0.0, n.m_dim);
    }

    // The determinant of a square matrix, the magnitude of a vector.
    internal static object abs_mat(MatVal m)
    {
        if (m.Rows == m.Cols)
            return Det(m);
        if (m.Cols != 1)
            AppException.Raise("must be square or vector", 1);
        return new NumVal(Dense(m, 1).Column(0).L2Norm(), 0.0, UnitOf(m));
    }

    internal static NumVal Det(MatVal m)
    {
        Matrix<Complex> a = Dense(m, 1);
        if (a.RowCount == 0)
            AppException.Raise("must be square", 1);
        return ToNumVal(a.Determinant(), Dim.Pwr(UnitOf(m), a.RowCount));
    }

    internal static MatVal Inv(MatVal m)
    {
        Matrix<Complex> a = Dense(m, 1);
        if (a.RowCount == 0 || a.Determinant() == Complex.Zero)
            AppException.Raise("singular matrix", 1);
        Matrix<Complex> r = a.Inverse();
        foreach (Complex z in r.Enumerate())
            if (!kn(z.Real) || !kn(z.Imaginary))
                AppException.Raise("singular matrix", 1);
        return ToMatVal(r, Dim.Div(Dim.identity, UnitOf(m)));
    }

    // ---- products and quotients

    // Scalar times scalar.
    internal static NumVal hx(NumVal a, NumVal b)
    {
        Complex z = new Complex(a.Data.rp, a.Data.ip) * new Complex(b.Data.rp, b.Data.ip);
        return new NumVal(z.Real, z.Imaginary, Dim.Mult(a.m_dim, b.m_dim));
    }

    // Scalar n times matrix m.
    internal static MatVal hz(MatVal m, NumVal n)
    {
        return Elementwise(m, e => Matrix.mult(n, e));
    }

    // Matrix m times scalar n.
    internal static MatVal hy(MatVal m, NumVal n)
    {
        return Elementwise(m, e => Matrix.mult(e, n));
    }

    // Matrix m divided by scalar n.
    internal static MatVal ib(MatVal m, NumVal n)
    {
        return Elementwise(m, e => Matrix.div(e, n));
    }

    // Scalar n divided by a matrix that is not square.
    internal static object ic(MatVal m, NumVal n)
    {
        AppException.Raise("must be square", 2);
        return null;
    }

    // Matrix divided by a matrix that is not square.
    internal static object id(MatVal a, MatVal b)
    {
        AppException.Raise("must be square", 2);
        return null;
    }

    internal static NumVal ia(NumVal a, NumVal b)
    {
        Complex d = new Complex(b.Data.rp, b.Data.ip);
        if (d == Complex.Zero)
            AppException.Raise("divide by zero", 2);
        Complex z = new Complex(a.Data.rp, a.Data.ip) / d;
        return new NumVal(z.Real, z.Imaginary, Dim.Div(a.m_dim, b.m_dim));
    }

    // The product of two scalar matrices; the caller puts the unit on it.
    internal static MatVal hd(MatVal a, MatVal b)
    {
        if (a.Cols != b.Rows)
            AppException.Raise("array size mismatch", 2);
        return ToMatVal(Dense(a, 1) * Dense(b, 2), Dim.identity);
    }

    // The product of matrices whose elements differ in unit or are themselves matrices.
    internal static MatVal he(MatVal a, MatVal b)
    {
        if (a.Cols != b.Rows)
            AppException.Raise("array size mismatch", 2);
        MatVal r = new MatVal(a.Rows, b.Cols);
        for (int i = 0; i < a.Rows; i++)
            for (int j = 0; j < b.Cols; j++)
            {
                object sum = null;
                for (int k = 0; k < a.Cols; k++)
                {
                    object p = Matrix.mult(a.GetAt(i, k), b.GetAt(k, j));
                    sum = sum == null ? p : Add(sum, p);
                }
                r.SetAt(i, j, sum ?? new NumVal(0.0, 0.0, Dim.identity));
            }
        return r;
    }

    // Sum of two numbers of one unit, or of two matrices of one shape.
    internal static object Add(object a, object b)
    {
        NumVal na = a as NumVal, nb = b as NumVal;
        if (na != null && nb != null)
            return new NumVal(na.Data.rp + nb.Data.rp, na.Data.ip + nb.Data.ip, Dim.Eq(na.m_dim, nb.m_dim, 2));
        MatVal ma = a as MatVal, mb = b as MatVal;
        if (ma == null || mb == null)
            AppException.Raise("must be a scalar or a matrix", ma == null && na == null ? 1u : 2u);
        if (ma.Rows != mb.Rows || ma.Cols != mb.Cols)
            AppException.Raise("array size mismatch", 2);
        MatVal r = new MatVal(ma.Rows, ma.Cols);
        for (int j = 0; j < ma.Cols; j++)
            for (int i = 0; i < ma.Rows; i++)
                r.SetAt(i, j, Add(ma.GetAt(i, j), mb.GetAt(i, j)));
        return r;
    }

    internal static MatVal Elementwise(MatVal m, Func<object, object> f)
    {
        MatVal r = new MatVal(m.Rows, m.Cols);
        for (int j = 0; j < m.Cols; j++)
            for (int i = 0; i < m.Rows; i++)
                r.SetAt(i, j, f(m.GetAt(i, j)));
        return r;
    }

    // ---- powers

    // The square of a matrix.
    internal static object hl(MatVal m)
    {
        return Matrix.mult(m, m);
    }

    // a to the power b: a scalar to a scalar power, or a square matrix to a whole power
    // (a negative power inverts it first, power 0 gives the identity).
    internal static object hk(object a, object b)
    {
        NumVal e = b as NumVal;
        if (e == null)
            AppException.Raise("must be scalar", 2);
        Dim.Id(e.m_dim, 2);
        NumVal n = a as NumVal;
        if (n != null)
            return ScalarPower(n, e);
        MatVal m = a as MatVal;
        if (m == null)
            AppException.Raise("must be a scalar or a matrix", 1);
        if (m.Rows != m.Cols)
            AppException.Raise("must be square", 1);
        int k = 0;
        if (!IsWhole(e, ref k))
            AppException.Raise("must be integer", 2);
        if (k == 0)
            return ToMatVal(Matrix<double>.Build.DenseIdentity(m.Rows), Dim.identity);
        MatVal basis = k < 0 ? Inv(m) : m;
        object r = basis;
        for (int i = 1; i < Math.Abs(k); i++)
            r = Matrix.mult(r, basis);
        return r;
    }

    static bool IsWhole(NumVal e, ref int k)
    {
        double x = e.Data.rp;
        if (e.Data.ip != 0.0 || x != Math.Floor(x) || Math.Abs(x) > int.MaxValue)
            return false;
        k = (int)x;
        return true;
    }

    static NumVal ScalarPower(NumVal a, NumVal e)
    {
        Complex z = new Complex(a.Data.rp, a.Data.ip), w = new Complex(e.Data.rp, e.Data.ip);
        Dim d = a.m_dim;
        if (Dim.IsDimensioned(d))
        {
            if (w.Imaginary != 0.0)
                AppException.Raise("must be real", 2);
            d = Dim.Pwr(d, w.Real);
        }
        Complex r;
        int k = 0;
        if (z.Imaginary == 0.0 && w.Imaginary == 0.0 && (z.Real >= 0.0 || IsWhole(e, ref k)))
            r = Math.Pow(z.Real, w.Real);
        else if (z == Complex.Zero)
            r = w == Complex.Zero ? Complex.One : Complex.Zero;
        else
            r = Complex.Pow(z, w);
        if (!kn(r.Real) || !kn(r.Imaginary))
            AppException.Raise("floating point error");
        return ToNumVal(r, d);
    }
}
