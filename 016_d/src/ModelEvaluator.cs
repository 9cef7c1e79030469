/*
 * Wraps an objective, its optional gradient and Hessian functions, a set of constraint functions
 * and initial guesses so that a numeric solver can evaluate them through raw double buffers. The
 * constructor only stores the inputs. init must run next: it checks the guesses, counts variables
 * and scalar constraint entries, decides whether complex values are in play (doubling every
 * count), builds the per-entry sense table and creates the thread-local buffers that every eval
 * method reads. Each eval call fetches its thread's DataTls, writes the solver's variables into
 * that thread's argument objects, calls the model functions and packs the results into the
 * solver's array. Most evaluation failures become a false return.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Efi;
using Lorrevex;
using Mpl.Run;

public partial class ModelEvaluator : IDisposable
{
	// Variables valid after Init:
	public int m_nvars;    // Number of variables

	/// <summary>
	/// Total scalar constraint entries across all constraint functions, doubled by init when
	/// complex values are used.
	/// </summary>
	public int m_nconstr;     // number of constraints
	public int m_uconstr;  // Number of constraint functions

	public bool m_useSpecialObjective;
	public bool m_purtubGuess;

	/// <summary>
	/// One sense byte per scalar constraint entry, in the same expanded order that m_nconstr
	/// counts; stays null when there are no constraint entries.
	/// </summary>
	private sbyte[] m_senses;

	private bool m_use_complex;
	private Function m_objective;
	private Function m_objgrad;
	private Function m_objhess;
	private Function[] m_constraints;

	// The varaible guesses:
	private object[] m_iguess;

	// The initialized variables:
	private int[] m_cnstrResLen_init;
	/// <summary>
	/// Constraint results at the initial guess, computed once in init and copied into each thread's
	/// buffers.
	/// </summary>
	private object[] m_cnVals_init;

	/// <summary>
	/// Created at the end of init, so any eval method called before init fails with a null
	/// reference.
	/// </summary>
	private ThreadLocal<DataTls> m_dataTls;


	public ModelEvaluator(Function objf, /* could be null */
		Function objgrad,
		Function objhess, /* could be null */
		Function[] contsr,
		object[] iguess)
	{
		m_nvars = 0;
		m_nconstr = 0;

		m_useSpecialObjective = false;
		m_purtubGuess = false;

		m_senses = null;

		
		m_objective = objf;
		m_objgrad = objgrad;
		m_objhess = objhess;
		m_constraints = contsr;
		m_iguess = iguess;

		// contsr is dereferenced here, so it must not be null; an empty array means there are no
		// constraints.
		m_uconstr = contsr.Length;
	}

    public void init(object[] sense)
    {
        int i, j;

        for (i = 0; i < m_iguess.Length; i++)
        {
            MatVal guessMat = m_iguess[i] as MatVal;
            // A MatVal guess passes only when IsScalarMatrix is true; any other guess must be a
            // NumVal, otherwise slvBadIguess is raised.
            if (guessMat != null ? !guessMat.IsScalarMatrix : !(m_iguess[i] is NumVal))
            {
                Module1.RaiseError("slvBadIguess", UInt64.MaxValue);
                break;
            }
        }

        // count all the variables
        for (i = 0; i < m_iguess.Length; i++)
        {
            // Each matrix guess contributes Rows*Cols variables and each scalar guess contributes
            // one; for example, a 2x3 matrix plus a scalar gives 7.
            MatVal mat = m_iguess[i] as MatVal;
            if (mat != null)
                m_nvars += mat.Rows * mat.Cols;
            else
                m_nvars++;
        }

        if (m_nvars == 0)
            Module1.RaiseError("slvNeedGuessValues", UInt64.MaxValue);

        // Count all the constraints
        m_cnVals_init = new object[m_constraints.Length];
        m_cnstrResLen_init = new int[m_constraints.Length];
        for (i = 0; i < m_constraints.Length; i++)
        {
            Function activeConstraint = m_constraints[i];
            // Each constraint is evaluated once at the initial guess to learn the shape of its
            // result.
            object constraintVals = ApplyFunction(activeConstraint, m_iguess);
            m_cnVals_init[i] = constraintVals;

            // Only accept Matrix or Scalar Constraints
            if (constraintVals is MatVal)
            {
                MatVal Mat = (MatVal)constraintVals;
                m_cnstrResLen_init[i] = Mat.Rows * Mat.Cols;
            }
            else if (constraintVals is NumVal)
            {
                m_cnstrResLen_init[i] = 1;
            }
            else
            {
                Module1.RaiseError("illegal constraint result", UInt64.MaxValue);
                break;
            }
            m_nconstr += m_cnstrResLen_init[i];
        }

        for (i = 0; i < m_iguess.Length; i++)
        {
            // Complex mode is switched on if any guess has an imaginary part; the loop stops at
            // the first one found.
            if (m_iguess[i] is MatVal)
            {
                m_use_complex = ((MatVal)m_iguess[i]).HasImag;
                if (m_use_complex) break;
            }
            else //m_iguess[i] is NumVal 
            {
                if (((NumVal)m_iguess[i]).Data.ip != 0)
                    m_use_complex = true;
            }

            if (m_use_complex) break;
        }

        if (!m_use_complex)
        {
            // Checked only when all the guesses are real: an imaginary part in any initial
            // constraint value also enables complex mode.
            for (i = 0; i < m_cnVals_init.Length; i++)
            {
                if (m_cnVals_init[i] is MatVal)
                {
                    m_use_complex = ((MatVal)m_cnVals_init[i]).HasImag;
                    if (m_use_complex) break;
                }
                else //m_cnVals_init[i] is NumVal 
                {
                    if (((NumVal)m_cnVals_init[i]).Data.ip != 0)
                        m_use_complex = true;
                }

                if (m_use_complex) break;
            }
        }


        // In complex mode the real and imaginary parts become separate solver entries, so the 7
        // variables of the earlier example become 14 and each constraint length doubles.
        if (m_use_complex)
        {
            m_nconstr *= 2;
            m_nvars *= 2;

            for (i = 0; i < m_constraints.Length; i++)
                m_cnstrResLen_init[i] *= 2;
        }

        int constrCount = m_nconstr;
        if (constrCount > 0)
        {
            m_senses = new sbyte[constrCount];
        }

        // jcttr first holds the number of solver entries per scalar value (1 for real, 2 for
        // complex), which is saved in cfg_incr; it is then reused as the write position in
        // m_senses.
        int jcttr = 0;
        if (m_use_complex)
        {
            jcttr = 2;
        }
        else
        {
            jcttr = 1;
        }
        // Use this count to figure the count for the solver to use:
        int cfg_incr = jcttr;

        jcttr = 0; // Index into extended constraint space

        // sense is indexed by constraint function, so it needs at least as many entries as there
        // are constraints, each one a DimVal.
        for (i = 0; i < m_cnVals_init.Length; i++)
        {
            string sense_str = ((DimVal)sense[i]).IsString;

            byte conChar = 0;
            if (sense_str != null)
            {
                if (sense_str.Equals("E")) conChar = (byte)'E';
                else if (sense_str.Equals("L")) conChar = (byte)'L';
                else if (sense_str.Equals("G")) conChar = (byte)'G';
                else
                {
                    Module1.RaiseError("slvIllegalConstraint", UInt64.MaxValue);
                    break;
                }
            }
            else
            {
                Module1.RaiseError("slvIllegalConstraint", UInt64.MaxValue);
                break;
            }

            // The function's sense letter is repeated for each of its solver entries; a 2x1
            // constraint marked L in complex mode fills four consecutive slots with L.
            MatVal nVal = m_cnVals_init[i] as MatVal;
            if (nVal != null)
            {
                for (j = 0; j < (nVal.Rows * nVal.Cols) * cfg_incr; j++)
                {
                    m_senses[jcttr++] = (sbyte)conChar;
                }
            }
            else
            {
                for (j = 0; j < 1 * cfg_incr; j++)
                {
                    m_senses[jcttr++] = (sbyte)conChar;
                }
            }

        }

        // Initialize Thread Specific Data Structure
        m_dataTls = new ThreadLocal<DataTls>(DataTlsFactory);
    }

    /// <summary>
    /// i indexes the expanded entry space filled by init, not the list of constraint functions.
    /// </summary>
    public sbyte get_constraint_sense(int i)
    {
        return m_senses[i];
    }

    public bool has_objective()
    {
        // When the special-objective flag is set, the model counts as having an objective even if
        // no objective function was given.
        if ((!m_useSpecialObjective) && (m_objective == null)) 
            return false;
        return true;
    }

    public bool has_objective_hess()
    {
        if (m_objhess != null)
            return true;
        return false;
    }

    /// <summary>
    /// A null vars skips unpacking and reuses the arguments this thread already holds; a null cvals
    /// computes and stores the constraint values without copying them out.
    /// </summary>
    public unsafe bool eval_constraints(double* vars, double* cvals)
    {
        int i;
        DataTls thLocal = m_dataTls.Value;

        // First unpack the variables to the correct space.
        if (vars != null)
            unpack_spec(vars, thLocal.m_mcArgs, 0.0, 0);

        // Now compute each constraint:
        try
        {
            for (i = 0; i < m_constraints.Length; i++)
            {
                // Results are kept in the thread's m_cnVals; an exception from any constraint
                // function returns false.
                object cnVal = ApplyFunction(m_constraints[i], thLocal.m_mcArgs);
                thLocal.m_cnVals[i] = cnVal;
            }
        }
        catch (Exception)
        {
            return false;
        }

        // Now pack the constraint functions
        if (cvals != null)
        {
            pack(thLocal.m_cnVals, cvals, m_nconstr);
        }
        return true;
    }

    /// <summary>
    /// Evaluates only the constraint function at cindx and reports its entry count through clen,
    /// taken from the thread's copy of the lengths set by init.
    /// </summary>
    public unsafe bool eval_constraint(int cindx, double* vars, double* cvals, int* clen)
    {
        DataTls thLocal = m_dataTls.Value;

        // First unpack the variables to the correct space.
        unpack_spec(vars, thLocal.m_mcArgs, 0.0, 0);

        // Now compute the constraint:
        object cnVal = null;
        try
        {
            cnVal = ApplyFunction(m_constraints[cindx], thLocal.m_mcArgs);
        }
        catch (Exception)
        {
            return false;
        }

        *clen = thLocal.m_cnstrResLen[cindx];
        pack1(cnVal, cvals, thLocal.m_cnstrResLen[cindx]);
        return true;
    }

    public unsafe bool eval_obj_gradient(double* vars, double* grad)
    {
        DataTls thLocal = m_dataTls.Value;
        unpack_spec(vars, thLocal.m_mcArgs, 0.0, 0);
        try
        {
            // A supplied gradient function is called directly; otherwise each partial derivative
            // of the objective is computed.
            if (m_objgrad != null)
            {
                if (!eval_gradient_direct(thLocal.m_objGrad, thLocal.m_mcArgs))
                    return false;
                pack(thLocal.m_objGrad, grad, m_nvars);
            }
            else
            {
                if (!eval_gradient(m_objective, thLocal.m_objGrad, 0, thLocal.m_mcArgs))
                    return false;
                pack(thLocal.m_objGrad, grad, m_nvars);
            }
        }
        catch (AppException e)
        {
            // Argument-count errors, bad_function and a malformed gradient result are rethrown to
            // the caller; any other exception becomes false.
            string message = e.Message;
            if (message.StartsWith("too_many_arguments") || 
                message.StartsWith("too_few_arguments"))
                throw e;
            if (message.StartsWith("bad_function"))
                throw e;
            if (message.Equals("first derivative function malformed"))
                throw e;
            return false;
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    public unsafe bool eval_constraints_jacobian(double* vars, double* jac)
    {
        int i;

        DataTls thLocal = m_dataTls.Value;
        unpack_spec(vars, thLocal.m_mcArgs, 0.0, 0);
        try
        {
            for (i = 0; i < m_constraints.Length; ++i)
            {
                if (!eval_gradient(m_constraints[i], thLocal.m_cnJacVals, i, thLocal.m_mcArgs))
                    return false;
            }
            // Each constraint's gradient fills a row of m_nvars entries, so the packed Jacobian
            // holds the constraint count times m_nvars values.
            pack(thLocal.m_cnJacVals, jac, m_constraints.Length * m_nvars);
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    private unsafe void unpack(double* vars, object[] args)
    {
        unpack_spec(vars, args, 0.0, 0);
    }

    /// <summary>
    /// Returns the thread's own argument array, which the next evaluation on this thread
    /// overwrites.
    /// </summary>
    public unsafe object[] unpack(double* vars)
    {
        DataTls thLocal = m_dataTls.Value;
        unpack_spec(vars, thLocal.m_mcArgs, 0.0, 0);
        return thLocal.m_mcArgs;
    }

    public object ApplyFunction(Function f, object[] args)
    {
        // A single argument is passed on its own rather than wrapped in an array, so a
        // one-argument function receives the bare value.
        if (args.Length == 1)
        {
            var re = f.Call(args[0]);
            GC.KeepAlive(this);
            return re;
        }
        else
        {
            var re = f.Call(args);
            GC.KeepAlive(this);
            return re;
        }
    }

    public int get_num_args()
    {
        return m_iguess.Length;
    }

    /// <summary>
    /// Writes the gradient of func into row index of results. With one variable, the first
    /// derivative at the only argument goes to results[index]. Otherwise partial i lands at
    /// m_nvars*index+i, so with 3 variables row 2 fills slots 6 to 8. Any exception gives false.
    /// </summary>
    bool eval_gradient(Function func, object[] results, int index, object[] args)
    {
        Function partial = null;
        object partialVal;
        try
        {
            if (m_nvars == 1)
            {
                var re = Calculus.NthDerivative(func, NumVal.One, args[0]);
                results[index] = re;
            }
            else
            {
                for (int i = 0; i < m_nvars; i++)
                {
                    partial = PartialDerivative.Instance(func, i);
                    partialVal = partial.Call(args);
                    results[m_nvars * index + i] = partialVal;
                }
            }
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Calls the user gradient function and copies its entries into grad. Argument-count and
    /// bad_function errors are rethrown; other call failures give false. A scalar result is
    /// accepted only with one variable. Otherwise the result must be an m_nvars by 1 matrix, or an
    /// AppException is thrown. An entry that is not a NumVal, or whose imaginary part is 1e-13 or
    /// more in magnitude, gives false.
    /// </summary>
    bool eval_gradient_direct(object[] grad, object[] args)
    {
        int i;
        MatVal gradMat;
        NumVal gradNum;
        string message;
        object gradVal = null;

        try
        {
            gradVal = ApplyFunction(m_objgrad, args);
        }
        catch (AppException e)
        {
            message = e.Message;
            if (!message.StartsWith("too_many_arguments") && !message.StartsWith("too_few_arguments") && !message.StartsWith("bad_function"))
                return false;
            throw e;
        }
        catch (Exception)
        {
            return false;
        }
        gradNum = gradVal as NumVal;
        if (gradNum != null && m_nvars == 1)
        {
            if (!(Math.Abs(gradNum.Data.ip) < 1e-13))
                return false;
            grad[0] = gradNum;
            return true;
        }
        gradMat = gradVal as MatVal;
        if (gradMat == null || m_nvars != gradMat.Rows || gradMat.Cols != 1)
            throw new AppException("first derivative function malformed", 1u);
        for (i = 0; i < m_nvars; ++i)
        {
            gradNum = gradMat.GetAt(i, 0) as NumVal;
            if (gradNum == null || !(Math.Abs(gradNum.Data.ip) < 1e-13))
            {
                GC.KeepAlive(this);
                return false;
            }
            grad[i] = gradNum;
        }
        return true;
    }

    /// <summary>
    /// Runs once per thread on the first access to m_dataTls.Value. It initializes the thread for
    /// Dimension, then gives the thread its own arrays: copies of the initial constraint values and
    /// lengths, and fresh argument objects shaped like the guesses.
    /// </summary>
    DataTls DataTlsFactory()
    {
        Dimension.ThreadInit();
        DataTls result = new DataTls();

        MatVal argMat;
        int i;

        // The constraint values may be of different
        // types, so allocate a different space for each
        // of the uniqued constraint functions which will
        // be computed into.

        result.m_cnVals = new object[m_constraints.Length];
        for (i = 0; i < m_cnVals_init.Length; i++)
        {
            result.m_cnVals[i] = m_cnVals_init[i];
        }


        // Allocate space for passing function values into the
        // gradient and hessian bits.
        result.m_lambda = new object[m_constraints.Length];

        // Now allocate an argument list for all the constraint functions
        // to be computed in. Each function must reference
        // all the variables.

        result.m_mcArgs = new object[m_iguess.Length];
        for (i = 0; i < m_iguess.Length; i++)
        {
            argMat = m_iguess[i] as MatVal;
            if (argMat != null)
            {
                // Argument matrices take the guess shape and are complex whenever complex mode is
                // on.
                result.m_mcArgs[i] = new MatVal(argMat.Rows, argMat.Cols, m_use_complex);
            }
            else // (m_iguess[i] is NumVal)
            {
                result.m_mcArgs[i] = new NumVal();
            }

        }

        // Now allocate an array for the lengths of all lengths of the
        // resulting constraints. This is to allow packing by an unknown
        // shape of the variables while reasonably limiting allocation.

        result.m_cnstrResLen = new int[m_cnstrResLen_init.Length];
        for (i = 0; i < m_cnstrResLen_init.Length; i++)
        {
            result.m_cnstrResLen[i] = m_cnstrResLen_init[i];
        }


        // Allocate space for ivars: internal-variables.
        result.m_ivars = new double[m_nvars];

        // Allocate space to save the gradient when buffering
        // the gradient items.
        result.m_objGrad = new object[m_nvars];

        // Allocate memory for variables that are
        // used when evaluating variables for the objective derivative
        result.m_iguessVal = new double[m_nvars];

        // Allocate memeory to hold jacobian evaluation space.
        result.m_cnJacVals = new object[m_constraints.Length * m_nvars];

        // Sized for the lower triangle of an m_nvars square matrix including the diagonal: 3
        // variables need 6 slots.
        result.m_hess = new object[((m_nvars + 1) * m_nvars) / 2];

        return result;
    }

	/// <summary>
	/// Releases nothing here; Dispose() still suppresses finalization.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Per-thread scratch buffers built by DataTlsFactory and filled by the eval methods.
    /// </summary>
    class DataTls
    {
        public object[] m_cnVals;
        public object[] m_lambda;
        public double m_sigma;
        public int[] m_cnstrResLen;
        public object[] m_mcArgs;
        public double[] m_ivars;
        public object[] m_objGrad;
        public double[] m_iguessVal;
        public object[] m_cnJacVals;
        public object[] m_hess;
    }
}
