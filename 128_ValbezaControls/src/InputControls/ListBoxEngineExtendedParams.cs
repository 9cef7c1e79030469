namespace Valbeza.Controls.InputControls
{
    using Valbeza.EquationEditor.Tree;

    /// <summary>
    /// Extended parameters for equation evaluation with list boxes.
    /// </summary>
    public class ListBoxEngineExtendedParams : InputScriptableControlEngineExtendedParams
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListBoxEngineExtendedParams" /> class.
        /// </summary>
        /// <param name="data">The input control data.</param>
        public ListBoxEngineExtendedParams(IInputControlData data)
            : base(data)
        {
        }

        /// <summary>
        /// Alternative to the data-based constructor; the script engine is passed to the base type
        /// instead of the control's input data.
        /// </summary>
        public ListBoxEngineExtendedParams(ClearScriptEngines engine)
            : base(engine)
        {
        }

        /// <summary>
        /// The text the user selected in the list box. No default is set, so it stays null until
        /// assigned.
        /// </summary>
        public string SelectedText { get; set; }
    }
}
