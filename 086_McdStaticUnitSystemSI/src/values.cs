/*
 * Publishes an SI unit system plus a long catalogue of named units and constants as public static
 * fields of one class. Update fills every field by passing a value taken from the Units class, or
 * a product or quotient of such values built with Prelude.MultiplyDouble and DivideDouble, through
 * Run.srv. It also builds two Cons lists of Run.unit records, for base and derived units, from the
 * base-unit fields it has just set, and wraps them into the system field through Run.unit_system
 * and Run.unit_system_group. The static constructor runs Update once, so every field is filled
 * before any outside read, and Update can be called again to reassign all of them. The two methods
 * at the end ignore their argument and return the constant Lorrevex.NumVal.One.
 */
using Mpl.Run;
using Run = McdRun.values;
using Units = QuameRia.values;
using Prelude = MplPrelude.values;
namespace McdStaticUnitSystemSI
{
    /// <summary>
    /// Holds only static state, so every reader shares one set of fields, and each call to Update
    /// overwrites all of them.
    /// </summary>
    public class values
    {
        /// <summary>
        /// Fields from here to mc_A hold the units that Update assigns first; they must be set
        /// before the baseUnits and derivedUnits lists are built, because those lists read them.
        /// </summary>
        public static object mc_s;
        public static object mc_mole;
        public static object mc_m;
        public static object mc_lx;
        public static object mc_kg;
        public static object mc_cd;
        public static object mc_Ω;
        public static object mc_Wb;
        public static object mc_W;
        public static object mc_V;
        public static object mc_T;
        public static object mc_S;
        public static object mc_Pa;
        public static object mc_N;
        public static object mc_L;
        public static object mc_K;
        public static object mc_J;
        public static object mc_H;
        public static object mc_F;
        public static object mc_C;
        public static object mc_A;
        /// <summary>
        /// Set from Units.basecurrency and used as the value of the base_currency entry with symbol
        /// ¤ and dimension Money in the base unit list.
        /// </summary>
        public static object baseCurrency;
        /// <summary>
        /// Result of Run.unit_system_group wrapped around the single unit system named SI; it is
        /// rebuilt from fresh lists on each Update call.
        /// </summary>
        public static object system;
        /// <summary>
        /// Fields from here to mc_e_2E_c are filled from the constant members of Units, such as
        /// sigma, rydberg_constant, avogadro_constant and h_bar, right after system is built.
        /// </summary>
        public static object mc_σ;
        public static object mc_Φ_2E_0;
        public static object mc_α;
        public static object rydberg;
        public static object mc_R_2E_gas;
        public static object mc_N_2E_A;
        public static object mc_m_2E_u;
        public static object mc_k;
        public static object mc_ℏ;
        public static object mc_h;
        public static object mc_e_2E_c;
        /// <summary>
        /// Fields from here on are named units; several hold the same source value under different
        /// names, such as mc_mi and mc_mile, or mc_l, mc_liter and mc_L.
        /// </summary>
        public static object mc_dpi;
        public static object mc_yr;
        public static object mc_yd;
        public static object mc_weber;
        public static object mc_watt;
        public static object mc_volt;
        public static object mc_torr;
        public static object mc_tonne;
        public static object mc_tonf;
        public static object mc_ton;
        public static object mc_tesla;
        public static object mc_tcal;
        public static object mc_tBTU;
        public static object mc_Smoot;
        public static object mc_stokes;
        public static object mc_sr;
        public static object mc_slug;
        public static object mc_siemens;
        public static object mc_sec;
        public static object mc_rpm;
        public static object mc_rev;
        public static object mc_rad;
        public static object mc_psf;
        public static object mc_psi;
        public static object mc_poise;
        public static object mc_pci;
        public static object mc_pcf;
        public static object mc_pF;
        public static object mc_ozf;
        public static object mc_oz;
        public static object mc_ohm;
        public static object mc_oersted;
        public static object mc_nmi;
        public static object mc_nm;
        public static object mc_nF;
        public static object mc_newton;
        public static object mc_ms;
        public static object mc_mph;
        public static object mc_mol;
        public static object mc_mm;
        public static object mc_min;
        public static object mc_mile;
        public static object mc_mil;
        public static object mc_mi;
        public static object mc_micron;
        public static object mc_mhp;
        public static object mc_mho;
        public static object mc_mg;
        public static object mc_mcal;
        public static object mc_pW;
        public static object mc_nW;
        public static object mc_μW;
        public static object mc_mW;
        public static object mc_pV;
        public static object mc_nV;
        public static object mc_μV;
        public static object mc_mV;
        public static object mc_mL;
        public static object mc_mH;
        public static object mc_mBTU;
        public static object mc_mA;
        public static object mc_lm;
        public static object mc_l;
        public static object mc_liter;
        public static object mc_lbf;
        public static object mc_lbm;
        public static object mc_lb;
        public static object mc_ksi;
        public static object mc_ksf;
        public static object mc_kph;
        public static object mc_kPa;
        public static object mc_knot;
        public static object mc_km;
        public static object mc_plf;
        public static object mc_kpi;
        public static object mc_klf;
        public static object mc_kip;
        public static object mc_kgf;
        public static object mc_kcal;
        public static object mc_katal;
        public static object mc_kΩ;
        public static object mc_kW;
        public static object mc_kV;
        /// <summary>
        /// Fields without the mc_ prefix, such as kNm, kWh or ftLbf, are compound units built as
        /// products in Update rather than taken directly from Units.
        /// </summary>
        public static object kNmm;
        public static object kNcm;
        public static object kNm;
        public static object mc_tonnef;
        public static object mc_TN;
        public static object mc_GN;
        public static object mc_MN;
        public static object mc_kN;
        public static object mc_kHz;
        public static object mc_kA;
        public static object mc_joule;
        public static object mc_in_5F_Hg;
        public static object mc_in;
        public static object mc_hr;
        public static object mc_hpUK;
        public static object mc_hp;
        public static object mc_hhp;
        public static object mc_henry;
        public static object mc_hectare;
        public static object mc_gm;
        public static object mc_gauss;
        public static object mc_mgd;
        public static object mc_cfm;
        public static object mc_gpm;
        public static object mc_galUK;
        public static object mc_gal;
        public static object mc_g;
        public static object mc_furlong;
        public static object kWh;
        public static object Wh;
        public static object Ws;
        public static object inOzf;
        public static object inKip;
        public static object inLbf;
        public static object ftKip;
        public static object ftLbf;
        public static object mc_ft;
        public static object mc_fortnight;
        public static object mc_fl_5F_oz;
        public static object mc_farad;
        public static object mc_erg;
        public static object mc_ehp;
        public static object mc_dyne;
        /// <summary>
        /// degreeSign and mc_deg are both set from Units.degree, each by its own Run.srv call.
        /// </summary>
        public static object degreeSign;
        public static object mc_deg;
        public static object mc_dcal;
        public static object mc_day;
        public static object mc_cubit;
        public static object mc_pC;
        public static object mc_nC;
        public static object mc_μC;
        public static object mc_mC;
        public static object mc_coul;
        public static object mc_cm;
        public static object mc_cal20;
        public static object mc_cal15;
        public static object mc_cal;
        public static object mc_c;
        public static object mc_a_2E_0;
        public static object mc_bohr;
        public static object mc_bhp;
        public static object mc_barn;
        public static object mc_bar;
        public static object mc_atm;
        public static object mc_arcmin;
        public static object mc_arcsec;
        public static object mc_amp;
        public static object acreFt;
        public static object mc_acre;
        public static object mc_ps;
        public static object mc_ns;
        public static object mc_μs;
        public static object mc_μm;
        public static object mc_μH;
        public static object mc_μF;
        public static object mc_pA;
        public static object mc_nA;
        public static object mc_μA;
        public static object mc_Sv;
        /// <summary>
        /// rankineSign, mc_R, rankineDegree and rankineDelta are all set from Units.rankine, and
        /// kelvinDegree and kelvinDelta from Units.kelvin like mc_K.
        /// </summary>
        public static object rankineSign;
        public static object mc_R;
        public static object mc_MPa;
        public static object mc_Oe;
        public static object Nmm;
        public static object Ncm;
        public static object Nm;
        public static object mc_MW;
        public static object mc_MΩ;
        public static object mc_MHz;
        public static object mc_KΩ;
        public static object mc_KV;
        public static object mc_KHz;
        public static object mc_KA;
        public static object mc_IBTU;
        public static object mc_Hza;
        public static object mc_Hz;
        public static object mc_Gy;
        public static object mc_GPa;
        public static object mc_GHz;
        public static object mc_G;
        public static object rankineDegree;
        public static object kelvinDegree;
        public static object rankineDelta;
        public static object kelvinDelta;
        public static object mc_CBTU;
        public static object mc_Bq;
        public static object mc_BTU15;
        public static object mc_Btu;
        public static object mc_BTU;
        public static object mc_Angstrom;
        public static object mc_ε_2E_0;
        public static object mc_μ_2E_0;

