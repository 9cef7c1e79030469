using System;
using Lorrevex;
using Mpl.Run;

/// <summary>
/// Take the partial derivative of a function with respect to a parameter.  Any
/// function that we intend to take a partial derivative of must be uncurried.
/// </summary>
public class PartialDerivative {
    Function m_f; // not owned
    int m_param;

    /// <summary>
    /// Create instance of the partial derivative for function f.  Curried functions
    /// are not allowed.
    /// </summary>
    /// <param name="f">Highest dimensioned function</param>
    /// <param name="param">parameter, assuming uncurried, to get the pd with</param>
    public PartialDerivative(Function f, int param) {

        m_f = f;
        m_param = param;
    }

    /// <summary>
    /// Derivative of f with respect to parameter param at the given arguments.
    /// </summary>
    /// <param name="args"></param>
    /// <returns></returns>
    public object Derive(object args) {

        // A non-array argument is wrapped, so a scalar call is treated as a one-argument function.
        object[] arr = args as object[];

        if (arr == null)
            arr = new object[1] { args };

        int i = m_param;
        // param must index an existing argument. For example, param 2 with two arguments is out of
        // bounds.
        if (i >= arr.Length)
            Module1.RaiseError("PartialDerivative: parameter out of bounds", ulong.MaxValue);


        // Every other argument stays fixed, so f becomes a function of arr[param] alone,
        // differentiated once at that argument's current value. For f(x, y) = x*y with param 1 and
        // args {3, 5}, the result is about 3. When an array is passed, arr is the caller's own
        // array, which CurryToOne changes during evaluation and then restores.
        NumVal n = (NumVal) Efi.Calculus.NthDerivative(CurryToOne.Instance(m_f, arr, i), (object) NumVal.One, arr[m_param]);
        GC.KeepAlive(this);

        return (object) n;
    }

    /// <summary>
    /// Return the function object for an instance of the partial derivative.
    /// </summary>
    /// <param name="f">Highest evaluated function</param>
    /// <param name="param">param to take the partial derivative of</param>
    /// <returns></returns>
    public static Function Instance(Function f, int param) {
        return DelegateFunction.make(new F<object, object>(new PartialDerivative(f, param).Derive), 1);
    }
}

/// <summary>
/// Construction of the Lagrangian of a model, evaluated through the model's evaluator.
/// </summary>
public class Lagrangian {
    ModelEvaluator m_eval; // not owned

    public Lagrangian(ModelEvaluator model) {
        m_eval = model;
    }

    /// <summary>
    /// Evaluate the Lagrangian at the given arguments.  When the model provides the
    /// objective Hessian, only the constraint part of the Lagrangian is evaluated.
    /// </summary>
    public object Evaluate(object args) {

        object[] arr = args as object[];

        if (arr == null)
            arr = new object[] { args };

        if (m_eval.has_objective_hess()) {

            object arg = m_eval.eval_lagrangian_constr(arr);
            GC.KeepAlive(this);
            return arg;
        } else {

            object arg = m_eval.eval_lagrangian(arr);
            GC.KeepAlive(this);
            return arg;
        }
    }

    /// <summary>
    /// Factors a Lagrangian function for use in optimization.
    /// </summary>
    /// <param name="model">Model that the Lagrangian describes</param>
    /// <returns></returns>
    public static Function Instance(ModelEvaluator model) {
        return DelegateFunction.make(new F<object, object>(new Lagrangian(model).Evaluate), 1);
    }
}
