using Lorrevex;
using Mpl.Run;

/// <summary>
/// The user's derivative (or load, score, Jacobian) function as the solvers call it: x and the
/// state vector, the worksheet function's value back.
/// </summary>
internal unsafe delegate object DiffEqDelegate(double x, double* y);

/// <summary>
/// A boundary-condition function of numol at time t: fills the left and right values of the
/// Dirichlet (or Neumann) rows, in the order of the bc_func matrix.
/// </summary>
internal unsafe delegate void bc_delegate(double t, double* left, double* right);

internal partial class DiffEqFunc
{
    /// <summary>
    /// Copies the m_siz bytes of y into the vector that the function gets (m_vec is m_mat's
    /// array), sets the scalar argument to x and calls the function with (x, y).
    /// </summary>
    private unsafe object Invoke(double x, double* y)
    {
        fixed (double* v = m_vec)
        {
            System.Buffer.MemoryCopy(y, v, m_siz, m_siz);
        }
        m_num.Data.rp = x;
        object result = m_f.Call(m_num, m_mat);
        System.GC.KeepAlive(this);
        return result;
    }
}

internal partial class eval_bc
{
    /// <summary>
    /// Calls both boundary functions at time t and copies their columns into left and right. The
    /// first result of each side is checked for units once.
    /// </summary>
    private unsafe void eval(double t, double* left, double* right, bool neumann)
    {
        m_arg1.Data.rp = t;
        MatVal l = m_bfunc_left.Call(m_arg1, m_arg2) as MatVal;
        MatVal r = m_bfunc_right.Call(m_arg1, m_arg2) as MatVal;
        if (m_len < 0)
        {
            m_len = l == null ? 0 : l.Rows;
        }
        for (int i = 0; l != null && i < l.Rows; i++)
        {
            left[i] = l.m_rarr[l.m_offset + i];
        }
        for (int i = 0; r != null && i < r.Rows; i++)
        {
            right[i] = r.m_rarr[r.m_offset + i];
        }
    }

    private unsafe void eval_dirichlet_bc(double t, double* left, double* right)
    {
        eval(t, left, right, false);
    }

    private unsafe void eval_neumann_bc(double t, double* left, double* right)
    {
        eval(t, left, right, true);
    }
}
