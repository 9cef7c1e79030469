// Argument and result helpers shared (as a linked file) by the Efi libraries that the function
// table 111 binds and no part holds: Efi.Data, Efi.Fourier, Efi.IntelMKL, Efi.IO and the stand-ins
// Efi.Signal and Efi.Image. Arguments arrive untyped (NumVal, MatVal or null for one left out);
// a wrong kind is reported against its argument number as the engine's other libraries do.
using System.Numerics;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
    internal static class Args
    {
        public static double Real(object v, uint arg)
        {
            NumVal n = v as NumVal;
            if (n == null || n.Data.ip != 0d) AppException.Raise("must be real", arg);
            return n.Data.rp;
        }

        public static double Real(object v, uint arg, double missing) => v == null ? missing : Real(v, arg);

        public static int Int(object v, uint arg)
        {
            double d = Real(v, arg);
            if (d != System.Math.Floor(d)) AppException.Raise("must be integer", arg);
            return (int)d;
        }

        public static MatVal Matrix(object v, uint arg)
        {
            MatVal m = v as MatVal;
            if (m == null || m.HasPtrs) AppException.Raise("must be array", arg);
            return m;
        }

        public static MatVal Vector(object v, uint arg)
        {
            MatVal m = Matrix(v, arg);
            if (m.Cols != 1) AppException.Raise("must be vector", arg);
            return m;
        }

        public static double[] RealVector(object v, uint arg)
        {
            MatVal m = Vector(v, arg);
            if (m.HasImag) AppException.Raise("must be real", arg);
            return m.real_column(0);
        }

        /// <summary>A real matrix as rows x columns.</summary>
        public static double[,] RealMatrix(object v, uint arg)
        {
            MatVal m = Matrix(v, arg);
            if (m.HasImag) AppException.Raise("must be real", arg);
            double[,] a = new double[m.Rows, m.Cols];
            for (int j = 0; j < m.Cols; j++)
            {
                double[] c = m.real_column(j);
                for (int i = 0; i < m.Rows; i++) a[i, j] = c[i];
            }
            return a;
        }

        public static Complex Cell(MatVal m, int i, int j)
        {
            NumVal n = (NumVal)m.GetAt(i, j);
            return new Complex(n.Data.rp, n.Data.ip);
        }

        public static Complex[] ComplexVector(object v, uint arg)
        {
            MatVal m = Vector(v, arg);
            Complex[] c = new Complex[m.Rows];
            for (int i = 0; i < c.Length; i++) c[i] = Cell(m, i, 0);
            return c;
        }

        public static object Number(double d)
        {
            if (double.IsNaN(d) || double.IsInfinity(d)) AppException.Raise("floating point error");
            return NumVal.NumDv(d, 0d);
        }

        public static MatVal Vector(double[] v) => new MatVal((double[])v.Clone(), null, v.Length, 1);

        public static MatVal Vector(Complex[] v)
        {
            double[] re = new double[v.Length], im = null;
            for (int i = 0; i < v.Length; i++)
            {
                re[i] = v[i].Real;
                if (v[i].Imaginary != 0d) (im ?? (im = new double[v.Length]))[i] = v[i].Imaginary;
            }
            return new MatVal(re, im, v.Length, 1);
        }

        public static MatVal Matrix(double[,] a)
        {
            int r = a.GetLength(0), c = a.GetLength(1);
            double[] re = new double[r * c];
            for (int j = 0; j < c; j++)
                for (int i = 0; i < r; i++) re[i + j * r] = a[i, j];
            return new MatVal(re, null, r, c);
        }

        /// <summary>What the native library behind this function would compute is not in the tree.</summary>
        public static object NotImplemented() => AppException.Raise("not implemented");
    }
}
