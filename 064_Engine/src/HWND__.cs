using System.Runtime.InteropServices;

/// <summary>
/// Opaque handle type used only as a pointer target for window handles. Public here because
/// IMCEngine.AddNotify/RemoveNotify expose it to the engine front ends.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct HWND__
{
  private int unused;
}
