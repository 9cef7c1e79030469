/*
 * Adapters and unit checks that sit between user functions and the differential-equation solvers.
 * DiffEqFunc binds a Function to argument buffers sized for a variable count and exposes it as a
 * DiffEqDelegate, and eval_bc does the same for a pair of boundary functions as a bc_delegate.
 * PdeDims calls the initial-value function once to derive the units of x, t, the solution and its
 * first and second x-derivatives. Its Check methods then compare later results against those units
 * row by row.
 */
using Lorrevex;
using Mpl.Run;

internal partial class DiffEqFunc
{
    /// <summary>
    /// Reusable buffers: m_mat holds vcount values and m_vec is its backing array, m_num is a
    /// scalar, and m_siz is the byte length of vcount doubles.
    /// </summary>
    private Function m_f;
    private MatVal m_mat;
    private double[] m_vec;
    private NumVal m_num;
    private int m_siz;

    private DiffEqFunc(Function f, int vcount)
    {
        m_f = f;
        m_siz = vcount * 8;
        MatVal MatVal0 = new MatVal(vcount);
        m_mat = MatVal0;
        m_vec = MatVal0.m_rarr;
        m_num = new NumVal();
    }

    /// <summary>
    /// dim1 tags the scalar buffer and dim2 tags the vector buffer.
    /// </summary>
    private DiffEqFunc(Function f, int vcount, Dim dim1, Dim dim2)
        : this(f, vcount)
    {
        m_mat.m_dim = dim2;
        m_num.m_dim = dim1;
    }

    /// <summary>
    /// Each call creates a new instance, so every delegate owns its own buffers; DiffEqBase calls
    /// this again whenever a count changes.
    /// </summary>
    unsafe static public DiffEqDelegate Delegate(Function f, int vcount)
    {
        return new DiffEqDelegate(new DiffEqFunc(f, vcount).Invoke);
    }

    unsafe static public DiffEqDelegate Delegate_dim(Function f, int vcount, Dim dim1, Dim dim2)
    {
        return new DiffEqDelegate(new DiffEqFunc(f, vcount, dim1, dim2).Invoke);
    }
}

internal class PdeDims
{
    private Dim m_xdim;
    private Dim m_tdim;
    private MatDim m_udim;
    private MatDim m_uxdim;
    private MatDim m_uxxdim;
    private MatDim m_vdim;
    private int m_num_pde;
    private MatVal m_boundary_cond;

    /// <summary>
    /// Raises unless x is a scalar.
    /// </summary>
    private Dim get_dim(object x)
    {
        NumVal num = x as NumVal;
        if (num == null)
        {
            Module1.RaiseError("must be real", 0UL);
        }
        System.GC.KeepAlive(this);
        return num.m_dim;
    }

    /// <summary>
    /// Accepts a matrix, or a scalar wrapped as a 1-by-1 matrix, and raises on anything else.
    /// </summary>
    private MatDim get_matdim(object m)
    {
        MatVal stuff = m as MatVal;
        NumVal num;
        if (stuff == null)
        {
            num = m as NumVal;
            if (num != null)
            {
                stuff = MatVal.Singleton(num);
            }
            else
            {
                Module1.RaiseError("function value mismatch", 0UL);
            }
        }
        MatDim result = MatDim.make(stuff);
        System.GC.KeepAlive(this);
        return result;
    }

    /// <summary>
    /// Accepts only integer-valued scalars; after RaiseError, the fallthrough returns 0.
    /// </summary>
    private int to_int(object x)
    {
        NumVal num = x as NumVal;
        if (num != null && num.IsInt != 0)
        {
            int result = (int)num.Real;
            System.GC.KeepAlive(this);
            return result;
        }
        Module1.RaiseError("must be integer", ulong.MaxValue);
        return 0;
    }

    /// <summary>
    /// The x and t units come from left and start_time. The solution units come from calling
    /// pinit_func at left. The derivative units come from dividing that result once and then twice
    /// by 1.0 tagged with x's unit, so u in kelvin over x in metres gives K/m and K/m². m_vdim
    /// stays null unless oinit_vec is given.
    /// </summary>
    public PdeDims(object left, object right, object start_time, object end_time, Function pinit_func, object oinit_vec, int num_pde, object boundary_cond)
    {
        m_num_pde = num_pde;
        m_boundary_cond = boundary_cond as MatVal;
        Efi.Core.sub(right, left);
        Efi.Core.sub(end_time, start_time);
        m_xdim = get_dim(left);
        m_tdim = get_dim(start_time);
        object obj = pinit_func.DynCall(left);
        m_udim = get_matdim(obj);
        NumVal num = new NumVal(1.0);
        num.m_dim = m_xdim;
        object obj2 = Efi.Matrix.div(obj, num);
        m_uxdim = get_matdim(obj2);
        object obj3 = Efi.Matrix.div(obj2, num);
        m_uxxdim = get_matdim(obj3);
        if (oinit_vec != null)
        {
            m_vdim = get_matdim(oinit_vec);
        }
    }

