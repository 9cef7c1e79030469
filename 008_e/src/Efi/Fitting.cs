/*
 * Validates and converts the first three boxed arguments, then passes them with the untouched
 * fourth argument to Module1.interp and returns its result unchanged.
 */
namespace Efi
{
    using Lorrevex;
    using Mpl.Run;
    using System.Runtime.CompilerServices;

    public partial struct Fitting
    {
        public static object interp(object A_0, object A_1, object A_2, object A_3)
        {
            MatVal matrixB;
            string matrixBMessage;
            MatVal matrixA;
            string matrixAMessage;
            MatVal vector;
            string vectorMessage = "must be vector";
            vector = null;
            ExternalFunctions.Error.ErrorState vectorError = default;
            ExternalFunctions.Error.ErrorState matrixAError = default;
            ExternalFunctions.Error.ErrorState matrixBError = default;
            // If et returns false, the "must be vector" message is raised; the error state that et
            // fills is not examined here.
            if (!Module1.et(A_0, ref vectorError, ref vector))
            {
                Module1.RaiseError(vectorMessage, 1UL);
            }
            matrixAMessage = "must be real matrix";
            // The two matrices go through different helpers, fb and fa, each given its own message
            // and error state; nothing here inspects those states afterwards.
            matrixA = Module1.fb(A_1, 2, matrixAMessage, ref matrixAError);
            matrixBMessage = "must be real matrix";
            matrixB = Module1.fa(A_2, 3, matrixBMessage, ref matrixBError);
            return Module1.interp(vector, matrixA, matrixB, A_3);
        }
    }
}
