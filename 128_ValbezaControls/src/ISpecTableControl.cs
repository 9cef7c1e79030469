/*
 * Defines the contract for a spec table control by combining serialization, calculation, focus,
 * search, help, error, input and math-format interfaces, adding only the equation control of the
 * active cell.
 */
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Serialization;
using System.ComponentModel;

namespace Valbeza.Controls
{
    public interface ISpecTableControl :
        IDitaRegion,
        IPersistentDataProvider,
        ICalculatableContainer,
        ICalculationHideableChild,
        INotifyPropertyChanged,
        IDelegateFocus,
        ISearchableRegion,
        IWhiteboardItem,
        IHelpContext,
        ICalculationErrorOwner,
        IInputRegion,
        ICurrentIdLabelProperty,
        IMathFormatOwner,
        ICurrentMathFormatProperty,
        IMathFormatForDeserialization,
        ISupportCustomInitialization,
        IHasChildArrangeInfoProvider
    {
        IEquationControl ActiveCell { get; }
    }

    /// <summary>
    /// These keys are plain strings equal to their constant names, so any style resource looked up
    /// by them must use the same text.
    /// </summary>
    public static class SpecTableCellStyleKeys
    {
        public const string SpecTableScalingEqStyle = "SpecTableScalingEqStyle";
        public const string SpecTableCellEqStyle = "SpecTableCellEqStyle";
    }
}
