/*
 * Flags and data passed to a script engine run: the scriptable control's data, a read-only apply
 * flag, and settable flags about results, recalculation and outputs.
 */
namespace Valbeza.Controls.InputControls;

public interface IScriptEngineParams
{
    Valbeza.EquationEditor.Tree.IInputScriptableControlData Data { get; }

    bool IsApply { get; }

    bool IsNewInputResults { get; set; }

    bool IsInteractChanged { get; set; }

    bool IsRecalculate { get; set; }

    bool IsOutputsChanged { get; set; }
}
