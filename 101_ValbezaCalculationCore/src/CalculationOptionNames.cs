namespace Valbeza.Calculation.Core
{
    /// <summary>
    /// Option keys passed to the engine; the string values must match what the engine expects, so
    /// renaming the constants is fine but changing the strings is not.
    /// </summary>
    public static class CalculationOptionNames
    {
        //Engine options set by calculation mode (comparison mode, strings mode, singularity checking, units)
        public const string StrictComparisions = "strict_comparisons";
        public const string StringsIndexedFromOrigin = "strings_indexed_from_origin";
        public const string StrictSingularityChecking = "strict_singularity_checking";
        public const string UnitsAndConstantsInSymbolics = "units_and_constants_in_symbolics";

        //Engine option to set number of worker threads in engine.
        public const string NumberOfWorkerThreads = "number_of_threads";

        // From engine.cfg for the engine to run in restricted mode
        public const string RestrictedMode = "restricted_mode";

        //Symbolic parse mode maximum size
        public const string SymbolicResultMaximumSize = "symbolic_result_maximum_size";

        //Informational option for Standard engine for BIN OCTAL HEX
        public const string BinOctHexMode = "bin_oct_hex_mode";

        //Option to Run Scripting on Retriggering Recalc
        public const string RunScriptingOnRecalculate = "RunScriptingOnRecalculate";
    }
}
