/*
 * Turns a coded design table into one labelled with real factor values, where each run's level
 * index per factor picks a value from that factor's row of label and level values. The table m_A
 * has a header row and two leading columns, so factors sit in columns 2 onward and runs in rows 1
 * onward. check_units validates the value rows before coded2Real writes into the result.
 */
using System;
using Lorrevex;
using Mpl.Run;

namespace DOE
{
    class DoeLabel : DoeAnlyz
    {
        public DoeLabel(MatVal A)
        {
            m_A = A;
            m_nfacts = A.Cols - 2;
            m_nruns = A.Rows - 1;
            setupMainFactors(false);
        }
        public MatVal coded2Real(MatVal Vals)
        {
            check_units(Vals);
            MatVal B = new MatVal(m_A);
            
            if (m_nfacts > Vals.Rows)
                AppException.Raise("missing factor label", 2);
            for (int f = 0; f < m_nfacts; f++)
            {
                FactorInfo finfo = (FactorInfo)m_factorInfo.GetValue(f);
                StrVal lbl = Vals[f, 0] as StrVal;
                if (lbl == null)
                    AppException.Raise("factor label must be a string", 2);
                B[0, f + 2] = lbl;
                
                for (int r = 0; r < m_nruns; r++)
                {
                    // Row f of Vals is the label followed by one value per level, so level index
                    // lv reads column lv+1; a run at level 1 takes Vals[f, 2].
                    int lv = finfo.m_runlev[r];
                    if (lv + 1 >= Vals.Cols)
                        AppException.Raise("missing level value", 2);

                    object v = Vals[f, lv + 1];
                    NumVal nv = v as NumVal;
                    if (nv != null)
                    {
                        // A numeric value counts as missing when either its real or its imaginary
                        // part is NaN.
                        if (Double.IsNaN(nv.Data.rp) || Double.IsNaN(nv.Data.ip))
                            AppException.Raise("missing or invalid level value", 2);
                    }
                    else
                    {
                        if (!(v is StrVal))
                            AppException.Raise("invalid level value", 2);
                    }
                    B[r + 1, f + 2] = v;
                }
            }
            return B;
        }

        void check_units(MatVal Vals)
        {
            if (m_nfacts > Vals.Rows)
                AppException.Raise("missing factor label", 2);
            for (int f = 0; f < m_nfacts; f++)
            {
                FactorInfo finfo = (FactorInfo)m_factorInfo.GetValue(f);
                Dim dim = null;

                if (Vals.Cols <= finfo.m_nlevels)
                    AppException.Raise("missing level value", 2);

                for (int l = 0; l < finfo.m_nlevels; l++)
                {
                    object v = Vals[f, l + 1];
                    NumVal nv = v as NumVal;

                    // Numeric levels of one factor must share units: the first level's unit is
                    // kept, and each later numeric level is compared with it through Dim.Eq.
                    if (nv != null)
                    {
                        if (l == 0)
                            dim = nv.m_dim;
                        else
                            Dim.Eq(dim, nv.m_dim);
                    }
                    else
                    {
                        if (!(v is StrVal))
                            AppException.Raise("invalid level value", 2);
                    }
                }
            }
        }
    }
}
