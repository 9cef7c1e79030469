/*
 * Runs a Monte Carlo propagation in which each of m_nsamples draws gives every input variable a
 * random value around its mean, evaluates G on those values and records inputs and output in a
 * table. The main constructor reads a matrix of labels, means and standard deviations and builds
 * the table header. The other constructors add clipping limits through readLimits and per-variable
 * distribution functions through readDists. Sample_ draws standardized deviates with sample,
 * rejects out-of-limit draws with clip and returns the filled table m_T.
 */
using System;
using Lorrevex;
using Mpl;
using Mpl.Run;
using Elveno;

namespace DOE
{
    public class MonteCarlo
    {
        Function m_G;
        int m_nvars;
        int m_nsamples;
        /// <summary>
        /// These are the values passed to G, and Sample_ overwrites their real parts with each
        /// draw, so afterwards they hold the last sample while m_nomvalsd keeps the means.
        /// </summary>
        NumVal[] m_nomvals;
        double[] m_nomvalsd;
        double[] m_lo;
        double[] m_hi;
        bool m_udist;
        bool m_clip;
        /// <summary>
        /// Argument positions (4 or 5) reported with errors about the limits and distribution
        /// inputs; they follow the order in which those inputs were given.
        /// </summary>
        uint m_LArgNo;
        uint m_DArgNo;

        double[] m_sigma;
        Function[] m_distfn;
        MatVal m_T;

        public MonteCarlo(Function G, int nsamples, MatVal vals)
        {
            m_clip = false;
            m_udist = false;
            m_LArgNo = 0;
            m_DArgNo = 0;

            m_G = G;
            m_nvars = vals.Rows;
            m_nsamples = nsamples;
            // G must take exactly one argument per row of vals, checked through its Purity.
            if (G.Purity != m_nvars)
                AppException.Raise("Wrong number of Arguments", 1);

            m_nomvals = new NumVal[m_nvars];
            m_nomvalsd = new Double[m_nvars];
            m_sigma = new Double[m_nvars];

            for (int i = 0; i < m_nvars; i++)
            {
                StrVal lbl = vals[i, 0] as StrVal;
                NumVal nv;

                // A label may be a string or an integer number; anything else raises.
                if (lbl == null)
                {
                    nv = vals[i, 0] as NumVal;
                    if (nv == null || nv.IsInt == 0)
                        AppException.Raise("invalid label", 3);
                }

                nv = vals[i, 1] as NumVal;
                if (nv == null || nv.Data.ip != 0)
                    AppException.Raise("mean must be real", 3);
                m_nomvals[i] = new NumVal(nv, nv.m_dim);
                m_nomvalsd[i] = nv.Data.rp;

                NumVal stdev = vals[i, 2] as NumVal;
                if (stdev == null || stdev.Data.ip != 0)
                    AppException.Raise("stdev must be real", 3);
                if (stdev.Data.rp < 0)
                    AppException.Raise("stdev must be non-negative", 3);
                if (!Dim.Eq_b(stdev.m_dim, nv.m_dim))
                    AppException.Raise("inconsistent units", 3);

                m_sigma[i] = stdev.Data.rp;
            }

            // Output table: row 0 holds the variable labels and "Output", and rows 1 to m_nsamples
            // hold each draw with the function value in the last column.
            m_T = new MatVal(m_nsamples + 1, m_nvars + 1);
            m_T.m_dim = Dim.identity;
            for (int r = 0; r < m_nvars; r++)
                m_T[0, r] = vals[r,0];

            m_T[0, m_nvars] = new StrVal("Output");
        }

        public MonteCarlo(Function G, int nsamples, MatVal vals, MatVal opt1)
            : this(G, nsamples, vals)
        {
            if (opt1.Rows != m_nvars)
                AppException.Raise("argument dimension mismatch", 4);

            // A single option is told apart by its width: two columns are lower and upper limits,
            // and one column is distribution functions.
            if (opt1.Cols == 2)
            {
                m_LArgNo = 4;
                readLimits(opt1);                
            }
            else if (opt1.Cols == 1)
            {
                m_DArgNo = 4;
                readDists(opt1);
            }
            else
                AppException.Raise("invalid argument", 4);
        }

        public MonteCarlo(Function G, int nsamples, MatVal vals, MatVal opt1, MatVal opt2)
            : this(G, nsamples, vals)
        {
            if (opt1.Rows != m_nvars)
                AppException.Raise("argument dimension mismatch", 4);

            if (opt2.Rows != m_nvars)
                AppException.Raise("argument dimension mismatch", 5);

            // With two options either order is accepted, and the argument numbers follow their
            // actual positions.
            if (opt1.Cols == 2 && opt2.Cols == 1)
            {
                m_LArgNo = 4;
                m_DArgNo = 5;
                readLimits(opt1);
                readDists(opt2);
            }
            else if (opt1.Cols == 1 && opt2.Cols == 2)
            {
                m_LArgNo = 5;
                m_DArgNo = 4;
                readLimits(opt2);
                readDists(opt1);
            }else
                AppException.Raise("invalid argument");
        }

