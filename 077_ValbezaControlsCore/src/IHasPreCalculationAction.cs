namespace Valbeza.Controls.Core;

/// <summary>
/// Interface to a UI element that needs to perform a precalculation action, for
/// example showing a dialog
/// </summary>
public interface IHasPreCalculationAction
{
    /// <summary>
    /// Runs before calculation starts, for example to show a dialog.
    /// </summary>
    void PreCalculationAction();
}
