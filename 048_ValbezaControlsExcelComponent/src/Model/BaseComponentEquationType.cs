namespace Valbeza.Controls.ExcelComponent.Model;

/// <summary>
/// Enumerates the type of attached equation.
/// </summary>
internal enum BaseComponentEquationType
{
  /// <summary>
  /// Unknown component that has not yet been evaluated.
  /// </summary>
  Unknown,

  /// <summary>
  /// Invalid attached equation.
  /// </summary>
  Invalid,

  /// <summary>
  /// Input equation, i.e. a clear entry.
  /// </summary>
  Input,

  /// <summary>
  /// Output equation, i.e. an evaluated entry.
  /// </summary>
  Output,
}
