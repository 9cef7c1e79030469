using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// What the script engine is told about a run: the control's data, and whether the run
    /// applies the script, follows the user's action on the control, new input results, new
    /// outputs or a recalculation.
    /// </summary>
    public class ScriptEngineParams : IScriptEngineParams
    {
        public ScriptEngineParams(IInputScriptableControlData data)
        {
            Data = data;
        }

        public ScriptEngineParams(IInputControlDataCalculatedValue data)
            : this(data as IInputScriptableControlData)
        {
        }

        public IInputScriptableControlData Data { get; }

        public bool IsApply { get; set; }

        public bool IsNewInputResults { get; set; }

        public bool IsInteractChanged { get; set; }

        public bool IsRecalculate { get; set; }

        public bool IsOutputsChanged { get; set; }
    }
}
