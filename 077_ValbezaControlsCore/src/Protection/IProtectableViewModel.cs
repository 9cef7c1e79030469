/*
 * Exposes the protection data and whether protection operations are enabled.
 */
namespace Valbeza.Controls.Core.Protection
{
    public interface IProtectableViewModel
    {
        ProtectionData ProtectionData { get; }
        bool ProtectionOperationsEnabled { get; }
    }
}
