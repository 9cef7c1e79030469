// The static definition of the CGS (Gaussian centimetre-gram-second) unit system, written
// after its MKS and SI siblings (071, 086) with the members that McdUnitSystemCGS (036) reads:
// unit and constant values as plain numbers in the engine's base units, and the system itself.
using Mpl.Run;
using Run = McdRun.values;
using Units = QuameRia.values;
using Prelude = MplPrelude.values;
namespace McdStaticUnitSystemCGS
{
    /// <summary>
    /// Holds the CGS unit, constant and system values as public static object fields. Update
    /// assigns every field, and other code reads them directly; each read returns whatever the most
    /// recent Update call stored.
    /// </summary>
    public class values
    {
        /// <summary>
        /// Gaussian electrical units and their prefixed and duplicate spellings, filled in the
        /// second half of Update from the Units cgs_ and stat entries.
        /// </summary>
        public static object mc_volt;
        public static object mc_statweber;
        public static object mc_statvolt;
        public static object mc_stattesla;
        public static object mc_statsiemens;
        public static object mc_statohm;
        public static object mc_stathenry;
        public static object mc_statfarad;
        public static object mc_statamp;
        public static object mc_siemens;
        public static object mc_pF;
        public static object mc_ohm;
        public static object mc_oersted;
        public static object mc_nF;
        public static object mc_mho;
        public static object mc_maxwell;
        public static object mc_mV;
        public static object mc_mH;
        public static object mc_mA;
        public static object mc_kV;
        public static object mc_kA;
        public static object mc_kΩ;
        public static object mc_henry;
        public static object mc_gauss;
        public static object mc_farad;
        public static object mc_esu;
        public static object mc_coul;
        public static object mc_amp;
        public static object mc_Mx;
        public static object mc_MW;
        public static object mc_MΩ;
        public static object mc_KV;
        public static object mc_KA;
        public static object mc_KΩ;
        public static object mc_V;
        public static object mc_S;
        public static object mc_H;
        public static object mc_F;
        public static object mc_C;
        public static object mc_A;
        public static object mc_Ω;
        public static object mc_μH;
        public static object mc_μF;
        public static object mc_μA;
        /// <summary>
        /// Electrical constants, each read from the matching cgs_ entry of Units rather than its SI
        /// counterpart.
        /// </summary>
        public static object mc_e_2E_c;
        public static object mc_Φ_2E_0;
        public static object mc_ε_2E_0;
        public static object mc_μ_2E_0;
        /// <summary>
        /// Torque values with no mc_ prefix, each the product of a force and a length.
        /// </summary>
        public static object Nmm;
        public static object Ncm;
        public static object Nm;
        public static object inOzf;
        public static object inLbf;
        public static object ftLbf;
        public static object mc_rev;
        public static object mc_dpi;
        public static object mc_yr;
        public static object mc_yd;
        public static object mc_watt;
        public static object mc_torr;
        public static object mc_tonne;
        public static object mc_ton;
        public static object mc_tcal;
        public static object mc_tBTU;
        public static object mc_stokes;
        public static object mc_sr;
        public static object mc_slug;
        public static object mc_s;
        public static object mc_rad;
        public static object mc_psf;
        public static object mc_psi;
        public static object mc_poise;
        public static object mc_oz;
        public static object mc_nmi;
        public static object mc_nm;
        public static object mc_newton;
        public static object mc_ms;
        public static object mc_mph;
        public static object mc_mol;
        public static object mc_mm;
        public static object mc_min;
        public static object mc_mile;
        public static object mc_mil;
        public static object mc_micron;
        public static object mc_mi;
        public static object mc_mhp;
        public static object mc_mW;
        public static object mc_mg;
        public static object mc_mcal;
        public static object mc_mL;
        public static object mc_mBTU;
        public static object mc_m;
        public static object mc_lx;
        public static object mc_lm;
        public static object mc_liter;
        public static object mc_lbf;
        public static object mc_lbm;
        public static object mc_lb;
        public static object mc_ksi;
        public static object mc_kph;
        public static object mc_km;
        public static object mc_kip;
        public static object mc_kgf;
        public static object mc_kg;
        public static object mc_kcal;
        public static object mc_katal;
        public static object mc_kW;
        public static object mc_kN;
        public static object mc_kHz;
        public static object mc_joule;
        public static object mc_in_5F_Hg;
        public static object mc_in;
        public static object mc_hr;
        public static object mc_hpUK;
        public static object mc_hp;
        public static object mc_hhp;
        public static object mc_hectare;
        public static object mc_gpm;
        public static object mc_galUK;
        public static object mc_gal;
        public static object mc_g;
        public static object mc_ft;
        public static object mc_furlong;
        public static object mc_fortnight;
        public static object mc_fl_5F_oz;
        public static object mc_erg;
        public static object mc_ehp;
        public static object mc_dyne;
        /// <summary>
        /// The degree, rankine and kelvin fields come in pairs, one plain name and one Sign, Delta
        /// or Degree name, assigned from the same Units value.
        /// </summary>
        public static object degreeSign;
        public static object mc_deg;
        public static object mc_dcal;
        public static object mc_day;
        public static object mc_cubit;
        public static object mc_cal20;
        public static object mc_cal15;
        public static object mc_cal;
        public static object mc_c_5F_;
        public static object mc_c;
        public static object mc_bohr;
        public static object mc_bhp;
        public static object mc_barye;
        public static object mc_barn;
        public static object mc_atm;
        public static object mc_acre;
        public static object mc_a_2E_0;
        public static object mc_W;
        public static object mc_Sv;
        public static object rankineSign;
        public static object mc_R;
        public static object mc_Pa;
        public static object mc_N;
        public static object mc_MPa;
        public static object mc_MHz;
        public static object mc_L;
        public static object mc_KHz;
        public static object mc_J;
        public static object mc_IBTU;
        public static object mc_Hza;
        public static object mc_Hz;
        public static object mc_Gy;
        public static object mc_GPa;
        public static object mc_GHz;
        public static object rankineDelta;
        public static object kelvinDelta;
        public static object rankineDegree;
        public static object kelvinDegree;
        public static object mc_CBTU;
        public static object mc_Bq;
        public static object mc_BTU15;
        public static object mc_Btu;
        public static object mc_BTU;
        public static object mc_Angstrom;
        public static object mc_μs;
        public static object mc_μm;
        /// <summary>
        /// The fields from here down to mc_gm are set first in Update, because the unit lists read
        /// them.
        /// </summary>
        public static object baseCurrency;
        public static object mc_mole;
        public static object mc_cd;
        public static object mc_K;
        public static object mc_statcoul;
        public static object mc_sec;
        public static object mc_cm;
        public static object mc_gm;
        /// <summary>
        /// The unit system group Update builds from the base and derived lists; it is replaced on
        /// every call.
        /// </summary>
        public static object system;

