/*
 * Keeps a fixed table of the engine's built-in function signatures, grouped by category key, and
 * flattens it on demand into one tuple per signature. ByCategory is the only data: each entry
 * pairs a category key with one space-separated string of "name(parameters)" items. All walks that
 * array in order, splits each string with a regular expression, and yields the name, the raw
 * parameter text and the category key. Nothing is cached or shared between enumerations, so every
 * pass over All parses the strings again. A function listed under several categories comes out
 * once per category.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Valbeza.Controls
{
    /// <summary>
    /// The built-in functions of the engine's function table (McdDynamicEfi's mc_ slots under a
    /// name a worksheet can write, less the deprecated and undocumented ones), by the key of their
    /// category in <see cref="VisualCategoriesDictionary"/> (the table's package): each
    /// "name(parameters)" with the parameters the engine's parameter names give, the hidden ones
    /// (folder, ORIGIN, TOL) and the optional ones left out. A function of several categories
    /// stands under each, its first one first.
    /// </summary>
    public static class BuiltInFunctions
    {
        /// <summary>
        /// Each tuple is a category key followed by that category's signatures, joined with "+"
        /// only so the long lists fit on several lines. The parser that reads these strings has two
        /// needs. The name must be a run of non-whitespace written directly before its "(", and the
        /// parameter text must not contain ")". A signature written as "f (a)", with a space before
        /// the parenthesis, does not fit the pattern and is skipped without any error. Names with
        /// dots or non-ASCII letters, such as "Ai.sc", "lnΓ" or "δ", fit because they contain no
        /// whitespace. The parameters are kept as plain text, and a name such as "args" is not
        /// treated specially.
        /// </summary>
        public static readonly (string CategoryKey, string Functions)[] ByCategory =
        {
            ("BesselCategoryForFunctions",
                "Ai(a) Ai.sc(a) bei(a,b) ber(a,b) Bi(a) Bi.sc(a) DAi(a) DAi.sc(a) DBi(a) DBi.sc(a) H1(a,b) H1.sc(a,b) " +
                "H2(a,b) H2.sc(a,b) I0(a) I0.sc(a) I1(a) I1.sc(a) In(a,b) In.sc(a,b) J0(a) J0.sc(a) J1(a) J1.sc(a) " +
                "Jn(a,b) Jn.sc(a,b) js(a,b) K0(a) K0.sc(a) K1(a) K1.sc(a) Kn(a,b) Kn.sc(a,b) Y0(a) Y0.sc(a) Y1(a) " +
                "Y1.sc(a) Yn(a,b) Yn.sc(a,b) ys(a,b)"),
            ("ComplexNumbersCategoryForFunctions",
                "arg(value) csgn(value) Im(value) Re(value) signum(i)"),
            ("CurveFittingAndSmoothingCategoryForFunctions",
                "confidence(a,b,c,d,e) expfit(vx,vy) expsmooth(a,b) genfit(vx,vy,vg,F) intercept(vx,vy) " +
                "ksmooth(vx,vy,b) LeastSquaresFit(xs,ys,function,guess,arg4) lgsfit(vx,vy,vg) line(vx,vy) " +
                "linfit(vx,vy,F) lnfit(vx,vy) loess(vx,vy,span) logfit(vx,vy,vg) medfit(vx,vy) medsmooth(vy,n) " +
                "movavg(a,b) pwrfit(vx,vy,vg) rationalfit(a) rationalfitnp(a) sinfit(vx,vy,vg) slope(vx,vy) " +
                "stderr(a,b) supsmooth(vx,vy) VSmooth(b,c)"),
            ("DataAnalysisCategoryForFunctions",
                "Grubbs(b,c) GrubbsClassic(b,c) loadings(a) localmax(a) localmin(a) markNaN(b,c) matchNaN(b) " +
                "Nipals(a,b,c,d,e) Nipals2(a,b) order(b) PCAeigenvals(a) PCAvariance(a) percentile(a,b) scores(a) " +
                "ThreeSigma(b) trim(b,c)"),
            ("DesignOfExperimentsCategoryForFunctions",
                "anova(arg1,arg2) block(arg1,arg2) boxbehnken(arg1) boxplot(arg1) boxwilson(arg1) doelabel(arg1,arg2) " +
                "effects(arg1,arg2) foldover(arg1) fractalias(arg1,arg2) fractfact(arg1) fractresol(arg1) " +
                "fractruns(arg1) fullfact(arg1) LogNormal(n) montecarlo(function,arg1,arg2) " +
                "mtaguchi(arg1,arg2,arg3,arg4) multidfit(arg1,arg2,arg3,arg4) Normal(n) pareto(arg1) " +
                "plackettburman(arg1) polyfit(arg1,arg2,arg3) polyfitc(arg1,arg2,arg3) polyfitstat(arg1,arg2,arg3) " +
                "quickscreen(arg1,arg2) randomize(arg1) taguchi(arg1,arg2) Uniform(n) Weibull(n)"),
            ("DifferentialEquationsCategoryForFunctions",
                "Adams(A_0,A_1,A_2,A_3,A_4) AdamsBDF(uu,A_0,A_1,A_2,A_3) BDF(uu,A_0,A_1,A_2,A_3) " +
                "Bulstoer(y,x1,x2,npoints,D) bvalfit(v1,v2,x1,x2,xf,D,load1,load2,score) multigrid(M,ncycle) " +
                "numol(u,v,w,x,y,z,aa,ab,ac) Radau(uu,A_0,A_1,A_2,derivs_func) relax(a,b,c,d,e,f,u,rjac) " +
                "Rkadapt(y,x1,x2,npoints,D) rkfixed(y,x1,x2,npoints,D) sbval(v,x1,x2,D,load,score) " +
                "statespace(A_0,A_1,A_2,tt,dfdt_func) Stiffb(y,x1,x2,npoints,D,J) Stiffr(y,x1,x2,npoints,D,J)"),
            ("ExpressionTypeCategoryForFunctions",
                "IsArray(i) IsNaN(i) IsRange(i) IsScalar(i) IsString(i)"),
            ("FileAccessCategoryForFunctions",
                "APPENDPRN(d,e) GETWAVINFO(b) READ_BLUE(b) READ_GREEN(b) READ_HLS(b) READ_HLS_SAT(b) READ_HSV(b) " +
                "READ_HSV_SAT(b) READ_HUE(b) READ_IMAGE(b) READ_LIGHT(b) READ_RED(b) READ_VALUE(b) READBIN(b) " +
                "READBMP(b) READCSV(b) READEXCEL(b) READFILE(b) READPRN(b) READRGB(b) READTEXT(b) READWAV(b) " +
                "WRITE_HLS(b,c) WRITE_HSV(b,c) WRITEBIN(b,c,d,e) WRITEBMP(b,c) WRITECSV(b,c) WRITEEXCEL(b,c) " +
                "WRITEFILE(b,c) WRITEPRN(d,e) WRITERGB(b,c) WRITETEXT(b,c) WRITEWAV(b,c,d,e)"),
            ("FinanceCategoryForFunctions",
                "cnper(rate,pv,fv) crate(nper,pv,fv) cumint(rate,nper,pv,start,end) cumprn(rate,nper,pv,start,end) " +
                "eff(rate,nper) fv(rate,nper,pmt) fvadj(prin,v) fvc(rate,v) ipmt(rate,per,nper,pv) irr(v) " +
                "mirr(v,fin_rate,rein_rate) nom(rate,nper) nper(rate,pmt,pv) npv(rate,v) pmt(rate,nper,pv) " +
                "ppmt(rate,per,nper,pv) pv(rate,nper,pmt) rate(nper,pmt,pv)"),
            ("FourierTransformCategoryForFunctions",
                "CFFT(a) cfft(a) dft(a) dftr(a) FFT(a) fft(a) fftfilt(a,b) ICFFT(a) icfft(a) idft(a) idftr(a) IFFT(a) " +
                "ifft(a)"),
            ("FunctionAnalysisCategoryForFunctions",
                "discontPoints(arg) getVariables(arg) globalExtrema(arg) globalMaxima(arg) globalMinima(arg) " +
                "hasVariables(arg) isContinuous(arg) localExtrema(arg) localMaxima(arg) localMinima(arg)"),
            ("GraphingCategoryForFunctions",
                "CreateMesh(args) CreateSpace(args) pol2xy(i) xy2pol(i)"),
            ("HyperbolicCategoryForFunctions",
                "acosh(value) acoth(value) acsch(value) asech(value) asinh(value) atanh(value) cosh(value) " +
                "coth(value) csch(value) sech(value) sinh(value) tanh(value)"),
            ("ImageProcessingCategoryForFunctions",
                "addnoise(a,b,c) and(a,b) binarize(a) blend(a,b) canny(a,b,c,d) center(a) centsmooth(a) clip(a) " +
                "close(a,b,c) cnvxhull(a,b) colgrad(a) compgrad(a) concomp(a,b,c) dilate(b,c,d,e,f) distform(a,b) " +
                "equalize(a) erode(b,c,d,e,f) extract(a) freichen(a) funcdeconv(a,b) funconv(a,b) funmap(a,b) " +
                "getnoise(a) gray_close(a,b) gray_dilate(b,c,d,e) gray_erode(b,c,d,e) gray_open(a,b) gray_to_rgb(a,b) " +
                "hist2d(a,b,c) hls_to_rgb(a) horzflip(a) hsv_to_rgb(a) imhist(a,b) imhist2(a,b) invertimage(a) " +
                "kirsch(a) levelmap(a,b) mask(a,b) matconv(a,b) matdeconv(a,b) moment_invariant(a) open(a,b,c) " +
                "or(a,b) prewitt(a) putregion(b,c,d,e) quantfilt(a,b,c) READ_BLUE(b) READ_GREEN(b) READ_HLS(b) " +
                "READ_HLS_SAT(b) READ_HSV(b) READ_HSV_SAT(b) READ_HUE(b) READ_IMAGE(b) READ_LIGHT(b) READ_RED(b) " +
                "READ_VALUE(b) READBMP(b) READRGB(b) reg_grow(a,b,c,d) replace(a,b,c) rgb_to_gray(a) rgb_to_hls(a) " +
                "rgb_to_hsv(a) rgb_to_ycbcr(a) rgb_to_yiq(a) roberts(a) robinson3(a) robinson5(a) rotate(a,b) " +
                "rowgrad(a) scale(a) shape_features(a) skeleton(a) sobel(a) thin(a,b) threshold(a,b) " +
                "translate(a,b,c,d) vertflip(a) wiener2d(a,b,c) WRITE_HLS(b,c) WRITE_HSV(b,c) WRITEBMP(b,c) " +
                "WRITERGB(b,c) ycbcr_to_rgb(a) yiq_to_rgb(a) zoom(a,b,c)"),
            ("InterpolationCategoryForFunctions",
                "Bicubic2D(a,b,c,d,e) Binterp(a,b) bspline(vx,vy,u,n) cspline(vx,vy) DWS(a) interp(A_0,A_1,A_2,A_3) " +
                "linterp(vx,vy,x) lspline(vx,vy) polycoeff(a,b) polyint(a,b,c) polyiter(a,b,c,d,e) predict(a,b,c) " +
                "pspline(vx,vy) rationalint(a,b,c) Spline2(a) Thiele(a,b,c) Thielecoeff(a,b)"),
            ("LogAndExponentialCategoryForFunctions",
                "exp(value) ln(value) ln0(value) log(i)"),
            ("NumberTheoryCategoryForFunctions",
                "combin(a,b) gcd(args) lcm(args) mod(left,right) permut(a,b)"),
            ("PiecewiseCategoryForFunctions",
                "sign(value) δ(left,right) Φ(value)"),
            ("ProbabilityDensityCategoryForFunctions",
                "dbeta(a,b,c) dbinom(a,b,c) dcauchy(a,b,c) dchisq(a,b) dexp(a,b) dF(a,b,c) dgamma(a,b) dgeom(a,b) " +
                "dhypergeom(a,b,c,d) dlnorm(a,b,c) dlogis(a,b,c) dnbinom(a,b,c) dnorm(a,b,c) dpois(a,b) dt(a,b) " +
                "dunif(a,b,c) dweibull(a,b)"),
            ("ProbabilityDistributionCategoryForFunctions",
                "cnorm(value) pbeta(a,b,c) pbinom(a,b,c) pcauchy(a,b,c) pchisq(a,b) pexp(a,b) pF(a,b,c) pgamma(a,b) " +
                "pgeom(a,b) phypergeom(a,b,c,d) plnorm(a,b,c) plogis(a,b,c) pnbinom(a,b,c) pnorm(a,b,c) ppois(a,b) " +
                "pt(a,b) punif(a,b,c) pweibull(a,b) qbeta(a,b,c) qbinom(a,b,c) qcauchy(a,b,c) qchisq(a,b) qexp(a,b) " +
                "qF(a,b,c) qgamma(a,b) qgeom(a,b) qhypergeom(a,b,c,d) qlnorm(a,b,c) qlogis(a,b,c) qnbinom(a,b,c) " +
                "qnorm(a,b,c) qpois(a,b) qt(a,b) qunif(a,b,c) qweibull(a,b)"),
            ("RandomNumbersCategoryForFunctions",
                "rbeta(m,a,b) rbinom(m,n,p) rcauchy(m,l,s) rchisq(m,d) rexp(m,l) rF(m,d1,d2) rgamma(m,s) rgeom(m,p) " +
                "rhypergeom(m,a,b,n) rlnorm(m,mu,sigma) rlogis(m,l,s) rnbinom(m,n,p) rnd(a) rnorm(m,mu,sigma) " +
                "rpois(m,l) rt(m,d) runif(m,a,b) rweibull(m,s) Seed(a)"),
            ("SignalProcessingCategoryForFunctions",
                "bandpass(a,b,c) bandstop(a,b,c) bessel(a,b) blackman(a) burg(a,b) butter(a) ccepstrum(a) cepstrum(a) " +
                "cheby(a,b) cheby1(a,b) cheby2(a,b,c) chirpz(a,b,c,d) coherence(a,b,c,d) costaper(a,b) covar(a,b) " +
                "cspectrum(a,b,c,d) dct(a) detrend(a) dht(a) filtfilt(a,b) gain(a,b) gaussian(a,b) gaussn(a) " +
                "grpdelay(a,b) hamming(a) hanning(a) highpass(a,b) hilbert(a) idct(a) idht(a) iirhigh(a,b) " +
                "iirlow(a,b) iirpass(a,b,c) iirstop(a,b,c) isintr(a) kaiser(a,b) lcorr(a,b) lowpass(a,b) " +
                "multirate(a,b,c) music(a,b) nuttall(a) onefn(a) phase(a) phasecor(a) plcorr(a) pspectrum(a,b,c) " +
                "quantize(a,b) remez(a,b,c,d) resample(a,b,c) response(a,b,c) sintr(a) snr(a,b,c,d) stft(a) " +
                "taprect(a) timecorr(a,b,c,d) timefreq(a,b,c,d) triangular(a) upsample(a,b) walsh(a,b) whiten(a) " +
                "yulew(a,b)"),
            ("SolvingCategoryForFunctions",
                "lsolve(a,b) polyroots(v)"),
            ("SortingCategoryForFunctions",
                "csort(A,j) reverse(a) rsort(A,i) sort(v)"),
            ("SpecialCategoryForFunctions",
                "erf(value) erfc(value) fhyper(a,b,c,d) Her(a,b) ibeta(a,b,c) Jac(a,b,c,d) Lag(a,b) Leg(a,b) lnΓ(a) " +
                "mhyper(a,b,c) Psi(a) Tcheb(a,b) time(z) Ucheb(a,b) Γ(a)"),
            ("StatisticsCategoryForFunctions",
                "contingtbl(a) corr(a,b) cvar(a,b) Ftest(a,b) gmean(a) hist(a,b) histogram(a,b) hmean(a) " +
                "kendltau(a,b) kendltau2(a) kurt(a) mean(a) median(a) mode(a) percentile(a,b) qqplot(a) skew(tarr) " +
                "Spear(a,b) stderr(a,b) Stdev(a) stdev(a) Var(a) var(a)"),
            ("StringCategoryForFunctions",
                "concat(i) error(i) format(args) IsString(i) num2str(i) search(j,k,l) str2num(value) str2vec(value) " +
                "strlen(i) substr(j,k,l) vec2str(value)"),
            ("SymbolicsCategoryForFunctions",
                "beta(arg) Chi(arg) Ci(arg) denom(arg) dilog(arg) Ei(arg) ellipticE(arg) ellipticF(arg) " +
                "ellipticK(arg) ellipticPi(arg) fact2(arg) FresnelC(arg) FresnelS(arg) hypergeom(arg) IsPrime(arg) " +
                "LambertW(arg) Li(arg) li(arg) numer(arg) polylog(arg) Shi(arg) Si(arg) Zeta(arg) Δ(arg)"),
            ("TrigonometricCategoryForFunctions",
                "acos(value) acot(value) acsc(value) angle(left,right) asec(value) asin(value) atan(value) " +
                "atan2(left,right) cos(value) cot(value) csc(value) sec(value) sin(value) sinc(value) tan(value)"),
            ("TruncationAndRoundingCategoryForFunctions",
                "Ceil(left,right) ceil(value) Floor(left,right) floor(value) round(i) Round(left,right) " +
                "Trunc(left,right) trunc(value)"),
            ("VectorAndMatrixCategory",
                "augment(a) Cholesky(a) cholesky(a) cols(a) cond1(a) cond2(a) conde(a) condi(a) convolve(a,b) " +
                "crosscorr(a,b) deconvolve(a,b) diag(v) eigenvals(a) eigenvec(a,z) eigenvecs(a) geninv(a) " +
                "genvals(a,b) genvecs(a,b) hlookup(z,A,row) identity(n) IsArray(i) IsRange(i) IsScalar(i) " +
                "kronecker(a,b) last(v) length(v) lookup(z,A,B) lsolve(a,b) LU(a) lu(a) match(z,A) matrix(m,n,f) " +
                "max(args) min(args) norm1(a) norm2(a) norme(a) normi(a) QR(a) qr(a) Rank(a) rank(a) rows(a) rref(a) " +
                "stack(a) submatrix(A,ir,jr,ic,jc) svd(a) tr(a) vec(a) vhlookup(z1,z2,A) vlookup(z,A,col)"),
            ("WaveletsCategoryForFunctions",
                "Bspline(a,b) cpt(a,b) iwave(a) wave(a) wave2d(a,b)")
        };

        /// <summary>
        /// Each function with its parameters ("a,b" for two) and category key, in the order of
        /// <see cref="ByCategory"/>.
        /// </summary>
        public static IEnumerable<(string Name, string Params, string CategoryKey)> All
        {
            // This getter is an iterator, so nothing runs when All is read, only when the result
            // is enumerated. Each new enumeration starts again from the first category and runs
            // the regular expression over every string once more. The order of the output is the
            // order of ByCategory, and within a category the order the signatures are written in.
            // Callers that go through the list more than once, or look up single names, may want
            // to copy the result into a list or dictionary first.
            get
            {
                // Categories are visited in array order, so a duplicated function's first
                // occurrence is its entry under the earliest category that lists it. For example,
                // READ_BLUE(b) is met first under FileAccessCategoryForFunctions and again later
                // under ImageProcessingCategoryForFunctions. Likewise IsArray(i) appears under
                // ExpressionTypeCategoryForFunctions before VectorAndMatrixCategory.
                foreach (var category in ByCategory)
                {
                    // Group 1 is a lazy run of non-whitespace that stops at the first "(". Group 2
                    // is everything up to the next ")". For example, "bei(a,b)" gives "bei" and
                    // "a,b", "Ai.sc(a)" gives "Ai.sc" and "a", and "submatrix(A,ir,jr,ic,jc)"
                    // gives "submatrix" and "A,ir,jr,ic,jc". The spaces between signatures never
                    // take part in a match, because each match begins at a name and ends at its
                    // ")". The next search resumes just after that parenthesis and skips the
                    // whitespace that no match can start with.
                    foreach (Match function in Regex.Matches(category.Functions, @"(\S+?)\(([^)]*)\)"))
                    {
                        // The tuple carries the parameters as the unsplit text between the
                        // parentheses, so a caller needing a count or separate names must split on
                        // commas itself. "a,b" splits into two names, and "A_0,A_1,A_2,A_3,A_4"
                        // into five. Because duplicates are not removed, a consumer that keys by
                        // Name alone meets the same name again for each extra category. Examples
                        // are percentile, stderr, IsString, lsolve and the image read and write
                        // functions. Such a consumer must either tolerate repeats or keep the
                        // first entry, which belongs to the category listed earliest.
                        yield return (function.Groups[1].Value, function.Groups[2].Value, category.CategoryKey);
                    }
                }
            }
        }
    }
}
