using System.Runtime.InteropServices;

namespace Mathcad
{
  // The coclass interfaces of the value classes, as a type-library import puts them beside each
  // class: each carries the id of its class's default interface (Interop.Mathcad.cs in 001) and
  // derives from it; the wrappers here are the classes COM clients create under those ProgIds.
  // They stand in this part, the only one that uses them: declared in 001 they would hide
  // Mathcad.Automation.MatrixValue etc. from code in the Mathcad.* namespaces.

  [ComImport, Guid("7BDE9063-0A1A-11E0-BA2A-11F8E2A8C36C"), CoClass(typeof(global::Automation.Wrappers.MatrixValue))]
  public interface MatrixValue : IMatrixValue { }

  [ComImport, Guid("7BDE6956-0A1A-11E0-8F53-11F8E2A8C36C"), CoClass(typeof(global::Automation.Wrappers.NumericValue))]
  public interface NumericValue : INumericValue { }

  [ComImport, Guid("7BDE6957-0A1A-11E0-9F09-11F8E2A8C36C"), CoClass(typeof(global::Automation.Wrappers.StringValue))]
  public interface StringValue : IStringValue { }
}
