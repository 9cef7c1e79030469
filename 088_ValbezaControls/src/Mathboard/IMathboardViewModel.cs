using System.ComponentModel;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;

namespace Valbeza.Controls.Mathboard
{
    /// <summary>
    /// These won't draw on a whiteboard itself (they don't have a view), but they
    /// will contain whiteboard items.
    /// </summary>
    public interface IMathboardViewModel :
        IWhiteboardViewModel,
        ICurrentNumberFormatProperty,
        ICurrentMatrixFormatProperty,
        ICurrentTextFormatProperty,
        INotifyPropertyChanged
    {
        /// <summary>
        /// The view model holds the model; it has no view of its own.
        /// </summary>
        IMathboardModel Model { get; }
        void Commit();

        void RecalculateCmdHandler();

        void Commit(IWhiteboardItem item);

        void ToggleInputRegions();
        void ToggleOutputRegions();

        /// <summary>
        /// Guards ToggleInputRegions; call before toggling so a command stays disabled when the
        /// toggle does not apply.
        /// </summary>
        bool CanToggleRegionsAsInput();
        bool CanToggleRegionsAsOutput();

        /// <summary>
        /// Enabled and Checked describe the button state that this toggle changes.
        /// </summary>
        void ToggleHideFromCalculationContext();
        bool HideFromCalculationButtonEnabled { get; }
        bool HideFromCalculationButtonChecked { get; }

        bool IsInPrinting { get; set; }
    }
}
