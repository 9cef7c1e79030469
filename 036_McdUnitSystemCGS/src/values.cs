/*
 * Holds a table of CGS units as public static objects and fills it in Update. Update pairs each
 * value from McdStaticUnitSystemCGS.values with a dimension string and stores what
 * McdRun.values.dnum returns. The static constructor runs Update before any static member is first
 * used, so code that reads these fields or calls the op_ helpers sees the filled values, not the
 * null initializers. Each op_ helper multiplies its input, through McdRun.values.times_unit, by
 * one of the eight base-unit fields set near the end of Update. Calling Update again rebuilds
 * every field from the current values in the static class.
 */
using System;
using McdRun;
using McdStaticUnitSystemCGS;

namespace McdUnitSystemCGS
{
	/// <summary>
	/// Static holder for one unit system's values. All of its state is the public static fields
	/// below, and Update is the only code here that writes them. Other code can also assign these
	/// public fields, and a later Update call overwrites those assignments.
	/// </summary>
	public class values
	{
		/// <summary>
		/// Electrical and magnetic units, from here down to mc_μA. Update gives the SI-style names
		/// such as volt, ohm and farad the same dimension strings as their stat counterparts. The
		/// dimension alone therefore does not tell them apart, and any difference between them
		/// comes from the static value passed in with them.
		/// </summary>
		public static Object mc_volt = null;
		public static Object mc_statweber = null;
		public static Object mc_statvolt = null;
		public static Object mc_stattesla = null;
		public static Object mc_statsiemens = null;
		public static Object mc_statohm = null;
		public static Object mc_stathenry = null;
		public static Object mc_statfarad = null;
		public static Object mc_statamp = null;
		public static Object mc_siemens = null;
		public static Object mc_pF = null;
		public static Object mc_ohm = null;
		public static Object mc_oersted = null;
		public static Object mc_nF = null;
		public static Object mc_mho = null;
		public static Object mc_maxwell = null;
		public static Object mc_mV = null;
		public static Object mc_mH = null;
		public static Object mc_mA = null;
		public static Object mc_kV = null;
		public static Object mc_kA = null;
		public static Object mc_kΩ = null;
		public static Object mc_henry = null;
		public static Object mc_gauss = null;
		public static Object mc_farad = null;
		public static Object mc_esu = null;
		public static Object mc_coul = null;
		public static Object mc_amp = null;
		public static Object mc_Mx = null;
		public static Object mc_MW = null;
		public static Object mc_MΩ = null;
		public static Object mc_KV = null;
		public static Object mc_KA = null;
		public static Object mc_KΩ = null;
		public static Object mc_V = null;
		public static Object mc_S = null;
		public static Object mc_H = null;
		public static Object mc_F = null;
		public static Object mc_C = null;
		public static Object mc_A = null;
		public static Object mc_Ω = null;
		public static Object mc_μH = null;
		public static Object mc_μF = null;
		public static Object mc_μA = null;
		/// <summary>
		/// These four pairs each read one shared static value. Each member of a pair comes from its
		/// own dnum call on the same input, so the two fields hold separately returned objects.
		/// </summary>
		public static Object elementaryCharge = null;
		public static Object elementaryChargeAlias = null;
		public static Object fluxQuantum = null;
		public static Object fluxQuantumAlias = null;
		public static Object permittivity = null;
		public static Object permeability = null;
		public static Object permittivityAlias = null;
		public static Object permeabilityAlias = null;
		/// <summary>
		/// The six energy-dimension entries, filled from the static Nmm, Ncm, Nm, inOzf, inLbf and
		/// ftLbf values.
		/// </summary>
		public static Object energyUnit1 = null;
		public static Object energyUnit2 = null;
		public static Object energyUnit3 = null;
		public static Object energyUnit4 = null;
		public static Object energyUnit5 = null;
		public static Object energyUnit6 = null;
		/// <summary>
		/// Mechanical, thermal, time, length, volume, angle and count units, plus several
		/// constants. Their dimension strings use only the Length, Mass, Time, Substance,
		/// Luminosity and Temperature keys, or no key at all.
		/// </summary>
		public static Object mc_rev = null;
		public static Object mc_dpi = null;
		public static Object mc_yr = null;
		public static Object mc_yd = null;
		public static Object mc_watt = null;
		public static Object mc_torr = null;
		public static Object mc_tonne = null;
		public static Object mc_ton = null;
		public static Object mc_tcal = null;
		public static Object mc_tBTU = null;
		public static Object mc_stokes = null;
		public static Object mc_sr = null;
		public static Object mc_slug = null;
		public static Object mc_s = null;
		public static Object mc_rad = null;
		public static Object mc_psf = null;
		public static Object mc_psi = null;
		public static Object mc_poise = null;
		public static Object mc_oz = null;
		public static Object mc_nmi = null;
		public static Object mc_nm = null;
		public static Object mc_newton = null;
		public static Object mc_ms = null;
		public static Object mc_mph = null;
		public static Object mc_mol = null;
		public static Object mc_mm = null;
		public static Object mc_min = null;
		public static Object mc_mile = null;
		public static Object mc_mil = null;
		public static Object mc_micron = null;
		public static Object mc_mi = null;
		public static Object mc_mhp = null;
		public static Object mc_mW = null;
		public static Object mc_mg = null;
		public static Object mc_mcal = null;
		public static Object mc_mL = null;
		public static Object mc_mBTU = null;
		public static Object mc_m = null;
		public static Object mc_lx = null;
		public static Object mc_lm = null;
		public static Object mc_liter = null;
		public static Object mc_lbf = null;
		public static Object mc_lbm = null;
		public static Object mc_lb = null;
		public static Object mc_ksi = null;
		public static Object mc_kph = null;
		public static Object mc_km = null;
		public static Object mc_kip = null;
		public static Object mc_kgf = null;
		public static Object mc_kg = null;
		public static Object mc_kcal = null;
		public static Object mc_katal = null;
		public static Object mc_kW = null;
		public static Object mc_kN = null;
		public static Object mc_kHz = null;
		public static Object mc_joule = null;
		public static Object mc_in_5F_Hg = null;
		public static Object mc_in = null;
		public static Object mc_hr = null;
		public static Object mc_hpUK = null;
		public static Object mc_hp = null;
		public static Object mc_hhp = null;
		public static Object mc_hectare = null;
		public static Object mc_gpm = null;
		public static Object mc_galUK = null;
		public static Object mc_gal = null;
		public static Object mc_g = null;
		public static Object mc_ft = null;
		public static Object mc_furlong = null;
		public static Object mc_fortnight = null;
		public static Object mc_fl_5F_oz = null;
		public static Object mc_erg = null;
		public static Object mc_ehp = null;
		public static Object mc_dyne = null;
		/// <summary>
		/// Filled from the static degreeSign value with an empty dimension, the same dimension that
		/// mc_deg gets.
		/// </summary>
		public static Object dimensionlessUnit = null;
		public static Object mc_deg = null;
		public static Object mc_dcal = null;
		public static Object mc_day = null;
		public static Object mc_cubit = null;
		public static Object mc_cal20 = null;
		public static Object mc_cal15 = null;
		public static Object mc_cal = null;
		public static Object mc_c_5F_ = null;
		/// <summary>
		/// Filled from the static mc_c value, which has a Length-per-Time dimension. The separate
		/// field mc_c_5F_ comes from mc_c_5F_ with an empty dimension.
		/// </summary>
		public static Object speedOfLight = null;
		public static Object mc_bohr = null;
		public static Object mc_bhp = null;
		public static Object mc_barye = null;
		public static Object mc_barn = null;
		public static Object mc_atm = null;
		public static Object mc_acre = null;
		/// <summary>
		/// bohrRadius and mc_a_2E_0 are both built from the static mc_a_2E_0 value with Length
		/// 60000, and so hold the same kind of result.
		/// </summary>
		public static Object bohrRadius = null;
		public static Object mc_a_2E_0 = null;
		public static Object mc_W = null;
		public static Object mc_Sv = null;
		/// <summary>
		/// The first of five temperature entries. The other four sit further down, after the energy
		/// and frequency units.
		/// </summary>
		public static Object temperatureUnit1 = null;
		public static Object mc_R = null;
		public static Object mc_Pa = null;
		public static Object mc_N = null;
		public static Object mc_MPa = null;
		public static Object mc_MHz = null;
		public static Object mc_L = null;
		public static Object mc_KHz = null;
		public static Object mc_J = null;
		public static Object mc_IBTU = null;
		public static Object mc_Hza = null;
		public static Object mc_Hz = null;
		public static Object mc_Gy = null;
		public static Object mc_GPa = null;
		public static Object mc_GHz = null;
		public static Object temperatureUnit2 = null;
		public static Object temperatureUnit3 = null;
		public static Object temperatureUnit4 = null;
		public static Object temperatureUnit5 = null;
		public static Object mc_CBTU = null;
		public static Object mc_Bq = null;
		public static Object mc_BTU15 = null;
		public static Object mc_Btu = null;
		public static Object mc_BTU = null;
		public static Object mc_Angstrom = null;
		public static Object mc_μs = null;
		public static Object mc_μm = null;
		/// <summary>
		/// Carries the Money dimension. op_D multiplies by this field, so it must be set before
		/// op_D runs.
		/// </summary>
		public static Object currencyUnit = null;
		/// <summary>
		/// These seven fields, together with currencyUnit, are the base units used by the op_
		/// helpers. They are set as the last dnum calls in Update, and each op_ helper reads its
		/// field when it runs, not when it is defined.
		/// </summary>
		public static Object mc_mole = null;
		public static Object mc_cd = null;
		public static Object mc_K = null;
		public static Object mc_statcoul = null;
		public static Object mc_sec = null;
		public static Object mc_cm = null;
		public static Object mc_gm = null;
		/// <summary>
		/// Copied straight from the static class without a dnum call, so this field refers to the
		/// same object as McdStaticUnitSystemCGS.values.system.
		/// </summary>
		public static Object system = null;
		/// <summary>
		/// Rebuilds every field in one pass. Each line sends a static value and a dimension string
		/// to dnum, and only system is copied directly. Judging from the existing comment, where
		/// Length 120000 Mass 60000 Time-120000 reads as cm²·g·s^-2, 60000 stands for one whole
		/// power and 30000 for a half power. Every string here keeps that scale, so a new entry
		/// must use the same steps.
		/// </summary>
		public static void Update()
		{
			// Volt-type entries use Length 30000 Mass 30000 Time-60000, which is cm^½·g^½·s^-1.
			// The same string appears for statvolt, mV, kV, KV and V.
			McdUnitSystemCGS.values.mc_volt = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_volt,"Value {Length 30000 Mass 30000 Time-60000}");
			// The charge-and-flux dimension is cm^3/2·g^½·s^-1. The same exponents apply to
			// statcoul, esu, coul, C, maxwell and Mx. As a check, a statvolt times a statfarad
			// adds Length 30000 + 60000 = 90000 and keeps Mass 30000 and Time-60000, which gives
			// this charge string.
			McdUnitSystemCGS.values.mc_statweber = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_statweber,"Value {Length 90000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_statvolt = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_statvolt,"Value {Length 30000 Mass 30000 Time-60000}");
			// Field-strength entries (stattesla, oersted, gauss) get Length-30000, which is one
			// whole power of length lower than the volt-type string, with the same Mass and Time.
			McdUnitSystemCGS.values.mc_stattesla = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_stattesla,"Value {Length-30000 Mass 30000 Time-60000}");
			// Conductance is the exact reciprocal of the resistance string: Length 60000
			// Time-60000 against Length-60000 Time 60000. Each exponent is negated, as a
			// reciprocal requires.
			McdUnitSystemCGS.values.mc_statsiemens = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_statsiemens,"Value {Length 60000 Time-60000}");
			McdUnitSystemCGS.values.mc_statohm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_statohm,"Value {Length-60000 Time 60000}");
			// Inductance is resistance times time: Time 60000 + 60000 = 120000, with the same
			// Length-60000. The mH, henry, H and μH entries repeat this string.
			McdUnitSystemCGS.values.mc_stathenry = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_stathenry,"Value {Length-60000 Time 120000}");
			// Capacitance entries (statfarad, pF, nF, farad, F, μF) carry only Length 60000, the
			// same dimension as plain length units such as mc_cm.
			McdUnitSystemCGS.values.mc_statfarad = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_statfarad,"Value {Length 60000}");
			// Current is charge per time. Time-60000 minus another 60000 gives Time-120000, while
			// Length 90000 and Mass 30000 stay as they are for charge.
			McdUnitSystemCGS.values.mc_statamp = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_statamp,"Value {Length 90000 Mass 30000 Time-120000}");
			McdUnitSystemCGS.values.mc_siemens = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_siemens,"Value {Length 60000 Time-60000}");
			McdUnitSystemCGS.values.mc_pF = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_pF,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_ohm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_ohm,"Value {Length-60000 Time 60000}");
			McdUnitSystemCGS.values.mc_oersted = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_oersted,"Value {Length-30000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_nF = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_nF,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_mho = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mho,"Value {Length 60000 Time-60000}");
			McdUnitSystemCGS.values.mc_maxwell = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_maxwell,"Value {Length 90000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_mV = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mV,"Value {Length 30000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_mH = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mH,"Value {Length-60000 Time 120000}");
			McdUnitSystemCGS.values.mc_mA = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mA,"Value {Length 90000 Mass 30000 Time-120000}");
			McdUnitSystemCGS.values.mc_kV = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kV,"Value {Length 30000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_kA = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kA,"Value {Length 90000 Mass 30000 Time-120000}");
			McdUnitSystemCGS.values.mc_kΩ = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kΩ,"Value {Length-60000 Time 60000}");
			McdUnitSystemCGS.values.mc_henry = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_henry,"Value {Length-60000 Time 120000}");
			McdUnitSystemCGS.values.mc_gauss = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_gauss,"Value {Length-30000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_farad = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_farad,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_esu = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_esu,"Value {Length 90000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_coul = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_coul,"Value {Length 90000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_amp = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_amp,"Value {Length 90000 Mass 30000 Time-120000}");
			McdUnitSystemCGS.values.mc_Mx = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Mx,"Value {Length 90000 Mass 30000 Time-60000}");
			// Power strings use Time-180000. That is the energy string's Time-120000 less one more
			// power of time, and it is shared by watt, W, kW, mW, the hp variants and MW.
			McdUnitSystemCGS.values.mc_MW = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_MW,"Value {Length 120000 Mass 60000 Time-180000}");
			McdUnitSystemCGS.values.mc_MΩ = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_MΩ,"Value {Length-60000 Time 60000}");
			McdUnitSystemCGS.values.mc_KV = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_KV,"Value {Length 30000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_KA = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_KA,"Value {Length 90000 Mass 30000 Time-120000}");
			McdUnitSystemCGS.values.mc_KΩ = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_KΩ,"Value {Length-60000 Time 60000}");
			McdUnitSystemCGS.values.mc_V = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_V,"Value {Length 30000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_S = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_S,"Value {Length 60000 Time-60000}");
			McdUnitSystemCGS.values.mc_H = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_H,"Value {Length-60000 Time 120000}");
			McdUnitSystemCGS.values.mc_F = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_F,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_C = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_C,"Value {Length 90000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_A = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_A,"Value {Length 90000 Mass 30000 Time-120000}");
			McdUnitSystemCGS.values.mc_Ω = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Ω,"Value {Length-60000 Time 60000}");
			McdUnitSystemCGS.values.mc_μH = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_μH,"Value {Length-60000 Time 120000}");
			McdUnitSystemCGS.values.mc_μF = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_μF,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_μA = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_μA,"Value {Length 90000 Mass 30000 Time-120000}");
			// Both the charge constant and its alias read mc_e_2E_c with the charge dimension
			// string.
			McdUnitSystemCGS.values.elementaryCharge = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_e_2E_c,"Value {Length 90000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.elementaryChargeAlias = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_e_2E_c,"Value {Length 90000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.fluxQuantum = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Φ_2E_0,"Value {Length 90000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.fluxQuantumAlias = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Φ_2E_0,"Value {Length 90000 Mass 30000 Time-60000}");
			// The permittivity entries get an empty dimension string, so their results carry no
			// Length, Mass or Time keys.
			McdUnitSystemCGS.values.permittivity = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_ε_2E_0,"Value {}");
			// Permeability gets Length-120000 Time 120000, which is s²/cm². Multiplying it by the
			// dimensionless permittivity leaves s²/cm², the reciprocal of speedOfLight's Length
			// 60000 Time-60000 squared.
			McdUnitSystemCGS.values.permeability = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_μ_2E_0,"Value {Length-120000 Time 120000}");
			McdUnitSystemCGS.values.permittivityAlias = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_ε_2E_0,"Value {}");
			McdUnitSystemCGS.values.permeabilityAlias = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_μ_2E_0,"Value {Length-120000 Time 120000}");
			// These six energy values are the torque units N·mm, N·cm, N·m, in·ozf, in·lbf and ft·lbf. Only their shared
			// dimension, cm²·g·s^-2, is stated here.
			McdUnitSystemCGS.values.energyUnit1 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.Nmm,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.energyUnit2 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.Ncm,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.energyUnit3 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.Nm,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.energyUnit4 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.inOzf,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.energyUnit5 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.inLbf,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.energyUnit6 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.ftLbf,"Value {Length 120000 Mass 60000 Time-120000}");
			// Angle and count-like entries (rev, sr, rad, deg) are given empty dimension strings.
			McdUnitSystemCGS.values.mc_rev = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_rev,"Value {}");
			// dpi gets Length-60000, one per unit of length.
			McdUnitSystemCGS.values.mc_dpi = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_dpi,"Value {Length-60000}");
			// Time units (yr, s, ms, min, hr, fortnight, day, μs, sec) all share Time 60000. They
			// differ only in the static value passed in.
			McdUnitSystemCGS.values.mc_yr = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_yr,"Value {Time 60000}");
			McdUnitSystemCGS.values.mc_yd = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_yd,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_watt = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_watt,"Value {Length 120000 Mass 60000 Time-180000}");
			// Pressure is force over area. Force's Length 60000 minus 120000 gives Length-60000,
			// which is shared by torr, psf, psi, ksi, in_5F_Hg, barye, atm, Pa, MPa and GPa.
			McdUnitSystemCGS.values.mc_torr = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_torr,"Value {Length-60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_tonne = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_tonne,"Value {Mass 60000}");
			McdUnitSystemCGS.values.mc_ton = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_ton,"Value {Mass 60000}");
			McdUnitSystemCGS.values.mc_tcal = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_tcal,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_tBTU = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_tBTU,"Value {Length 120000 Mass 60000 Time-120000}");
			// stokes gets Length 120000 Time-60000, which is area per time.
			McdUnitSystemCGS.values.mc_stokes = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_stokes,"Value {Length 120000 Time-60000}");
			McdUnitSystemCGS.values.mc_sr = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_sr,"Value {}");
			McdUnitSystemCGS.values.mc_slug = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_slug,"Value {Mass 60000}");
			McdUnitSystemCGS.values.mc_s = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_s,"Value {Time 60000}");
			McdUnitSystemCGS.values.mc_rad = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_rad,"Value {}");
			McdUnitSystemCGS.values.mc_psf = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_psf,"Value {Length-60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_psi = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_psi,"Value {Length-60000 Mass 60000 Time-120000}");
			// poise gets Length-60000 Mass 60000 Time-60000. That is one power of time above the
			// pressure string.
			McdUnitSystemCGS.values.mc_poise = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_poise,"Value {Length-60000 Mass 60000 Time-60000}");
			McdUnitSystemCGS.values.mc_oz = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_oz,"Value {Mass 60000}");
			McdUnitSystemCGS.values.mc_nmi = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_nmi,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_nm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_nm,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_newton = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_newton,"Value {Length 60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_ms = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_ms,"Value {Time 60000}");
			McdUnitSystemCGS.values.mc_mph = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mph,"Value {Length 60000 Time-60000}");
			// Amount-of-substance entries use the Substance key instead of Mass. The entries mol
			// and mole both get Substance 60000.
			McdUnitSystemCGS.values.mc_mol = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mol,"Value {Substance 60000}");
			McdUnitSystemCGS.values.mc_mm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mm,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_min = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_min,"Value {Time 60000}");
			McdUnitSystemCGS.values.mc_mile = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mile,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_mil = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mil,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_micron = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_micron,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_mi = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mi,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_mhp = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mhp,"Value {Length 120000 Mass 60000 Time-180000}");
			McdUnitSystemCGS.values.mc_mW = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mW,"Value {Length 120000 Mass 60000 Time-180000}");
			McdUnitSystemCGS.values.mc_mg = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mg,"Value {Mass 60000}");
			McdUnitSystemCGS.values.mc_mcal = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mcal,"Value {Length 120000 Mass 60000 Time-120000}");
			// Volume entries (mL, liter, galUK, gal, fl_5F_oz, L) use Length 180000, three whole
			// powers.
			McdUnitSystemCGS.values.mc_mL = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mL,"Value {Length 180000}");
			McdUnitSystemCGS.values.mc_mBTU = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mBTU,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_m = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_m,"Value {Length 60000}");
			// Illuminance is luminous quantity per area, so Luminosity 60000 is combined with
			// Length-120000. mc_lm below carries Luminosity alone.
			McdUnitSystemCGS.values.mc_lx = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_lx,"Value {Length-120000 Luminosity 60000}");
			McdUnitSystemCGS.values.mc_lm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_lm,"Value {Luminosity 60000}");
			McdUnitSystemCGS.values.mc_liter = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_liter,"Value {Length 180000}");
			McdUnitSystemCGS.values.mc_lbf = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_lbf,"Value {Length 60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_lbm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_lbm,"Value {Mass 60000}");
			McdUnitSystemCGS.values.mc_lb = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_lb,"Value {Mass 60000}");
			McdUnitSystemCGS.values.mc_ksi = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_ksi,"Value {Length-60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_kph = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kph,"Value {Length 60000 Time-60000}");
			McdUnitSystemCGS.values.mc_km = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_km,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_kip = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kip,"Value {Length 60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_kgf = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kgf,"Value {Length 60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_kg = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kg,"Value {Mass 60000}");
			McdUnitSystemCGS.values.mc_kcal = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kcal,"Value {Length 120000 Mass 60000 Time-120000}");
			// katal gets Substance 60000 Time-60000, an amount per unit time.
			McdUnitSystemCGS.values.mc_katal = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_katal,"Value {Substance 60000 Time-60000}");
			McdUnitSystemCGS.values.mc_kW = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kW,"Value {Length 120000 Mass 60000 Time-180000}");
			McdUnitSystemCGS.values.mc_kN = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kN,"Value {Length 60000 Mass 60000 Time-120000}");
			// Frequency entries (kHz, MHz, KHz, Hza, Hz, GHz) and mc_Bq all get Time-60000.
			McdUnitSystemCGS.values.mc_kHz = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_kHz,"Value {Time-60000}");
			McdUnitSystemCGS.values.mc_joule = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_joule,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_in_5F_Hg = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_in_5F_Hg,"Value {Length-60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_in = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_in,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_hr = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_hr,"Value {Time 60000}");
			McdUnitSystemCGS.values.mc_hpUK = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_hpUK,"Value {Length 120000 Mass 60000 Time-180000}");
			McdUnitSystemCGS.values.mc_hp = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_hp,"Value {Length 120000 Mass 60000 Time-180000}");
			McdUnitSystemCGS.values.mc_hhp = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_hhp,"Value {Length 120000 Mass 60000 Time-180000}");
			// Area entries (hectare, barn, acre) use Length 120000.
			McdUnitSystemCGS.values.mc_hectare = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_hectare,"Value {Length 120000}");
			// gpm gets a volume-per-time string: Length 180000 Time-60000.
			McdUnitSystemCGS.values.mc_gpm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_gpm,"Value {Length 180000 Time-60000}");
			McdUnitSystemCGS.values.mc_galUK = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_galUK,"Value {Length 180000}");
			McdUnitSystemCGS.values.mc_gal = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_gal,"Value {Length 180000}");
			// Despite its short name, mc_g gets an acceleration dimension, Length 60000
			// Time-120000, and not a mass dimension. Mass in grams is the separate field mc_gm.
			McdUnitSystemCGS.values.mc_g = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_g,"Value {Length 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_ft = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_ft,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_furlong = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_furlong,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_fortnight = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_fortnight,"Value {Time 60000}");
			McdUnitSystemCGS.values.mc_fl_5F_oz = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_fl_5F_oz,"Value {Length 180000}");
			McdUnitSystemCGS.values.mc_erg = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_erg,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_ehp = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_ehp,"Value {Length 120000 Mass 60000 Time-180000}");
			McdUnitSystemCGS.values.mc_dyne = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_dyne,"Value {Length 60000 Mass 60000 Time-120000}");
			// Built from degreeSign, not from mc_deg, but with the same empty dimension as the
			// next line.
			McdUnitSystemCGS.values.dimensionlessUnit = McdRun.values.dnum(McdStaticUnitSystemCGS.values.degreeSign,"Value {}");
			McdUnitSystemCGS.values.mc_deg = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_deg,"Value {}");
			McdUnitSystemCGS.values.mc_dcal = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_dcal,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_day = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_day,"Value {Time 60000}");
			McdUnitSystemCGS.values.mc_cubit = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_cubit,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_cal20 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_cal20,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_cal15 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_cal15,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_cal = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_cal,"Value {Length 120000 Mass 60000 Time-120000}");
			// mc_c_5F_ and speedOfLight read different static values. The first is given an empty
			// dimension and the second a velocity dimension, so the two are not interchangeable.
			McdUnitSystemCGS.values.mc_c_5F_ = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_c_5F_,"Value {}");
			McdUnitSystemCGS.values.speedOfLight = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_c,"Value {Length 60000 Time-60000}");
			McdUnitSystemCGS.values.mc_bohr = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_bohr,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_bhp = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_bhp,"Value {Length 120000 Mass 60000 Time-180000}");
			McdUnitSystemCGS.values.mc_barye = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_barye,"Value {Length-60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_barn = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_barn,"Value {Length 120000}");
			McdUnitSystemCGS.values.mc_atm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_atm,"Value {Length-60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_acre = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_acre,"Value {Length 120000}");
			// Two fields from one source. bohrRadius and mc_a_2E_0 each get their own dnum result
			// from the static mc_a_2E_0.
			McdUnitSystemCGS.values.bohrRadius = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_a_2E_0,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_a_2E_0 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_a_2E_0,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_W = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_W,"Value {Length 120000 Mass 60000 Time-180000}");
			// mc_Sv and mc_Gy get Length 120000 Time-120000. This is the energy string with its
			// Mass 60000 removed, that is, energy per unit mass.
			McdUnitSystemCGS.values.mc_Sv = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Sv,"Value {Length 120000 Time-120000}");
			// The Rankine and kelvin sign, degree and delta values all carry Temperature 60000. Only
			// their dimension is set here; any offset between scales is not applied in this step.
			McdUnitSystemCGS.values.temperatureUnit1 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.rankineSign,"Value {Temperature 60000}");
			McdUnitSystemCGS.values.mc_R = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_R,"Value {Temperature 60000}");
			McdUnitSystemCGS.values.mc_Pa = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Pa,"Value {Length-60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_N = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_N,"Value {Length 60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_MPa = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_MPa,"Value {Length-60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_MHz = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_MHz,"Value {Time-60000}");
			McdUnitSystemCGS.values.mc_L = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_L,"Value {Length 180000}");
			McdUnitSystemCGS.values.mc_KHz = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_KHz,"Value {Time-60000}");
			McdUnitSystemCGS.values.mc_J = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_J,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_IBTU = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_IBTU,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_Hza = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Hza,"Value {Time-60000}");
			McdUnitSystemCGS.values.mc_Hz = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Hz,"Value {Time-60000}");
			McdUnitSystemCGS.values.mc_Gy = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Gy,"Value {Length 120000 Time-120000}");
			McdUnitSystemCGS.values.mc_GPa = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_GPa,"Value {Length-60000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_GHz = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_GHz,"Value {Time-60000}");
			// The remaining four temperature entries come from the static rankineDelta,
			// kelvinDelta, rankineDegree and kelvinDegree values.
			McdUnitSystemCGS.values.temperatureUnit2 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.rankineDelta,"Value {Temperature 60000}");
			McdUnitSystemCGS.values.temperatureUnit3 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.kelvinDelta,"Value {Temperature 60000}");
			McdUnitSystemCGS.values.temperatureUnit4 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.rankineDegree,"Value {Temperature 60000}");
			McdUnitSystemCGS.values.temperatureUnit5 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.kelvinDegree,"Value {Temperature 60000}");
			McdUnitSystemCGS.values.mc_CBTU = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_CBTU,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_Bq = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Bq,"Value {Time-60000}");
			McdUnitSystemCGS.values.mc_BTU15 = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_BTU15,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_Btu = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Btu,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_BTU = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_BTU,"Value {Length 120000 Mass 60000 Time-120000}");
			McdUnitSystemCGS.values.mc_Angstrom = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_Angstrom,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_μs = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_μs,"Value {Time 60000}");
			McdUnitSystemCGS.values.mc_μm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_μm,"Value {Length 60000}");
			// The only entry with the Money key. It feeds op_D.
			McdUnitSystemCGS.values.currencyUnit = McdRun.values.dnum(McdStaticUnitSystemCGS.values.baseCurrency,"Value {Money 60000}");
			// The base units that op_S, op_C, op_K, op_Q, op_T, op_L and op_M multiply by. Because
			// they are set near the end of Update, any code placed earlier in Update that called
			// those helpers would read the values left from the previous Update, or null on the
			// first run.
			McdUnitSystemCGS.values.mc_mole = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_mole,"Value {Substance 60000}");
			McdUnitSystemCGS.values.mc_cd = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_cd,"Value {Luminosity 60000}");
			McdUnitSystemCGS.values.mc_K = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_K,"Value {Temperature 60000}");
			McdUnitSystemCGS.values.mc_statcoul = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_statcoul,"Value {Length 90000 Mass 30000 Time-60000}");
			McdUnitSystemCGS.values.mc_sec = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_sec,"Value {Time 60000}");
			McdUnitSystemCGS.values.mc_cm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_cm,"Value {Length 60000}");
			McdUnitSystemCGS.values.mc_gm = McdRun.values.dnum(McdStaticUnitSystemCGS.values.mc_gm,"Value {Mass 60000}");
			// Runs last and bypasses dnum, so system is shared with the static class rather than
			// rebuilt.
			McdUnitSystemCGS.values.system = McdStaticUnitSystemCGS.values.system;
		}
		/// <summary>
		/// Sends x to dnum with the short string "V {d}", not one of the "Value {...}" strings used
		/// in Update. It reads no field of this class.
		/// </summary>
		public static Object dyn (Object x)
		{
			return McdRun.values.dnum(x,"V {d}");
		}
		/// <summary>
		/// Multiplies x by currencyUnit through times_unit. The result depends on whatever
		/// currencyUnit holds at call time, so a later Update changes the results of later calls.
		/// </summary>
		public static Object op_D (Object x)
		{
			return McdRun.values.times_unit(x,McdUnitSystemCGS.values.currencyUnit);
		}
		/// <summary>
		/// Multiplies x by mc_mole, the Substance base unit.
		/// </summary>
		public static Object op_S (Object x)
		{
			return McdRun.values.times_unit(x,McdUnitSystemCGS.values.mc_mole);
		}
		/// <summary>
		/// Multiplies x by mc_cd, the Luminosity base unit.
		/// </summary>
		public static Object op_C (Object x)
		{
			return McdRun.values.times_unit(x,McdUnitSystemCGS.values.mc_cd);
		}
		/// <summary>
		/// Multiplies x by mc_K, which carries Temperature 60000. No scale offset is applied here,
		/// only the times_unit product.
		/// </summary>
		public static Object op_K (Object x)
		{
			return McdRun.values.times_unit(x,McdUnitSystemCGS.values.mc_K);
		}
		/// <summary>
		/// Multiplies x by mc_statcoul, which carries the charge string Length 90000 Mass 30000
		/// Time-60000.
		/// </summary>
		public static Object op_Q (Object x)
		{
			return McdRun.values.times_unit(x,McdUnitSystemCGS.values.mc_statcoul);
		}
		/// <summary>
		/// Multiplies x by mc_sec, which carries Time 60000.
		/// </summary>
		public static Object op_T (Object x)
		{
			return McdRun.values.times_unit(x,McdUnitSystemCGS.values.mc_sec);
		}
		/// <summary>
		/// Multiplies x by mc_cm, which carries Length 60000. For example, a plain number passed in
		/// gets one whole power of length.
		/// </summary>
		public static Object op_L (Object x)
		{
			return McdRun.values.times_unit(x,McdUnitSystemCGS.values.mc_cm);
		}
		/// <summary>
		/// Multiplies x by mc_gm, which carries Mass 60000. This is not mc_g, which holds an
		/// acceleration.
		/// </summary>
		public static Object op_M (Object x)
		{
			return McdRun.values.times_unit(x,McdUnitSystemCGS.values.mc_gm);
		}
		/// <summary>
		/// Runs once per application domain, before the first access to any static member. It calls
		/// Update so the fields move off their null initializers before anything reads them.
		/// </summary>
		static values ()
		{
			Update();
		}
	}
}
