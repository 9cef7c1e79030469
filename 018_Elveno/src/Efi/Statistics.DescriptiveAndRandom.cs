using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Statistics;

namespace Efi {
    /// <summary>
    /// The worksheet statistics functions that the function table (111) binds on Efi.Statistics
    /// besides the distributions: descriptive statistics over all elements of their arguments,
    /// correlation and regression of data vectors, histograms, linear prediction, counting, and the
    /// random vectors r*(m, ...) with m values drawn from the source that rand and Seed use. The
    /// numbers come from MathNet.Numerics. Data must be real and unnested.
    /// </summary>
    public partial struct Statistics {
        /// <summary>Median of every element of every argument.</summary>
        public static object median(object[] a) {
            Lorrevex.Dim d;
            double[] x=Data(a,out d);
            return new Lorrevex.NumVal(x.Median(),0.0,d);
        }
        /// <summary>
        /// The value that occurs most often among all elements; of equally frequent values the one
        /// met first. With no value repeated the result is NaN.
        /// </summary>
        public static object mode(object[] a) {
            Lorrevex.Dim d;
            double[] x=Data(a,out d);
            var counts=x.GroupBy(v => v).Select(g => new { g.Key, n=g.Count() }).ToList();
            int most=counts.Count==0 ? 0 : counts.Max(g => g.n);
            return new Lorrevex.NumVal(most>1 ? counts.First(g => g.n==most).Key : double.NaN,0.0,d);
        }
        /// <summary>Population standard deviation, the square root of var.</summary>
        public static object stdev(object[] a) {
            return Root((Lorrevex.NumVal)var(a));
        }
        /// <summary>Sample standard deviation, the square root of Var.</summary>
        public static object Stdev(object[] a) {
            return Root((Lorrevex.NumVal)Var(a));
        }
        /// <summary>Pearson correlation coefficient of the elements of two arrays of one size.</summary>
        public static object corr(object a,object b) {
            double[] x,y;
            Pair(a,b,out x,out y);
            return new Lorrevex.NumVal(Correlation.Pearson(x,y));
        }
        /// <summary>Covariance of the elements of two arrays of one size (divided by n).</summary>
        public static object cvar(object a,object b) {
            double[] x,y;
            Pair(a,b,out x,out y);
            return new Lorrevex.NumVal(x.PopulationCovariance(y));
        }
        /// <summary>Standard error of the straight-line fit of vy against vx: the residuals' root mean square over n - 2.</summary>
        public static object std_err(object a,object b) {
            double[] x,y;
            Pair(a,b,out x,out y);
            if (x.Length<3) {
                Mpl.Run.AppException.Raise("not enough sample points",uint.MaxValue);
            }
            var line=Fit.Line(x,y);
            double ss=0.0;
            for (int i=0;i<x.Length;i++) {
                double r=y[i]-(line.A+line.B*x[i]);
                ss+=r*r;
            }
            return new Lorrevex.NumVal(Math.Sqrt(ss/(x.Length-2)));
        }
        /// <summary>
        /// Correlation of two vectors at every shift: element k is the sum over j of vx[j+k-(n_y-1)]
        /// * vy[j], so the vector has rows(vx) + rows(vy) - 1 elements, the zero shift at rows(vy) - 1.
        /// </summary>
        public static object correl(object a,object b) {
            double[] x=Vector(a,1),y=Vector(b,2);
            double[] c=new double[x.Length+y.Length-1];
            for (int k=0;k<c.Length;k++) {
                for (int j=0;j<y.Length;j++) {
                    int i=j+k-(y.Length-1);
                    if (i>=0 && i<x.Length) {
                        c[k]+=x[i]*y[j];
                    }
                }
            }
            return new Lorrevex.MatVal(c);
        }
        /// <summary>
        /// Two-dimensional correlation of the matrix M with the kernel K, centred on each element of
        /// M (outside M counts as 0); the result has M's size.
        /// </summary>
        public static object correl2d(object a,object b) {
            Lorrevex.MatVal m=Matrix(a,1),k=Matrix(b,2);
            int rows=m.Rows,cols=m.Cols,kr=k.Rows,kc=k.Cols;
            double[] c=new double[rows*cols];
            for (int j=0;j<cols;j++) {
                for (int i=0;i<rows;i++) {
                    double s=0.0;
                    for (int q=0;q<kc;q++) {
                        for (int p=0;p<kr;p++) {
                            int mi=i+p-kr/2,mj=j+q-kc/2;
                            if (mi>=0 && mi<rows && mj>=0 && mj<cols) {
                                s+=m.get_real(mi,mj)*k.get_real(p,q);
                            }
                        }
                    }
                    c[i+j*rows]=s;
                }
            }
            return new Lorrevex.MatVal(c,null,rows,cols);
        }
        /// <summary>
        /// Counts of the data in each interval. intervals is either the ascending vector of interval
        /// ends (an element x counts in interval i when end[i] &lt; x &lt;= end[i+1], the first
        /// interval also taking its lower end) or a count n of equal intervals from the least to the
        /// greatest element.
        /// </summary>
        public static object hist(object a,object b) {
            double[] ends,counts;
            Bins(a,b,out ends,out counts);
            return new Lorrevex.MatVal(counts);
        }
        /// <summary>The intervals' midpoints in the first column and hist's counts in the second.</summary>
        public static object histogram(object a,object b) {
            double[] ends,counts;
            Bins(a,b,out ends,out counts);
            double[] c=new double[2*counts.Length];
            for (int i=0;i<counts.Length;i++) {
                c[i]=(ends[i]+ends[i+1])/2.0;
                c[counts.Length+i]=counts[i];
            }
            return new Lorrevex.MatVal(c,null,counts.Length,2);
        }
        /// <summary>
        /// n values that continue the data vector v, each predicted from the m values before it with
        /// the order-m autoregressive model that Burg's method fits to v.
        /// </summary>
        public static object predict(object a,object b,object c) {
            double[] v=Vector(a,1);
            int m=Whole(b,2),n=Whole(c,3);
            if (m<1 || m>=v.Length) {
                Mpl.Run.AppException.Raise("not enough sample points",2);
            }
            double[] ar=Burg(v,m);
            double[] x=new double[v.Length+n];
            Array.Copy(v,x,v.Length);
            for (int t=v.Length;t<x.Length;t++) {
                double s=0.0;
                for (int k=1;k<=m;k++) {
                    s-=ar[k]*x[t-k];
                }
                x[t]=s;
            }
            double[] p=new double[n];
            Array.Copy(x,v.Length,p,0,n);
            return new Lorrevex.MatVal(p);
        }
        /// <summary>Number of ways to choose k of n things, order not counted.</summary>
        public static object combin(object a,object b) {
            int n=Whole(a,1),k=Whole(b,2);
            return new Lorrevex.NumVal(k>n ? 0.0 : SpecialFunctions.Binomial(n,k));
        }
        /// <summary>Number of ways to choose k of n things in order, n! / (n - k)!.</summary>
        public static object permut(object a,object b) {
            int n=Whole(a,1),k=Whole(b,2);
            return new Lorrevex.NumVal(k>n ? 0.0 : Math.Round(Math.Exp(SpecialFunctions.FactorialLn(n)-SpecialFunctions.FactorialLn(n-k))));
        }
        /// <summary>Starts the random numbers of rand and the r* functions again from the seed x; returns x.</summary>
        public static object Seed(object a) {
            int s=Whole(a,1);
            global::Module1.Rng=new MathNet.Numerics.Random.MersenneTwister(s);
            return a;
        }
        public static object rbeta(object m,object a,object b) { return Draws(m,r => Beta.Sample(r,Real(a,2),Real(b,3))); }
        public static object rbinom(object m,object n,object p) { return Draws(m,r => Binomial.Sample(r,Real(p,3),Whole(n,2))); }
        public static object rcauchy(object m,object l,object s) { return Draws(m,r => Cauchy.Sample(r,Real(l,2),Real(s,3))); }
        public static object rchisq(object m,object d) { return Draws(m,r => ChiSquared.Sample(r,Real(d,2))); }
        public static object rexp(object m,object l) { return Draws(m,r => Exponential.Sample(r,Real(l,2))); }
        public static object rF(object m,object d1,object d2) { return Draws(m,r => FisherSnedecor.Sample(r,Real(d1,2),Real(d2,3))); }
        public static object rgamma(object m,object s) { return Draws(m,r => Gamma.Sample(r,Real(s,2),1.0)); }
        /// <summary>Failures before the first success, as dgeom counts them.</summary>
        public static object rgeom(object m,object p) { return Draws(m,r => Geometric.Sample(r,Real(p,2))-1); }
        public static object rhypergeom(object m,object a,object b,object n) { return Draws(m,r => Hypergeometric.Sample(r,Whole(a,2)+Whole(b,3),Whole(a,2),Whole(n,4))); }
        public static object rlnorm(object m,object mu,object sigma) { return Draws(m,r => LogNormal.Sample(r,Real(mu,2),Real(sigma,3))); }
        public static object rlogis(object m,object l,object s) { return Draws(m,r => Logistic.Sample(r,Real(l,2),Real(s,3))); }
        /// <summary>Failures before the n-th success, as dnbinom counts them: Poisson draws of a Gamma(n, p/(1-p)) mean.</summary>
        public static object rnbinom(object m,object n,object p) { return Draws(m,r => Poisson.Sample(r,Gamma.Sample(r,Real(n,2),Real(p,3)/(1-Real(p,3))))); }
        public static object rnorm(object m,object mu,object sigma) { return Draws(m,r => Normal.Sample(r,Real(mu,2),Real(sigma,3))); }
        public static object rpois(object m,object l) { return Draws(m,r => Poisson.Sample(r,Real(l,2))); }
        public static object rt(object m,object d) { return Draws(m,r => StudentT.Sample(r,0.0,1.0,Real(d,2))); }
        public static object runif(object m,object a,object b) { return Draws(m,r => ContinuousUniform.Sample(r,Real(a,2),Real(b,3))); }
        public static object rweibull(object m,object s) { return Draws(m,r => Weibull.Sample(r,Real(s,2),1.0)); }

