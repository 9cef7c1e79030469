/// <summary>
/// The callbacks the factory hands out (the other half of the class): the user's F(x, a) for one x
/// and parameter set. F gives the model value followed by its derivatives by each parameter, or the
/// value alone, in which case the derivatives are forward differences.
/// </summary>
internal partial class MarquardtFitFactory
{
    private unsafe void mat_parameter(double x, double* a, double* y, double* dyda, int na)
    {
        for (int i = 0; i < na; i++)
        {
            m_arr[i] = a[i];
        }
        Evaluate(x, y, dyda, na, () => m_f.Call(m_arg, m_mat), i => m_arr[i], (i, v) => m_arr[i] = v);
    }

    private unsafe void num_parameter(double x, double* a, double* y, double* dyda, int na)
    {
        m_num.Data.rp = a[0];
        Evaluate(x, y, dyda, na, () => m_f.Call(m_arg, m_num), i => m_num.Data.rp, (i, v) => m_num.Data.rp = v);
    }

    private unsafe void Evaluate(double x, double* y, double* dyda, int na, System.Func<object> call, System.Func<int, double> get, System.Action<int, double> set)
    {
        m_arg.Data.rp = x;
        object r = call();
        Lorrevex.MatVal m = r as Lorrevex.MatVal;
        if (m != null && m.IsRealMatrix && m.Rows == na + 1 && m.Cols == 1)
        {
            *y = m.get_real(0);
            for (int i = 0; i < na; i++)
            {
                dyda[i] = m.get_real(i + 1);
            }
            return;
        }
        Lorrevex.NumVal num = r as Lorrevex.NumVal;
        if (num == null || num.Data.ip != 0d)
        {
            Module1.RaiseError("function value mismatch", 4L);
        }
        *y = num.Data.rp;
        for (int i = 0; i < na; i++)
        {
            double p = get(i), h = 1e-7 * System.Math.Max(1.0, System.Math.Abs(p));
            set(i, p + h);
            dyda[i] = (((Lorrevex.NumVal)call()).Data.rp - *y) / h;
            set(i, p);
        }
        System.GC.KeepAlive(this);
    }
}
