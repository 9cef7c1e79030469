namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Resource keys of the hyperlink dialog's input errors (HyperlinkDialogErrorsResourceDictionary).
    /// </summary>
    public static class HyperlinkInputValidationErrorKeys
    {
        public const string InvalidUriSintaxKey = "InvalidUriSintaxKey";
    }
}