    public Dim GetXDim()
    {
        return m_xdim;
    }

    public Dim GetTDim()
    {
        return m_tdim;
    }

    public MatDim GetUDim()
    {
        return m_udim;
    }

    public MatDim GetUXDim()
    {
        return m_uxdim;
    }

    public MatDim GetUXXDim()
    {
        return m_uxxdim;
    }

    public MatDim GetVDim()
    {
        return m_vdim;
    }

    /// <summary>
    /// Multiplying by one time unit means each checked row of m must carry u's unit divided by t's;
    /// only the first m_num_pde rows are compared.
    /// </summary>
    public void CheckReturn(MatVal m)
    {
        int idx;
        NumVal tmp0 = new NumVal(1.0);
        tmp0.m_dim = m_tdim;
        MatDim tmp1 = get_matdim(Efi.Matrix.mult(m, tmp0));

        for (idx = 0; idx < m_num_pde; idx = idx + 1)
        {
            Dim tmp2 = m_udim.dim(idx, 0);
            Dim.Eq(tmp1.dim(idx, 0), tmp2, 4294967295U);
        }
        System.GC.KeepAlive(this);
    }

    /// <summary>
    /// Each boundary-table row whose code in column col is 2 or 4 takes the next row of m, so m
    /// holds only those rows packed together. With codes 2, 3, 2, rows 0 and 1 of m are checked
    /// against u rows 0 and 2.
    /// </summary>
    public void CheckDirichlet(MatVal m, int col)
    {
        int idx;
        int idx_0 = 0;

        MatDim tmp1 = get_matdim(m);

        for (idx = 0; idx < m_boundary_cond.Rows; idx = idx + 1)
        {
            MatVal tmp2 = m_boundary_cond;
            int tmp3 = to_int(tmp2.mcd_get_2(idx, col));

            if ((tmp3 == 2) || (tmp3 == 4))
            {
                Dim tmp4 = m_udim.dim(idx, 0);
                int idx_1 = idx_0;
                idx_0++;
                Dim tmp6 = tmp1.dim(idx_1, 0);
                Dim.Eq(tmp4, tmp6, 4294967295U);
            }
        }
        System.GC.KeepAlive(this);
    }

    /// <summary>
    /// Uses the same packing for codes 3 or 4, but m is first multiplied by an x unit, so each
    /// entry must carry u's unit divided by x's.
    /// </summary>
    public void CheckNeumann(MatVal m, int col)
    {
        int idx;
        int idx_0 = 0;
        NumVal tmp0 = new NumVal(1.0);
        tmp0.m_dim = m_xdim;

        MatDim tmp1 = get_matdim(Efi.Matrix.mult(m, tmp0));

        for (idx = 0; idx < m_boundary_cond.Rows; idx = idx + 1)
        {
            MatVal tmp2 = m_boundary_cond;
            int tmp3 = to_int(tmp2.mcd_get_2(idx, col));

            if ((tmp3 == 3) || (tmp3 == 4))
            {
                Dim tmp4 = m_udim.dim(idx, 0);
                int idx_1 = idx_0;
                idx_0++;
                Dim tmp6 = tmp1.dim(idx_1, 0);
                Dim.Eq(tmp4, tmp6, 4294967295U);
            }
        }
        System.GC.KeepAlive(this);
    }
}

internal partial class eval_bc
{
    private Function m_bfunc_left;
    private Function m_bfunc_right;
    private NumVal m_arg1;
    private MatVal m_arg2;
    private double[] m_vec;
    private int m_len;
    private bool m_check_dirichlet_left;
    private bool m_check_dirichlet_right;
    private bool m_check_neumann_left;
    private bool m_check_neumann_right;

    /// <summary>
    /// All four check flags start true, and m_len starts at -1.
    /// </summary>
    private eval_bc(Function left, Function right)
    {
        m_bfunc_left = left;
        m_bfunc_right = right;
        m_len = -1;
        m_arg1 = new NumVal();
        m_check_dirichlet_left = true;
        m_check_dirichlet_right = true;
        m_check_neumann_left = true;
        m_check_neumann_right = true;
    }

    /// <summary>
    /// Each factory call binds a new instance, so no two delegates share argument buffers or flags.
    /// </summary>
    unsafe public static bc_delegate dirichlet(Function left, Function right)
    {
        return new bc_delegate(new eval_bc(left, right).eval_dirichlet_bc);
    }

    unsafe public static bc_delegate neumann(Function left, Function right)
    {
        return new bc_delegate(new eval_bc(left, right).eval_neumann_bc);
    }
}
