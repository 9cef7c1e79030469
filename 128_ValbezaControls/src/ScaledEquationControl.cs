/*
 * Equation control whose model is built with the descriptor string that the triad builder checks
 * for. By default it allows expressions only.
 */
using Valbeza.EquationEditor.Equation;

namespace Valbeza.Controls;

public class ScaledEquationControl :
    EquationControl
{
    public ScaledEquationControl()
        : this(true)
    {
    }

    public ScaledEquationControl(bool allowExpressionsOnly)
        : base(new EquationModel("SPEC_TABLE_SCALING_CELL"))
    {
        AllowExpressionsOnly = allowExpressionsOnly;
    }

    public override string GetHelpContext()
    {
        var hc = base.GetHelpContext();
        // Only the generic EquationControl placeholder is swapped for this control's own
        // placeholder context.
        return hc != EquationControlConstants.GetPlaceholderHelpContext("EquationControl") ? hc : EquationControlConstants.GetPlaceholderHelpContext("ScaledEquationControl");
    }
}
