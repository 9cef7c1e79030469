namespace Valbeza.Controls.Text
{
    /// <summary>
    /// Resource keys of the messages shown when a hyperlink cannot be followed.
    /// </summary>
    public enum NavigateUrlErrorWarningKeys
    {
        InvalidAddress,
        UnsupportedScheme,
        PathNotFound,
        AccessDenied,
        CannotOpenLink,
        FailedToOpenUrl,
        DontOpenWhileSaveAsStarted
    }
}
