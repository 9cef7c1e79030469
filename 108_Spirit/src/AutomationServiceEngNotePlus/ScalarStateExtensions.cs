/*
 * Reads the current or the original scalar state of an item into value and units outputs and
 * returns the state's error code. A missing item and a missing state each get their own code.
 */
using Valbeza.Controls.Core.IORegions;

namespace Spirit.AutomationServiceEngNotePlus
{
    internal static class ScalarStateExtensions
    {
        public static IOManagerErrorCode GetOriginalScalarState(this IScalarItemWithOriginalState item, out double originalValue, out string originalUnits)
        {
            // Outputs are preset so that every early return leaves NaN and null.
            originalValue = double.NaN;
            originalUnits = null;

            if (item == null)
                return IOManagerErrorCode.AliasNotFound;

            if (item.OriginalScalarState == null)
                return IOManagerErrorCode.UnknownError;

            originalValue = item.OriginalScalarState.Value;
            originalUnits = item.OriginalScalarState.Units;
            return item.OriginalScalarState.ErrorCode;
        }

        public static IOManagerErrorCode GetScalarState(this IScalarItem item, out double value, out string units)
        {
            value = double.NaN;
            units = null;

            if (item == null)
                return IOManagerErrorCode.AliasNotFound;

            if (item.ScalarState == null)
                return IOManagerErrorCode.UnknownError;

            // Value and units are copied even when the state's own ErrorCode is an error, so the
            // returned code is what says whether they are meaningful.
            value = item.ScalarState.Value;
            units = item.ScalarState.Units;
            return item.ScalarState.ErrorCode;
        }
    }
}
