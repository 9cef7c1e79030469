/*
 * Generic void and value-returning delegate types for zero to four arguments, with contravariant
 * parameters and covariant results, so a handler accepting a base type can be assigned to a
 * delegate expecting a derived one.
 */
namespace Valbeza
{
    public delegate void Delegate0();

    public delegate void Delegate1<in T>(T arg);

    public delegate void Delegate2<in T1, in T2>(T1 arg1, T2 arg2);

    public delegate void Delegate3<in T1, in T2, in T3>(T1 arg1, T2 arg2, T3 arg3);

    public delegate void Delegate4<in T1, in T2, in T3, in T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

    public delegate TResult DelegateFunction0<out TResult>();

    public delegate TResult DelegateFunction1<out TResult, in T>(T arg);

    public delegate TResult DelegateFunction2<out TResult, in T1, in T2>(T1 arg1, T2 arg2);

    public delegate TResult DelegateFunction3<out TResult, in T1, in T2, in T3>(T1 arg1, T2 arg2, T3 arg3);
}
