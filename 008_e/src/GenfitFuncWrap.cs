/*
 * Holds shared static state for calling a user function during a fit: Target is the function,
 * Input is its first argument, and NumParams or VectorParams supplies the parameters. Callers set
 * those fields and then call invoke_scalar_param or invoke_vector_param, which read them at call
 * time. Because every field is static, a single setup is shared by all callers, and assigning the
 * fields for one call replaces the values for any other.
 */
using System;
using System.Runtime.CompilerServices;

internal class GenfitFuncWrap
{
    public static Mpl.Run.Function Target = null;
    public static Lorrevex.NumVal Input = null;
    public static Lorrevex.NumVal NumParams = null;
    public static Lorrevex.MatVal VectorParams = null;
    public static double[] m_rarr = null;
    public static unsafe double* m_datax = (double*) 0L;
    public static unsafe double* m_datay = (double*) 0L;
    public static int m_fRetType = 0;
    public static bool m_mixed = false;

    public static void release()
    {
    }

    public static object invoke_scalar_param()
    {
        Mpl.Run.AppException exception = null;
        try
        {
            // Passes Target the current Input and the single NumParams value.
            return Target.Call(Input, NumParams);
        }
        catch (Mpl.Run.AppException caught)
        {
            exception = caught;
            // Only an exact "must be vector" message is mapped to a "number of guess values wrong"
            // error. Any other AppException, and this one too if RaiseError returns, is rethrown
            // with throw;, which keeps the original stack trace.
            if (caught.Message.Equals("must be vector"))
            {
                Module1.RaiseError("number of guess values wrong", 3L);
            }
            throw;
        }
    }

    public static object invoke_vector_param()
    {
        // Target.Purity minus 2 selects the case. Purity 2 passes VectorParams whole as one
        // argument; Purity 3 to 10 pass elements 0 to Purity-2 as separate arguments after Input.
        // Example: Purity 5 gives case 3, so the call is Target.Call(Input, p0, p1, p2, p3).
        switch ((Target.Purity - 2))
        {
            case 0:
                return Target.Call(Input, VectorParams);

            case 1:
            {
                // Elements are read from the highest index down, but they are still passed in
                // index order, p0 first.
                object p1 = VectorParams.GetLinear(1);
                object p0 = VectorParams.GetLinear(0);
                return Target.Call(Input, p0, p1);
            }
            case 2:
            {
                object p2 = VectorParams.GetLinear(2);
                object p1 = VectorParams.GetLinear(1);
                object p0 = VectorParams.GetLinear(0);
                return Target.Call(Input, p0, p1, p2);
            }
            case 3:
            {
                object p3 = VectorParams.GetLinear(3);
                object p2 = VectorParams.GetLinear(2);
                object p1 = VectorParams.GetLinear(1);
                object p0 = VectorParams.GetLinear(0);
                return Target.Call(Input, p0, p1, p2, p3);
            }
            case 4:
            {
                object p4 = VectorParams.GetLinear(4);
                object p3 = VectorParams.GetLinear(3);
                object p2 = VectorParams.GetLinear(2);
                object p1 = VectorParams.GetLinear(1);
                object p0 = VectorParams.GetLinear(0);
                return Target.Call(Input, p0, p1, p2, p3, p4);
            }
            case 5:
            {
                object p5 = VectorParams.GetLinear(5);
                object p4 = VectorParams.GetLinear(4);
                object p3 = VectorParams.GetLinear(3);
                object p2 = VectorParams.GetLinear(2);
                object p1 = VectorParams.GetLinear(1);
                object p0 = VectorParams.GetLinear(0);
                return Target.Call(Input, p0, p1, p2, p3, p4, p5);
            }
            case 6:
            {
                object p6 = VectorParams.GetLinear(6);
                object p5 = VectorParams.GetLinear(5);
                object p4 = VectorParams.GetLinear(4);
                object p3 = VectorParams.GetLinear(3);
                object p2 = VectorParams.GetLinear(2);
                object p1 = VectorParams.GetLinear(1);
                object p0 = VectorParams.GetLinear(0);
                return Target.Call(Input, p0, p1, p2, p3, p4, p5, p6);
            }
            case 7:
            {
                object p7 = VectorParams.GetLinear(7);
                object p6 = VectorParams.GetLinear(6);
                object p5 = VectorParams.GetLinear(5);
                object p4 = VectorParams.GetLinear(4);
                object p3 = VectorParams.GetLinear(3);
                object p2 = VectorParams.GetLinear(2);
                object p1 = VectorParams.GetLinear(1);
                object p0 = VectorParams.GetLinear(0);
                return Target.Call(Input, p0, p1, p2, p3, p4, p5, p6, p7);
            }
            case 8:
            {
                object p8 = VectorParams.GetLinear(8);
                object p7 = VectorParams.GetLinear(7);
                object p6 = VectorParams.GetLinear(6);
                object p5 = VectorParams.GetLinear(5);
                object p4 = VectorParams.GetLinear(4);
                object p3 = VectorParams.GetLinear(3);
                object p2 = VectorParams.GetLinear(2);
                object p1 = VectorParams.GetLinear(1);
                object p0 = VectorParams.GetLinear(0);
                return Target.Call(Input, p0, p1, p2, p3, p4, p5, p6, p7, p8);
            }
        }
        // Reached for a Purity below 2 or above 10; the null return only happens if RaiseError
        // returns.
        Module1.RaiseError("argument function error", 4L);
        return null;
    }
}
