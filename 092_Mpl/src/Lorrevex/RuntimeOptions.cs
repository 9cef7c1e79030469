/*
 * Keeps interpreter options in two forms: instance fields that make up a saved options set, and
 * [ThreadStatic] statics of matching names that the running thread reads. SyncToThread copies an
 * instance's values into the current thread's statics, and SaveThreadOptions copies them back into
 * a new instance. A caller can therefore capture options on one thread and apply them on another.
 * The static constructor builds the default SI unit system and its group first, because each new
 * instance's initializers read them. It then applies a default options set to the thread that
 * triggers it.
 */
namespace Lorrevex
{
  using System;
  using Mpl.Run;

  public class RuntimeOptions
  {
    /// <summary>
    /// An ordinary static, so unlike the fields below it is shared by every thread and is neither
    /// copied by SyncToThread nor captured by SaveThreadOptions.
    /// </summary>
    public static bool s_restricted_mode = false;

    public bool m_strict_comparisons = false;
    /// <summary>
    /// Initializers on [ThreadStatic] fields run only on the thread that runs the static
    /// constructor; every other thread starts at false or null until SyncToThread is called, which
    /// matters for the statics below that default to true.
    /// </summary>
    [ThreadStatic]
    public static bool strict_comparisons = false;

    public bool m_strict_singularity_checking = true;
    [ThreadStatic]
    public static bool strict_singularity_checking = true;

    public bool m_strings_indexed_from_origin = true;
    [ThreadStatic]
    public static bool strings_indexed_from_origin = true;

    public bool m_zero_over_zero_is_zero = false;
    [ThreadStatic]
    public static bool zero_over_zero_is_zero = false;

    public bool m_debugging_enabled = false;
    [ThreadStatic]
    public static bool debugging_enabled = false;

    public bool m_labels_in_symbolics = false;
    [ThreadStatic]
    public static bool labels_in_symbolics = false;

    public bool m_units_in_symbolics = false;
    [ThreadStatic]
    public static bool units_in_symbolics = false;

    public bool m_constants_in_symbolics = false;
    [ThreadStatic]
    public static bool constants_in_symbolics = false;

    public UnitSystem m_unit_system = s_default_unit_system;
    /// <summary>
    /// Has no initializer, so it stays null on a thread until SyncToThread sets it.
    /// </summary>
    [ThreadStatic]
    public static UnitSystem the_unit_system;

    public static UnitSystem s_default_unit_system;

    /// <summary>
    /// The group of the unit system, and the number (RO number) that tells this options set's
    /// variant of it apart in the group. Every options set gets a number of its own.
    /// </summary>
    public UnitSystemGroup m_unit_system_group = s_default_unit_system_group;
    /// <summary>
    /// Interlocked.Increment gives each instance a distinct number starting at 1, even when
    /// instances are created on several threads at once.
    /// </summary>
    public int m_ro_number = System.Threading.Interlocked.Increment(ref s_ro_count);

    static int s_ro_count;

    public static UnitSystemGroup s_default_unit_system_group;

    /// <summary>
    /// Must run on the thread that will use the options. The copy happens under this instance's
    /// lock, and Dim.ThreadInit runs after the unit system has been set.
    /// </summary>
    public void SyncToThread() {
      lock(this) {
        strict_comparisons = m_strict_comparisons;
        strict_singularity_checking = m_strict_singularity_checking;
        strings_indexed_from_origin = m_strings_indexed_from_origin;
        zero_over_zero_is_zero = m_zero_over_zero_is_zero;
        debugging_enabled = m_debugging_enabled;
        labels_in_symbolics = m_labels_in_symbolics;
        units_in_symbolics = m_units_in_symbolics;
        constants_in_symbolics = m_constants_in_symbolics;
        the_unit_system = m_unit_system;
        Dim.ThreadInit();
      }
    }