        /// <summary>
        /// All elements of the arguments, each a scalar or an unnested real matrix, with their
        /// common unit (argument positions as in mean).
        /// </summary>
        static double[] Data(object[] a,out Lorrevex.Dim d) {
            var x=new List<double>();
            d=null;
            for (int j=0;j<a.Length;j++) {
                var mx=a[j] as Lorrevex.MatVal;
                if (mx!=null) {
                    if (mx.HasPtrs) {
                        Mpl.Run.AppException.Raise("may not be nested",(uint)(j+1));
                    }
                    mx.assertRealMatrix((uint)(j+1));
                    d=Lorrevex.Dim.Eq(d,mx.m_dim,(uint)(j+1));
                    for (int k=0;k<mx.Cols;k++) {
                        for (int i=0;i<mx.Rows;i++) {
                            x.Add(mx.get_real(i,k));
                        }
                    }
                    continue;
                }
                var nx=a[j] as Lorrevex.NumVal;
                if (nx!=null) {
                    if (nx.Data.ip!=0.0) {
                        Mpl.Run.AppException.Raise("must be real",(uint)(j+1));
                    }
                    d=Lorrevex.Dim.Eq(d,nx.m_dim,(uint)(j+1));
                    x.Add(nx.Data.rp);
                    continue;
                }
                Mpl.Run.AppException.Raise("must be a scalar or a matrix",(uint)(j+1));
            }
            return x.ToArray();
        }
        static object Root(Lorrevex.NumVal v) {
            return new Lorrevex.NumVal(Math.Sqrt(v.Data.rp),0.0,Lorrevex.Dim.Pwr(v.m_dim,0.5));
        }
        static Lorrevex.MatVal Matrix(object a,uint arg) {
            var m=a as Lorrevex.MatVal;
            if (m==null) {
                Mpl.Run.AppException.Raise("must be a matrix",arg);
            }
            if (m.HasPtrs) {
                Mpl.Run.AppException.Raise("may not be nested",arg);
            }
            m.assertRealMatrix(arg);
            return m;
        }
        static double[] Vector(object a,uint arg) {
            var m=Matrix(a,arg);
            if (m.Cols!=1) {
                Mpl.Run.AppException.Raise("must be vector",arg);
            }
            double[] x=new double[m.Rows];
            for (int i=0;i<x.Length;i++) {
                x[i]=m.get_real(i,0);
            }
            return x;
        }
        static void Pair(object a,object b,out double[] x,out double[] y) {
            Lorrevex.MatVal ma=Matrix(a,1),mb=Matrix(b,2);
            if (ma.Rows!=mb.Rows || ma.Cols!=mb.Cols) {
                Mpl.Run.AppException.Raise("array size mismatch",uint.MaxValue);
            }
            Lorrevex.Dim d;
            x=Data(new object[] { ma },out d);
            y=Data(new object[] { mb },out d);
        }
        static double Real(object a,uint arg) {
            var n=a as Lorrevex.NumVal;
            if (n==null) {
                Mpl.Run.AppException.Raise("must be scalar",arg);
            }
            if (n.Data.ip!=0.0) {
                Mpl.Run.AppException.Raise("must be real",arg);
            }
            return n.Data.rp;
        }
        static int Whole(object a,uint arg) {
            double v=Real(a,arg);
            if (v<0.0 || v!=Math.Floor(v) || v>int.MaxValue) {
                Mpl.Run.AppException.Raise("must be a nonnegative integer",arg);
            }
            return (int)v;
        }
        /// <summary>A vector of m draws; parameters outside a distribution's range raise.</summary>
        static object Draws(object m,Func<System.Random,double> draw) {
            int n=Whole(m,1);
            if (n<1) {
                Mpl.Run.AppException.Raise("must be positive",1);
            }
            double[] x=new double[n];
            try {
                for (int i=0;i<n;i++) {
                    x[i]=draw(global::Module1.Rng);
                }
            }
            catch (ArgumentException) {
                Mpl.Run.AppException.Raise("invalid parameters",uint.MaxValue);
            }
            return new Lorrevex.MatVal(x);
        }
        static void Bins(object a,object b,out double[] ends,out double[] counts) {
            double[] x=Vector(b,2);
            var n=a as Lorrevex.NumVal;
            if (n!=null) {
                int k=Whole(a,1);
                if (k<1) {
                    Mpl.Run.AppException.Raise("must be positive",1);
                }
                double lo=x.Min(),hi=x.Max();
                ends=new double[k+1];
                for (int i=0;i<=k;i++) {
                    ends[i]=lo+(hi-lo)*i/k;
                }
            }
            else {
                ends=Vector(a,1);
                for (int i=1;i<ends.Length;i++) {
                    if (ends[i]<=ends[i-1]) {
                        Mpl.Run.AppException.Raise("must be ascending",1);
                    }
                }
            }
            counts=new double[Math.Max(ends.Length-1,0)];
            foreach (double v in x) {
                for (int i=0;i<counts.Length;i++) {
                    if ((v>ends[i] || (i==0 && v==ends[0])) && v<=ends[i+1]) {
                        counts[i]++;
                        break;
                    }
                }
            }
        }
        /// <summary>Burg's method: the coefficients a[0..m] (a[0] = 1) of the autoregressive model of order m.</summary>
        static double[] Burg(double[] x,int m) {
            int n=x.Length;
            double[] a=new double[m+1];
            a[0]=1.0;
            double[] f=(double[])x.Clone(),bk=(double[])x.Clone();
            for (int k=1;k<=m;k++) {
                double num=0.0,den=0.0;
                for (int t=k;t<n;t++) {
                    num+=f[t]*bk[t-1];
                    den+=f[t]*f[t]+bk[t-1]*bk[t-1];
                }
                double mu=den==0.0 ? 0.0 : -2.0*num/den;
                double[] prev=(double[])a.Clone();
                for (int i=1;i<=k;i++) {
                    a[i]=prev[i]+mu*prev[k-i];
                }
                for (int t=n-1;t>=k;t--) {
                    double ft=f[t];
                    f[t]=ft+mu*bk[t-1];
                    bk[t]=bk[t-1]+mu*ft;
                }
            }
            return a;
        }
    }