        /// <summary>
        /// Runs Update once before any field is first read, so no field is still null when another
        /// class first touches this one. Later calls of Update refresh the values.
        /// </summary>
        static values() {
            Update();
        }

        /// <summary>
        /// Rebuilds every unit, constant and the "CGS" system from the current values in Units.
        /// Electrical units are the Gaussian ones: charge, current and potential are built from
        /// centimetres, grams and seconds alone, so the basis has no current unit of its own.
        /// </summary>
        public static void Update() {
            // These assignments must come before the Cons lists below. Each list entry takes the
            // field's value at the moment it is built, so moving them later would leave the lists
            // holding the previous call's values, or null on the first call.
            mc_gm = Run.srv(Units.gram);
            mc_cm = Run.srv(Units.centi(Units.meter));
            mc_sec = Run.srv(Units.second);
            mc_K = Run.srv(Units.kelvin);
            mc_cd = Run.srv(Units.candela);
            mc_mole = Run.srv(Units.mole);
            // The money base unit keeps a currency dimension in this system even though CGS names
            // only mass, length and time.
            baseCurrency = Run.srv(Units.basecurrency);
            // The Gaussian electrical units map to stat entries of Units, so they stay expressed
            // in centimetres, grams and seconds.
            mc_statcoul = Run.srv(Units.statcoulomb);
            mc_statamp = Run.srv(Units.statampere);
            mc_statvolt = Run.srv(Units.statvolt);
            mc_statohm = Run.srv(Units.statohm);
            mc_statfarad = Run.srv(Units.statfarad);
            mc_stathenry = Run.srv(Units.stathenry);
            mc_statweber = Run.srv(Units.statweber);
            mc_gauss = Run.srv(Units.cgs_gauss);
            mc_dyne = Run.srv(Units.dyne);
            mc_erg = Run.srv(Units.erg);
            mc_barye = Run.srv(Units.barye);
            mc_poise = Run.srv(Units.poise);
            mc_stokes = Run.srv(Units.stokes);

            // In these strings 60000 stands for a power of one, as in the SI and MKS systems.
            object baseUnits =
                new Cons(Run.unit(new object[] { "gram", "gm", "Mass", mc_gm, "Value {Mass 60000}" }),
                new Cons(Run.unit(new object[] { "centimeter", "cm", "Length", mc_cm, "Value {Length 60000}" }),
                new Cons(Run.unit(new object[] { "second", "sec", "Time", mc_sec, "Value {Time 60000}" }),
                new Cons(Run.unit(new object[] { "kelvin", "K", "Temperature", mc_K, "Value {Temperature 60000}" }),
                new Cons(Run.unit(new object[] { "candela", "cd", "Luminosity", mc_cd, "Value {Luminosity 60000}" }),
                new Cons(Run.unit(new object[] { "mole", "mole", "Substance", mc_mole, "Value {Substance 60000}" }),
                new Cons(Run.unit(new object[] { "base_currency", "¤", "Money", baseCurrency, "Value {Money 60000}" }),
                null)))))));

            // In these exponent strings 30000 is a power of one half and 90000 a power of three
            // halves. For example, statcoulomb's "Length 90000 Mass 30000 Time-60000" is cm^(3/2)
            // g^(1/2) s^-1. Dyne's "Length 60000 Mass 60000 Time-120000" is g cm s^-2. Statfarad's
            // "Length 60000" is a plain centimetre. Statweber shares statcoulomb's exponents, and
            // gauss is cm^(-1/2) g^(1/2) s^-1.
            object derivedUnits =
                new Cons(Run.unit(new object[] { "dyne", "dyne", "Force", mc_dyne, "Value {Length 60000 Mass 60000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "erg", "erg", "Energy", mc_erg, "Value {Length 120000 Mass 60000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "barye", "barye", "Pressure", mc_barye, "Value {Length-60000 Mass 60000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "poise", "poise", "Dynamic Viscosity", mc_poise, "Value {Length-60000 Mass 60000 Time-60000}" }),
                new Cons(Run.unit(new object[] { "stokes", "stokes", "Kinematic Viscosity", mc_stokes, "Value {Length 120000 Time-60000}" }),
                new Cons(Run.unit(new object[] { "statcoulomb", "statcoul", "Charge", mc_statcoul, "Value {Length 90000 Mass 30000 Time-60000}" }),
                new Cons(Run.unit(new object[] { "statampere", "statamp", "Current", mc_statamp, "Value {Length 90000 Mass 30000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "statvolt", "statvolt", "Potential", mc_statvolt, "Value {Length 30000 Mass 30000 Time-60000}" }),
                new Cons(Run.unit(new object[] { "statohm", "statohm", "Resistance", mc_statohm, "Value {Length-60000 Time 60000}" }),
                new Cons(Run.unit(new object[] { "statfarad", "statfarad", "Capacitance", mc_statfarad, "Value {Length 60000}" }),
                new Cons(Run.unit(new object[] { "stathenry", "stathenry", "Inductance", mc_stathenry, "Value {Length-60000 Time 120000}" }),
                new Cons(Run.unit(new object[] { "statweber", "statweber", "Magnetic Flux", mc_statweber, "Value {Length 90000 Mass 30000 Time-60000}" }),
                new Cons(Run.unit(new object[] { "gauss", "gauss", "Magnetic Flux Density", mc_gauss, "Value {Length-30000 Mass 30000 Time-60000}" }),
                null)))))))))))));

            // The system is built from its name, the number 2, an identifier string and the two
            // lists, and is then wrapped as a group. Only the units in those lists belong to it;
            // every value assigned after this line is available as a field but is not listed in
            // the system.
            system = Run.unit_system_group(Run.unit_system(new object[] { "CGS", 2, "5C2E61B4-3F0D-4C6A-9B7E-2A81D94F0C37", baseUnits, derivedUnits }));

            // The practical electrical units come from the cgs_ entries of Units, not from the SI
            // ones.
            mc_volt = Run.srv(Units.cgs_volt);
            mc_stattesla = Run.srv(Units.stattesla);
            mc_statsiemens = Run.srv(Units.statsiemen);
            mc_siemens = Run.srv(Units.cgs_siemen);
            // Prefixed units apply a Units prefix function to a base value, for example
            // pico(cgs_farad) for pF.
            mc_pF = Run.srv(Units.pico(Units.cgs_farad));
            mc_ohm = Run.srv(Units.cgs_ohm);
            mc_oersted = Run.srv(Units.cgs_oersted);
            mc_nF = Run.srv(Units.nano(Units.cgs_farad));
            // mho and siemens are the same value under two names; mc_S below is a third name for
            // it.
            mc_mho = Run.srv(Units.cgs_siemen);
            mc_maxwell = Run.srv(Units.maxwell);
            mc_mV = Run.srv(Units.milli(Units.cgs_volt));
            mc_mH = Run.srv(Units.milli(Units.cgs_henry));
            mc_mA = Run.srv(Units.milli(Units.cgs_ampere));
            mc_kV = Run.srv(Units.kilo(Units.cgs_volt));
            mc_kA = Run.srv(Units.kilo(Units.cgs_ampere));
            mc_kΩ = Run.srv(Units.kilo(Units.cgs_ohm));
            mc_henry = Run.srv(Units.cgs_henry);
            mc_farad = Run.srv(Units.cgs_farad);
            // esu is another name for the statcoulomb value already held in mc_statcoul.
            mc_esu = Run.srv(Units.statcoulomb);
            mc_coul = Run.srv(Units.cgs_coulomb);
            mc_amp = Run.srv(Units.cgs_ampere);
            // Mx repeats the maxwell value.
            mc_Mx = Run.srv(Units.maxwell);
            mc_MW = Run.srv(Units.mega(Units.watt));
            mc_MΩ = Run.srv(Units.mega(Units.cgs_ohm));
            // These capital-K spellings hold the same values as the lower-case mc_kV, mc_kA and
            // mc_kΩ above.
            mc_KV = Run.srv(Units.kilo(Units.cgs_volt));
            mc_KA = Run.srv(Units.kilo(Units.cgs_ampere));
            mc_KΩ = Run.srv(Units.kilo(Units.cgs_ohm));
            mc_V = Run.srv(Units.cgs_volt);
            mc_S = Run.srv(Units.cgs_siemen);
            mc_H = Run.srv(Units.cgs_henry);
            mc_F = Run.srv(Units.cgs_farad);
            mc_C = Run.srv(Units.cgs_coulomb);
            mc_A = Run.srv(Units.cgs_ampere);
            mc_Ω = Run.srv(Units.cgs_ohm);
            mc_μH = Run.srv(Units.micro(Units.cgs_henry));
            mc_μF = Run.srv(Units.micro(Units.cgs_farad));
            mc_μA = Run.srv(Units.micro(Units.cgs_ampere));
            mc_e_2E_c = Run.srv(Units.cgs_e_c);
            mc_Φ_2E_0 = Run.srv(Units.cgs_phi_0);
            mc_ε_2E_0 = Run.srv(Units.cgs_epsilon0);
            mc_μ_2E_0 = Run.srv(Units.cgs_mu0);
            // Compound units are formed by multiplying two unit values with Prelude.MultiplyDouble
            // before storing them. N·mm is newton times milli(meter).
            Nmm = Run.srv(Prelude.MultiplyDouble(Units.newton, Units.milli(Units.meter)));
            Ncm = Run.srv(Prelude.MultiplyDouble(Units.newton, Units.centi(Units.meter)));
            Nm = Run.srv(Prelude.MultiplyDouble(Units.newton, Units.meter));
            inOzf = Run.srv(Prelude.MultiplyDouble(Units.inch, Units.ounce_force));
            inLbf = Run.srv(Prelude.MultiplyDouble(Units.inch, Units.pound_force));
            ftLbf = Run.srv(Prelude.MultiplyDouble(Units.foot, Units.pound_force));
            mc_rev = Run.srv(Units.revolution);
            mc_dpi = Run.srv(Units.dpi);
            mc_yr = Run.srv(Units.year);
            mc_yd = Run.srv(Units.yard);
            mc_watt = Run.srv(Units.watt);
            mc_torr = Run.srv(Units.torr);
            mc_tonne = Run.srv(Units.tonne);
            mc_ton = Run.srv(Units.ton);
            mc_tcal = Run.srv(Units.calorie_thermo);
            mc_tBTU = Run.srv(Units.btu_thermo);
            mc_sr = Run.srv(Units.steradian);
            mc_slug = Run.srv(Units.slug);
            // mc_s is a second field for the same second value already stored in mc_sec.
            mc_s = Run.srv(Units.second);
            mc_rad = Run.srv(Units.radian);
            // psf is pound-force divided by the square of a foot, using Prelude.DivideDouble. psi
            // below reads its own Units entry instead of being derived this way.
            mc_psf = Run.srv(Prelude.DivideDouble(Units.pound_force, Units.square(Units.foot)));
            mc_psi = Run.srv(Units.psi);
            mc_oz = Run.srv(Units.ounce);
            mc_nmi = Run.srv(Units.nautical_mile);
            mc_nm = Run.srv(Units.nano(Units.meter));
            mc_newton = Run.srv(Units.newton);
            mc_ms = Run.srv(Units.milli(Units.second));
            // Speed and flow rates are formed by division: mph is mile per hour, kph is
            // kilo(meter) per hour, and gpm is gallon per minute.
            mc_mph = Run.srv(Prelude.DivideDouble(Units.mile, Units.hour));
            // mc_mol repeats the mole value held in mc_mole.
            mc_mol = Run.srv(Units.mole);
            mc_mm = Run.srv(Units.milli(Units.meter));
            mc_min = Run.srv(Units.minute);
            mc_mile = Run.srv(Units.mile);
            mc_mil = Run.srv(Units.mil);
            mc_micron = Run.srv(Units.micron);
            // mc_mi and mc_mile both hold the mile value.
            mc_mi = Run.srv(Units.mile);
            mc_mhp = Run.srv(Units.hp_metric);
            mc_mW = Run.srv(Units.milli(Units.watt));
            mc_mg = Run.srv(Units.milli(Units.gram));
            mc_mcal = Run.srv(Units.calorie_mean);
            mc_mL = Run.srv(Units.milli(Units.liter));
            mc_mBTU = Run.srv(Units.btu_mean);
            mc_m = Run.srv(Units.meter);
            mc_lx = Run.srv(Units.lux);
            mc_lm = Run.srv(Units.lumen);
            mc_liter = Run.srv(Units.liter);
            mc_lbf = Run.srv(Units.pound_force);
            // mc_lbm and mc_lb both hold the pound value.
            mc_lbm = Run.srv(Units.pound);
            mc_lb = Run.srv(Units.pound);
            // ksi is kilo(pound_force) divided by the square of an inch.
            mc_ksi = Run.srv(Prelude.DivideDouble(Units.kilo(Units.pound_force), Units.square(Units.inch)));
            mc_kph = Run.srv(Prelude.DivideDouble(Units.kilo(Units.meter), Units.hour));
            mc_km = Run.srv(Units.kilo(Units.meter));
            mc_kip = Run.srv(Units.kilo(Units.pound_force));
            mc_kgf = Run.srv(Units.kilogram_force);
            mc_kg = Run.srv(Units.kilogram);
            mc_kcal = Run.srv(Units.kilo(Units.calorie));
            mc_katal = Run.srv(Units.katal);
            mc_kW = Run.srv(Units.kilo(Units.watt));
            mc_kN = Run.srv(Units.kilo(Units.newton));
            mc_kHz = Run.srv(Units.kilo(Units.hertz));
            mc_joule = Run.srv(Units.joule);
            mc_in_5F_Hg = Run.srv(Units.inches_mercury);
            mc_in = Run.srv(Units.inch);
            mc_hr = Run.srv(Units.hour);
            mc_hpUK = Run.srv(Units.hp_uk);
            mc_hp = Run.srv(Units.hp);
            mc_hhp = Run.srv(Units.hp_water);
            mc_hectare = Run.srv(Units.hectare);
            mc_gpm = Run.srv(Prelude.DivideDouble(Units.gallon, Units.minute));
            mc_galUK = Run.srv(Units.gallon_uk);
            mc_gal = Run.srv(Units.gallon);
            // mc_g reads Units.g, a different entry from Units.gram, which backs mc_gm.
            mc_g = Run.srv(Units.g);
            mc_ft = Run.srv(Units.foot);
            mc_furlong = Run.srv(Units.furlong);
            mc_fortnight = Run.srv(Units.fortnight);
            mc_fl_5F_oz = Run.srv(Units.fluid_ounce);
            mc_ehp = Run.srv(Units.hp_electric);
            // degreeSign and mc_deg hold the same degree value.
            degreeSign = Run.srv(Units.degree);
            mc_deg = Run.srv(Units.degree);
            mc_dcal = Run.srv(Units.calorie_diet);
            mc_day = Run.srv(Units.day);
            mc_cubit = Run.srv(Units.cubit);
            mc_cal20 = Run.srv(Units.calorie_20C);
            mc_cal15 = Run.srv(Units.calorie_15C);
            mc_cal = Run.srv(Units.calorie);
            // mc_c_5F_ and mc_c are the same Units.c value under two names.
            mc_c_5F_ = Run.srv(Units.c);
            mc_c = Run.srv(Units.c);
            mc_bohr = Run.srv(Units.bohr);
            mc_bhp = Run.srv(Units.hp_boiler);
            mc_barn = Run.srv(Units.barn);
            mc_atm = Run.srv(Units.atmosphere);
            mc_acre = Run.srv(Units.acre);
            // mc_a_2E_0 repeats the bohr value stored in mc_bohr.
            mc_a_2E_0 = Run.srv(Units.bohr);
            mc_W = Run.srv(Units.watt);
            mc_Sv = Run.srv(Units.sievert);
            // rankineSign, mc_R, rankineDelta and rankineDegree all hold the plain rankine value.
            rankineSign = Run.srv(Units.rankine);
            mc_R = Run.srv(Units.rankine);
            mc_Pa = Run.srv(Units.pascal);
            mc_N = Run.srv(Units.newton);
            mc_MPa = Run.srv(Units.mega(Units.pascal));
            mc_MHz = Run.srv(Units.mega(Units.hertz));
            mc_L = Run.srv(Units.liter);
            // mc_KHz duplicates mc_kHz under a capital-K spelling.
            mc_KHz = Run.srv(Units.kilo(Units.hertz));
            mc_J = Run.srv(Units.joule);
            mc_IBTU = Run.srv(Units.btu_iso);
            mc_Hza = Run.srv(Units.angular_hertz);
            mc_Hz = Run.srv(Units.hertz);
            mc_Gy = Run.srv(Units.gray);
            mc_GPa = Run.srv(Units.giga(Units.pascal));
            mc_GHz = Run.srv(Units.giga(Units.hertz));
            // The Delta and Degree fields take the rankine and kelvin values unchanged, so the
            // difference between an interval and a point on the scale is not represented by these
            // fields.
            rankineDelta = Run.srv(Units.rankine);
            kelvinDelta = Run.srv(Units.kelvin);
            rankineDegree = Run.srv(Units.rankine);
            kelvinDegree = Run.srv(Units.kelvin);
            mc_CBTU = Run.srv(Units.btu_canadian);
            mc_Bq = Run.srv(Units.becquerel);
            mc_BTU15 = Run.srv(Units.btu_15C);
            mc_Btu = Run.srv(Units.btu);
            // mc_Btu and mc_BTU both hold Units.btu. The other BTU fields read distinct Units
            // entries: iso, Canadian, 15C, mean and thermo.
            mc_BTU = Run.srv(Units.btu);
            mc_Angstrom = Run.srv(Units.angstrom);
            mc_μs = Run.srv(Units.micro(Units.second));
            mc_μm = Run.srv(Units.micro(Units.meter));
        }
    }
}
