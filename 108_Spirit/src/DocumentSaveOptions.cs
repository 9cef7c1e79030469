using Valbeza.Controls.Core;

namespace Spirit
{
    /// <summary>
    /// Saving a document as itself: plainly, generating its input/output states, or (for the
    /// automation API) into another format after the calculation has finished.
    /// </summary>
    public sealed class RegularSaveOptions : IDocumentSaveOptions
    {
        public static readonly RegularSaveOptions Empty = new RegularSaveOptions(false, false);
        public static readonly RegularSaveOptions WithStatesGeneration = new RegularSaveOptions(true, false);
        public static readonly RegularSaveOptions NonPrimeFormatForApi = new RegularSaveOptions(false, true);

        private RegularSaveOptions(bool tryGeneratingInputOutputStates, bool waitForCalculationForSaveAsApi)
        {
            TryGeneratingInputOutputStates = tryGeneratingInputOutputStates;
            WaitForCalculationForSaveAsApi = waitForCalculationForSaveAsApi;
        }

        public bool TryGeneratingInputOutputStates { get; }

        public bool IsDetachedCopy => false;

        public bool IsHandlingException => false;

        public bool WaitForCalculationForSaveAsApi { get; }
    }

    /// <summary>
    /// Saving a copy that the document does not become (its path and state stay): by the user, or
    /// while an exception is handled (the recovery copy).
    /// </summary>
    public sealed class DetachedCopyOptions : IDocumentSaveOptions
    {
        public static readonly DetachedCopyOptions Empty = new DetachedCopyOptions(false);
        public static readonly DetachedCopyOptions HandlingException = new DetachedCopyOptions(true);

        private DetachedCopyOptions(bool isHandlingException)
        {
            IsHandlingException = isHandlingException;
        }

        public bool TryGeneratingInputOutputStates => false;

        public bool IsDetachedCopy => true;

        public bool IsHandlingException { get; }

        public bool WaitForCalculationForSaveAsApi => false;
    }
}
