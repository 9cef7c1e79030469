using System.Linq;
using Lorrevex;
using MathNet.Numerics.Statistics;
using Mpl.Run;

namespace Efi
{
    /// <summary>
    /// The data analysis functions of the function table (a library no part holds). A leading int
    /// argument is the worksheet's array origin, as the table hands it. Three compute here with
    /// MathNet (filterNaN, percentile, Spear); for the others the tree holds neither the routine nor
    /// enough of its definition, so they raise the engine's "not implemented" error.
    /// </summary>
    public struct Data
    {
        public static object LeastSquaresFit(object a, object b, Function c, object d, object e, object f, object g, object h) => Args.NotImplemented();
        public static object Bicubic2D(object a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object Binterp(object a, object b) => Args.NotImplemented();
        public static object confidence(object a, object b, Function c, object d, object e) => Args.NotImplemented();
        public static object contingtbl(object a) => Args.NotImplemented();
        public static object DWS(object a) => Args.NotImplemented();
        /// <summary>The vector without its NaN elements, or the matrix without the rows holding one.</summary>
        public static object filterNaN(object a)
        {
            double[,] m = Args.RealMatrix(a, 1);
            int cols = m.GetLength(1);
            var keep = Enumerable.Range(0, m.GetLength(0)).Where(i => Enumerable.Range(0, cols).All(j => !double.IsNaN(m[i, j]))).ToList();
            if (keep.Count == 0) AppException.Raise("all elements are NaN", 1);
            double[,] r = new double[keep.Count, cols];
            for (int i = 0; i < keep.Count; i++)
                for (int j = 0; j < cols; j++) r[i, j] = m[keep[i], j];
            return Args.Matrix(r);
        }
        public static object Ftest(object a, object b) => Args.NotImplemented();
        public static object Grubbs(int a, object b, object c) => Args.NotImplemented();
        public static object GrubbsClassic(int a, object b, object c) => Args.NotImplemented();
        public static object kendltau(object a, object b) => Args.NotImplemented();
        public static object kendltau2(object a) => Args.NotImplemented();
        public static object loadings(object a) => Args.NotImplemented();
        public static object localmax(object[] a) => Args.NotImplemented();
        public static object localmin(object[] a) => Args.NotImplemented();
        public static object markNaN(int a, object b, object c) => Args.NotImplemented();
        public static object matchNaN(int a, object b) => Args.NotImplemented();
        public static object Nipals(object a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object Nipals2(object a, object b) => Args.NotImplemented();
        public static object order(int a, object b) => Args.NotImplemented();
        public static object PCAeigenvals(object a) => Args.NotImplemented();
        public static object PCAvariance(object a) => Args.NotImplemented();
        /// <summary>
        /// The p-th fraction (0 to 1) of the elements of a real array: linear interpolation between
        /// the sorted elements at (n - 1)p, as a spreadsheet's PERCENTILE.
        /// </summary>
        public static object percentile(object a, object b)
        {
            double p = Args.Real(b, 2);
            if (p < 0 || p > 1) AppException.Raise("must be between 0 and 1", 2);
            return Args.Number(MathNet.Numerics.Statistics.Statistics.QuantileCustom(Args.RealMatrix(a, 1).Cast<double>(), p, QuantileDefinition.R7));
        }
        public static object polycoeff(object a, object b) => Args.NotImplemented();
        public static object polyint(object a, object b, object c) => Args.NotImplemented();
        public static object polyiter(object a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object qqplot(object a, object b) => Args.NotImplemented();
        public static object Rank(object a) => Args.NotImplemented();
        public static object rationalfit(object[] a) => Args.NotImplemented();
        public static object rationalfitnp(object[] a) => Args.NotImplemented();
        public static object rationalint(object a, object b, object c) => Args.NotImplemented();
        public static object Scale(object a, object b, object c) => Args.NotImplemented();
        public static object scores(object a) => Args.NotImplemented();
        /// <summary>Spearman's rank correlation of two vectors of the same length.</summary>
        public static object Spear(object a, object b)
        {
            double[] x = Args.RealVector(a, 1), y = Args.RealVector(b, 2);
            if (x.Length != y.Length) AppException.Raise("array size mismatch", uint.MaxValue);
            return Args.Number(Correlation.Spearman(x, y));
        }
        public static object Spline2(object[] a) => Args.NotImplemented();
        public static object Thiele(object a, object b, object c) => Args.NotImplemented();
        public static object Thielecoeff(object a, object b) => Args.NotImplemented();
        public static object ThreeSigma(int a, object b) => Args.NotImplemented();
        public static object trim(int a, object b, object c) => Args.NotImplemented();
        public static object VSmooth(double a, object b, object c) => Args.NotImplemented();
    }
}
