/*
 * Treats an Excel-component equation type as valid when it is neither Unknown nor Invalid.
 */
namespace Valbeza.Controls.ExcelComponent.Model
{
    internal static class ExcelComponentCalculatableWrapperExtensions
    {
        public static bool IsValidType(this ExcelComponentEquationType type)
        {
            return type != ExcelComponentEquationType.Unknown && type != ExcelComponentEquationType.Invalid;
        }
    }
}
