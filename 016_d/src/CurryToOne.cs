using Lorrevex;
using Mpl.Run;

/// <summary>
/// Functional object that binds the arguments for a function so that we get
/// a curried function out.  Note that currying only works to one argument.  That is,
/// you can construct a function that accepts one argument but CANNOT construct a
/// function that accepts more than one argument.
/// </summary>
public class CurryToOne {
    Function m_f;
    object[] m_args;
    int m_param;

    /// <summary>
    /// Create the curried object for arguments args of f and param. A function
    /// with param bound is evaluated by applying it to new arguments.  Notice that
    /// Apply temporarily overwrites the argument at param and restores it afterwards.
    /// f - function to curry
    /// args - the arguments to curry param
    /// param - index into args that the currying restricts
    /// </summary>
    public CurryToOne(Function f, object[] args, int param) {

        m_f = f;
        // The array is kept by reference, not copied, so Apply writes into the caller's array.
        // Calls on one instance must not overlap.
        m_args = args;
        m_param = param;
    }

    /// <summary>
    /// Returns the result of applying arg to f, where param is the
    /// restricted parameter to args.  
    /// arg - object primed at position param of args
    /// </summary>
    public object Apply(object arg) {

        object ret = null;
        object tmp = null;

        try {
            int i = m_param;
            object[] args = m_args;

            // Save the caller's value so the slot can be put back after the call.
            tmp = m_args[i];
            m_args[i] = arg;

            args = m_args;
            // A one-element array is passed as its bare element, so single-argument functions
            // receive a scalar.
            if (args.Length == 1)
                ret = m_f.Call(args[0]);
            else
                ret = m_f.Call((object)args);
        } finally {
            // Restored in finally, so the array is unchanged even when Call throws.
            m_args[m_param] = tmp;
        }

        return ret;
    }

    /// <summary>
    /// Factory method.
    /// </summary>
    public static Function Instance(Function f, object[] args, int param) {
        return DelegateFunction.make(new F<object, object>(new CurryToOne(f, args, param).Apply), 1);
    }
}
