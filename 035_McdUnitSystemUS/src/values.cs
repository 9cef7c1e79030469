/*
 * Mirrors McdStaticUnitSystemUS's system object when the type initializes, and wraps
 * McdRun.values.times_unit to multiply values by two units from McdUnitSystemSI.
 */
namespace McdUnitSystemUS {
using McdRun;
using Mpl.Run;
using McdUnitSystemSI;
using McdStaticUnitSystemUS;


public class values {
    public static object system;

    public static void Update() {
        system = McdStaticUnitSystemUS.values.system;
    }

    public static object op_L(object a) {
        return McdRun.values.times_unit(a, McdUnitSystemSI.values.mc_ft);
    }

    public static object op_M(object a) {
        return McdRun.values.times_unit(a, McdUnitSystemSI.values.mc_lb);
    }

    /// <summary>
    /// Fills system on first use of the type.
    /// </summary>
    static values() {
        Update();
    }
}

}
