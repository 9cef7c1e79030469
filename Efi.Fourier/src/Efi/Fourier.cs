using System;
using System.Numerics;
using Lorrevex;
using MathNet.Numerics.IntegralTransforms;
using FT = MathNet.Numerics.IntegralTransforms.Fourier;
using Mpl.Run;

namespace Efi
{
    /// <summary>
    /// The Fourier transforms of the function table (a library no part holds; MathNet's FFT does the
    /// work). Two conventions, as the names pair them: the lower-case forms (fft, ifft, cfft, icfft)
    /// scale by 1/sqrt(n) both ways with a positive exponent forward; the upper-case forms (FFT,
    /// IFFT, CFFT, ICFFT) scale the forward transform by 1/n with a negative exponent, the inverse not
    /// at all. fft and FFT take a real vector of 2^m points and return the 2^(m-1)+1 points of the
    /// half spectrum; ifft and IFFT take such a half spectrum back to the 2^m real points. The
    /// complex forms take a vector or a matrix (two-dimensional transform) of any size.
    /// </summary>
    public struct Fourier
    {
        static readonly FourierOptions Lower = FourierOptions.InverseExponent;
        static readonly FourierOptions Upper = FourierOptions.NoScaling;

        static Complex[] HalfSpectrum(object a, FourierOptions o)
        {
            double[] v = Args.RealVector(a, 1);
            int n = v.Length;
            if (n < 2 || (n & (n - 1)) != 0) AppException.Raise("must be a power of 2", 1);
            Complex[] c = Array.ConvertAll(v, x => new Complex(x, 0d));
            Transform(c, false, o);
            Complex[] half = new Complex[n / 2 + 1];
            Array.Copy(c, half, half.Length);
            return half;
        }

        static double[] FromHalfSpectrum(object a, FourierOptions o)
        {
            Complex[] half = Args.ComplexVector(a, 1);
            int n = 2 * (half.Length - 1);
            if (n < 2 || (n & (n - 1)) != 0) AppException.Raise("must have 2^m+1 elements", 1);
            Complex[] c = new Complex[n];
            for (int k = 0; k < n; k++) c[k] = k < half.Length ? half[k] : Complex.Conjugate(half[n - k]);
            Transform(c, true, o);
            return Array.ConvertAll(c, x => x.Real);
        }

        /// <summary>Each column, then each row, of a matrix; a vector is one column.</summary>
        static MatVal Complex2D(object a, bool inverse, FourierOptions o)
        {
            MatVal m = Args.Matrix(a, 1);
            int rows = m.Rows, cols = m.Cols;
            Complex[,] x = new Complex[rows, cols];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++) x[i, j] = Args.Cell(m, i, j);
            for (int j = 0; j < cols && rows > 1; j++)
            {
                Complex[] col = new Complex[rows];
                for (int i = 0; i < rows; i++) col[i] = x[i, j];
                Transform(col, inverse, o);
                for (int i = 0; i < rows; i++) x[i, j] = col[i];
            }
            for (int i = 0; i < rows && cols > 1; i++)
            {
                Complex[] row = new Complex[cols];
                for (int j = 0; j < cols; j++) row[j] = x[i, j];
                Transform(row, inverse, o);
                for (int j = 0; j < cols; j++) x[i, j] = row[j];
            }
            double[] re = new double[rows * cols], im = new double[rows * cols];
            for (int j = 0; j < cols; j++)
                for (int i = 0; i < rows; i++) { re[i + j * rows] = x[i, j].Real; im[i + j * rows] = x[i, j].Imaginary; }
            return new MatVal(re, im, rows, cols);
        }

        static void Transform(Complex[] v, bool inverse, FourierOptions o)
        {
            if (inverse) FT.Inverse(v, o);
            else
            {
                FT.Forward(v, o);
                if (o == Upper) for (int i = 0; i < v.Length; i++) v[i] /= v.Length;
            }
        }

        public static object fft(object a) => Args.Vector(HalfSpectrum(a, Lower));
        public static object ifft(object a) => Args.Vector(FromHalfSpectrum(a, Lower));
        public static object FFT(object a) => Args.Vector(HalfSpectrum(a, Upper));
        public static object IFFT(object a) => Args.Vector(FromHalfSpectrum(a, Upper));
        public static object cfft(object a) => Complex2D(a, false, Lower);
        public static object icfft(object a) => Complex2D(a, true, Lower);
        public static object CFFT(object a) => Complex2D(a, false, Upper);
        public static object ICFFT(object a) => Complex2D(a, true, Upper);
        public static object gfft(object a) => Args.NotImplemented();
        public static object gfftr(object a) => Args.NotImplemented();
        public static object gifft(object a) => Args.NotImplemented();
        public static object gifftr(object a) => Args.NotImplemented();
        public static object iwave(object a) => Args.NotImplemented();
        public static object wave(object a) => Args.NotImplemented();
    }
}
