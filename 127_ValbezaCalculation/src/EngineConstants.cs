/*
 * Holds reserved %-prefixed string keys named for results, errors, id-bound labels, redefinition
 * warnings and algorithms; being internal, only this assembly can use them.
 */
using System.Runtime.CompilerServices;
namespace Valbeza.Calculation
{
    internal static class EngineConstants
    {
        public const string ResultKey = "%result";
        public const string ErrorKey = "%errors-new";
        public const string IdBoundLabelsKey = "%labels";
        public const string WarningRedefinitionKey = "%redefs";
        public const string Algorithms = "%algorithms";
    }
}
