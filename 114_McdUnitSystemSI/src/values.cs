/*
 * Builds a runtime table of SI units and physical constants. Each public static field pairs a
 * value from McdStaticUnitSystemSI.values with a dimension descriptor string through
 * McdRun.values.dnum. The static constructor first wraps four temperature conversion methods as
 * one-argument function objects, then calls Update, which fills every field in a fixed order and
 * can be called again to rebuild them. Kelvin is set before the Fahrenheit and Celsius scale
 * values derived from it, and each conversion pair is registered through declare_inverse. The op_
 * methods each attach one base unit field to a value, reading that field at call time.
 */
using McdRun;
using Mpl.Run;
using Efi;
using MplPrelude;
namespace McdUnitSystemSI
{
	/// <summary>
	/// The class declares only static members, so everything is reached through the type itself and
	/// shares one set of field values.
	/// </summary>
	public class values
	{
		/// <summary>
		/// Every field is typed object so it can hold whatever dnum, Matrix.mult, Core.sub or
		/// stdfunc return. None is given a value here, so each stays null until Update assigns it.
		/// Some names are filled from the same source value, such as AvogadroConstant and
		/// AvogadroConstantAlt, or BohrRadius and mc_a_2E_0. The eight alias fields near the end
		/// refer to the same objects as FahrenheitUnit1, FahrenheitUnit0, CelsiusUnit1 and
		/// CelsiusUnit0.
		/// </summary>
		public static object StefanBoltzmannConstant, MagneticFluxQuantum, MagneticFluxQuantumAlt, FineStructureConstant, InverseLengthConstant, InverseLengthConstantAlt, MolarGasConstant, AvogadroConstant, AtomicMassConstant, AvogadroConstantAlt, AtomicMassConstantAlt, BoltzmannConstant, ReducedPlanckConstant, PlanckConstant, ElementaryCharge, ElementaryChargeAlt, mc_dpi, mc_yr, mc_yd, mc_weber, mc_watt, mc_volt, mc_torr, mc_tonne, mc_tonf, mc_ton, mc_tesla, mc_tcal, mc_tBTU, mc_Smoot, mc_stokes, mc_sr, mc_slug, mc_siemens, mc_s, mc_rpm, mc_rev, mc_rad, mc_psf, mc_psi, mc_poise, mc_pci, mc_pcf, mc_pF, mc_ozf, mc_oz, mc_ohm, mc_oersted, mc_nmi, mc_nm, mc_nF, mc_newton, mc_ms, mc_mph, mc_mol, mc_mm, mc_min, mc_mile, mc_mil, mc_mi, mc_micron, mc_mhp, mc_mho, mc_mg, mc_mcal, mc_pW, mc_nW, mc_μW, mc_mW, mc_pV, mc_nV, mc_μV, mc_mV, mc_mL, mc_mH, mc_mBTU, mc_mA, mc_lx, mc_lm, mc_l, mc_liter, mc_lbf, mc_lbm, mc_lb, mc_ksi, mc_ksf, mc_kph, mc_kPa, mc_knot, mc_km, mc_plf, mc_kpi, mc_klf, mc_kip, mc_kgf, mc_kcal, mc_katal, mc_kΩ, mc_kW, mc_kV, EnergyUnit1, EnergyUnit2, EnergyUnit3, mc_tonnef, mc_TN, mc_GN, mc_MN, mc_kN, mc_kHz, mc_kA, mc_joule, mc_in_5F_Hg, mc_in, mc_hr, mc_hpUK, mc_hp, mc_hhp, mc_henry, mc_hectare, mc_gm, mc_gauss, mc_mgd, mc_cfm, mc_gpm, mc_galUK, mc_gal, StandardGravity, mc_furlong, EnergyUnit4, EnergyUnit5, EnergyUnit6, EnergyUnit7, EnergyUnit8, EnergyUnit9, EnergyUnit10, EnergyUnit11, mc_ft, mc_fortnight, mc_fl_5F_oz, mc_farad, mc_erg, mc_ehp, mc_dyne, DimensionlessUnit, mc_deg, mc_dcal, mc_day, mc_cubit, mc_pC, mc_nC, mc_μC, mc_mC, mc_coul, mc_cm, mc_cal20, mc_cal15, mc_cal, SpeedOfLight, BohrRadius, mc_a_2E_0, mc_bohr, mc_bhp, mc_barn, mc_bar, mc_atm, mc_arcmin, mc_arcsec, VolumeUnit, mc_acre, mc_ps, mc_ns, mc_μs, mc_μm, mc_μH, mc_μF, mc_pA, mc_nA, mc_μA, mc_Ω, mc_Wb, mc_W, mc_V, mc_T, mc_Sv, mc_S, TemperatureUnit1, mc_R, mc_MPa, mc_Pa, mc_Oe, EnergyUnit12, EnergyUnit13, EnergyUnit14, mc_N, mc_MW, mc_MΩ, mc_MHz, mc_L, mc_KΩ, mc_KV, mc_KHz, mc_KA, mc_J, mc_IBTU, mc_Hza, mc_Hz, mc_H, mc_Gy, mc_GPa, mc_GHz, mc_G, mc_F, TemperatureUnit2, TemperatureUnit3, TemperatureUnit4, TemperatureUnit5, mc_CBTU, mc_C, mc_Bq, mc_BTU15, mc_Btu, mc_BTU, mc_Angstrom, mc_A, VacuumPermittivity, VacuumPermeability, VacuumPermittivityAlt, VacuumPermeabilityAlt, mc_K, FahrenheitDegree, CelsiusZero, FahrenheitZero, FromFahrenheitFunction, ToFahrenheitFunction, FahrenheitUnit1, FahrenheitUnit0, FromCelsiusFunction, ToCelsiusFunction, CelsiusUnit1, CelsiusUnit0, FahrenheitAliasA, FahrenheitAliasB, CelsiusAliasA, CelsiusAliasB, FahrenheitAliasC, FahrenheitAliasD, CelsiusAliasC, CelsiusAliasD, CurrencyUnit, mc_mole, mc_cd, mc_amp, mc_sec, mc_m, mc_kg, system;
		/// <summary>
		/// The runtime runs this once, before the first access to any static member. Outside code
		/// therefore never reads a field that Update has not yet filled. The four function objects
		/// are built here rather than in Update, so later calls to Update reuse the same four
		/// objects.
		/// </summary>
		static values ()
		{
			// Each method is wrapped with an arity of 1 to match its single parameter. These
			// assignments must come before the Update call, because Update hands the function
			// objects to declare_inverse. If the order were swapped, null would be passed there on
			// the first run.
			FromFahrenheitFunction = DelegateFunction.make (new F<object, object> (FromFahrenheit), 1);
			ToFahrenheitFunction = DelegateFunction.make (new F<object, object> (ToFahrenheit), 1);
			FromCelsiusFunction = DelegateFunction.make (new F<object, object> (FromCelsius), 1);
			ToCelsiusFunction = DelegateFunction.make (new F<object, object> (ToCelsius), 1);
			// Update fills all unit fields. The conversion methods depend on FahrenheitDegree,
			// FahrenheitZero, CelsiusZero and mc_K, which exist only after this call.
			Update ();
		}
		/// <summary>
		/// Rebuilds every unit and constant field in one pass from McdStaticUnitSystemSI.values.
		/// Each field is overwritten with a new reference. Code that kept an earlier object keeps
		/// that object, while later reads see the new one. Order matters in the temperature block:
		/// mc_K comes first, then FahrenheitDegree and CelsiusZero, then FahrenheitZero, then the
		/// inverse pairs and their aliases. The system field is copied last, straight from the
		/// static class without going through dnum.
		/// </summary>
		public static void Update ()
		{
			// The descriptor lists base dimensions, each followed by a signed number that scales
			// with its power. For example, mc_m has Length 60000, mc_hectare has Length 120000 and
			// mc_L has Length 180000. Likewise mc_s has Time 60000 and mc_Hz has Time-60000. In
			// that scheme this constant carries Mass 60000, Temperature-240000 and Time-180000.
			StefanBoltzmannConstant = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_σ, "Value {Mass 60000 Temperature-240000 Time-180000}");
			MagneticFluxQuantum = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Φ_2E_0, "Value {Current-60000 Length 120000 Mass 60000 Time-120000}");
			MagneticFluxQuantumAlt = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Φ_2E_0, "Value {Current-60000 Length 120000 Mass 60000 Time-120000}");
			// An empty brace pair gives a value with no dimension. It is used here and for mc_sr,
			// mc_rev, mc_rad, mc_deg, DimensionlessUnit and the two arc units.
			FineStructureConstant = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_α, "Value {}");
			// Both Rydberg-based fields get Length-60000, a per-length quantity like mc_dpi below.
			InverseLengthConstant = McdRun.values.dnum (McdStaticUnitSystemSI.values.rydberg, "Value {Length-60000}");
			InverseLengthConstantAlt = McdRun.values.dnum (McdStaticUnitSystemSI.values.rydberg, "Value {Length-60000}");
			MolarGasConstant = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_R_2E_gas, "Value {Length 120000 Mass 60000 Substance-60000 Temperature-60000 Time-120000}");
			AvogadroConstant = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_N_2E_A, "Value {Substance-60000}");
			AtomicMassConstant = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_m_2E_u, "Value {Mass 60000}");
			AvogadroConstantAlt = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_N_2E_A, "Value {Substance-60000}");
			AtomicMassConstantAlt = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_m_2E_u, "Value {Mass 60000}");
			BoltzmannConstant = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_k, "Value {Length 120000 Mass 60000 Temperature-60000 Time-120000}");
			ReducedPlanckConstant = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ℏ, "Value {Length 120000 Mass 60000 Time-60000}");
			PlanckConstant = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_h, "Value {Length 120000 Mass 60000 Time-60000}");
			ElementaryCharge = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_e_2E_c, "Value {Current 60000 Time 60000}");
			ElementaryChargeAlt = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_e_2E_c, "Value {Current 60000 Time 60000}");
			// mc_dpi shares the Length-60000 descriptor with the Rydberg entries. dnum attaches
			// the same dimension to both, whatever their numeric values.
			mc_dpi = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_dpi, "Value {Length-60000}");
			mc_yr = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_yr, "Value {Time 60000}");
			mc_yd = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_yd, "Value {Length 60000}");
			// Electrical units add Current to the mechanical dimensions. The weber and volt
			// descriptors match except in Time: -120000 for the weber and -180000 for the volt.
			mc_weber = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_weber, "Value {Current-60000 Length 120000 Mass 60000 Time-120000}");
			mc_watt = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_watt, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_volt = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_volt, "Value {Current-60000 Length 120000 Mass 60000 Time-180000}");
			mc_torr = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_torr, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_tonne = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_tonne, "Value {Mass 60000}");
			mc_tonf = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_tonf, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_ton = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ton, "Value {Mass 60000}");
			mc_tesla = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_tesla, "Value {Current-60000 Mass 60000 Time-120000}");
			mc_tcal = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_tcal, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_tBTU = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_tBTU, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_Smoot = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Smoot, "Value {Length 60000}");
			mc_stokes = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_stokes, "Value {Length 120000 Time-60000}");
			mc_sr = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_sr, "Value {}");
			mc_slug = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_slug, "Value {Mass 60000}");
			// The siemens descriptor is the ohm descriptor below with every sign flipped: Current
			// 120000 against Current-120000, and so on. The two are reciprocal in dimension.
			// mc_mho and mc_S share it.
			mc_siemens = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_siemens, "Value {Current 120000 Length-120000 Mass-60000 Time 180000}");
			mc_s = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_s, "Value {Time 60000}");
			mc_rpm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_rpm, "Value {Time-60000}");
			mc_rev = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_rev, "Value {}");
			mc_rad = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_rad, "Value {}");
			mc_psf = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_psf, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_psi = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_psi, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_poise = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_poise, "Value {Length-60000 Mass 60000 Time-60000}");
			mc_pci = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_pci, "Value {Length-120000 Mass 60000 Time-120000}");
			mc_pcf = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_pcf, "Value {Length-120000 Mass 60000 Time-120000}");
			// Capacitance fields such as mc_pF, mc_nF, mc_μF, mc_farad and mc_F all carry Time
			// 240000, the highest Time number in the table.
			mc_pF = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_pF, "Value {Current 120000 Length-120000 Mass-60000 Time 240000}");
			mc_ozf = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ozf, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_oz = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_oz, "Value {Mass 60000}");
			mc_ohm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ohm, "Value {Current-120000 Length 120000 Mass 60000 Time-180000}");
			mc_oersted = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_oersted, "Value {Current 60000 Length-60000}");
			mc_nmi = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_nmi, "Value {Length 60000}");
			mc_nm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_nm, "Value {Length 60000}");
			mc_nF = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_nF, "Value {Current 120000 Length-120000 Mass-60000 Time 240000}");
			mc_newton = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_newton, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_ms = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ms, "Value {Time 60000}");
			mc_mph = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mph, "Value {Length 60000 Time-60000}");
			mc_mol = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mol, "Value {Substance 60000}");
			mc_mm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mm, "Value {Length 60000}");
			mc_min = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_min, "Value {Time 60000}");
			mc_mile = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mile, "Value {Length 60000}");
			mc_mil = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mil, "Value {Length 60000}");
			mc_mi = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mi, "Value {Length 60000}");
			mc_micron = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_micron, "Value {Length 60000}");
			mc_mhp = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mhp, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_mho = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mho, "Value {Current 120000 Length-120000 Mass-60000 Time 180000}");
			mc_mg = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mg, "Value {Mass 60000}");
			mc_mcal = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mcal, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_pW = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_pW, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_nW = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_nW, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_μW = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μW, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_mW = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mW, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_pV = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_pV, "Value {Current-60000 Length 120000 Mass 60000 Time-180000}");
			mc_nV = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_nV, "Value {Current-60000 Length 120000 Mass 60000 Time-180000}");
			mc_μV = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μV, "Value {Current-60000 Length 120000 Mass 60000 Time-180000}");
			mc_mV = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mV, "Value {Current-60000 Length 120000 Mass 60000 Time-180000}");
			// Volume entries all use Length 180000. These include mc_mL, mc_l, mc_liter, mc_L,
			// mc_gal, mc_galUK, mc_fl_5F_oz and VolumeUnit. Area entries such as mc_hectare,
			// mc_acre and mc_barn use Length 120000.
			mc_mL = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mL, "Value {Length 180000}");
			mc_mH = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mH, "Value {Current-120000 Length 120000 Mass 60000 Time-120000}");
			mc_mBTU = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mBTU, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_mA = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mA, "Value {Current 60000}");
			mc_lx = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_lx, "Value {Length-120000 Luminosity 60000}");
			mc_lm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_lm, "Value {Luminosity 60000}");
			mc_l = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_l, "Value {Length 180000}");
			mc_liter = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_liter, "Value {Length 180000}");
			mc_lbf = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_lbf, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_lbm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_lbm, "Value {Mass 60000}");
			mc_lb = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_lb, "Value {Mass 60000}");
			mc_ksi = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ksi, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_ksf = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ksf, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_kph = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kph, "Value {Length 60000 Time-60000}");
			mc_kPa = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kPa, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_knot = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_knot, "Value {Length 60000 Time-60000}");
			mc_km = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_km, "Value {Length 60000}");
			// mc_plf, mc_kpi and mc_klf carry only Mass 60000 and Time-120000. Their descriptor is
			// the force descriptor with the Length term dropped.
			mc_plf = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_plf, "Value {Mass 60000 Time-120000}");
			mc_kpi = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kpi, "Value {Mass 60000 Time-120000}");
			mc_klf = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_klf, "Value {Mass 60000 Time-120000}");
			mc_kip = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kip, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_kgf = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kgf, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_kcal = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kcal, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_katal = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_katal, "Value {Substance 60000 Time-60000}");
			mc_kΩ = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kΩ, "Value {Current-120000 Length 120000 Mass 60000 Time-180000}");
			mc_kW = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kW, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_kV = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kV, "Value {Current-60000 Length 120000 Mass 60000 Time-180000}");
			// EnergyUnit1 to EnergyUnit14 use the same descriptor as mc_joule. Each differs only
			// in the source value it takes from the static class, here kNmm, kNcm and kNm.
			EnergyUnit1 = McdRun.values.dnum (McdStaticUnitSystemSI.values.kNmm, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit2 = McdRun.values.dnum (McdStaticUnitSystemSI.values.kNcm, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit3 = McdRun.values.dnum (McdStaticUnitSystemSI.values.kNm, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_tonnef = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_tonnef, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_TN = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_TN, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_GN = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_GN, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_MN = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_MN, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_kN = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kN, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_kHz = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kHz, "Value {Time-60000}");
			mc_kA = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kA, "Value {Current 60000}");
			mc_joule = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_joule, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_in_5F_Hg = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_in_5F_Hg, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_in = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_in, "Value {Length 60000}");
			mc_hr = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_hr, "Value {Time 60000}");
			mc_hpUK = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_hpUK, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_hp = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_hp, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_hhp = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_hhp, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_henry = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_henry, "Value {Current-120000 Length 120000 Mass 60000 Time-120000}");
			mc_hectare = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_hectare, "Value {Length 120000}");
			mc_gm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_gm, "Value {Mass 60000}");
			mc_gauss = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_gauss, "Value {Current-60000 Mass 60000 Time-120000}");
			// Flow-rate fields mc_mgd, mc_cfm and mc_gpm combine the volume number Length 180000
			// with Time-60000.
			mc_mgd = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mgd, "Value {Length 180000 Time-60000}");
			mc_cfm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_cfm, "Value {Length 180000 Time-60000}");
			mc_gpm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_gpm, "Value {Length 180000 Time-60000}");
			mc_galUK = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_galUK, "Value {Length 180000}");
			mc_gal = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_gal, "Value {Length 180000}");
			StandardGravity = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_g, "Value {Length 60000 Time-120000}");
			mc_furlong = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_furlong, "Value {Length 60000}");
			EnergyUnit4 = McdRun.values.dnum (McdStaticUnitSystemSI.values.kWh, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit5 = McdRun.values.dnum (McdStaticUnitSystemSI.values.Wh, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit6 = McdRun.values.dnum (McdStaticUnitSystemSI.values.Ws, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit7 = McdRun.values.dnum (McdStaticUnitSystemSI.values.inOzf, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit8 = McdRun.values.dnum (McdStaticUnitSystemSI.values.inKip, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit9 = McdRun.values.dnum (McdStaticUnitSystemSI.values.inLbf, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit10 = McdRun.values.dnum (McdStaticUnitSystemSI.values.ftKip, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit11 = McdRun.values.dnum (McdStaticUnitSystemSI.values.ftLbf, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_ft = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ft, "Value {Length 60000}");
			mc_fortnight = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_fortnight, "Value {Time 60000}");
			mc_fl_5F_oz = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_fl_5F_oz, "Value {Length 180000}");
			mc_farad = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_farad, "Value {Current 120000 Length-120000 Mass-60000 Time 240000}");
			mc_erg = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_erg, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_ehp = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ehp, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_dyne = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_dyne, "Value {Length 60000 Mass 60000 Time-120000}");
			// DimensionlessUnit is built from degreeSign with an empty descriptor, the same way as
			// mc_deg on the next line.
			DimensionlessUnit = McdRun.values.dnum (McdStaticUnitSystemSI.values.degreeSign, "Value {}");
			mc_deg = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_deg, "Value {}");
			mc_dcal = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_dcal, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_day = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_day, "Value {Time 60000}");
			mc_cubit = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_cubit, "Value {Length 60000}");
			mc_pC = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_pC, "Value {Current 60000 Time 60000}");
			mc_nC = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_nC, "Value {Current 60000 Time 60000}");
			mc_μC = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μC, "Value {Current 60000 Time 60000}");
			mc_mC = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mC, "Value {Current 60000 Time 60000}");
			mc_coul = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_coul, "Value {Current 60000 Time 60000}");
			mc_cm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_cm, "Value {Length 60000}");
			mc_cal20 = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_cal20, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_cal15 = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_cal15, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_cal = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_cal, "Value {Length 120000 Mass 60000 Time-120000}");
			SpeedOfLight = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_c, "Value {Length 60000 Time-60000}");
			BohrRadius = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_a_2E_0, "Value {Length 60000}");
			mc_a_2E_0 = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_a_2E_0, "Value {Length 60000}");
			mc_bohr = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_bohr, "Value {Length 60000}");
			mc_bhp = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_bhp, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_barn = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_barn, "Value {Length 120000}");
			mc_bar = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_bar, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_atm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_atm, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_arcmin = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_arcmin, "Value {}");
			mc_arcsec = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_arcsec, "Value {}");
			VolumeUnit = McdRun.values.dnum (McdStaticUnitSystemSI.values.acreFt, "Value {Length 180000}");
			mc_acre = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_acre, "Value {Length 120000}");
			mc_ps = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ps, "Value {Time 60000}");
			mc_ns = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ns, "Value {Time 60000}");
			mc_μs = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μs, "Value {Time 60000}");
			mc_μm = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μm, "Value {Length 60000}");
			mc_μH = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μH, "Value {Current-120000 Length 120000 Mass 60000 Time-120000}");
			mc_μF = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μF, "Value {Current 120000 Length-120000 Mass-60000 Time 240000}");
			mc_pA = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_pA, "Value {Current 60000}");
			mc_nA = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_nA, "Value {Current 60000}");
			mc_μA = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μA, "Value {Current 60000}");
			mc_Ω = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Ω, "Value {Current-120000 Length 120000 Mass 60000 Time-180000}");
			mc_Wb = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Wb, "Value {Current-60000 Length 120000 Mass 60000 Time-120000}");
			mc_W = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_W, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_V = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_V, "Value {Current-60000 Length 120000 Mass 60000 Time-180000}");
			mc_T = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_T, "Value {Current-60000 Mass 60000 Time-120000}");
			mc_Sv = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Sv, "Value {Length 120000 Time-120000}");
			mc_S = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_S, "Value {Current 120000 Length-120000 Mass-60000 Time 180000}");
			// TemperatureUnit1, from rankineSign, and mc_R share the descriptor Temperature 60000
			// with mc_K. dnum gives them the same dimension; only their source values differ.
			TemperatureUnit1 = McdRun.values.dnum (McdStaticUnitSystemSI.values.rankineSign, "Value {Temperature 60000}");
			mc_R = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_R, "Value {Temperature 60000}");
			mc_MPa = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_MPa, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_Pa = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Pa, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_Oe = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Oe, "Value {Current 60000 Length-60000}");
			EnergyUnit12 = McdRun.values.dnum (McdStaticUnitSystemSI.values.Nmm, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit13 = McdRun.values.dnum (McdStaticUnitSystemSI.values.Ncm, "Value {Length 120000 Mass 60000 Time-120000}");
			EnergyUnit14 = McdRun.values.dnum (McdStaticUnitSystemSI.values.Nm, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_N = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_N, "Value {Length 60000 Mass 60000 Time-120000}");
			mc_MW = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_MW, "Value {Length 120000 Mass 60000 Time-180000}");
			mc_MΩ = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_MΩ, "Value {Current-120000 Length 120000 Mass 60000 Time-180000}");
			mc_MHz = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_MHz, "Value {Time-60000}");
			mc_L = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_L, "Value {Length 180000}");
			mc_KΩ = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_KΩ, "Value {Current-120000 Length 120000 Mass 60000 Time-180000}");
			mc_KV = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_KV, "Value {Current-60000 Length 120000 Mass 60000 Time-180000}");
			mc_KHz = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_KHz, "Value {Time-60000}");
			mc_KA = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_KA, "Value {Current 60000}");
			mc_J = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_J, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_IBTU = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_IBTU, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_Hza = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Hza, "Value {Time-60000}");
			mc_Hz = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Hz, "Value {Time-60000}");
			mc_H = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_H, "Value {Current-120000 Length 120000 Mass 60000 Time-120000}");
			mc_Gy = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Gy, "Value {Length 120000 Time-120000}");
			mc_GPa = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_GPa, "Value {Length-60000 Mass 60000 Time-120000}");
			mc_GHz = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_GHz, "Value {Time-60000}");
			mc_G = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_G, "Value {Current-60000 Mass 60000 Time-120000}");
			mc_F = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_F, "Value {Current 120000 Length-120000 Mass-60000 Time 240000}");
			// TemperatureUnit2 and TemperatureUnit4 both come from rankineDegree, and
			// TemperatureUnit3 and TemperatureUnit5 both come from kelvinDegree. All four use
			// identical descriptors.
			TemperatureUnit2 = McdRun.values.dnum (McdStaticUnitSystemSI.values.rankineDegree, "Value {Temperature 60000}");
			TemperatureUnit3 = McdRun.values.dnum (McdStaticUnitSystemSI.values.kelvinDegree, "Value {Temperature 60000}");
			TemperatureUnit4 = McdRun.values.dnum (McdStaticUnitSystemSI.values.rankineDegree, "Value {Temperature 60000}");
			TemperatureUnit5 = McdRun.values.dnum (McdStaticUnitSystemSI.values.kelvinDegree, "Value {Temperature 60000}");
			mc_CBTU = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_CBTU, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_C = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_C, "Value {Current 60000 Time 60000}");
			mc_Bq = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Bq, "Value {Time-60000}");
			mc_BTU15 = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_BTU15, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_Btu = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Btu, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_BTU = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_BTU, "Value {Length 120000 Mass 60000 Time-120000}");
			mc_Angstrom = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_Angstrom, "Value {Length 60000}");
			mc_A = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_A, "Value {Current 60000}");
			// Permittivity carries Length-180000 and permeability Length 60000. In each pair, the
			// Alt field repeats the same source value and descriptor as the field before it.
			VacuumPermittivity = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ε_2E_0, "Value {Current 120000 Length-180000 Mass-60000 Time 240000}");
			VacuumPermeability = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μ_2E_0, "Value {Current-120000 Length 60000 Mass 60000 Time-120000}");
			VacuumPermittivityAlt = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_ε_2E_0, "Value {Current 120000 Length-180000 Mass-60000 Time 240000}");
			VacuumPermeabilityAlt = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_μ_2E_0, "Value {Current-120000 Length 60000 Mass 60000 Time-120000}");
			// mc_K must be assigned before FahrenheitDegree and CelsiusZero, because both multiply
			// by it. Moving this line below them would use the kelvin value from the previous
			// Update, or null on the first run.
			mc_K = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_K, "Value {Temperature 60000}");
			// One Fahrenheit degree is 5/9 of a kelvin. DivideDouble(5, 9) gives about 0.5556, and
			// rv wraps that double before Matrix.mult scales mc_K.
			FahrenheitDegree = Matrix.mult (McdRun.values.rv(MplPrelude.values.DivideDouble(5d,9d)), mc_K);
			// CelsiusZero is 273.15 times mc_K. FromCelsius adds this offset and ToCelsius
			// subtracts it.
			CelsiusZero = Matrix.mult (McdRun.values.rv(273.15), mc_K);
			// FahrenheitZero is CelsiusZero minus 32 Fahrenheit degrees: 273.15 − 32 × 0.5556 ≈
			// 273.15 − 17.78 = 255.37 K. This is the kelvin result FromFahrenheit gives for input
			// 0. It needs both values above, so it must follow them.
			FahrenheitZero = Core.sub (CelsiusZero, Matrix.mult (McdRun.values.rv(32d), FahrenheitDegree));
			// declare_inverse receives the from/to pair, and its result is cast to object[]. The
			// cast throws InvalidCastException if the result is anything else. Elements 1 and 0
			// are then each passed to stdfunc with a first argument of 0.
			object[] fahrenheitPair = (object[]) McdRun.values.declare_inverse (FromFahrenheitFunction, ToFahrenheitFunction);
			FahrenheitUnit1 = McdRun.values.stdfunc (0, fahrenheitPair [1]);
			FahrenheitUnit0 = McdRun.values.stdfunc (0, fahrenheitPair [0]);
			// The Celsius pair follows the same steps as the Fahrenheit pair, using the same
			// element indices and the same stdfunc argument.
			object[] celsiusPair = (object[]) McdRun.values.declare_inverse (FromCelsiusFunction, ToCelsiusFunction);
			CelsiusUnit1 = McdRun.values.stdfunc (0, celsiusPair [1]);
			CelsiusUnit0 = McdRun.values.stdfunc (0, celsiusPair [0]);
			// The alias assignments copy references and make no new calls. They must follow the
			// stdfunc assignments above; otherwise they would capture the previous Update's
			// objects, or null on the first run.
			FahrenheitAliasA = FahrenheitUnit1;
			FahrenheitAliasB = FahrenheitUnit1;
			CelsiusAliasA = CelsiusUnit1;
			CelsiusAliasB = CelsiusUnit1;
			FahrenheitAliasC = FahrenheitUnit0;
			FahrenheitAliasD = FahrenheitUnit0;
			CelsiusAliasC = CelsiusUnit0;
			CelsiusAliasD = CelsiusUnit0;
			// CurrencyUnit uses a Money dimension that no other field in this table uses. op_D is
			// its only reader here.
			CurrencyUnit = McdRun.values.dnum (McdStaticUnitSystemSI.values.baseCurrency, "Value {Money 60000}");
			// mc_mole, mc_cd, mc_amp, mc_sec, mc_m and mc_kg, together with mc_K above, are the
			// fields the op_ methods multiply by. These seven must be set before any op_ call
			// returns a useful unit. The static constructor guarantees that.
			mc_mole = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_mole, "Value {Substance 60000}");
			mc_cd = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_cd, "Value {Luminosity 60000}");
			mc_amp = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_amp, "Value {Current 60000}");
			mc_sec = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_sec, "Value {Time 60000}");
			mc_m = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_m, "Value {Length 60000}");
			mc_kg = McdRun.values.dnum (McdStaticUnitSystemSI.values.mc_kg, "Value {Mass 60000}");
			// system is assigned from the static class by reference, with no descriptor.
			system = McdStaticUnitSystemSI.values.system;
		}
		/// <summary>
		/// Passes any caller value to dnum with one fixed descriptor string. This differs from the
		/// per-unit descriptors used in Update.
		/// </summary>
		public static object dyn (object value)
		{
			return McdRun.values.dnum (value, "V {d}");
		}
		/// <summary>
		/// Converts a Fahrenheit reading to kelvin as value × FahrenheitDegree + FahrenheitZero.
		/// For 212: 212 × 0.5556 ≈ 117.78, plus 255.37 gives 373.15 K. For 32: 17.78 + 255.37 =
		/// 273.15 K. The fields are read at call time, so results follow the latest Update.
		/// </summary>
		public static object FromFahrenheit (object value)
		{
			return Core.add (Matrix.mult (value, FahrenheitDegree), FahrenheitZero);
		}
		/// <summary>
		/// Reverses FromFahrenheit by subtracting FahrenheitZero and then dividing by
		/// FahrenheitDegree. For 273.15 K: (273.15 − 255.37) / 0.5556 ≈ 32. Applying the two
		/// methods in turn returns the input, up to rounding, which matches their registration with
		/// declare_inverse.
		/// </summary>
		public static object ToFahrenheit (object value)
		{
			return Matrix.div (Core.sub (value, FahrenheitZero), FahrenheitDegree);
		}
		/// <summary>
		/// Converts Celsius to kelvin as value × mc_K + CelsiusZero. For 100 this gives 100 +
		/// 273.15 = 373.15 K, and −273.15 maps to 0 K.
		/// </summary>
		public static object FromCelsius (object value)
		{
			return Core.add (Matrix.mult (value, mc_K), CelsiusZero);
		}
		/// <summary>
		/// Undoes FromCelsius: (value − CelsiusZero) / mc_K. For 300 K: 300 − 273.15 = 26.85. The
		/// subtraction comes before the division, so the offset is removed in kelvin before
		/// scaling.
		/// </summary>
		public static object ToCelsius (object value)
		{
			return Matrix.div (Core.sub (value, CelsiusZero), mc_K);
		}
		/// <summary>
		/// Attaches CurrencyUnit to the value through times_unit. Each op_ method below does the
		/// same with its own base unit field, read when the method is called.
		/// </summary>
		public static object op_D (object value)
		{
			return McdRun.values.times_unit (value, CurrencyUnit);
		}
		/// <summary>
		/// Attaches mc_mole, which has the Substance dimension.
		/// </summary>
		public static object op_S (object value)
		{
			return McdRun.values.times_unit (value, mc_mole);
		}
		/// <summary>
		/// Attaches mc_cd, the Luminosity base unit.
		/// </summary>
		public static object op_C (object value)
		{
			return McdRun.values.times_unit (value, mc_cd);
		}
		/// <summary>
		/// Attaches mc_K, the same object the Celsius and Fahrenheit conversions scale by.
		/// </summary>
		public static object op_K (object value)
		{
			return McdRun.values.times_unit (value, mc_K);
		}
		/// <summary>
		/// Attaches mc_amp, the Current base unit.
		/// </summary>
		public static object op_Q (object value)
		{
			return McdRun.values.times_unit (value, mc_amp);
		}
		/// <summary>
		/// Attaches mc_sec, the Time base unit.
		/// </summary>
		public static object op_T (object value)
		{
			return McdRun.values.times_unit (value, mc_sec);
		}
		/// <summary>
		/// Attaches mc_m, the Length base unit.
		/// </summary>
		public static object op_L (object value)
		{
			return McdRun.values.times_unit (value, mc_m);
		}
		/// <summary>
		/// Attaches mc_kg, the Mass base unit. This is the last of the seven op_ methods.
		/// </summary>
		public static object op_M (object value)
		{
			return McdRun.values.times_unit (value, mc_kg);
		}
	}
}
