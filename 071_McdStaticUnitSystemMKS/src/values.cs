/*
 * Builds and holds a unit system named "MKS" and gives one-letter operators that attach its base
 * units to values. Update assembles the system from unit records whose unit values are read from
 * McdStaticUnitSystemSI.values, and stores the result in the shared static field system. The
 * static constructor runs Update once, so system is filled in before any of this class's static
 * methods run. The op_ methods do not read system; each passes its argument straight to
 * McdRun.values.multiply_by_unit with a fixed SI unit.
 */
using System.Numerics;
using Mpl.Run;

namespace McdStaticUnitSystemMKS {
   /// <summary>
   /// Holds only static members: the built unit system, the method that rebuilds it, and the
   /// unit-attaching operators.
   /// </summary>
   public  class values  {
    /// <summary>
    /// Typed as object because it holds whatever McdRun.values.unit_system_group returns; it is
    /// assigned only in Update and is null until the static constructor has run it.
    /// </summary>
    public static object system ;
    /// <summary>
    /// Rebuilds system from scratch and overwrites the previous value, so a second call re-reads
    /// the SI unit values at that moment rather than keeping the old ones.
    /// </summary>
    public static  void Update ( ) {
      // The system record is an object array of name, the number 1, an identifier string, a Cons
      // chain of base units and a list of derived units. Each unit record is name, symbol,
      // quantity, SI unit value and a dimension string. In those strings each base unit carries
      // 60000 for its own quantity, and derived units combine multiples of that count. For
      // example, liter has three times meter's Length count (180000), and joule has twice meter's
      // Length, kilogram's Mass and minus twice second's Time. The base chain is built
      // innermost-last: kilogram, meter, second, coulomb, kelvin, candela, mole, base_currency,
      // ended by null. Ampere sits among the derived units here, while coulomb is a base unit. The
      // derived vector starts from VecBuilder.make(18) and gets two Push1 calls and four Push4
      // calls, which adds exactly 18 units, from ampere to weber, before AsList turns it into a
      // list.
      system = McdRun.values.unit_system_group(
        McdRun.values.unit_system(
          new object[] {
            "MKS",
            1,
            "BE7700D7-7754-48B1-A9FA-DF373E1359E4",
            new Cons(
              McdRun.values.unit(
                new object[] {
                  "kilogram",
                  "kg",
                  "Mass",
                  McdStaticUnitSystemSI.values.mc_kg,
                  "Value {Mass 60000}"
                }
              ), new Cons(
                McdRun.values.unit(
                  new object[] {
                    "meter",
                    "m",
                    "Length",
                    McdStaticUnitSystemSI.values.mc_m,
                    "Value {Length 60000}"
                  }
                ), new Cons(
                  McdRun.values.unit(
                    new object[] {
                      "second",
                      "sec",
                      "Time",
                      McdStaticUnitSystemSI.values.mc_sec,
                      "Value {Time 60000}"
                    }
                  ), new Cons(
                    McdRun.values.unit(
                      new object[] {
                        "coulomb",
                        "coul",
                        "Charge",
                        McdStaticUnitSystemSI.values.mc_coul,
                        "Value {Current 60000 Time 60000}"
                      }
                    ), new Cons(
                      McdRun.values.unit(
                        new object[] {
                          "kelvin",
                          "K",
                          "Temperature",
                          McdStaticUnitSystemSI.values.mc_K,
                          "Value {Temperature 60000}"
                        }
                      ), new Cons(
                        McdRun.values.unit(
                          new object[] {
                            "candela",
                            "cd",
                            "Luminosity",
                            McdStaticUnitSystemSI.values.mc_cd,
                            "Value {Luminosity 60000}"
                          }
                        ), new Cons(
                          McdRun.values.unit(
                            new object[] {
                              "mole",
                              "mole",
                              "Substance",
                              McdStaticUnitSystemSI.values.mc_mole,
                              "Value {Substance 60000}"
                            }
                          ), new Cons(
                            McdRun.values.unit(
                              new object[] {
                                "base_currency",
                                "¤",
                                "Money",
                                McdStaticUnitSystemSI.values.baseCurrency,
                                "Value {Money 60000}"
                              }
                            ), null)))))))
            ), VecBuilder.make(18)
            .Push1(
              McdRun.values.unit(
                new object[] {
                  "ampere",
                  "amp",
                  "Current",
                  McdStaticUnitSystemSI.values.mc_amp,
                  "Value {Current 60000}"
                }
              ))
            .Push1(
              McdRun.values.unit(
                new object[] {
                  "farad",
                  "farad",
                  "Capacitance",
                  McdStaticUnitSystemSI.values.mc_F,
                  "Value {Current 120000 Length-120000 Mass-60000 Time 240000}"
                }
              ))
            .Push4(
              McdRun.values.unit(
                new object[] {
                  "henry",
                  "henry",
                  "Inductance",
                  McdStaticUnitSystemSI.values.mc_henry,
                  "Value {Current-120000 Length 120000 Mass 60000 Time-120000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "joule",
                  "joule",
                  "Energy",
                  McdStaticUnitSystemSI.values.mc_joule,
                  "Value {Length 120000 Mass 60000 Time-120000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "katal",
                  "katal",
                  "Catalytic Activity",
                  McdStaticUnitSystemSI.values.mc_katal,
                  "Value {Substance 60000 Time-60000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "liter",
                  "L",
                  "Volume",
                  McdStaticUnitSystemSI.values.mc_L,
                  "Value {Length 180000}"
                }
              ))
            .Push4(
              McdRun.values.unit(
                new object[] {
                  "lux",
                  "lx",
                  "Illuminance",
                  McdStaticUnitSystemSI.values.mc_lx,
                  "Value {Length-120000 Luminosity 60000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "newton",
                  "newton",
                  "Force",
                  McdStaticUnitSystemSI.values.mc_newton,
                  "Value {Length 60000 Mass 60000 Time-120000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "oersted",
                  "oersted",
                  "Magnetic Field",
                  McdStaticUnitSystemSI.values.mc_oersted,
                  "Value {Current 60000 Length-60000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "ohm",
                  "Ω",
                  "Resistance",
                  McdStaticUnitSystemSI.values.mc_Ω,
                  "Value {Current-120000 Length 120000 Mass 60000 Time-180000}"
                }
              ))
            .Push4(
              McdRun.values.unit(
                new object[] {
                  "pascal",
                  "Pa",
                  "Pressure",
                  McdStaticUnitSystemSI.values.mc_Pa,
                  "Value {Length-60000 Mass 60000 Time-120000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "siemens",
                  "siemens",
                  "Conductance",
                  McdStaticUnitSystemSI.values.mc_siemens,
                  "Value {Current 120000 Length-120000 Mass-60000 Time 180000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "sievert",
                  "Sv",
                  "Dose",
                  McdStaticUnitSystemSI.values.mc_Sv,
                  "Value {Length 120000 Time-120000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "stokes",
                  "stokes",
                  "Viscosity, kinematic",
                  McdStaticUnitSystemSI.values.mc_stokes,
                  "Value {Length 120000 Time-60000}"
                }
              ))
            .Push4(
              McdRun.values.unit(
                new object[] {
                  "tesla",
                  "tesla",
                  "Magnetic Flux Density",
                  McdStaticUnitSystemSI.values.mc_tesla,
                  "Value {Current-60000 Mass 60000 Time-120000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "volt",
                  "volt",
                  "Potential",
                  McdStaticUnitSystemSI.values.mc_volt,
                  "Value {Current-60000 Length 120000 Mass 60000 Time-180000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "watt",
                  "watt",
                  "Power",
                  McdStaticUnitSystemSI.values.mc_watt,
                  "Value {Length 120000 Mass 60000 Time-180000}"
                }
              ),
              McdRun.values.unit(
                new object[] {
                  "weber",
                  "weber",
                  "Magnetic Flux",
                  McdStaticUnitSystemSI.values.mc_weber,
                  "Value {Current-60000 Length 120000 Mass 60000 Time-120000}"
                }
              ))
            .AsList()
          }
        )
      );
    }
    /// <summary>
    /// Kept as a callable entry point but does no unit work. It passes the message "unitsof is
    /// obsolete" and code 0 to AppException.Raise and returns whatever that call returns.
    /// </summary>
    public static object mc_UnitsOf( object a ) {
      return AppException.Raise( "unitsof is obsolete" , (uint)0 );
    }
    /// <summary>
    /// Attaches the money unit: the result is whatever multiply_by_unit gives for a and
    /// McdStaticUnitSystemSI.values.baseCurrency, the same value used for base_currency in system.
    /// </summary>
    public static object op_D( object a ) {
      return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.baseCurrency);
    }
    /// <summary>
    /// Attaches the substance unit, multiplying a by the SI mole value that the mole entry of
    /// system also uses.
    /// </summary>
    public static object op_S( object a ) {
      return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_mole);
    }
    /// <summary>
    /// Attaches the luminosity unit, multiplying a by the SI candela value.
    /// </summary>
    public static object op_C( object a ) {
      return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_cd);
    }
    /// <summary>
    /// Attaches the temperature unit, multiplying a by the SI kelvin value.
    /// </summary>
    public static object op_K( object a ) {
      return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_K);
    }
    /// <summary>
    /// Attaches the charge unit, multiplying a by the SI coulomb value. This differs from the SI
    /// setup, where charge is derived; here coulomb is one of the base units.
    /// </summary>
    public static object op_Q( object a ) {
      return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_coul);
    }
    /// <summary>
    /// Attaches the time unit, multiplying a by the SI second value.
    /// </summary>
    public static object op_T( object a ) {
      return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_sec);
    }
    /// <summary>
    /// Attaches the length unit, multiplying a by the SI meter value.
    /// </summary>
    public static object op_L( object a ) {
      return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_m);
    }
    /// <summary>
    /// Attaches the mass unit, multiplying a by the SI kilogram value. Together the eight op_
    /// methods cover each base unit in the chain built by Update, one letter per quantity.
    /// </summary>
    public static object op_M( object a ) {
      return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_kg);
    }
    /// <summary>
    /// Runs Update during type initialization, which happens before any static member of this class
    /// is first used, so callers never see system unset.
    /// </summary>
    static values( ) { Update(); }
  }
}
