using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Protection;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Whiteboard;
using System.Windows;

namespace Valbeza.Controls.CollapsibleArea
{
    /// <summary>
    /// Model side of a collapsible region on a math board. The collapse state changes only through
    /// ToggleCollapseState, and IsCollapsed has no setter, so callers check CanToggleCollapseState
    /// first and read the new state from the return value. PrintViewport is redeclared with new, so
    /// access through the base interface may reach a different member.
    /// </summary>
    public interface ICollapsibleAreaModel : IMathboardModel, IProtectableModel, System.ComponentModel.INotifyPropertyChanged
    {
         /// <summary>
        /// Toggles the collapse state to the opposite state
        /// </summary>
        /// <returns>New state afterwards</returns>
        bool ToggleCollapseState();
       
         /// <summary>
        /// Gets whether the collapse state can be toggled
        /// </summary>
        bool CanToggleCollapseState { get; }
        
        /// <summary>
        /// Gets the collapsed state of the area
        /// </summary>
        bool IsCollapsed { get; }
        
        /// <summary>
        /// Gets or sets border visibility
        /// </summary>
        bool IsBorderVisible { get; set; }
        
        /// <summary>
        /// Gets or sets print viewport
        /// </summary>
        new Rect? PrintViewport { get; set; }
        
        /// <summary>
        /// Gets the persistent data of the area
        /// </summary>
        void GetPersistentData(Valbeza.PersistentData.IAreaType data);
        
        /// <summary>
        /// Sets the persistent data of the area
        /// </summary>
        void SetPersistentData(Valbeza.PersistentData.IAreaType data, System.Version formatVersion);

        /// <summary>
        /// Toggles the border visible state
        /// </summary>
        bool ToggleBorderVisibleState();
    }
}
