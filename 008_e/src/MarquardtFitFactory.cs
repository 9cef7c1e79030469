/*
 * Wraps a user Function as an Efi.genfit_delegate. Delegate chooses the bound method from the
 * shape of param: a MatVal gets an instance built with its row count and bound to mat_parameter,
 * and anything else gets a scalar instance bound to num_parameter.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class MarquardtFitFactory
{
    private Mpl.Run.Function m_f;
    private Lorrevex.NumVal m_arg;
    private Lorrevex.NumVal m_num;
    private Lorrevex.MatVal m_mat;
    private double[] m_arr;

    private MarquardtFitFactory(Mpl.Run.Function f, int na)
    {
        Lorrevex.MatVal val;
        this.m_f = f;
        this.m_arg = new Lorrevex.NumVal();
        // With na of zero or less, including a MatVal with zero rows, only m_num is created, and
        // m_arr and m_mat stay null.
        if (na > 0)
        {
            double[] destinationArray = new double[na];
            // m_arr keeps a reference to the same array that was handed to the MatVal constructor.
            this.m_arr = destinationArray;
            this.m_mat = val = new Lorrevex.MatVal(destinationArray);
            val.m_dim = null;
        }
        else
        {
            this.m_num = new Lorrevex.NumVal();
        }
    }

    public static unsafe Efi.genfit_delegate Delegate(object f_, object param)
    {
        Mpl.Run.Function function = f_ as Mpl.Run.Function;
        if (function != null)
        {
            Lorrevex.MatVal val = param as Lorrevex.MatVal;
            if (val != null)
            {
                return new Efi.genfit_delegate(new MarquardtFitFactory(function, val.Rows).mat_parameter);
            }
            return new Efi.genfit_delegate(new MarquardtFitFactory(function, 0).num_parameter);
        }
        // Any f_ that is not an Mpl.Run.Function raises "must be function"; the null return is
        // reached only if RaiseError returns.
        Module1.RaiseError("must be function", 4L);
        return null;
    }
}
