namespace Valbeza.Controls.Core
{
  /// <summary>
  /// The result of the modal dialog.
  /// </summary>
  public enum SaveAndSyncDialogResult
  {
    /// <summary>
    /// None is the enum's default value, 0.
    /// </summary>
    None,
    SaveAndSync,
    SaveWithoutSync,
    Cancel,
  }
}
