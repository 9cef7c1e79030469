/*
 * Forwards five arithmetic routines on Lorrevex.num_val to the Module1 methods of the same names,
 * passing every argument by ref so Module1 can write results back into the caller's variables.
 * Data holds one static Regex that is shared across the process.
 */
using System.Text.RegularExpressions;


namespace Efi
{
    public struct CoreExports
    {

        public static void mcabs(ref Lorrevex.num_val a, ref Lorrevex.num_val b)
        {
            Module1.mcabs(ref a, ref b);
        }
        public static void mcdiv(ref Lorrevex.num_val a, ref Lorrevex.num_val b, ref Lorrevex.num_val c)
        {
            Module1.mcdiv(ref a, ref b, ref c);
        }
        public static void mcmult(ref Lorrevex.num_val a, ref Lorrevex.num_val b, ref Lorrevex.num_val c)
        {
            Module1.mcmult(ref a, ref b, ref c);
        }
        public static void mcpwr(ref Lorrevex.num_val a, ref Lorrevex.num_val b, ref Lorrevex.num_val c)
        {
            Module1.mcpwr(ref a, ref b, ref c);
        }
        public static void mclog(ref Lorrevex.num_val a, ref Lorrevex.num_val b)
        {
            Module1.mclog(ref a, ref b);
        }
    }
}

internal struct Data
{

    /// <summary>
    /// Has no initializer, so it holds null until assigned; code that matches with it must run
    /// after that assignment.
    /// </summary>
    public static Regex exp;
}
