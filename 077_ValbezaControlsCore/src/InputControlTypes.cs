namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Kinds of input controls; stored values depend on this order, so append new kinds at the end.
    /// </summary>
    public enum InputControlTypes
    {
        /// <summary>
        /// Placeholder for when no control has been chosen.
        /// </summary>
        EmptyControl,
        ListBoxScriptableControl,
        ComboBoxControl,
        SliderScriptableControl,
        ButtonScriptableControl,
        TextBoxScriptableControl,
        CheckBoxScriptableControl,
        RadioButtonScriptableControl,
        // The plot kinds and the batch range that the worksheet's insert-input-control command
        // accepts as its parameter.
        BatchRange,
        Xy2dPlot,
        PolarCoordinatesPlot,
        Xyz3DScatterPlot,
        Xyz3DSurfacePlot,
        Xyz3DMeshBagPlot,
        BreakEvenPlot
    }
}
