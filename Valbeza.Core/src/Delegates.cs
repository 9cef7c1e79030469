namespace Valbeza
{
    public delegate void Delegate0();

    public delegate void Delegate1<in T>(T arg);

    public delegate void Delegate2<in T1, in T2>(T1 arg1, T2 arg2);

    public delegate TResult DelegateFunction0<out TResult>();

    public delegate TResult DelegateFunction1<in T, out TResult>(T arg);
}
