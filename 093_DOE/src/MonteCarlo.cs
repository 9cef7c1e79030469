/*
 * Runs a Monte Carlo study of a one-argument function. Each constructor checks a table of
 * variables (label, mean and standard deviation), and optionally lower/upper limits and a draw
 * function per variable. It then prepares a result table whose header row holds the labels and
 * "Output". Sample_ draws each variable as mean plus sigma times a draw from sample(), redrawing
 * whenever clip() rejects the value. It then evaluates the function on the vector and stores the
 * inputs and the output in one row. For a single variable, set1DFnArgType decides at construction
 * whether the function needs a scalar instead, and if so Sample_ hands off to Sample1_special.
 */
using Lorrevex;
using Mpl.Run;

namespace DOE
{
    /// <summary>
    ///  MonteCarlo simulation of a function with random inputs
    /// </summary>
    public class MonteCarlo
    {
        //  Fields
        private Function m_G;
        private int      m_nvars;
        private int      m_nsamples;
        /// <summary>
        /// When true, the function is called with a plain number rather than a one-element vector;
        /// only set when there is a single variable.
        /// </summary>
        private bool     m_G_num;
        private double[] m_nomvalsd;
        private double[] m_lo, m_hi;
        /// <summary>
        /// Set once readDists runs, so sample() consults m_distfn.
        /// </summary>
        private bool     m_udist;
        /// <summary>
        /// Set once readLimits runs, so clip() consults m_lo and m_hi.
        /// </summary>
        private bool     m_clip;
        private double[] m_sigma;
        private Function[] m_distfn;
        /// <summary>
        /// Result table shared by every sampling call; a second call overwrites the rows of the
        /// first and returns the same instance.
        /// </summary>
        private MatVal   m_T;
     
 
        /// <summary>
        /// vals has one row per variable: column 0 is a string or an integer label, column 1 a real
        /// mean, and column 2 a real, non-negative standard deviation. A failed check raises
        /// AppException.
        /// </summary>
        public MonteCarlo(Function G, int nsamples, MatVal vals)
        {
            m_clip = false; m_udist = false; m_G = G;
            m_nvars = vals.Rows; m_nsamples = nsamples;
            if (G.Purity != 1) AppException.Raise("Wrong number of Arguments",1);
            m_nomvalsd = new double[m_nvars]; m_sigma = new double[m_nvars];
            for (int i=0; i<m_nvars; i++) {
                if (!(vals[i,0] is string)) {
                    NumVal v = vals[i,0] as NumVal; if (v == null || v.IsInt == 0) AppException.Raise("invalid label",3);
                }
                NumVal nm = vals[i,1] as NumVal;
                if (nm == null || nm.Data.ip != 0.0) AppException.Raise("mean must be real",3);
                m_nomvalsd[i] = nm.Data.rp;
                NumVal vr = vals[i,2] as NumVal;
                if (vr == null || vr.Data.ip != 0.0) AppException.Raise("stdev must be real",3);
                if (vr.Data.rp < 0.0) AppException.Raise("stdev must be non-negative",3);
                m_sigma[i] = vr.Data.rp;
            }

            // Row 0 is a header (the labels, then "Output") and rows 1..nsamples are filled by
            // sampling, so 2 variables and 100 samples give a 101 by 3 table.
            m_T = new MatVal(m_nsamples+1, m_nvars+1 );
            for (int c=0; c<m_nvars; c++) m_T[0,c] = vals[c,0];
            m_T[0,m_nvars] = "Output";
            // Only a single-variable function is probed for a scalar argument; with several
            // variables it always receives a vector.
            if (m_nvars == 1) set1DFnArgType(); else m_G_num = false;     
        }

        /// <summary>
        /// limits has one row per variable, holding a lower and an upper bound. It is read after
        /// the base constructor, so the means are already there for the comparisons.
        /// </summary>
        public MonteCarlo(Function G, int nsamples, MatVal vals, MatVal limits) : this(G,nsamples,vals)
        {
            if (limits.Rows != m_nvars) AppException.Raise("argument dimension mismatch",4);
            if (limits.Cols != 2) AppException.Raise("invalid argument",4);
            readLimits(limits);
        }      
   
        public MonteCarlo(Function G, int nsamples, MatVal vals, MatVal limits, MatVal dists) : this(G,nsamples,vals,limits)
        {
            if (dists.Rows != m_nvars) AppException.Raise("argument dimension mismatch",5);
            readDists(dists);
        }

        //  private methods

        private void readLimits(MatVal limits)
        {
            m_clip = true;
            m_hi = new double[m_nvars]; m_lo = new double[m_nvars];
            NumVal nm=null;
            for (int i=0; i<m_nvars; i++) {
                nm = limits[i,0] as NumVal;
                if (nm == null) AppException.Raise("must be real matrix",4);
                // NaN disables a bound; otherwise the lower bound must lie strictly below the mean
                // and the upper bound strictly above it. For example, mean 5 accepts (4,6) or
                // (NaN,6) but rejects (5,6).
                if (!double.IsNaN(nm.Data.rp) && nm.Data.rp >= m_nomvalsd[i]) 
                   AppException.Raise("lower limit must be smaller than mean",4);
                m_lo[i] = nm.Data.rp;
                nm = limits[i,1] as NumVal;
                if (nm == null) AppException.Raise("must be real matrix",4);
                if (!double.IsNaN(nm.Data.rp) && nm.Data.rp <= m_nomvalsd[i]) 
                    AppException.Raise("upper limit must be greater than mean",4);
                m_hi[i] = nm.Data.rp;
            }
        }
        
