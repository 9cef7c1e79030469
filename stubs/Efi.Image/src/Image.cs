// Stand-in for the image processing library of the function table (no part holds it and no served
// package does its work): the members 111 binds. The mirror images compute here; the others raise
// the engine's "not implemented" error.
using System;
using Mpl.Run;

namespace Efi
{
    public struct Image
    {
        /// <summary>A real matrix of the same shape, each element taken from the source by f.</summary>
        static object Map(object a, Func<double[,], int, int, double> f)
        {
            double[,] m = Args.RealMatrix(a, 1), r = new double[m.GetLength(0), m.GetLength(1)];
            for (int i = 0; i < m.GetLength(0); i++)
                for (int j = 0; j < m.GetLength(1); j++) r[i, j] = f(m, i, j);
            return Args.Matrix(r);
        }

        /// <summary>
        /// Each member that returns Args.NotImplemented drops every argument unread, so no argument
        /// is checked before the not-implemented error is raised, whereas the library's functions
        /// take those arguments and compute a result from them.
        /// </summary>
        public static object addnoise(object a, object b, object c) => Args.NotImplemented();
        public static object and(object a, object b) => Args.NotImplemented();
        public static object augment3(object a, object b, object c) => Args.NotImplemented();
        public static object binarize(object a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object binarize2(object a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object binarize_auto(object a) => Args.NotImplemented();
        public static object blend(object a, object b) => Args.NotImplemented();
        public static object canny(object a, object b, object c, object d) => Args.NotImplemented();
        public static object center(object a) => Args.NotImplemented();
        public static object centsmooth(object a) => Args.NotImplemented();
        public static object clip(object a, object b, object c) => Args.NotImplemented();
        public static object close(object a, object b, object c) => Args.NotImplemented();
        public static object cnvxhull(object a, object b) => Args.NotImplemented();
        public static object colgrad(object a) => Args.NotImplemented();
        public static object compgrad(object a) => Args.NotImplemented();
        public static object concomp(object a, object b, object c) => Args.NotImplemented();
        public static object convol2d(object a, object b) => Args.NotImplemented();
        public static object convolve(object a, object b, object c, object d) => Args.NotImplemented();
        public static object convolve3(object a, object b) => Args.NotImplemented();
        public static object convolve5(object a, object b) => Args.NotImplemented();
        public static object correlate(object a, object b, object c, object d) => Args.NotImplemented();
        public static object dct(object a) => Args.NotImplemented();
        public static object dct2d(object a) => Args.NotImplemented();
        public static object diacrisp(object a) => Args.NotImplemented();
        public static object difedge(object a) => Args.NotImplemented();
        public static object dilate(int a, object b, object c, object d, object e, object f) => Args.NotImplemented();
        public static object dilate4(object a, object b) => Args.NotImplemented();
        public static object dilate8(object a, object b) => Args.NotImplemented();
        public static object distform(object a, object b) => Args.NotImplemented();
        public static object equalize(object a) => Args.NotImplemented();
        public static object erode(int a, object b, object c, object d, object e, object f) => Args.NotImplemented();
        public static object erode4(object a, object b) => Args.NotImplemented();
        public static object erode8(object a, object b) => Args.NotImplemented();
        public static object extract2(object a, object b) => Args.NotImplemented();
        public static object freichen(object a) => Args.NotImplemented();
        public static object funcdeconv(object a, Function b, object c) => Args.NotImplemented();
        public static object funconv(object a, Function b) => Args.NotImplemented();
        public static object funmap(object a, Function b) => Args.NotImplemented();
        public static object gaussconv(object a, object b) => Args.NotImplemented();
        public static object gaussdeconv(object a, object b, object c) => Args.NotImplemented();
        public static object getnoise(object a) => Args.NotImplemented();
        public static object gray_close(object a, object b) => Args.NotImplemented();
        public static object gray_dilate(int a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object gray_erode(int a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object gray_open(object a, object b) => Args.NotImplemented();
        public static object gray_to_rgb(object a, object b) => Args.NotImplemented();
        public static object hist2d(object a, object b, object c) => Args.NotImplemented();
        public static object hls_to_rgb3(object a, object b, object c) => Args.NotImplemented();
        public static object horzflip(object a) => Map(a, (m, i, j) => m[i, m.GetLength(1) - 1 - j]);
        public static object hsv_to_rgb3(object a, object b, object c) => Args.NotImplemented();
        public static object idct(object a) => Args.NotImplemented();
        public static object idct2d(object a) => Args.NotImplemented();
        public static object imgread_raw(string a, object b, object c, object d, object e, object f, object g) => Args.NotImplemented();
        public static object imgwrite_raw(string a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object imhist(object a, object b) => Args.NotImplemented();
        public static object imhist2(object a, object b) => Args.NotImplemented();
        public static object immse(object a, object b) => Args.NotImplemented();
        public static object imquant(object a, object b) => Args.NotImplemented();
        public static object imquant2(object a, object b) => Args.NotImplemented();
        public static object imsnr(object a, object b) => Args.NotImplemented();
        public static object invert(object a) => Args.NotImplemented();
        public static object invert2(object a) => Args.NotImplemented();
        public static object invertimage(object a) => Args.NotImplemented();
        public static object iwave2d(object a, object b) => Args.NotImplemented();
        public static object kirsch(object a) => Args.NotImplemented();
        public static object laplace24(object a) => Args.NotImplemented();
        public static object laplace4(object a) => Args.NotImplemented();
        public static object laplace8(object a) => Args.NotImplemented();
        public static object levelmap(object a, object b) => Args.NotImplemented();
        public static object mask(object a, object b) => Args.NotImplemented();
        public static object matconv(object a, object b) => Args.NotImplemented();
        public static object matdeconv(object a, object b, object c) => Args.NotImplemented();
        public static object medfilt(object a) => Args.NotImplemented();
        public static object moment_invariant(object a) => Args.NotImplemented();
        public static object open(object a, object b, object c) => Args.NotImplemented();
        public static object or(object a, object b) => Args.NotImplemented();
        public static object orthocrisp(object a) => Args.NotImplemented();
        public static object orthocrisp5(object a) => Args.NotImplemented();
        public static object orthosmooth(object a) => Args.NotImplemented();
        public static object orthosmooth5(object a) => Args.NotImplemented();
        public static object prewitt(object a) => Args.NotImplemented();
        public static object putregion(int a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object quantfilt(object a, object b, object c) => Args.NotImplemented();
        public static object reg_grow(object a, object b, object c, object d) => Args.NotImplemented();
        public static object relerror(object a, object b) => Args.NotImplemented();
        public static object replace(object a, object b, object c) => Args.NotImplemented();
        public static object rgb_to_gray3(object a, object b, object c) => Args.NotImplemented();
        public static object rgb_to_hls3(object a, object b, object c) => Args.NotImplemented();
        public static object rgb_to_hsv3(object a, object b, object c) => Args.NotImplemented();
        public static object rgb_to_ycbcr3(object a, object b, object c) => Args.NotImplemented();
        public static object rgb_to_yiq3(object a, object b, object c) => Args.NotImplemented();
        public static object roberts(object a) => Args.NotImplemented();
        public static object robinson3(object a) => Args.NotImplemented();
        public static object robinson5(object a) => Args.NotImplemented();
        public static object rotate(object a, object b) => Args.NotImplemented();
        public static object rotate180(object a) => Map(a, (m, i, j) => m[m.GetLength(0) - 1 - i, m.GetLength(1) - 1 - j]);
        public static object rotate270(object a) => Args.NotImplemented();
        public static object rotate90(object a) => Args.NotImplemented();
        public static object rowgrad(object a) => Args.NotImplemented();
        public static object scale(object a, object b, object c) => Args.NotImplemented();
        public static object shape_features(object a) => Args.NotImplemented();
        public static object skeleton(object a, object b) => Args.NotImplemented();
        public static object skeleton2(object a, object b) => Args.NotImplemented();
        public static object sobel(object a) => Args.NotImplemented();
        public static object subcolor(int a, object b, object c, object d, object e, object f) => Args.NotImplemented();
        public static object thin(object a, object b) => Args.NotImplemented();
        public static object threshold(object a, object b) => Args.NotImplemented();
        public static object translate(object a, object b, object c, object d) => Args.NotImplemented();
        public static object unicrisp(object a) => Args.NotImplemented();
        public static object unismooth(object a) => Args.NotImplemented();
        public static object unismooth5(object a) => Args.NotImplemented();
        public static object vertflip(object a) => Map(a, (m, i, j) => m[m.GetLength(0) - 1 - i, j]);
        public static object warp(int a, object b, object c) => Args.NotImplemented();
        public static object wave2d(object a, object b) => Args.NotImplemented();
        public static object wavescale(object a, object b, object c, object d) => Args.NotImplemented();
        public static object wiener2d(object a, object b, object c) => Args.NotImplemented();
        public static object ycbcr_to_rgb3(object a, object b, object c) => Args.NotImplemented();
        public static object yiq_to_rgb3(object a, object b, object c) => Args.NotImplemented();
        public static object zoom(object a, object b, object c) => Args.NotImplemented();
    }
}