        /// <summary>
        /// Runs once, before the first access to any static member of the type, so no field is read
        /// before Update has set it.
        /// </summary>
        static values() {
            Update();
        }

        /// <summary>
        /// Reassigns every field in a fixed order: the base and derived SI units, then
        /// baseCurrency, then the two unit lists and system, then the constants and named units.
        /// Callers may call it again to rebuild every value, and after each call the fields hold
        /// the results of fresh Run.srv calls. It takes no arguments and returns nothing.
        /// </summary>
        public static void Update() {
            mc_s = Run.srv(Units.second);
            mc_mole = Run.srv(Units.mole);
            mc_m = Run.srv(Units.meter);
            mc_lx = Run.srv(Units.lux);
            mc_kg = Run.srv(Units.kilogram);
            mc_cd = Run.srv(Units.candela);
            mc_Ω = Run.srv(Units.ohm);
            mc_Wb = Run.srv(Units.weber);
            mc_W = Run.srv(Units.watt);
            mc_V = Run.srv(Units.volt);
            mc_T = Run.srv(Units.tesla);
            mc_S = Run.srv(Units.siemens);
            mc_Pa = Run.srv(Units.pascal);
            mc_N = Run.srv(Units.newton);
            mc_L = Run.srv(Units.liter);
            mc_K = Run.srv(Units.kelvin);
            mc_J = Run.srv(Units.joule);
            mc_H = Run.srv(Units.henry);
            mc_F = Run.srv(Units.farad);
            mc_C = Run.srv(Units.coulomb);
            mc_A = Run.srv(Units.ampere);
            // Must be set before baseUnits below, whose last entry reads it; moving this line
            // after the list would put null into that entry.
            baseCurrency = Run.srv(Units.basecurrency);

            // Builds a null-terminated Cons list of eight Run.unit records, kilogram first and
            // base_currency last, in the nesting order written here. Each record is an array of
            // long name, symbol, dimension name, the matching field value and a spec string that
            // names that same dimension. Every value comes from a field assigned above, which is
            // why this list comes after them.
            object baseUnits =
                new Cons(Run.unit(new object[] { "kilogram", "kg", "Mass", mc_kg, "Value {Mass 60000}" }),
                new Cons(Run.unit(new object[] { "meter", "m", "Length", mc_m, "Value {Length 60000}" }),
                new Cons(Run.unit(new object[] { "second", "s", "Time", mc_s, "Value {Time 60000}" }),
                new Cons(Run.unit(new object[] { "ampere", "A", "Current", mc_A, "Value {Current 60000}" }),
                new Cons(Run.unit(new object[] { "kelvin", "K", "Temperature", mc_K, "Value {Temperature 60000}" }),
                new Cons(Run.unit(new object[] { "candela", "cd", "Luminosity", mc_cd, "Value {Luminosity 60000}" }),
                new Cons(Run.unit(new object[] { "mole", "mol", "Substance", mc_mole, "Value {Substance 60000}" }),
                new Cons(Run.unit(new object[] { "base_currency", "¤", "Money", baseCurrency, "Value {Money 60000}" }),
                null))))))));

            // Builds a null-terminated Cons list of fourteen derived units, coulomb to volt, with
            // the same five-part record layout as the base list. Each spec string names only
            // dimensions that appear in the base list, each with a number that is a positive or
            // negative multiple of the 60000 used there: joule lists Length 120000, Mass 60000 and
            // Time-120000, and liter lists only Length 180000.
            object derivedUnits =
                new Cons(Run.unit(new object[] { "coulomb", "C", "Charge", mc_C, "Value {Current 60000 Time 60000}" }),
                new Cons(Run.unit(new object[] { "farad", "F", "Capacitance", mc_F, "Value {Current 120000 Length-120000 Mass-60000 Time 240000}" }),
                new Cons(Run.unit(new object[] { "henry", "H", "Inductance", mc_H, "Value {Current-120000 Length 120000 Mass 60000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "joule", "J", "Energy", mc_J, "Value {Length 120000 Mass 60000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "liter", "L", "Volume", mc_L, "Value {Length 180000}" }),
                new Cons(Run.unit(new object[] { "lux", "lx", "Illuminance", mc_lx, "Value {Length-120000 Luminosity 60000}" }),
                new Cons(Run.unit(new object[] { "newton", "N", "Force", mc_N, "Value {Length 60000 Mass 60000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "ohm", "Ω", "Resistance", mc_Ω, "Value {Current-120000 Length 120000 Mass 60000 Time-180000}" }),
                new Cons(Run.unit(new object[] { "pascal", "Pa", "Pressure", mc_Pa, "Value {Length-60000 Mass 60000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "siemens", "S", "Conductance", mc_S, "Value {Current 120000 Length-120000 Mass-60000 Time 180000}" }),
                new Cons(Run.unit(new object[] { "tesla", "T", "Magnetic Flux Density", mc_T, "Value {Current-60000 Mass 60000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "watt", "W", "Power", mc_W, "Value {Length 120000 Mass 60000 Time-180000}" }),
                new Cons(Run.unit(new object[] { "weber", "Wb", "Magnetic Flux", mc_Wb, "Value {Current-60000 Length 120000 Mass 60000 Time-120000}" }),
                new Cons(Run.unit(new object[] { "volt", "V", "Potential", mc_V, "Value {Current-60000 Length 120000 Mass 60000 Time-180000}" }),
                null))))))))))))));

            // Passes the name SI, the number 0, a fixed identifier string, then the base and
            // derived lists in that order to Run.unit_system, and wraps the result, the only
            // system here, in a group; both lists must already be built.
            system = Run.unit_system_group(Run.unit_system(new object[] { "SI", 0, "7FE6716D-2E40-43A6-9E41-0DF66E111D32", baseUnits, derivedUnits }));

            // Constants follow the system build; none of the unit lists above reads them, so their
            // place in the order has no effect on system.
            mc_σ = Run.srv(Units.sigma);
            mc_Φ_2E_0 = Run.srv(Units.phi_0);
            mc_α = Run.srv(Units.alpha);
            rydberg = Run.srv(Units.rydberg_constant);
            mc_R_2E_gas = Run.srv(Units.molar_gas_constant);
            mc_N_2E_A = Run.srv(Units.avogadro_constant);
            mc_m_2E_u = Run.srv(Units.m_u);
            mc_k = Run.srv(Units.k);
            mc_ℏ = Run.srv(Units.h_bar);
            mc_h = Run.srv(Units.h);
            mc_e_2E_c = Run.srv(Units.e_c);
            // From here on, each named unit is either taken directly from a Units member or built
            // from Units prefix helpers (pico, nano, micro, milli, centi, kilo, mega, giga, tera),
            // square and cubic, or Prelude products and quotients, then passed through Run.srv.
            mc_dpi = Run.srv(Units.dpi);
            mc_yr = Run.srv(Units.year);
            mc_yd = Run.srv(Units.yard);
            mc_weber = Run.srv(Units.weber);
            mc_watt = Run.srv(Units.watt);
            mc_volt = Run.srv(Units.volt);
            mc_torr = Run.srv(Units.torr);
            mc_tonne = Run.srv(Units.tonne);
            // Built as 2000 times Units.pound_force, so one mc_tonf equals 2000 lbf; it differs
            // from mc_tonnef, which comes from Units.tonne_force.
            mc_tonf = Run.srv(Prelude.MultiplyDouble(2000d, Units.pound_force));
            mc_ton = Run.srv(Units.ton);
            mc_tesla = Run.srv(Units.tesla);
            mc_tcal = Run.srv(Units.calorie_thermo);
            mc_tBTU = Run.srv(Units.btu_thermo);
            mc_Smoot = Run.srv(Units.smoot);
            mc_stokes = Run.srv(Units.stokes);
            mc_sr = Run.srv(Units.steradian);
            mc_slug = Run.srv(Units.slug);
            mc_siemens = Run.srv(Units.siemens);
            mc_sec = Run.srv(Units.second);
            // A quotient of two Units values: one revolution divided by one minute.
            mc_rpm = Run.srv(Prelude.DivideDouble(Units.revolution, Units.minute));
            mc_rev = Run.srv(Units.revolution);
            mc_rad = Run.srv(Units.radian);
            // Pound-force per square foot, using Units.square on the foot; mc_psi, by contrast,
            // comes directly from Units.psi.
            mc_psf = Run.srv(Prelude.DivideDouble(Units.pound_force, Units.square(Units.foot)));
            mc_psi = Run.srv(Units.psi);
            mc_poise = Run.srv(Units.poise);
            // mc_pci and mc_pcf divide pound-force by a cubed length, inch and foot respectively,
            // through Units.cubic.
            mc_pci = Run.srv(Prelude.DivideDouble(Units.pound_force, Units.cubic(Units.inch)));
            mc_pcf = Run.srv(Prelude.DivideDouble(Units.pound_force, Units.cubic(Units.foot)));
            // Prefixed units apply a Units prefix helper to the base unit: mc_pF is pico applied
            // to farad, mc_nm is nano applied to meter.
            mc_pF = Run.srv(Units.pico(Units.farad));
            mc_ozf = Run.srv(Units.ounce_force);
            mc_oz = Run.srv(Units.ounce);
            mc_ohm = Run.srv(Units.ohm);
            mc_oersted = Run.srv(Units.oersted);
            mc_nmi = Run.srv(Units.nautical_mile);
            mc_nm = Run.srv(Units.nano(Units.meter));
            mc_nF = Run.srv(Units.nano(Units.farad));
            mc_newton = Run.srv(Units.newton);
            mc_ms = Run.srv(Units.milli(Units.second));
            mc_mph = Run.srv(Prelude.DivideDouble(Units.mile, Units.hour));
            mc_mol = Run.srv(Units.mole);
            mc_mm = Run.srv(Units.milli(Units.meter));
            mc_min = Run.srv(Units.minute);
            mc_mile = Run.srv(Units.mile);
            mc_mil = Run.srv(Units.mil);
            mc_mi = Run.srv(Units.mile);
            mc_micron = Run.srv(Units.micron);
            mc_mhp = Run.srv(Units.hp_metric);
            // Set from the same source as mc_siemens and mc_S.
            mc_mho = Run.srv(Units.siemens);
            mc_mg = Run.srv(Units.milli(Units.gram));
            mc_mcal = Run.srv(Units.calorie_mean);
            mc_pW = Run.srv(Units.pico(Units.watt));
            mc_nW = Run.srv(Units.nano(Units.watt));
            mc_μW = Run.srv(Units.micro(Units.watt));
            mc_mW = Run.srv(Units.milli(Units.watt));
            mc_pV = Run.srv(Units.pico(Units.volt));
            mc_nV = Run.srv(Units.nano(Units.volt));
            mc_μV = Run.srv(Units.micro(Units.volt));
            mc_mV = Run.srv(Units.milli(Units.volt));
            mc_mL = Run.srv(Units.milli(Units.liter));
            mc_mH = Run.srv(Units.milli(Units.henry));
            mc_mBTU = Run.srv(Units.btu_mean);
            mc_mA = Run.srv(Units.milli(Units.ampere));
            mc_lm = Run.srv(Units.lumen);
            mc_l = Run.srv(Units.liter);
            mc_liter = Run.srv(Units.liter);
            mc_lbf = Run.srv(Units.pound_force);
            mc_lbm = Run.srv(Units.pound);
            mc_lb = Run.srv(Units.pound);
            // mc_ksi is kilo(pound_force) divided by square inch; mc_ksf uses square foot the same
            // way, and mc_kph divides kilo(meter) by hour.
            mc_ksi = Run.srv(Prelude.DivideDouble(Units.kilo(Units.pound_force), Units.square(Units.inch)));
            mc_ksf = Run.srv(Prelude.DivideDouble(Units.kilo(Units.pound_force), Units.square(Units.foot)));
            mc_kph = Run.srv(Prelude.DivideDouble(Units.kilo(Units.meter), Units.hour));
            mc_kPa = Run.srv(Units.kilo(Units.pascal));
            mc_knot = Run.srv(Units.knot);
            mc_km = Run.srv(Units.kilo(Units.meter));
            // mc_plf divides pound-force by one foot; mc_kpi and mc_klf repeat this with
            // kilo(pound_force) over inch and foot.
            mc_plf = Run.srv(Prelude.DivideDouble(Units.pound_force, Units.foot));
            mc_kpi = Run.srv(Prelude.DivideDouble(Units.kilo(Units.pound_force), Units.inch));
            mc_klf = Run.srv(Prelude.DivideDouble(Units.kilo(Units.pound_force), Units.foot));
            mc_kip = Run.srv(Units.kilo(Units.pound_force));
            mc_kgf = Run.srv(Units.kilogram_force);
            mc_kcal = Run.srv(Units.kilo(Units.calorie));
            mc_katal = Run.srv(Units.katal);
            mc_kΩ = Run.srv(Units.kilo(Units.ohm));
            mc_kW = Run.srv(Units.kilo(Units.watt));
            mc_kV = Run.srv(Units.kilo(Units.volt));
            // Force-times-length units: kNmm multiplies kilo(newton) by milli(meter), kNcm uses
            // centi(meter) and kNm the plain meter.
            kNmm = Run.srv(Prelude.MultiplyDouble(Units.kilo(Units.newton), Units.milli(Units.meter)));
            kNcm = Run.srv(Prelude.MultiplyDouble(Units.kilo(Units.newton), Units.centi(Units.meter)));
            kNm = Run.srv(Prelude.MultiplyDouble(Units.kilo(Units.newton), Units.meter));
            mc_tonnef = Run.srv(Units.tonne_force);
            mc_TN = Run.srv(Units.tera(Units.newton));
            mc_GN = Run.srv(Units.giga(Units.newton));
            mc_MN = Run.srv(Units.mega(Units.newton));
            mc_kN = Run.srv(Units.kilo(Units.newton));
            mc_kHz = Run.srv(Units.kilo(Units.hertz));
            mc_kA = Run.srv(Units.kilo(Units.ampere));
            mc_joule = Run.srv(Units.joule);
            mc_in_5F_Hg = Run.srv(Units.inches_mercury);
            mc_in = Run.srv(Units.inch);
            mc_hr = Run.srv(Units.hour);
            mc_hpUK = Run.srv(Units.hp_uk);
            mc_hp = Run.srv(Units.hp);
            mc_hhp = Run.srv(Units.hp_water);
            mc_henry = Run.srv(Units.henry);
            mc_hectare = Run.srv(Units.hectare);
            mc_gm = Run.srv(Units.gram);
            mc_gauss = Run.srv(Units.gauss);
            // mega(gallon) divided by day; mc_cfm and mc_gpm below divide a volume by one minute
            // in the same way.
            mc_mgd = Run.srv(Prelude.DivideDouble(Units.mega(Units.gallon), Units.day));
            mc_cfm = Run.srv(Prelude.DivideDouble(Units.cubic(Units.foot), Units.minute));
            mc_gpm = Run.srv(Prelude.DivideDouble(Units.gallon, Units.minute));
            mc_galUK = Run.srv(Units.gallon_uk);
            mc_gal = Run.srv(Units.gallon);
            mc_g = Run.srv(Units.g);
            mc_furlong = Run.srv(Units.furlong);
            // Energy as power times time: kWh is kilo(watt) times hour, Wh is watt times hour and
            // Ws is watt times second.
            kWh = Run.srv(Prelude.MultiplyDouble(Units.kilo(Units.watt), Units.hour));
            Wh = Run.srv(Prelude.MultiplyDouble(Units.watt, Units.hour));
            Ws = Run.srv(Prelude.MultiplyDouble(Units.watt, Units.second));
            // Five length-times-force products, each using inch or foot with ounce-force,
            // pound-force or kilo(pound_force).
            inOzf = Run.srv(Prelude.MultiplyDouble(Units.inch, Units.ounce_force));
            inKip = Run.srv(Prelude.MultiplyDouble(Units.inch, Units.kilo(Units.pound_force)));
            inLbf = Run.srv(Prelude.MultiplyDouble(Units.inch, Units.pound_force));
            ftKip = Run.srv(Prelude.MultiplyDouble(Units.foot, Units.kilo(Units.pound_force)));
            ftLbf = Run.srv(Prelude.MultiplyDouble(Units.foot, Units.pound_force));
            mc_ft = Run.srv(Units.foot);
            mc_fortnight = Run.srv(Units.fortnight);
            mc_fl_5F_oz = Run.srv(Units.fluid_ounce);
            mc_farad = Run.srv(Units.farad);
            mc_erg = Run.srv(Units.erg);
            mc_ehp = Run.srv(Units.hp_electric);
            mc_dyne = Run.srv(Units.dyne);
            // Two names for the same source value; each gets its own Run.srv call.
            degreeSign = Run.srv(Units.degree);
            mc_deg = Run.srv(Units.degree);
            mc_dcal = Run.srv(Units.calorie_diet);
            mc_day = Run.srv(Units.day);
            mc_cubit = Run.srv(Units.cubit);
            mc_pC = Run.srv(Units.pico(Units.coulomb));
            mc_nC = Run.srv(Units.nano(Units.coulomb));
            mc_μC = Run.srv(Units.micro(Units.coulomb));
            mc_mC = Run.srv(Units.milli(Units.coulomb));
            mc_coul = Run.srv(Units.coulomb);
            mc_cm = Run.srv(Units.centi(Units.meter));
            mc_cal20 = Run.srv(Units.calorie_20C);
            mc_cal15 = Run.srv(Units.calorie_15C);
            mc_cal = Run.srv(Units.calorie);
            mc_c = Run.srv(Units.c);
            // mc_a_2E_0 and mc_bohr both come from Units.bohr.
            mc_a_2E_0 = Run.srv(Units.bohr);
            mc_bohr = Run.srv(Units.bohr);
            mc_bhp = Run.srv(Units.hp_boiler);
            mc_barn = Run.srv(Units.barn);
            mc_bar = Run.srv(Units.bar);
            mc_atm = Run.srv(Units.atmosphere);
            mc_arcmin = Run.srv(Units.arcminute);
            mc_arcsec = Run.srv(Units.arcsecond);
            mc_amp = Run.srv(Units.ampere);
            // Volume as area times length: one acre times one foot.
            acreFt = Run.srv(Prelude.MultiplyDouble(Units.acre, Units.foot));
            mc_acre = Run.srv(Units.acre);
            mc_ps = Run.srv(Units.pico(Units.second));
            mc_ns = Run.srv(Units.nano(Units.second));
            mc_μs = Run.srv(Units.micro(Units.second));
            mc_μm = Run.srv(Units.micro(Units.meter));
            mc_μH = Run.srv(Units.micro(Units.henry));
            mc_μF = Run.srv(Units.micro(Units.farad));
            mc_pA = Run.srv(Units.pico(Units.ampere));
            mc_nA = Run.srv(Units.nano(Units.ampere));
            mc_μA = Run.srv(Units.micro(Units.ampere));
            mc_Sv = Run.srv(Units.sievert);
            rankineSign = Run.srv(Units.rankine);
            mc_R = Run.srv(Units.rankine);
            mc_MPa = Run.srv(Units.mega(Units.pascal));
            mc_Oe = Run.srv(Units.oersted);
            // Newton times milli(meter), centi(meter) or meter, the same pattern as kNmm, kNcm and
            // kNm without kilo on the newton.
            Nmm = Run.srv(Prelude.MultiplyDouble(Units.newton, Units.milli(Units.meter)));
            Ncm = Run.srv(Prelude.MultiplyDouble(Units.newton, Units.centi(Units.meter)));
            Nm = Run.srv(Prelude.MultiplyDouble(Units.newton, Units.meter));
            mc_MW = Run.srv(Units.mega(Units.watt));
            mc_MΩ = Run.srv(Units.mega(Units.ohm));
            mc_MHz = Run.srv(Units.mega(Units.hertz));
            // mc_KΩ, mc_KV, mc_KHz and mc_KA use the same prefix and unit as mc_kΩ, mc_kV, mc_kHz
            // and mc_kA, so each pair names the same value.
            mc_KΩ = Run.srv(Units.kilo(Units.ohm));
            mc_KV = Run.srv(Units.kilo(Units.volt));
            mc_KHz = Run.srv(Units.kilo(Units.hertz));
            mc_KA = Run.srv(Units.kilo(Units.ampere));
            mc_IBTU = Run.srv(Units.btu_iso);
            mc_Hza = Run.srv(Units.angular_hertz);
            mc_Hz = Run.srv(Units.hertz);
            mc_Gy = Run.srv(Units.gray);
            mc_GPa = Run.srv(Units.giga(Units.pascal));
            mc_GHz = Run.srv(Units.giga(Units.hertz));
            mc_G = Run.srv(Units.gauss);
            // The Degree and Delta fields for each scale come from the same Units member, so
            // nothing here tells them apart.
            rankineDegree = Run.srv(Units.rankine);
            kelvinDegree = Run.srv(Units.kelvin);
            rankineDelta = Run.srv(Units.rankine);
            kelvinDelta = Run.srv(Units.kelvin);
            mc_CBTU = Run.srv(Units.btu_canadian);
            mc_Bq = Run.srv(Units.becquerel);
            mc_BTU15 = Run.srv(Units.btu_15C);
            // mc_Btu and mc_BTU both come from Units.btu; the other BTU fields use separate
            // members such as btu_15C, btu_iso, btu_canadian, btu_mean and btu_thermo.
            mc_Btu = Run.srv(Units.btu);
            mc_BTU = Run.srv(Units.btu);
            mc_Angstrom = Run.srv(Units.angstrom);
            mc_ε_2E_0 = Run.srv(Units.epsilon0);
            mc_μ_2E_0 = Run.srv(Units.mu0);
        }

        /// <summary>
        /// Returns Lorrevex.NumVal.One whatever c is; c is never read, so a null argument gives the
        /// same result.
        /// </summary>
        public static object mc_UnitsOf(object c) {
            return Lorrevex.NumVal.One;
        }

        /// <summary>
        /// Like mc_UnitsOf, it ignores c and returns Lorrevex.NumVal.One.
        /// </summary>
        public static object mc_SIUnitsOf(object c) {
            return Lorrevex.NumVal.One;
        }
    }
}
