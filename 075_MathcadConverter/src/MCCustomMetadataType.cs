/*
 * Kinds of custom metadata value; with no explicit numbers they run from 0 for mcCMTText to 3 for
 * mcCMTYesNo.
 */
namespace MathcadConverter
{
    public enum MCCustomMetadataType
    {
        mcCMTText,
        mcCMTDate,
        mcCMTNumber,
        mcCMTYesNo
    }

}
