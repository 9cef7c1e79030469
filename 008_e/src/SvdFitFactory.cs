/*
 * Turns a Function into an svdfit_delegate. Each factory method builds an instance holding the
 * function as a one-argument ResultFunc plus an argument NumVal, then binds one of that instance's
 * compute methods. make_delegate uses a NumVal built with no arguments and binds compute. The
 * Real, Rvector and Lvector variants build the NumVal as 0.0, 0.0 with the given input Dim and
 * bind compute_Real, compute_Rvector or compute_Lvector. The output dimension passed to the
 * constructors is accepted but never stored.
 */
using System.Runtime.CompilerServices;

internal partial class SvdFitFactory
{
    private Lorrevex.NumVal m_arg;
    private Mpl.Run.ResultFunc<object, object> m_f;

    private SvdFitFactory(Mpl.Run.Function f, Lorrevex.Dim @in, Lorrevex.MatDim @out)
    {
        this.m_arg = new Lorrevex.NumVal(0.0, 0.0, @in);
        this.m_f = f.AsDelegate_1();
    }

    private SvdFitFactory(Mpl.Run.Function f, Lorrevex.Dim @in, Lorrevex.Dim @out)
    {
        this.m_arg = new Lorrevex.NumVal(0.0, 0.0, @in);
        this.m_f = f.AsDelegate_1();
    }

    private SvdFitFactory(Mpl.Run.Function f)
    {
        this.m_arg = new Lorrevex.NumVal();
        this.m_f = f.AsDelegate_1();
    }

    public static unsafe svdfit_delegate make_delegate(Mpl.Run.Function f)
    {
        return new svdfit_delegate(new SvdFitFactory(f).compute);
    }

    public static unsafe svdfit_delegate make_Real_delegate(Mpl.Run.Function f, Lorrevex.Dim @in, Lorrevex.Dim @out)
    {
        return new svdfit_delegate(new SvdFitFactory(f, @in, @out).compute_Real);
    }

    public static unsafe svdfit_delegate make_Rvector_delegate(Mpl.Run.Function f, Lorrevex.Dim @in, Lorrevex.Dim @out)
    {
        return new svdfit_delegate(new SvdFitFactory(f, @in, @out).compute_Rvector);
    }

    public static unsafe svdfit_delegate make_Lvector_delegate(Mpl.Run.Function f, Lorrevex.Dim @in, Lorrevex.MatDim @out)
    {
        return new svdfit_delegate(new SvdFitFactory(f, @in, @out).compute_Lvector);
    }
}
