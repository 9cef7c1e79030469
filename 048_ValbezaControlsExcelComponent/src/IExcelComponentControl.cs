using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.Controls.Mathboard;
using Valbeza.Core;

namespace Valbeza.Controls.ExcelComponent;

/// <summary>
/// Interface for Excel component control presenter.
/// </summary>
public interface IExcelComponentControl : IOleBaseComponentControl, System.ICloneable
{
  /// <summary>
  /// Collapses the control to an icon if no state is set.
  /// </summary>
  /// <param name="forceIfSet">If true, forces collapse even if state is set.</param>
  void CollapseToIconicIfUnsetState(bool forceIfSet);
}
