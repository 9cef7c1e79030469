/*
 * Read-only flags that a save operation consults, such as whether it writes a detached copy or
 * runs during exception handling.
 */
namespace Valbeza.Controls.Core
{
    public interface IDocumentSaveOptions
    {
        bool TryGeneratingInputOutputStates { get; }

        bool IsDetachedCopy { get; }

        bool IsHandlingException { get; }

        bool WaitForCalculationForSaveAsApi { get; }
    }
}