    /// <summary>
    /// Random draws that other libraries take from the statistics library: the Monte Carlo and
    /// design-of-experiments code (normal, uniform) and the function table, whose Normal, Uniform,
    /// LogNormal and Weibull are the one-argument distributions a Monte Carlo run may name for an
    /// input. Those are called with a count (1 gives one number, more a vector) and give standardized
    /// draws: mean 0 and standard deviation 1, which the caller scales by sigma and shifts by the
    /// mean. They share the random number source of rand and Seed.
    /// </summary>
    public static class StatisticsExports {
        public static double normal() { return MathNet.Numerics.Distributions.Normal.Sample(global::Module1.Rng,0.0,1.0); }
        public static double uniform() { return global::Module1.Rng.NextDouble(); }
        public static object Normal(object n) { return Draws(n,() => normal()); }
        public static object Uniform(object n) { return Draws(n,() => Math.Sqrt(3.0)*(2.0*uniform()-1.0)); }
        /// <summary>exp of a standard normal, less its mean e^(1/2), over its deviation (e(e - 1))^(1/2).</summary>
        public static object LogNormal(object n) { return Draws(n,() => (Math.Exp(normal())-Math.Exp(0.5))/Math.Sqrt(Math.E*(Math.E-1.0))); }
        /// <summary>A Weibull draw of shape 2 and scale 1, less its mean Γ(3/2), over its deviation (1 - Γ(3/2)²)^(1/2).</summary>
        public static object Weibull(object n) {
            double mean=SpecialFunctions.Gamma(1.5);
            return Draws(n,() => (MathNet.Numerics.Distributions.Weibull.Sample(global::Module1.Rng,2.0,1.0)-mean)/Math.Sqrt(1.0-mean*mean));
        }
        static object Draws(object n,Func<double> draw) {
            var c=n as Lorrevex.NumVal;
            if (c==null) {
                Mpl.Run.AppException.Raise("must be scalar",1);
            }
            double v=c.Data.rp;
            if (c.Data.ip!=0.0 || v<1.0 || v!=Math.Floor(v)) {
                Mpl.Run.AppException.Raise("must be a positive integer",1);
            }
            if (v==1.0) {
                return new Lorrevex.NumVal(draw());
            }
            double[] x=new double[(int)v];
            for (int i=0;i<x.Length;i++) {
                x[i]=draw();
            }
            return new Lorrevex.MatVal(x);
        }
    }
}
