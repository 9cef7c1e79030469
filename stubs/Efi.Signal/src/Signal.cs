// Stand-in for the signal processing library of the function table (no part holds it and no served
// package does its work): the members 111 binds. The few whose result is fixed by their name compute
// here; the others raise the engine's "not implemented" error.
using System;
using System.Linq;
using System.Numerics;
using Mpl.Run;

namespace Efi
{
    public struct Signal
    {
        static object Window(object a, Func<double, double> w)
        {
            int n = Args.Int(a, 1);
            if (n < 2) AppException.Raise("must be integer > 1", 1);
            return Args.Vector(Enumerable.Range(0, n).Select(k => w(k / (double)(n - 1))).ToArray());
        }

        /// <summary>
        /// Members here that return Args.NotImplemented drop every argument unread, so no argument
        /// is checked before the not-implemented error is raised, whereas the library's functions
        /// take those arguments and compute a result from them.
        /// </summary>
        public static object bandpass(object a, object b, object c, object d) => Args.NotImplemented();
        public static object bandstop(object a, object b, object c, object d) => Args.NotImplemented();
        public static object bessel(object a, object b) => Args.NotImplemented();
        public static object blackman(object a) => Window(a, x => 0.42 - 0.5 * Math.Cos(2 * Math.PI * x) + 0.08 * Math.Cos(4 * Math.PI * x));
        public static object burg(object a, object b) => Args.NotImplemented();
        public static object butter(object a) => Args.NotImplemented();
        public static object ccepstrum(object a) => Args.NotImplemented();
        public static object cepstrum(object a) => Args.NotImplemented();
        public static object cheby(object a, object b) => Args.NotImplemented();
        public static object cheby1(object a, object b) => Args.NotImplemented();
        public static object cheby2(object a, object b, object c) => Args.NotImplemented();
        public static object chirp(object a, object b, object c, object d) => Args.NotImplemented();
        public static object coherence(object a, object b, object c, object d, object e) => Args.NotImplemented();
        /// <summary>Linear convolution of two real vectors (length n + m - 1).</summary>
        public static object convol(object a, object b)
        {
            double[] x = Args.RealVector(a, 1), y = Args.RealVector(b, 2);
            double[] r = new double[x.Length + y.Length - 1];
            for (int i = 0; i < x.Length; i++)
                for (int j = 0; j < y.Length; j++) r[i + j] += x[i] * y[j];
            return Args.Vector(r);
        }
        public static object costaper(object a, object b) => Args.NotImplemented();
        public static object costr(object a) => Args.NotImplemented();
        public static object covar(object a, object b) => Args.NotImplemented();
        public static object cspectrum(object a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object deconvol(object a, object b) => Args.NotImplemented();
        public static object detrend(object a) => Args.NotImplemented();
        public static object dwavelet(object a) => Args.NotImplemented();
        public static object expsmooth(object a, object b) => Args.NotImplemented();
        public static object fftfilt(object a, object b, object c) => Args.NotImplemented();
        /// <summary>Swaps the halves of a vector, moving the zero-frequency element to the middle.</summary>
        public static object fftshift(object a)
        {
            Complex[] v = Args.ComplexVector(a, 1);
            int n = v.Length, h = (n + 1) / 2;
            return Args.Vector(Enumerable.Range(0, n).Select(i => v[(i + h) % n]).ToArray());
        }
        public static object filtfilt(object a, object b) => Args.NotImplemented();
        public static object gain(object a, object b) => Args.NotImplemented();
        public static object gaussian(object a, object b) => Args.NotImplemented();
        public static object gaussnoise(object a) => Args.NotImplemented();
        public static object grpdelay(object a, object b) => Args.NotImplemented();
        public static object hamming(object a) => Window(a, x => 0.54 - 0.46 * Math.Cos(2 * Math.PI * x));
        /// <summary>The n-point windows: w(k) for k = 0 .. n-1 over the span n-1.</summary>
        public static object hanning(object a) => Window(a, x => 0.5 - 0.5 * Math.Cos(2 * Math.PI * x));
        public static object hartley(object a) => Args.NotImplemented();
        public static object highpass(object a, object b, object c) => Args.NotImplemented();
        public static object hilbert(object a) => Args.NotImplemented();
        public static object icostr(object a) => Args.NotImplemented();
        public static object idwavelet(object a) => Args.NotImplemented();
        public static object iirhigh(object a, object b) => Args.NotImplemented();
        public static object iirlow(object a, object b) => Args.NotImplemented();
        public static object iirpass(object a, object b, object c) => Args.NotImplemented();
        public static object iirstop(object a, object b, object c) => Args.NotImplemented();
        public static object interpolate(object a, object b) => Args.NotImplemented();
        public static object invhartley(object a) => Args.NotImplemented();
        public static object isintr(object a) => Args.NotImplemented();
        public static object kaiser(object a, object b) => Args.NotImplemented();
        public static object lcorr(object a, object b) => Args.NotImplemented();
        public static object lowpass(object a, object b, object c) => Args.NotImplemented();
        public static object magnitude(object a) => Args.Vector(Args.ComplexVector(a, 1).Select(c => c.Magnitude).ToArray());
        public static object makeri(object a, object b) => Args.NotImplemented();
        public static object medfilt1d(object a, object b) => Args.NotImplemented();
        public static object movavg(object a, object b) => Args.NotImplemented();
        public static object multirate(object a, object b, object c, object d) => Args.NotImplemented();
        public static object music(object a, object b) => Args.NotImplemented();
        public static object nuttall(object a) => Args.NotImplemented();
        public static object onefnoise(object a) => Args.NotImplemented();
        public static object phase(object a) => Args.Vector(Args.ComplexVector(a, 1).Select(c => c.Phase).ToArray());
        public static object phasecor(object a) => Args.NotImplemented();
        public static object plcorr(object a) => Args.NotImplemented();
        public static object pspectrum(object a, object b, object c, object d) => Args.NotImplemented();
        public static object quantize(object a, object b) => Args.NotImplemented();
        public static object remez(object a, object b, object c, object d) => Args.NotImplemented();
        public static object resample(object a, object b, object c) => Args.NotImplemented();
        public static object response(object a, object b, object c) => Args.NotImplemented();
        public static object setwindow(object a) => Args.NotImplemented();
        public static object sintr(object a) => Args.NotImplemented();
        public static object snr(object a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object stft(object a, object b, object c, object d) => Args.NotImplemented();
        public static object taprect(object a) => Args.NotImplemented();
        public static object timecorr(object a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object timefreq(object a, object b, object c, object d, object e) => Args.NotImplemented();
        public static object triangular(object a) => Window(a, x => 1 - Math.Abs(2 * x - 1));
        public static object twoDconv(object a, object b) => Args.NotImplemented();
        public static object walsh(object a, object b) => Args.NotImplemented();
        public static object whitenoise(object a) => Args.NotImplemented();
        public static object yulew(object a, object b) => Args.NotImplemented();
    }
}
