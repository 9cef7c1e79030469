/*
 * Contract for a whiteboard area that can collapse and can show or hide its border. It adds
 * mathboard, protection, page-wide sizing, persistence, cloning, special copy and print-viewport
 * roles. Listeners learn of collapse and border changes through the two events, and
 * OnBorderVisibilityCommand is the command entry for border visibility.
 */
#region Using directives

using System;
using System.Windows;
using Valbeza.Controls.Core.Protection;
using Valbeza.Serialization;

#endregion

namespace Valbeza.Controls.Core
{
    public interface ICollapsibleAreaControl : IMathboardControl,
        IProtectableControl,
        IPageWideSizable,
        IPersistentDataProvider,
        ICloneable,
        ISpecialCopyType,
        ISupportPrintViewport
    {
        /// <summary>
        /// Write-only: the owner supplies the callback to run when the grid cell size changes.
        /// </summary>
        Action GridCellSizeChangedAction { set; }

        bool IsCollapsed { get; }

        bool IsBorderVisible { get; }

        double AreaHeight { get; set; }

        bool AreaHasErrors { get; set; }

        Rect CollapsedAreaBounds { get; }

        event Action<ICollapsibleAreaControl> CollapsedStateChanged;

        event Action<ICollapsibleAreaControl> BorderStateChanged;

        void OnBorderVisibilityCommand();
    }
}
