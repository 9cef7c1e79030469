using System.Windows.Documents;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The clean-ups a text region runs on each text change while a paste state may live (the
    /// state is null outside a paste, so these take a null state and do nothing then).
    /// </summary>
    public static class MathFormatForPasteExtensions
    {
        /// <summary>
        /// The state stays for the paged document the paste goes into, until its PostPasting
        /// disposes it; a change in any other document while it lives cleans it up.
        /// </summary>
        public static void CleanUpOnPagedDocumentTextChanged(this MathFormatForPaste paste, FlowDocument document)
        {
            if (paste == null || document == null)
                return;
            if (paste.PasteTargetDocument == null)
            {
                paste.PasteTargetDocument = document;
                return;
            }
            if (paste.PasteTargetDocument != document)
                paste.CleanUp();
        }

        /// <summary>
        /// A change in a host whose equations take another math format than the one the state was
        /// made from (a text widget hosted elsewhere) cleans the state up.
        /// </summary>
        public static void CleanUpOnOtherHostTextChanged(this MathFormatForPaste paste, IMathFormat currentEquationMathFormat)
        {
            var documentMathFormat = paste?.DocumentMathFormat;
            if (documentMathFormat == null || currentEquationMathFormat == null)
                return;
            if (documentMathFormat.FontFamilyName != currentEquationMathFormat.FontFamilyName
                || documentMathFormat.FontSize != currentEquationMathFormat.FontSize
                || documentMathFormat.IsBold != currentEquationMathFormat.IsBold
                || documentMathFormat.IsItalic != currentEquationMathFormat.IsItalic
                || documentMathFormat.IsUnderline != currentEquationMathFormat.IsUnderline
                || documentMathFormat.FontColor != currentEquationMathFormat.FontColor
                || documentMathFormat.HighlightColor != currentEquationMathFormat.HighlightColor)
                paste.CleanUp();
        }
    }
}
