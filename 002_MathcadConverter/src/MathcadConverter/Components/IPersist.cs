/*
 * Declares the standard COM IPersist interface so managed code can read an object's class
 * identifier.
 */
using System.Runtime.InteropServices;

namespace MathcadConverter.Components
{
  [ComImport]
  [Guid("0000010c-0000-0000-c000-000000000046")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPersist
  {
    System.Guid Clsid
    {
      get;
    }
  }
}
