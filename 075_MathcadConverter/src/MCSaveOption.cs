/*
 * Choices for Close on a worksheet, numbered 0 to 2; Close defaults to mcPromptToSaveChanges (1).
 */
namespace MathcadConverter
{
    using System.Runtime.CompilerServices;

    public enum MCSaveOption
    {
        mcSaveChanges = 0,
        mcPromptToSaveChanges = 1,
        mcDiscardChanges = 2
    }

}
