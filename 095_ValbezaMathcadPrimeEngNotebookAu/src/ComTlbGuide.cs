/*
 * Holds one fixed GUID string, shared within this assembly.
 */
namespace Valbeza.MathcadPrime.EngNotebook.Automation {
    internal static class ComTlbGuide {
        /// <summary>
        /// Being const, this value is copied into each referencing expression.
        /// </summary>
        internal const string TlbGuid = "B10684DC-95D2-4E15-B484-E37570699A71";
    }
}
