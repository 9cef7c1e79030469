using System;
using System.Numerics;
using Lorrevex;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using Mpl.Run;

namespace Efi
{
    /// <summary>
    /// The dense linear algebra of the function table, which the product ran on a native math kernel
    /// library that the tree doesn't hold; MathNet's managed factorizations do the work. Real
    /// matrices only. Results are packed as the table's functions return them: LU gives [P L U]
    /// side by side, QR gives [Q R], svd gives U above V (A = U diag(svds(A)) V^T), Cholesky the lower
    /// factor L (L L^T = A), eigenvecs the unit eigenvectors as columns.
    /// </summary>
    public struct IntelMKL
    {
        static Matrix<double> Real(object a, uint arg) => Matrix<double>.Build.DenseOfArray(Args.RealMatrix(a, arg));

        static Matrix<double> Square(object a, uint arg)
        {
            Matrix<double> m = Real(a, arg);
            if (m.RowCount != m.ColumnCount) AppException.Raise("must be square", arg);
            return m;
        }

        static MatVal Result(Matrix<double> m) => Args.Matrix(m.ToArray());

        static MatVal Result(Vector<Complex> v)
        {
            return Args.Vector(v.ToArray());
        }

        /// <summary>
        /// x with a x = b; for more rows than columns (the runs by terms matrices of 014's
        /// regressions) the least-squares x, by QR.
        /// </summary>
        public static object lsolve(object a, object b)
        {
            Matrix<double> m = Real(a, 1);
            if (m.RowCount < m.ColumnCount) AppException.Raise("must be square", 1);
            double[] v = Args.RealVector(b, 2);
            if (v.Length != m.RowCount) AppException.Raise("array size mismatch", uint.MaxValue);
            if (m.RowCount > m.ColumnCount)
            {
                var qr = m.QR();
                if (!qr.IsFullRank) AppException.Raise("singular matrix", 1);
                return Args.Vector(qr.Solve(Vector<double>.Build.DenseOfArray(v)).ToArray());
            }
            var lu = m.LU();
            if (lu.Determinant == 0d) AppException.Raise("singular matrix", 1);
            return Args.Vector(lu.Solve(Vector<double>.Build.DenseOfArray(v)).ToArray());
        }

        public static object LU(object a)
        {
            Matrix<double> m = Square(a, 1);
            var lu = m.LU();
            Matrix<double> p = Matrix<double>.Build.DenseIdentity(m.RowCount);
            p.PermuteRows(lu.P);
            return Result(p.Append(lu.L).Append(lu.U));
        }

        public static object QR(object a, object b)
        {
            if (b != null) return Args.NotImplemented();
            Matrix<double> m = Real(a, 1);
            var qr = m.QR(MathNet.Numerics.LinearAlgebra.Factorization.QRMethod.Full);
            return Result(qr.Q.Append(qr.R));
        }

        public static object Cholesky(object a, object b, object c)
        {
            if (b != null || c != null) return Args.NotImplemented();
            Matrix<double> m = Square(a, 1);
            if (!m.IsSymmetric()) AppException.Raise("must be symmetric", 1);
            try { return Result(m.Cholesky().Factor); }
            catch (ArgumentException) { return AppException.Raise("must be positive definite", 1); }
        }

        public static object svds(object a) => Args.Vector(Real(a, 1).Svd(false).S.ToArray());

        public static object svd(object a)
        {
            Matrix<double> m = Real(a, 1);
            if (m.RowCount < m.ColumnCount) AppException.Raise("must have at least as many rows as columns", 1);
            var s = m.Svd(true);
            int n = m.ColumnCount;
            return Result(s.U.SubMatrix(0, m.RowCount, 0, n).Stack(s.VT.Transpose()));
        }

        public static object eigenvals(object a) => Result(Square(a, 1).Evd().EigenValues);

        public static object eigenvecs(object a, object b)
        {
            if (b != null) return Args.NotImplemented();
            var evd = Square(a, 1).Evd();
            return Result(evd.EigenVectors.NormalizeColumns(2d));
        }

        public static object genvals(object a, object b) => Args.NotImplemented();
        public static object genvecs(object a, object b, object c) => Args.NotImplemented();

        /// <summary>The number of threads the factorizations may use; the argument is a dummy.</summary>
        public static object getMaxThreads(object a) => Args.Number(Control.MaxDegreeOfParallelism);

        /// <summary>Sets the number of threads (a whole number of at least 1) and returns it.</summary>
        public static object setNumThreads(object a)
        {
            int n = Args.Int(a, 1);
            if (n < 1) AppException.Raise("must be positive integer", 1);
            Control.MaxDegreeOfParallelism = n;
            return Args.Number(n);
        }
    }
}
