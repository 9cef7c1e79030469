/*
 * Declares a callable contract that takes untyped arguments either as one array or as zero to
 * seven separate parameters, each form returning an untyped result.
 */
namespace utl_mgd
{
    public interface Function
    {
        /// <summary>
        /// Argument count is set by the array's length, so calls with more than seven arguments
        /// must use this member.
        /// </summary>
        object Invoke(object[] args);
        object Invoke0();
        object Invoke1(object p0);
        object Invoke2(object p0, object p1);
        object Invoke3(object p0, object p1, object p2);
        object Invoke4(object p0, object p1, object p2, object p3);
        object Invoke5(object p0, object p1, object p2, object p3, object p4);
        object Invoke6(object p0, object p1, object p2, object p3, object p4, object p5);
        object Invoke7(object p0, object p1, object p2, object p3, object p4, object p5, object p6);
    }
}