        private void readDists(MatVal D)
        {
            m_udist = true;
            m_distfn = new Function[m_nvars];
            for (int i=0; i<m_nvars; i++) {
                // Each entry is either a one-argument function used as that variable's draw or a
                // NaN number meaning the default normal draw; anything else raises.
                m_distfn[i] = D[i] as Function;
                if (m_distfn[i] == null) {
                    NumVal nm = D[i,0] as NumVal; if (nm == null || !double.IsNaN(nm.Data.rp)) 
                       AppException.Raise("must be vector of functions",5);
                }
                else if (m_distfn[i].Purity != 1) AppException.Raise("function must take one argument only",5);
            }
        }

        /// <summary>
        /// Returns true when a draw must be rejected: below a non-NaN lower bound or above a
        /// non-NaN upper bound. Without limits nothing is rejected.
        /// </summary>
        private bool clip(int vidx,double rval)
        {
            if (!m_clip) return false;
            if (!double.IsNaN(m_lo[vidx]) && rval < m_lo[vidx]) return true;
            if (!double.IsNaN(m_hi[vidx]) && rval > m_hi[vidx]) return true;
            return false;
        }             
     

        /// <summary>
        /// Returns a unit draw that the callers scale by sigma and shift by the mean. A user
        /// function is called with the number 1 and must return a real number.
        /// </summary>
        private double sample(int vidx) 
        {
            if (m_udist) {
                if (m_distfn[vidx] == null) return Efi.StatisticsExports.normal();
                NumVal nm = m_distfn[vidx].Apply1(new NumVal(1)) as NumVal;
                if (nm == null || nm.Data.ip != 0.0) AppException.Raise("function eval not pure real",5);
                return nm.Data.rp;
            }
            else return Efi.StatisticsExports.normal();
        }
        // public methods
        public MatVal Sample_()
        {
            if (m_G_num) return Sample1_special();
            MatVal sar = new MatVal(m_nvars);
            object[] ar = new object[]{sar};
            // The same vector sar is overwritten in place before each call to the function, rather
            // than a new vector being built per sample.
            for (int s=0; s<m_nsamples; s++) {
                int d = 0;
                while (d < m_nvars) {
                    double rval = m_nomvalsd[d] + m_sigma[d]*(sample(d));
                    // A rejected draw leaves d unchanged, so the same variable is drawn again
                    // until it lies inside its limits.
                    if (clip(d,rval)) continue;
                    sar.m_rarr[d] = rval;
                    m_T[s+1,d] = rval;
                    d++;
                } 
                // Any AppException from the call, including the non-real check just below, is
                // re-raised as a single "function error".
                try {
                    NumVal vx = m_G.Apply(ar) as NumVal;
                    if (vx == null || vx.Data.ip != 0.0) AppException.Raise("function eval not pure real",1);
                    m_T[s+1,m_nvars] = vx;
                } catch (AppException ) {AppException.Raise("function error",1);}
            }
            return m_T;
        }

        /// <summary>
        /// Same sampling as Sample_ for one variable, but the draw is passed as a scalar held in
        /// one NumVal that is updated for each sample.
        /// </summary>
        public MatVal Sample1_special()
        {
            NumVal nv = new NumVal();
            object[] arr=new object[] {nv};
            int s = 0; 
            while (s < m_nsamples) {
                double rval = m_nomvalsd[0] + m_sigma[0]*(sample(0));
                // s only advances after an accepted draw, so exactly m_nsamples rows are filled.
                if (clip(0,rval)) continue;
                nv.Data.rp = rval; m_T[s+1,0] = rval;
                try {
                    NumVal vx=m_G.Apply(arr) as NumVal;
                    if (vx == null || vx.Data.ip != 0.0) AppException.Raise("function eval not pure real",1);
                    m_T[s+1,m_nvars] = vx;
                } catch (AppException ) {AppException.Raise("function error",1);}
                s++;
            }
            return m_T;
        }

        /// <summary>
        /// Probes G at the mean. The flag ends true only when the vector call throws or returns a
        /// non-number and the scalar call returns a number; a function that accepts both forms
        /// keeps the vector form.
        /// </summary>
        private void set1DFnArgType()
        {
            try {
                MatVal mc=new MatVal(1);mc.m_rarr[0] = m_nomvalsd[0];
                object[] ar=new object[] {mc};
                if (!(m_G.Apply(ar) is NumVal)) m_G_num = true;
            } catch (AppException) {m_G_num = true;}

            try {
                NumVal nvl = new NumVal(m_nomvalsd[0]);
                object[] ar=new object[] {nvl};
                if (!(m_G.Apply(ar) is NumVal)) m_G_num = false;
            } catch (AppException) {m_G_num = false;}
        }
    }   
}
