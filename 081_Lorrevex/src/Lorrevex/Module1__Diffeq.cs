/*
 * Connects the expression runtime's differential-equation entry points to the Module1 solvers. The
 * DiffEq entry points sort optional trailing arguments into the Jacobian-function slot and the
 * data slots that each solver takes, then forward them with a fixed algorithm choice. pdeinterp
 * reads values off a solution grid, and the numol helpers decode a string-labelled boundary table.
 * DiffEqBase holds the user functions and rebuilds their pointer-taking delegates each time a
 * dimension count is assigned, so units stored by setDimentions must be in place before that
 * assignment.
 */
using Lorrevex;
using Mpl.Run;
using Dbg = System.Diagnostics.Debug;
using Efi;

namespace Lorrevex
{
    /// <summary>
    /// Holds one dimension so that dv can re-tag a value with it; the cast in dv throws
    /// InvalidCastException when v is not a DimVal.
    /// </summary>
    internal struct EnforceOrder
    {
        public Dim m_d;
        public EnforceOrder(Dim d)
        {
            m_d = d;
        }
        public DimVal dv(object v)
        {
            return ((DimVal)v).dv(m_d);
        }
    }

}

internal class DiffEqBase
{
    public enum FuncEnum
    {
        STIFF, STIFBS, BSSTEP, RKQS, SHOOT, SHOOTF
    }

    /// <summary>
    /// User functions captured at construction. Each has a matching delegate below that is built
    /// only when the count its shape depends on is assigned, so a delegate is null until then.
    /// </summary>
    private Function m_DerivsFunction;
    private Function m_JacobnFunction;
    private Function m_LoadFunction;
    private Function m_Load1Function;
    private Function m_Load2Function;
    private Function m_ScoreFunction;
    private DiffEqDelegate m_DerivsDelegate;
    private DiffEqDelegate m_JacobnDelegate;
    private DiffEqDelegate m_LoadDelegate;
    private DiffEqDelegate m_Load1Delegate;
    private DiffEqDelegate m_Load2Delegate;
    private DiffEqDelegate m_ScoreDelegate;
    /// <summary>
    /// Backing stores for the count properties; the constructor sets each to -1, which marks a
    /// count not yet assigned.
    /// </summary>
    private int mm_NvarDims;
    private int mm_N1Dims;
    private int mm_N2Dims;
    private int m_ScoreReturnDims;
    private int m_nvar;
    private double m_x1;
    private double m_x2;
    /// <summary>
    /// Units passed to the derivative wrapper. They are read only when m_NvarDims is assigned, so
    /// setDimentions has to run first for them to take effect.
    /// </summary>
    private Dim m_dim1;
    private Dim m_dim2;
    public int error_param_no;

    private void init_dims()
    {
        m_dim1 = null;
        m_dim2 = null;
    }

