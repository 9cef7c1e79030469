using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Protection;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Whiteboard;
using System;
using System.Windows;

namespace Valbeza.Controls.CollapsibleArea
{
    /// <summary>
    /// View model side of the collapsible region, exposing size, border and error state to the
    /// view. Clone returns the concrete CollapsibleAreaViewModel, not the interface type.
    /// SetPersistentData takes a null formatVersion by default, so callers without a stored format
    /// version may omit it, unlike the model method.
    /// </summary>
    public interface ICollapsibleAreaViewModel : IMathboardViewModel, IProtectableViewModel
    {
        /// <summary>
        /// Gets the collapse state
        /// </summary>
        bool IsCollapsed { get; }
        
        /// <summary>
        /// Gets or sets border visibility
        /// </summary>
        bool IsBorderVisible { get; set; }
        
        /// <summary>
        /// Gets or sets whether the CollapsibleArea contains any disalloweds
        /// </summary>
        bool AreaHasErrors { get; set; }
        
        /// <summary>
        /// Gets or sets the height of the area
        /// </summary>
        double AreaHeight { get; set; }
        
        /// <summary>
        /// Gets or sets the width of the area
        /// </summary>
        double AreaWidth { get; set; }
        
        /// <summary>
        /// Gets a clone of the object
        /// </summary>
        new CollapsibleAreaViewModel Clone();
        
        /// <summary>
        /// Sets the persistence data
        /// </summary>
        void SetPersistentData(Valbeza.PersistentData.IAreaType collapsibleArea, System.Version formatVersion = null);
        
       
        /// <summary>
        /// Gets the persistence data
        /// </summary>
        void GetPersistentData(Valbeza.PersistentData.IAreaType collapsibleArea);
        
        
       /// <summary>
        /// Sets function to call when dialog to (un)protect content is needed.
        /// <param ShowProtectionDialogRequest="value">Function to execute. First param is current (initial) protection state, return value is 
        /// new desired protection state. </param>
        /// </summary>
        new Func<ProtectionDialogState, bool> ShowProtectionDialogRequest { set; }

        /// <summary>
        /// Write-only hook for the unprotect dialog. The inner function receives a string and
        /// returns whether it is accepted; the outer return value is the dialog result.
        /// </summary>
        new Func<Func<string, bool>, bool> ShowUnProtectDialogRequest { set; }
        
        /// <summary>
        /// Write-only hook that shows a warning dialog with the given text.
        /// </summary>
        new Action<string> ShowWarningDialogRequest { set; }
        
        /// <summary>
        /// Redeclared with new, hiding the member of the same name on the base interface.
        /// </summary>
        new Rect? PrintViewport { get; set; }
        
        /// <summary>
        /// Toggles the border visible state
        /// </summary>
        void OnBorderVisibilityCommand();
    }
}
