/*
 * Lists unit systems starting with none at zero, each tagged with a Description string that
 * reflection over the field can read back.
 */
using System.ComponentModel;

namespace Engine.Command
{
    public enum UnitSystem
    {
        [Description("McdUnitSystemNone")]
        none = 0,
        [Description("McdUnitSystemCGS")]
        cgs,
        [Description("McdUnitSystemMKS")]
        mks,
        [Description("McdUnitSystemSI")]
        si,
        [Description("McdUnitSystemUS")]
        us
    }
}
