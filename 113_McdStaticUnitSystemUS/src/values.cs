/*
 * Builds the "US" unit system from a base-unit list and a vector of derived units, and provides
 * helpers that attach a single base unit to a value. Every unit reuses a unit value from
 * McdStaticUnitSystemSI.values. The US system therefore differs from that class only in which
 * units it groups and names. The static constructor calls Update, so system is filled before any
 * member of this class is first used.
 */
using System.Numerics;

using Mpl.Run;
namespace McdStaticUnitSystemUS
{
public class values {
/// <summary>
/// Holds the group returned by unit_system_group after the most recent Update call. It stays null
/// only until the static constructor has run.
/// </summary>
public static object system;
/// <summary>
/// Rebuilds system from scratch. It reads only static unit values, so calling it again produces the
/// same structure.
/// </summary>
public static void Update() {
    // Each unit takes five entries: name, abbreviation, quantity label, the SI-class unit value,
    // and a dimension string. The dimension exponents appear as multiples of 60000, so gallon's
    // "Length 180000" is length to the power 3, and farad's "Length-120000" is length to the power
    // −2. The first list holds the eight base units as Cons cells ending in null: pound, foot,
    // second, ampere, kelvin, candela, base_currency, mole. The vector is sized 18, matching its
    // pushes exactly (1+1+4+4+4+4), and AsList turns it into the derived-unit list.
    system = McdRun.values.unit_system_group(McdRun.values.unit_system(new object[] {
    "US", 3, "319B8044-254A-4D46-82A0-2167681EFE1B", new Cons( McdRun.values.unit(new object[] { 
        "pound", "lb" , 
        "Mass", McdStaticUnitSystemSI.values.mc_lb , 
        "Value {Mass 60000}"}), new Cons( McdRun.values.unit(new object[] { 
        "foot", "ft" , 
        "Length", McdStaticUnitSystemSI.values.mc_ft , 
        "Value {Length 60000}"}), new Cons( McdRun.values.unit(new object[] { 
        "second", "sec" , 
        "Time", McdStaticUnitSystemSI.values.mc_sec , 
        "Value {Time 60000}"}), new Cons( McdRun.values.unit(new object[] { 
        "ampere", "amp" , 
        "Current", McdStaticUnitSystemSI.values.mc_amp , 
        "Value {Current 60000}"}), new Cons( McdRun.values.unit(new object[] { 
        "kelvin", "K" , 
        "Temperature", McdStaticUnitSystemSI.values.mc_K , 
        "Value {Temperature 60000}"}), new Cons( McdRun.values.unit(new object[] { 
        "candela", "cd" , 
        "Luminous Intensity", McdStaticUnitSystemSI.values.mc_cd , 
        "Value {Luminosity 60000}"}), new Cons( McdRun.values.unit(new object[] { 
        "base_currency", "¤" , 
        "Money", McdStaticUnitSystemSI.values.baseCurrency , 
        "Value {Money 60000}"}), 
    new Cons( McdRun.values.unit(new object[] { 
        "mole", "mole" , 
        "Substance", McdStaticUnitSystemSI.values.mc_mole , 
        "Value {Substance 60000}"}), null)))))))), 
    Mpl.Run.VecBuilder.make(18).Push1(McdRun.values.unit(new object[] { 
        "coulomb", "coul" , 
        "Charge", McdStaticUnitSystemSI.values.mc_coul , 
        "Value {Current 60000 Time 60000}"}))
     .Push1(McdRun.values.unit(new object[] { 
        "farad", "F" , 
        "Capacitance", McdStaticUnitSystemSI.values.mc_F , 
        "Value {Current 120000 Length-120000 Mass-60000 Time 240000}"}))
     .Push4(McdRun.values.unit(new object[] { 
        "gallon", "gal" , 
        "Volume", McdStaticUnitSystemSI.values.mc_gal , 
        "Value {Length 180000}"}), McdRun.values.unit(new object[] { 
        "gallons_per_minute", "gpm" , 
        "Flow Rate", McdStaticUnitSystemSI.values.mc_gpm , 
        "Value {Length 180000 Time-60000}"}), McdRun.values.unit(new object[] { 
        "henry", "H" , 
        "Inductance", McdStaticUnitSystemSI.values.mc_H , 
        "Value {Current-120000 Length 120000 Mass 60000 Time-120000}"}), McdRun.values.unit(new object[] { 
        "katal", "katal" , 
        "Catalytic Activity", McdStaticUnitSystemSI.values.mc_katal , 
        "Value {Substance 60000 Time-60000}"}))
     .Push4(McdRun.values.unit(new object[] { 
        "lux", "lx" , 
        "Illuminance", McdStaticUnitSystemSI.values.mc_lx , 
        "Value {Length-120000 Luminosity 60000}"}), McdRun.values.unit(new object[] { 
        "pound_force", "lbf" , 
        "Force", McdStaticUnitSystemSI.values.mc_lbf , 
        "Value {Length 60000 Mass 60000 Time-120000}"}), McdRun.values.unit(new object[] { 
        "oersted", "Oe" , 
        "Magnetic Field Strength", McdStaticUnitSystemSI.values.mc_Oe , 
        "Value {Current 60000 Length-60000}"}), McdRun.values.unit(new object[] { 
        "ohm", "Ω" , 
        "Resistance", McdStaticUnitSystemSI.values.mc_Ω , 
        "Value {Current-120000 Length 120000 Mass 60000 Time-180000}"}))
     .Push4(McdRun.values.unit(new object[] { 
        "pounds_per_sq_inch", "psi" , 
        "Pressure", McdStaticUnitSystemSI.values.mc_psi , 
        "Value {Length-60000 Mass 60000 Time-120000}"}), McdRun.values.unit(new object[] { 
        "siemens", "S" , 
        "Conductance", McdStaticUnitSystemSI.values.mc_S , 
        "Value {Current 120000 Length-120000 Mass-60000 Time 180000}"}), McdRun.values.unit(new object[] { 
        "sievert", "Sv" , 
        "Dose", McdStaticUnitSystemSI.values.mc_Sv , 
        "Value {Length 120000 Time-120000}"}), McdRun.values.unit(new object[] { 
        "stokes", "stokes" , 
        "Viscosity, kinematic", McdStaticUnitSystemSI.values.mc_stokes , 
        "Value {Length 120000 Time-60000}"}))
     .Push4(McdRun.values.unit(new object[] { 
        "tesla", "T" , 
        "Magnetic Flux Density", McdStaticUnitSystemSI.values.mc_T , 
        "Value {Current-60000 Mass 60000 Time-120000}"}), McdRun.values.unit(new object[] { 
        "volt", "V" , 
        "Potential", McdStaticUnitSystemSI.values.mc_V , 
        "Value {Current-60000 Length 120000 Mass 60000 Time-180000}"}), McdRun.values.unit(new object[] { 
        "watt", "W" , 
        "Power", McdStaticUnitSystemSI.values.mc_W , 
        "Value {Length 120000 Mass 60000 Time-180000}"}), McdRun.values.unit(new object[] { 
        "weber", "Wb" , 
        "Magnetic Flux", McdStaticUnitSystemSI.values.mc_Wb , 
        "Value {Current-60000 Length 120000 Mass 60000 Time-120000}"})).AsList()}))
    ;
}
/// <summary>
/// Ignores a and passes the message with code 0 to AppException.Raise, returning whatever that call
/// returns.
/// </summary>
public static object mc_UnitsOf(object a) {
    return Mpl.Run.AppException.Raise("unitsof is obsolete", (uint)0);
}
/// <summary>
/// Each op_ method multiplies a by one base unit through multiply_by_unit. The letters map as
/// follows: D is base_currency, S is mole, C is candela, K is kelvin, Q is ampere, T is second, L
/// is foot, M is pound.
/// </summary>
public static object op_D(object a) {
    return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.baseCurrency);
}
public static object op_S(object a) {
    return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_mole);
}
public static object op_C(object a) {
    return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_cd);
}
public static object op_K(object a) {
    return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_K);
}
public static object op_Q(object a) {
    return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_amp);
}
public static object op_T(object a) {
    return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_sec);
}
/// <summary>
/// Length uses foot here, so op_L(2) yields 2 attached to the foot unit, mc_ft.
/// </summary>
public static object op_L(object a) {
    return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_ft);
}
/// <summary>
/// Mass uses pound (mc_lb), matching the first entry of the base-unit list in Update.
/// </summary>
public static object op_M(object a) {
    return McdRun.values.multiply_by_unit(a, McdStaticUnitSystemSI.values.mc_lb);
}
/// <summary>
/// Runs once, before the first access to any static member, so system is already built when read.
/// </summary>
static values() {
    Update();
}}}
