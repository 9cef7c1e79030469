// Stand-in for the symbolic engines (the MuPAD and Axiom kernels), outside programs that the
// symbolic bridge Efi.Symbolics hands symbolic text to. They cannot be had here: every evaluation
// raises the engine's error, which the worksheet shows as the error of the symbolic evaluation.
namespace SymbolicEngines
{
    public static class Kernel
    {
        /// <summary>
        /// Evaluates input in the named engine ("mupad" or "axiom") and returns the engine's output.
        /// </summary>
        public static string Evaluate(string engine, string input)
        {
            Mpl.Run.AppException.Raise("the symbolic engine (" + engine + ") is not available");
            return null;
        }
    }
}
