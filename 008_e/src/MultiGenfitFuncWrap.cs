/*
 * Holds static state shared during a multi-variable fit: the target Function, input and parameter
 * matrices, work arrays and raw data pointers. release sets the object references and pointers
 * back to null but leaves m_fRetType, Rank and InputCount unchanged.
 */
using System.Runtime.CompilerServices;

internal class MultiGenfitFuncWrap
{
    public static Mpl.Run.Function Target = null;
    public static Lorrevex.MatVal m_polyc = null;
    public static Lorrevex.MatVal Inputs = null;
    public static Lorrevex.MatVal Parameters = null;
    public static unsafe double* m_datax = (double*) 0L;
    public static unsafe double* m_datay = (double*) 0L;
    public static double[] m_rarrp = null;
    public static double[] m_rarrx = null;
    public static int m_fRetType = 0;
    public static int Rank = 0;
    public static int InputCount = 0;

    public static unsafe void release()
    {
        Target = null;
        m_polyc = null;
        Inputs = null;
        Parameters = null;
        m_rarrp = null;
        m_rarrx = null;
        m_datax = (double*) 0L;
        m_datay = (double*) 0L;
    }
}
