/*
 * The control-side view of protection: the current level and data, plus an event raised when the
 * protected state changes.
 */
using RtfTree = Net.Sgoliver.NRtfTree.Core.RtfTree;

namespace Valbeza.Controls.Core.Protection
{
    public interface IProtectableControl
    {
        // view model interface
        ProtectionLevel ProtectionLevel { get; }
        ProtectionData ProtectionData { get; }

        event System.Action<IProtectableControl> ProtectedStateChanged;
    }
}
