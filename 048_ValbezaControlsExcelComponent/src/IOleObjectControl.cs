using Valbeza.Controls.Core;
using Valbeza.Core;

namespace Valbeza.Controls.ExcelComponent;

/// <summary>
/// Interface for OLE object control view.
/// </summary>
public interface IOleObjectControl : IOleBaseObjectControl, IMaybeHasPointThatSnapsToPixel
{
  /// <summary>
  /// Gets a value indicating whether automatic sizing is enabled.
  /// </summary>
  bool OleObjectAutoResize { get; }

  /// <summary>
  /// Gets a value indicating whether the size can be reset.
  /// </summary>
  bool CanResetSize { get; }

  /// <summary>
  /// Gets a value indicating whether the link can be updated.
  /// </summary>
  bool CanUpdateLink { get; }

  /// <summary>
  /// Gets a value indicating whether auto resize can be toggled.
  /// </summary>
  bool CanToggleAutoResize { get; }
}

/// <summary>
/// Constants for OLE object control.
/// </summary>
public static class OleObjectControlConstants
{
  #region Public Constants

  /// <summary>
  /// Help context for OLE object control component.
  /// </summary>
  public const string OleObjectHelpContext = "OleObjectControl";

  #endregion
}
