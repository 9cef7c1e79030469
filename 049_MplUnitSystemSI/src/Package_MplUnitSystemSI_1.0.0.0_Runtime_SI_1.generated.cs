/*
 * Defines SI prefix multipliers and unit scale factors as static dynamic fields, with meter,
 * kilogram, second, ampere, kelvin, mole, candela, radian and steradian set to 1.0. Each other
 * unit is built by multiplying or dividing fields assigned earlier in Update. The static
 * constructor runs Update once before the class is first used. The degree value, and through it
 * arcminute and arcsecond, depends on the pi value that MplConstants.values holds when Update
 * runs.
 */
namespace MplUnitSystemSI {
  public class values {
    public static dynamic yocto;
    public static dynamic zepto;
    public static dynamic atto;
    public static dynamic femto;
    public static dynamic pico;
    public static dynamic nano;
    public static dynamic micro;
    public static dynamic milli;
    public static dynamic centi;
    public static dynamic deci;
    public static dynamic deka;
    public static dynamic hecto;
    public static dynamic kilo;
    public static dynamic mega;
    public static dynamic giga;
    public static dynamic tera;
    public static dynamic peta;
    public static dynamic exa;
    public static dynamic zetta;
    public static dynamic yotta;
    public static dynamic meter;
    public static dynamic astronomical;
    public static dynamic kilogram;
    public static dynamic atomicmass;
    public static dynamic second;
    public static dynamic newton;
    public static dynamic joule;
    public static dynamic electronvolt;
    public static dynamic tonne;
    public static dynamic liter;
    public static dynamic radian;
    public static dynamic degree;
    public static dynamic arcsecond;
    public static dynamic arcminute;
    public static dynamic minute;
    public static dynamic hour;
    public static dynamic day;
    public static dynamic mole;
    public static dynamic katal;
    public static dynamic sievert;
    public static dynamic gray;
    public static dynamic becquerel;
    public static dynamic steradian;
    public static dynamic candela;
    public static dynamic lumen;
    public static dynamic lux;
    public static dynamic kelvin;
    public static dynamic celsius;
    public static dynamic watt;
    public static dynamic ampere;
    public static dynamic volt;
    public static dynamic weber;
    public static dynamic henry;
    public static dynamic tesla;
    public static dynamic siemens;
    public static dynamic ohm;
    public static dynamic coulomb;
    public static dynamic farad;
    public static dynamic pascal;
    public static dynamic hertz;
    /// <summary>
    /// Running Update here means every field is assigned before any caller reads one.
    /// </summary>
    static values() {
      Update();
    }
    /// <summary>
    /// Public so callers can recompute all fields. Assignment order matters: joule reads newton,
    /// which reads meter, kilogram and second, so a line moved above its inputs would read an older
    /// or unassigned value.
    /// </summary>
    public static void Update() {
      yocto = 1e-24d;
      zepto = 1e-21d;
      atto = 1e-18d;
      femto = 1e-15d;
      pico = 1e-12d;
      nano = 1e-09d;
      micro = 1e-06d;
      milli = 1e-3d;
      centi = 1e-2d;
      deci = 1e-1d;
      deka = 1e1d;
      hecto = 1e2d;
      kilo = 1e3d;
      mega = 1e6d;
      giga = 1e9d;
      tera = 1e12d;
      peta = 1e15d;
      exa = 1e18d;
      zetta = 1e21d;
      yotta = 1e24d;
      meter = 1.0d;
      astronomical = (1.49598e11d * meter);
      kilogram = 1.0d;
      atomicmass = (1.66054e-27d * kilogram);
      second = 1.0d;
      // newton is kg·m/s², which is 1·1/1/1 = 1.0 with the base units as set.
      newton = ((meter * kilogram) / second) / second;
      joule = newton * meter;
      electronvolt = (1.60218e-19d * joule);
      tonne = 1e3d * kilogram;
      liter = 1e-3d * meter * meter * meter;
      radian = 1.0d;
      // degree is pi/180 ≈ 0.0174533 radian, so arcminute ≈ 2.909e-4 and arcsecond ≈ 4.848e-6.
      degree = ((dynamic)MplConstants.values.pi / 180.0d) * radian;
      arcsecond = degree / 3600.0d;
      arcminute = degree / 60.0d;
      minute = 60.0d * second;
      hour = 60.0d * minute;
      // day is 24·60·60 = 86400 seconds.
      day = 24.0d * hour;
      mole = 1.0d;
      katal = mole / second;
      sievert = joule / kilogram;
      // sievert and gray both evaluate to joule/kilogram = 1.0.
      gray = joule / kilogram;
      becquerel = 1.0d / second;
      steradian = 1.0d;
      candela = 1.0d;
      lumen = candela * steradian;
      lux = (lumen / meter) / meter;
      kelvin = 1.0d;
      // celsius is only a scale factor equal to kelvin, and no offset is added, so it fits
      // temperature differences.
      celsius = kelvin;
      watt = joule / second;
      ampere = 1.0d;
      volt = watt / ampere;
      weber = volt * second;
      henry = weber / ampere;
      tesla = (weber / meter) / meter;
      siemens = ampere / volt;
      ohm = volt / ampere;
      coulomb = second * ampere;
      // farad is coulomb/volt = (s·A)/(W/A) = 1.0 here.
      farad = coulomb / volt;
      pascal = (newton / meter) / meter;
      hertz = 1.0d / second;
    }
  }
}