    /// <summary>
    /// The unit system group is not captured, so the new instance gets the default group and a
    /// fresh RO number.
    /// </summary>
    public static RuntimeOptions SaveThreadOptions() {
      return new RuntimeOptions {
        m_strict_comparisons = strict_comparisons,
        m_strict_singularity_checking = strict_singularity_checking,
        m_strings_indexed_from_origin = strings_indexed_from_origin,
        m_zero_over_zero_is_zero = zero_over_zero_is_zero,
        m_debugging_enabled = debugging_enabled,
        m_labels_in_symbolics = labels_in_symbolics,
        m_units_in_symbolics = units_in_symbolics,
        m_constants_in_symbolics = constants_in_symbolics,
        m_unit_system = the_unit_system
      };
    }

    static object s_init;

    /// <summary>
    /// Constructing one applies a default options set to the current thread; s_init only keeps the
    /// object referenced.
    /// </summary>
    class RuntimeOptionsInitializer
    {
      public RuntimeOptionsInitializer() {
        new RuntimeOptions().SyncToThread();
      }
    }

    static RuntimeOptions()
    {
      // Eight base units and fourteen derived units, each with a name, symbol, quantity name,
      // factor 1 and a dimension string; the derived ones are written in terms of base quantities.
      s_default_unit_system = new UnitSystem("SI", 0,
                                       "7F1921F3-0A1A-11E0-8A9E-11F8E2A8C36C"
                                       , new Unit [] {
           new Unit("kilogram","kg","Mass",1,"V{Mass         60000}"),
           new Unit("meter","m","Length",1,"V{Length       60000}"),
           new Unit("second","s","Time",1,"V{Time         60000}"),
           new Unit("ampere","A","Current",1,"V{Current      60000}"),
           new Unit("kelvin","K","Temperature",1,"V{Temperature  60000}"),
           new Unit("candela","cd","Luminosity",1,"V{Luminosity   60000}"),
           new Unit("mole","mol","Substance",1,"V{Substance    60000}"),
           new Unit("base_currency","¤","Money",1,"V{Money        60000}")
          }, new Unit[]{
           new Unit("coulomb","C","Charge",1,"V{Current 60000 Time 60000}"),
           new Unit("farad","F","Capacitance",1,
           "V{Current 120000 Length-120000 Mass-60000 Time 240000}"),
           new Unit("henry","H","Inductance",1,
           "V{Current-120000 Length 120000 Mass 60000 Time-120000}"),
           new Unit("joule","J","Energy",1,"V{Length 120000 Mass 60000 Time-120000}"),
           new Unit("liter","L","Volume",1,"V{Length 180000}"),
           new Unit("lux","lx","Illuminance",1,"V{Length-120000 Luminosity 60000}"),
           new Unit("newton","N","Force",1,"V{Length 60000 Mass 60000 Time-120000}"),
           new Unit("ohm","Ω","Resistance",1,
           "V{Current-120000 Length 120000 Mass 60000 Time-180000}"),
           new Unit("pascal","Pa","Pressure",1,
           "V{Length-60000 Mass 60000 Time-120000}"),
           new Unit("siemens","S","Conductance",1,
           "V{Current 120000 Length-120000 Mass-60000 Time 180000}"),
           new Unit("tesla","T","Magnetic Flux Density",1,
           "V{Current-60000 Mass 60000 Time-120000}"),
           new Unit("watt","W","Power",1,
           "V{Length 120000 Mass 60000 Time-180000}"),
           new Unit("weber","Wb","Magnetic Flux",1,
           "V{Current-60000 Length 120000 Mass 60000 Time-120000}"),
           new Unit("volt","V","Potential",1,
           "V{Current-60000 Length 120000 Mass 60000 Time-180000}")});
      s_default_unit_system_group = new UnitSystemGroup(s_default_unit_system);
      // Must follow the two assignments above: the new instance's field initializers copy
      // s_default_unit_system and s_default_unit_system_group.
      s_init = new RuntimeOptionsInitializer();
    }
  }
}