    /// <summary>
    /// Assigning a count rebuilds the derivative, Jacobian and score delegates for that many
    /// variables. Only the derivative wrapper receives m_dim1 and m_dim2, and a null function
    /// leaves its delegate unchanged.
    /// </summary>
    private int m_NvarDims
    {
        get
        {
            return mm_NvarDims;
        }

        set
        {
            mm_NvarDims = value;
            if (m_DerivsFunction is Function f0)
            {
                m_DerivsDelegate = DiffEqFunc.Delegate_dim(f0, value, m_dim1, m_dim2);
            }
            if (m_JacobnFunction is Function f1)
            {
                m_JacobnDelegate = DiffEqFunc.Delegate(f1, value);
            }
            if (m_ScoreFunction is Function f2)
            {
                m_ScoreDelegate = DiffEqFunc.Delegate(f2, value);
            }
            System.GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// This count sizes only the m_Load2Function wrapper.
    /// </summary>
    private int m_N1Dims
    {
        get
        {
            return mm_N1Dims;
        }

        set
        {
            mm_N1Dims = value;
            if (m_Load2Function is Function f)
            {
                m_Load2Delegate = DiffEqFunc.Delegate(f, value);
            }

            System.GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// This count sizes both the m_LoadFunction and m_Load1Function wrappers; findNvar calls the
    /// first one, so this must be assigned before findNvar runs.
    /// </summary>
    private int m_N2Dims
    {
        get
        {
            return mm_N2Dims;
        }

        set
        {
            mm_N2Dims = value;
            if (m_LoadFunction is Function f0)
            {
                m_LoadDelegate = DiffEqFunc.Delegate(f0, value);
            }
            if (m_Load1Function is Function f1)
            {
                m_Load1Delegate = DiffEqFunc.Delegate(f1, value);
            }
            System.GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Stores the functions without wrapping them; -1 in every count and bound is the unset marker.
    /// </summary>
    public DiffEqBase(Function DerivsFunction, Function JacobnFunction, Function LoadFunction, Function Load1Function, Function Load2Function, Function ScoreFunction)
    {
        m_DerivsFunction = DerivsFunction;
        m_JacobnFunction = JacobnFunction;
        m_LoadFunction = LoadFunction;
        m_Load1Function = Load1Function;
        m_Load2Function = Load2Function;
        m_ScoreFunction = ScoreFunction;
        mm_NvarDims = -1;
        mm_N1Dims = -1;
        mm_N2Dims = -1;
        m_ScoreReturnDims = -1;
        m_nvar = -1;
        m_x1 = -1.0;
        m_x2 = -1.0;
        error_param_no = 0;
        m_dim1 = null;
        m_dim2 = null;
    }

    /// <summary>
    /// When x1 and x2 hold the same Dim object, it is used directly; otherwise Dim.Eq reconciles
    /// the two. The column units are then taken from column 0 of y's own descriptor.
    /// </summary>
    public MatDim CheckDimensions(NumVal x1, NumVal x2, MatVal y)
    {
        Dim dim1 = x2.m_dim;
        Dim lhs = x1.m_dim;
        Dim dim2;
        if (lhs == dim1)
        {
            dim2 = lhs;
        }
        else
        {
            dim2 = Dim.Eq(lhs, dim1, 3U);
        }

        MatDim matDim0 = MatDim.make(y);
        MatDim result = MatDim.makeColDimension(dim2, matDim0.ColDimensionArray(0), 0);
        System.GC.KeepAlive(this);
        return result;
    }

    /// <summary>
    /// Scalar-y variant: the second part of the descriptor is y's unit multiplied by the
    /// independent-variable unit instead of being read from a matrix.
    /// </summary>
    public MatDim CheckDimensions(NumVal x1, NumVal x2, NumVal y)
    {
        Dim dim1 = x2.m_dim;
        Dim lhs = x1.m_dim;
        Dim dim2;
        if (lhs == dim1)
        {
            dim2 = lhs;
        }
        else
        {
            dim2 = Dim.Eq(lhs, dim1, 3U);
        }

        MatDim result = MatDim.makeColDimension(dim2, Dim.Mult(y.m_dim, dim2), 0);
        System.GC.KeepAlive(this);
        return result;
    }

    /// <summary>
    /// Finds the system size by calling the load delegate once with A_1 and A_2. A scalar result
    /// means one variable, and a matrix result means one variable per row, so a 4-by-1 result sets
    /// A_3 to 4. Any other result raises and leaves A_3 untouched.
    /// </summary>
    unsafe public void findNvar(EfiCallContext* A_0, double A_1, double* A_2, ref int A_3)
    {
        object arg = m_LoadDelegate(A_1, A_2);
        if (arg is NumVal)
        {
            A_3 = 1;
        }
        else
        {
            MatVal mat = arg as MatVal;
            if (mat == null)
            {
                Module1.RaiseError("nvar finder failed", ulong.MaxValue);
                return;
            }

            A_3 = mat.Rows;
        }

        System.GC.KeepAlive(this);
    }

    /// <summary>
    /// Only records the units; no delegate is rebuilt here.
    /// </summary>
    public void setDimentions(Dim dim1, Dim dim2)
    {
        m_dim1 = dim1;
        m_dim2 = dim2;
    }
}

namespace Efi
{
    public partial struct DiffEq
    {
        /// <summary>
        /// Requires dfdt_func to be a Function, then forwards to Module1.statespace with
        /// ODEPACK_MAX_ORDER_ALGO. A jacobian_func needs a cond_func as well, and both must be
        /// Functions. A cond_func passed without a jacobian_func is ignored, and both then go
        /// through as null.
        /// </summary>
        public static object stateSpace(double uu, object A_0, object A_1, object A_2, object tt, object dfdt_func, object jacobian_func, object cond_func)
        {
            if (dfdt_func == null)
            {
                Module1.RaiseError("must be function", 5UL);
            }
            if ((dfdt_func as Function) == null)
            {
                Module1.RaiseError("must be function", 5UL);
            }
            Function jfunc = null;
            Function cfunc = null;
            if (jacobian_func != null)
            {
                // A Jacobian given without a condition function is reported as too few arguments.
                if (cond_func == null)
                {
                    Module1.RaiseError(string.Format("too_few_arguments\t7\t{0}", 6), ulong.MaxValue);
                }

                if (cond_func != null)
                {
                    jfunc = jacobian_func as Function;
                    if (jfunc == null)
                    {
                        Module1.RaiseError("must be function", 6UL);
                    }

                    cfunc = cond_func as Function;
                    if (cfunc == null)
                    {
                        Module1.RaiseError("must be function", 7UL);
                    }
                }
            }

            return Module1.statespace(uu, A_0, A_1, A_2, tt, dfdt_func as Function, jfunc, cfunc, ODEPACK_ALGO.ODEPACK_MAX_ORDER_ALGO);
        }

        /// <summary>
        /// Maps the optional arguments onto radau5J's function slot and its two data slots, named
        /// jacobian and derivs here. With all three given, they fill the slots in order. With only
        /// jacobian_func given, a Function becomes jfunc, a square real matrix goes to jacobian,
        /// and any other value goes to derivs.
        /// </summary>
        public static object radau5(object uu, object A_0, object A_1, object A_2, Function derivs_func, object jacobian_func, object mass_matrix_m, object jacobian_band_ml_mu)
        {
            Function jfunc = null;
            object derivs;
            object jacobian = null;
            derivs = null;
            MatVal mat = null;
            if (jacobian_band_ml_mu != null)
            {
                jfunc = jacobian_func as Function;
                jacobian = mass_matrix_m;
                derivs = jacobian_band_ml_mu;
            }
            else if (mass_matrix_m != null)
            {
                jfunc = jacobian_func as Function;
                if (jfunc != null)
                {
                    // This branch covers a Function Jacobian plus a third argument: a 3-by-3 real
                    // matrix goes to the jacobian slot, while a 1-by-2 matrix fails the square
                    // test and goes to derivs. When jacobian_func is not a Function, it goes to
                    // jacobian and the third argument to derivs.
                    if (Module1.TryGetRealMatrix(mass_matrix_m, ref mat) && (mat.Rows == mat.Cols))
                    {
                        jacobian = mass_matrix_m;
                    }
                    else
                    {
                        derivs = mass_matrix_m;
                    }
                }
                else
                {
                    jacobian = jacobian_func;
                    derivs = mass_matrix_m;
                }
            }
            else if (jacobian_func != null)
            {
                jfunc = jacobian_func as Function;
                if (jfunc == null)
                {
                    if (Module1.TryGetRealMatrix(jacobian_func, ref mat) && (mat.Rows == mat.Cols))
                    {
                        jacobian = jacobian_func;
                    }
                    else
                    {
                        derivs = jacobian_func;
                    }
                }
            }

            return Module1.radau5J(uu, A_0, A_1, A_2, derivs_func, jfunc, jacobian, derivs);
        }

        /// <summary>
        /// Wraps A_0 in a NumVal, which is never null after new, and applies the same
        /// Function-or-data test as dlsoda. The wrapped number is passed in odepack's data slot
        /// unless it is a Function. LSODA is selected.
        /// </summary>
        public static object _dlsoda(double A_0, object A_1, object A_2, object A_3, object A_4, Function A_5)
        {
            Function jfunc;
            object jacobian = new NumVal(A_0);
            jfunc = null;
            object derivs = null;
            if (jacobian != null)
            {
                jfunc = jacobian as Function;
                if (jfunc == null)
                {
                    derivs = jacobian;
                }
            }

            return Module1.odepack(A_1, A_2, A_3, A_4, A_5, jfunc, derivs, ODEPACK_ALGO.LSODA);
        }

        /// <summary>
        /// Forwards with no Jacobian function and with A_5 in the data slot, selecting LSODE_ADAMS.
        /// </summary>
        public static object adams(object A_0, object A_1, object A_2, object A_3, Function A_4, object A_5)
        {
            return Module1.odepack(A_0, A_1, A_2, A_3, A_4, null, A_5, ODEPACK_ALGO.LSODE_ADAMS);
        }

        /// <summary>
        /// When jacobian_full_or_band is given, jacobian_func becomes the Jacobian function (null
        /// if it is not a Function) and the last argument becomes the data. When only jacobian_func
        /// is given, a Function fills jfunc and any other value moves to the data slot, so matrix
        /// data may be passed in the second-to-last position.
        /// </summary>
        public static object dlsoda(object uu, object A_0, object A_1, object A_2, Function A_3, object jacobian_func, object jacobian_full_or_band)
        {
            Function jfunc = null;
            object jacobian = null;
            if (jacobian_full_or_band != null)
            {
                jfunc = jacobian_func as Function;
                jacobian = jacobian_full_or_band;
            }
            else if (jacobian_func != null)
            {
                jfunc = jacobian_func as Function;
                if (jfunc == null)
                {
                    jacobian = jacobian_func;
                }
            }

            return Module1.odepack(uu, A_0, A_1, A_2, A_3, jfunc, jacobian, ODEPACK_ALGO.LSODA);
        }

        /// <summary>
        /// Same argument sorting as dlsoda, but LSODE is selected.
        /// </summary>
        public static object dlsode(object uu, object A_0, object A_1, object A_2, Function A_3, object jacobian_func, object jacobian_full_or_band)
        {
            Function jfunc = null;
            object jacobian = null;
            if (jacobian_full_or_band != null)
            {
                jfunc = jacobian_func as Function;
                jacobian = jacobian_full_or_band;
            }
            else if (jacobian_func != null)
            {
                jfunc = jacobian_func as Function;
                if (jfunc == null)
                {
                    jacobian = jacobian_func;
                }
            }

            return Module1.odepack(uu, A_0, A_1, A_2, A_3, jfunc, jacobian, ODEPACK_ALGO.LSODE);
        }

        /// <summary>
        /// Passes null as the third function, the slot that odepackMJ fills.
        /// </summary>
        public static object odepackM(object A_0, object A_1, object A_2, object A_3, object A_4, Function A_5, Function A_6, object A_7)
        {
            return Module1.odepackmj(A_0, A_1, A_2, A_3, A_4, A_5, A_6, null, A_7);
        }

        public static object odepackMJ(object A_0, object A_1, object A_2, object A_3, object A_4, Function A_5, Function A_6, Function A_7, object A_8)
        {
            return Module1.odepackmj(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8);
        }

        /// <summary>
        /// Bilinear interpolation of grid at the point (A_5, A_6). Rows are spaced evenly from A_0
        /// to A_1, and columns from A_2 to A_3. A_5 must share A_0's unit and A_6 must share A_2's,
        /// and the result takes the grid's uniform unit.
        /// </summary>
        public static object pdeinterp(object A_0, object A_1, object A_2, object A_3, object A_4, object A_5, object A_6)
        {
            Dim dim_t = DimVal.DimOf(A_5);
            Dim.Eq(DimVal.DimOf(A_0), dim_t, 1U);
            Dim dim_u = DimVal.DimOf(A_6);
            Dim.Eq(DimVal.DimOf(A_2), dim_u, 2U);
            double tt = (A_5 as NumVal).Data.rp;
            double uu = (A_6 as NumVal).Data.rp;
            double t_start = (A_0 as NumVal).Data.rp;
            double t_end = (A_1 as NumVal).Data.rp;
            double u_start = (A_2 as NumVal).Data.rp;
            double u_end = (A_3 as NumVal).Data.rp;
            MatVal grid = A_4 as MatVal;
            // Example: 5 rows spanning 0 to 4 give row_steps 4 and t_step 1.
            int row_steps = grid.Rows - 1;
            int col_steps = grid.Cols - 1;
            double t_step = (t_end - t_start) / row_steps;
            double u_step = (u_end - u_start) / col_steps;

            double t_pos = (tt - t_start) / t_step;
            // The cast truncates, and the index is clamped to 0..steps-1 so that idx+1 is always a
            // valid row. The position itself is not clamped, so outside the span the fraction
            // leaves 0..1 and the edge cell extrapolates linearly. For example, tt=2.5 gives cell
            // 2 with fraction 0.5, and tt=5 gives cell 3 with fraction 2.
            int idx_t = (int)t_pos;
            int max_t = row_steps - 1;
            idx_t = idx_t < 0 ? 0 : (idx_t <= max_t ? idx_t : max_t);

            double u_pos = (uu - u_start) / u_step;
            int idx_u = (int)u_pos;
            int max_u = col_steps - 1;
            idx_u = idx_u < 0 ? 0 : (idx_u <= max_u ? idx_u : max_u);

            double frac_t = t_pos - idx_t;
            double frac_u = u_pos - idx_u;
            double rest_t = 1.0 - frac_t;
            double rest_u = 1.0 - frac_u;
            // Storage is column-major with stride Anr: entry (r, c) sits at m_offset + Anr*c + r,
            // so idx_t selects the row and idx_u selects the column.
            double[] data = grid.m_rarr;
            int col0 = grid.m_offset + grid.Anr * idx_u;
            int col1 = grid.m_offset + grid.Anr * (idx_u + 1);
            // Each corner is weighted by the area of the opposite sub-rectangle, and the four
            // weights always sum to 1.
            double value = data[col0 + idx_t] * (rest_t * rest_u)
                + data[col0 + idx_t + 1] * (rest_u * frac_t)
                + data[col1 + idx_t + 1] * (frac_u * frac_t)
                + data[col1 + idx_t] * (rest_t * frac_u);

            NumVal result = new NumVal(value);
            Dim dim0 = grid.UniformDimension;
            return result.dv(dim0);
        }

        /// <summary>
        /// Converts a table of at least three columns, with column 2 holding a string label, into a
        /// Rows-by-2 code matrix for columns 0 and 1. Each code starts at 1. A numeric entry
        /// labelled "D" becomes 2, one labelled "N" becomes 3, and one labelled "NA" stays 1; any
        /// other label raises an error. For example, row (0.5, 2.0, "N") yields (3, 3).
        /// </summary>
        public static MatVal numol_help1(object A_0)
        {
            int tmp12;
            MatVal MatVal0;
            MatVal MatVal1;
            string str;
            string msg = "invalid bc_func matrix";
            MatVal0 = null;
            Error.ab err = default;
            if (!Module1.TryGetMatrix(A_0, ref err, ref MatVal0))
            {
                Module1.RaiseError(msg, 9UL);
            }

            MatVal1 = MatVal0;
            if (MatVal0.Cols < 3)
            {
                Module1.RaiseError("invalid bc_func matrix", 9UL);
            }

            double[] tmp11 = new double[MatVal1.Rows * 2];
            tmp12 = 0;
            if (0 < MatVal1.Rows * 2)
            {
                do
                {
                    tmp11[tmp12] = 1.0;
                    tmp12 = tmp12 + 1;
                }
                while (tmp12 < MatVal1.Rows * 2);
            }

            MatVal MatVal2 = new MatVal(tmp11, null, MatVal1.Rows, 2);

            for (int tmp0 = 0; tmp0 < MatVal1.Rows; tmp0 = tmp0 + 1)
            {
                // A null string label raises an error and ends the scan, returning the codes
                // filled so far.
                str = ((DimVal)MatVal1.GetAt(tmp0, 2)).IsString;
                if (str == null)
                {
                    Module1.RaiseError("invalid bc_func matrix", 9UL);
                    break;
                }

                bool valid = true;
                for (int tmp3 = 0; tmp3 < 2; tmp3 = tmp3 + 1)
                {
                    if (Module1.is_num(MatVal1.GetAt(tmp0, tmp3)) != null)
                    {
                        // tmp12, the fill counter from above, is reused here as the column offset,
                        // which is safe because the fill loop has already finished.
                        tmp12 = MatVal2.Anr * tmp3;
                        int tmp4 = MatVal2.m_offset + (tmp12 + tmp0);
                        if (str.Equals("D"))
                        {
                            double[] tmp10 = MatVal2.m_rarr;
                            tmp10[tmp4] = tmp10[tmp4] + 1.0;
                        }
                        else if (str.Equals("N"))
                        {
                            double[] tmp9 = MatVal2.m_rarr;
                            tmp9[tmp4] = tmp9[tmp4] + 2.0;
                        }
                        else if (!str.Equals("NA"))
                        {
                            valid = false;
                            break;
                        }
                    }
                }

                if (!valid)
                {
                    Module1.RaiseError("invalid bc_func matrix", 9UL);
                    break;
                }
            }

            return MatVal2;
        }

        /// <summary>
        /// Collects the numeric entries of column A_0 from rows whose column-2 label equals A_1,
        /// packed in table order into a column vector. Matching rows with non-numeric entries are
        /// skipped. For example, labels D, N, D with column-0 values 1, 5, 3 and A_0=0, A_1="D"
        /// give [1; 3]. If nothing matches, an empty MatVal is returned.
        /// </summary>
        public static MatVal numol_help2(int A_0, string A_1, object A_2)
        {
            MatVal MatVal;
            NumVal tmp2;
            int tmp6;
            int tmp1;
            MatVal MatVal1;
            string str;
            double[] stuff;
            string text0 = "invalid bc_func matrix";
            MatVal1 = null;
            Error.ab err = default;
            if (!Module1.TryGetMatrix(A_2, ref err, ref MatVal1))
            {
                Module1.RaiseError(text0, 9UL);
            }

            MatVal = MatVal1;
            if (MatVal1.Cols < 3)
            {
                Module1.RaiseError("invalid bc_func matrix", 9UL);
            }

            // Sized for the case where every row matches; only the first tmp6 slots are filled.
            stuff = new double[MatVal.Rows];
            tmp6 = 0;
            for (tmp1 = 0; tmp1 < MatVal.Rows; tmp1 = tmp1 + 1)
            {
                str = ((DimVal)MatVal.GetAt(tmp1, 2)).IsString;
                if (str == null)
                {
                    Module1.RaiseError("invalid bc_func matrix", 9UL);
                    return new MatVal();
                }

                tmp2 = Module1.is_num(MatVal.GetAt(tmp1, A_0));
                if (str.Equals(A_1) && (tmp2 != null))
                {
                    stuff[tmp6] = tmp2.Data.rp;
                    tmp6 = tmp6 + 1;
                }
            }

            if (tmp6 != 0)
            {
                return new MatVal(stuff, null, tmp6, 1, MatVal.Rows);
            }

            return new MatVal();
        }
    }
}
