using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Ole;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.ExcelComponent.ViewModel;
using Valbeza.Serialization;

namespace Valbeza.Controls.ExcelComponent;

/// <summary>
/// Interface for Excel container items.
/// </summary>
public interface IExcelContainer : IOleContainerItem, IOleContainer
{
  /// <summary>
  /// Gets the view model for this Excel container.
  /// </summary>
  IExcelContainerViewModel ViewModel { get; }
}
