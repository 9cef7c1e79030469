/// <summary>
/// The callbacks the factory hands out (the other half of the class): the values of the ma basis
/// functions at x, from the user's F(x). compute takes a scalar or a vector, compute_Real a scalar,
/// compute_Rvector a row and compute_Lvector a column; a null result means no error.
/// </summary>
internal partial class SvdFitFactory
{
    private unsafe sbyte* compute(double x, double* afunc, int ma)
    {
        return Fill(x, afunc, ma, true, true, true);
    }

    private unsafe sbyte* compute_Real(double x, double* afunc, int ma)
    {
        return Fill(x, afunc, ma, true, false, false);
    }

    private unsafe sbyte* compute_Rvector(double x, double* afunc, int ma)
    {
        return Fill(x, afunc, ma, false, true, false);
    }

    private unsafe sbyte* compute_Lvector(double x, double* afunc, int ma)
    {
        return Fill(x, afunc, ma, false, false, true);
    }

    private unsafe sbyte* Fill(double x, double* afunc, int ma, bool scalar, bool row, bool column)
    {
        m_arg.Data.rp = x;
        object r = m_f(m_arg);
        Lorrevex.NumVal num = r as Lorrevex.NumVal;
        if (scalar && num != null && ma == 1 && num.Data.ip == 0d)
        {
            afunc[0] = num.Data.rp;
            return null;
        }
        Lorrevex.MatVal m = r as Lorrevex.MatVal;
        if (m == null || !m.IsRealMatrix || m.Rows * m.Cols != ma || !(column && m.Cols == 1 || row && m.Rows == 1))
        {
            Module1.RaiseError("function value mismatch", 3L);
        }
        for (int i = 0; i < ma; i++)
        {
            afunc[i] = m.m_rarr[m.m_offset + (m.Cols == 1 ? i : i * m.Anr)];
        }
        System.GC.KeepAlive(this);
        return null;
    }
}
