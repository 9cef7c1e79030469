using Valbeza.Controls.Core;
using Valbeza.Controls.ExcelComponent;
using Valbeza.Wpf;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Scripting wrapper over an inserted OLE object: its resize and link state, and the object
    /// commands a user runs on it (routed to the control, as its context menu does).
    /// </summary>
    public class OleObjectControlApi : RegionApi
    {
        private readonly OleObjectControl _control;

        public OleObjectControlApi(OleObjectControl oleObjectControl) : base(oleObjectControl, null)
        {
            _control = oleObjectControl;
        }

        /// <summary>
        /// True while the object is open in its own server window.
        /// </summary>
        public bool IsOleOpen => _control.IsOleOpen;

        [SerializableMember]
        public bool OleObjectAutoResize => _control.OleObjectAutoResize;

        public bool CanResetSize => _control.CanResetSize;

        public bool CanUpdateLink => _control.CanUpdateLink;

        public bool CanToggleAutoResize => _control.CanToggleAutoResize;

        public void ToggleAutoResize()
        {
            RegionCommands.ExecuteCommandWithAssertion(OleObjectControl.ToggleOleObjectAutoResizeCommand, null, _control);
            WpfUtils.DoEvents();
        }

        public void ResetSize()
        {
            RegionCommands.ExecuteCommandWithAssertion(OleObjectControl.OleObjectResetSizeCommand, null, _control);
            WpfUtils.DoEvents();
        }

        public void UpdateLink()
        {
            RegionCommands.ExecuteCommandWithAssertion(OleObjectControl.UpdateOleObjectLinkCommand, null, _control);
            WpfUtils.DoEvents();
        }

        /// <summary>
        /// Closes the server window of an object open out of place.
        /// </summary>
        public void CloseOle()
        {
            _control.CloseOle();
            WpfUtils.DoEvents();
        }
    }
}
