/*
 * Holds the help context identifier for the collapsible area control.
 */
namespace Valbeza.Controls.CollapsibleArea
{
    public static class CollapsibleAreaConstants
    {
        #region Help Context IDs

        public const string CollapsibleAreaHelpContext = "CollapsibleAreaControl";

        #endregion
    }
}
