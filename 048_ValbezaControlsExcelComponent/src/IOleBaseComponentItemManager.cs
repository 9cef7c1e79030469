using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Services;

namespace Valbeza.Controls.ExcelComponent;

/// <summary>
/// Interface for OLE base component item manager.
/// </summary>
public interface IOleBaseComponentItemManager : IWhiteboardItemManager, IContainerItemManager, IFrameworkElementFacade, IUIElementFacade, IService, IUIElementArrangeInfoProvider
{
  /// <summary>
  /// Gets the OLE component location of the specified item.
  /// </summary>
  /// <param name="item">The item to get the location for.</param>
  /// <returns>The OLE component location.</returns>
  Point GetItemOleComponentLocation(IWhiteboardItem item);

  /// <summary>
  /// Sets the OLE component location of the specified item.
  /// </summary>
  /// <param name="item">The item to set the location for.</param>
  /// <param name="location">The location to set.</param>
  void SetItemOleComponentLocation(IWhiteboardItem item, Point location);
}