        void readLimits(MatVal limits)
        {
            m_clip = true;
            m_hi = new Double[m_nvars];
            m_lo = new Double[m_nvars];
            NumVal nv = null;

            for (int i = 0; i < m_nvars; i++)
            {
                nv = limits[i, 0] as NumVal;
                if (nv == null)
                    AppException.Raise("must be real matrix", m_LArgNo);
                // A NaN limit leaves that side open; any other limit must match the mean's units
                // and lie strictly on its side of the mean, so for mean 10 a lower limit of 10
                // raises.
                if (!Double.IsNaN(nv.Data.rp))
                {
                    if (!Dim.Eq_b(nv.m_dim, m_nomvals[i].m_dim))
                        AppException.Raise("inconsistent units", m_LArgNo);
                    if (nv.Data.rp >= m_nomvalsd[i])
                        AppException.Raise("lower limit must be smaller than mean", m_LArgNo);
                }
                m_lo[i] = nv.Data.rp;

                nv = limits[i, 1] as NumVal;
                if (nv == null)
                    AppException.Raise("must be real matrix", m_LArgNo);
                if (!Double.IsNaN(nv.Data.rp))
                {
                    if (!Dim.Eq_b(nv.m_dim, m_nomvals[i].m_dim))
                        AppException.Raise("inconsistent units", m_LArgNo);
                    if (nv.Data.rp <= m_nomvalsd[i])
                        AppException.Raise("upper limit must be greater than mean", m_LArgNo);
                }
                m_hi[i] = nv.Data.rp;
            }
        }

        void readDists(MatVal D)
        {
            m_udist = true;
            m_distfn = new Function[m_nvars];
            for (int i = 0; i < m_nvars; i++)
            {
                m_distfn[i] = D[i] as Function;
                if (m_distfn[i] == null)
                {
                    NumVal nv = D[i, 0] as NumVal;
                    // An entry that is not a function must be a NaN number, which makes that
                    // variable fall back to the normal draw in sample.
                    if (nv == null || !Double.IsNaN(nv.Data.rp))
                        AppException.Raise("must be vector of functions", m_DArgNo);
                }
                else
                {
                    if (m_distfn[i].Purity != 1)
                        AppException.Raise("function must take one argument only", m_DArgNo);
                }
            }
        }

        /// <summary>
        /// Returns true when a draw lies outside an active limit; NaN limits, or no limits at all,
        /// never reject.
        /// </summary>
        bool clip(int vidx, double rval)
        {
            if (!m_clip)
                return false;
            if (!Double.IsNaN(m_lo[vidx]) && rval < m_lo[vidx])
                return true;
            if (!Double.IsNaN(m_hi[vidx]) && rval > m_hi[vidx])
                return true;
            return false;
        }

        double sample(int vidx)
        {
            if (m_udist)
            {
                if (m_distfn[vidx] == null)
                    return Efi.StatisticsExports.normal();
                else
                {
                    // The distribution function is called with the number 1 and must return a real
                    // number, which is used as the standardized deviate.
                    NumVal res = m_distfn[vidx].Apply1(new NumVal(1)) as NumVal;
                    if (res == null || res.Data.ip != 0)
                        AppException.Raise("function eval not pure real", m_DArgNo);
                    return res.Data.rp;
                }
            }
            return Efi.StatisticsExports.normal();
        }

        public MatVal Sample_()
        {
            for (int i = 0; i < m_nsamples; i++)
            {
                for(int var=0; var < m_nvars; var++)
                do
                {
                    // The deviate is scaled and shifted: mean 10, sigma 2 and deviate 0.5 give 11,
                    // and if 11 exceeds an upper limit of 10.5, continue repeats the do-while and
                    // draws again.
                    double rv = m_nomvalsd[var] + m_sigma[var] * sample(var);
                    if (clip(var, rv))
                        continue;
                    m_nomvals[var].Data.rp = rv;
                    m_T[i + 1, var] = new NumVal(rv, 0.0, m_nomvals[var].m_dim);
                    break;
                }while(true);

                // Any AppException during evaluation, including the non-real check just below,
                // becomes either bad_dimension when its message mentions that, or a general
                // function error.
                try
                {
                    NumVal res = m_G.Apply(m_nomvals) as NumVal;
                    if (res == null || res.Data.ip != 0)
                        AppException.Raise("function eval not pure real", 1);

                    m_T[i + 1, m_nvars] = res;
                }
                catch (AppException e)
                {
                    if(e.Message.Contains("bad_dimension"))
                        AppException.Raise("bad_dimension", 1);
                    else
                        AppException.Raise("function error", 1);
                }
            }
            return m_T;
        }
    }


}
