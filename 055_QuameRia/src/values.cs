/*
 * Builds a table of physical units and constants as public static dynamic fields, each holding the
 * size of that unit measured in a base system where meter, kilogram, second, ampere, kelvin, mole,
 * candela, radian, steradian and neper are all 1.0. Update assigns every field in dependency
 * order, so each line reads only fields set on earlier lines. The static constructor runs Update
 * once before any member is first used. Calling Update again reassigns every field from scratch.
 * The prefix and power helpers scale or multiply dynamic values and are used throughout Update to
 * build derived units.
 */
using System;

namespace QuameRia {
    public class values {
        /// <summary>
        /// Every field is dynamic, so arithmetic on it is bound at run time. A number multiplied by
        /// a field gives that quantity in base units, and dividing a base-unit value by a field
        /// expresses it in that unit. All fields stay null until Update has run.
        /// </summary>
        public static dynamic meter;
        public static dynamic cm;
        public static dynamic kilogram;
        public static dynamic gram;
        public static dynamic second;
        public static dynamic statcoulomb;
        public static dynamic statvolt;
        public static dynamic cgs_oersted;
        public static dynamic maxwell;
        public static dynamic cgs_phi_0;
        public static dynamic cgs_e_c;
        public static dynamic statweber;
        public static dynamic statampere;
        public static dynamic statohm;
        public static dynamic stathenry;
        public static dynamic c;
        public static dynamic cgs_henry;
        public static dynamic pi;
        public static dynamic cgs_mu0;
        public static dynamic cgs_epsilon0;
        public static dynamic cgs_volt;
        public static dynamic cgs_coulomb;
        public static dynamic cgs_farad;
        public static dynamic cgs_ampere;
        public static dynamic cgs_ohm;
        public static dynamic cgs_siemen;
        public static dynamic cgs_accel;
        public static dynamic cgs_gauss;
        public static dynamic stattesla;
        public static dynamic statfarad;
        public static dynamic statsiemen;
        public static dynamic newton;
        public static dynamic pascal;
        public static dynamic barye;
        public static dynamic inch;
        public static dynamic dpi;
        public static dynamic ampere;
        public static dynamic oersted;
        public static dynamic joule;
        public static dynamic watt;
        public static dynamic volt;
        public static dynamic weber;
        public static dynamic tesla;
        public static dynamic gauss;
        public static dynamic inches_mercury;
        public static dynamic atmosphere;
        public static dynamic torr;
        public static dynamic ounce;
        public static dynamic pound;
        public static dynamic g;
        public static dynamic psi;
        public static dynamic stokes;
        public static dynamic poise;
        public static dynamic calorie_thermo;
        public static dynamic calorie_mean;
        public static dynamic calorie_diet;
        public static dynamic calorie_20C;
        public static dynamic calorie_15C;
        public static dynamic calorie;
        public static dynamic btu_thermo;
        public static dynamic btu_mean;
        public static dynamic btu_iso;
        public static dynamic btu_canadian;
        public static dynamic btu_15C;
        public static dynamic btu;
        public static dynamic hp_water;
        public static dynamic hp_metric;
        public static dynamic hp_boiler;
        public static dynamic hp_uk;
        public static dynamic hp_electric;
        public static dynamic pound_force;
        public static dynamic foot;
        public static dynamic hp;
        public static dynamic dyne;
        public static dynamic erg;
        public static dynamic tonne;
        public static dynamic tonne_force;
        public static dynamic ounce_force;
        public static dynamic kilogram_force;
        public static dynamic year;
        public static dynamic minute;
        public static dynamic hour;
        public static dynamic day;
        public static dynamic fortnight;
        public static dynamic revolution;
        public static dynamic hertz;
        public static dynamic angular_hertz;
        public static dynamic kelvin;
        public static dynamic rankine;
        public static dynamic ton;
        public static dynamic slug;
        public static dynamic liter;
        public static dynamic gallon_uk;
        public static dynamic gallon;
        public static dynamic fluid_ounce;
        public static dynamic yard;
        public static dynamic acre;
        public static dynamic smoot;
        public static dynamic mile;
        public static dynamic furlong;
        public static dynamic cubit;
        public static dynamic mil;
        public static dynamic micron;
        public static dynamic sigma;
        public static dynamic phi_0;
        public static dynamic alpha;
        public static dynamic rydberg_constant;
        public static dynamic mole;
        public static dynamic molar_gas_constant;
        public static dynamic avogadro_constant;
        public static dynamic m_u;
        public static dynamic k;
        public static dynamic h_bar;
        public static dynamic h;
        public static dynamic coulomb;
        public static dynamic e_c;
        public static dynamic henry;
        public static dynamic epsilon0;
        public static dynamic mu0;
        public static dynamic bohr;
        public static dynamic sievert;
        public static dynamic rem;
        public static dynamic gray;
        public static dynamic rad;
        public static dynamic becquerel;
        public static dynamic curie;
        public static dynamic roentgen;
        public static dynamic barn;
        public static dynamic angstrom;
        public static dynamic bar;
        public static dynamic hectare;
        public static dynamic are;
        public static dynamic nautical_mile;
        public static dynamic knot;
        public static dynamic astronomical;
        public static dynamic atomic_mass;
        public static dynamic electronvolt;
        public static dynamic neper;
        public static dynamic radian;
        public static dynamic degree;
        public static dynamic arcsecond;
        public static dynamic arcminute;
        public static dynamic katal;
        public static dynamic steradian;
        public static dynamic candela;
        public static dynamic lumen;
        public static dynamic lux;
        public static dynamic celsius;
        public static dynamic siemens;
        public static dynamic ohm;
        public static dynamic farad;
        public static dynamic basecurrency;
        public static void Update() {
            // The base units are set first because every later line derives from them; moving a
            // derived line above its inputs would make it read a stale or null value.
            meter = 1.0;
            // centi gives 0.01, so cm is 0.01 of a meter; statcoulomb and stokes below reuse it.
            cm = centi(meter);
            kilogram = 1.0;
            gram = (0.001) * (kilogram);
            second = 1.0;
            // With gram at 0.001 and a cubic centimeter at 1e-6, the root is sqrt(1e-9) ≈
            // 3.1623e-5 per second. Every later stat and cgs electrical unit chains from this
            // value.
            statcoulomb = (Math.Sqrt(gram * cubic(cm))) / (second);
            statvolt = statcoulomb / cm;
            // centi(meter) is the same 0.01 as cm, so this divides statvolt by a centimeter.
            cgs_oersted = statvolt / centi(meter);
            maxwell = cgs_oersted * square(cm);
            cgs_phi_0 = (2.067833667e-07) * (maxwell);
            cgs_e_c = (4.8032068e-10) * (statcoulomb);
            statweber = statvolt * centi(meter);
            statampere = statcoulomb / second;
            statohm = statvolt / statampere;
            stathenry = (statohm * statweber) / (statampere);
            c = ((2.99792458e+08) * (meter)) / (second);
            // stathenry must already exist, and c is assigned on the line just above. The 1e5
            // factor and the division by c squared are applied to that stat value.
            cgs_henry = ((100000.0) * (stathenry)) / (square(c));
            pi = 3.141592653589793;
            // This reads pi, which was assigned on the previous line, so the two lines cannot swap
            // places.
            cgs_mu0 = (((4e-07) * (pi)) * (cgs_henry)) / (meter);
            // This is the reciprocal of c squared times cgs_mu0, so it depends on both lines
            // above.
            cgs_epsilon0 = 1.0 / (square(c) * cgs_mu0);
            cgs_volt = ((1e+06) * (statvolt)) / (c);
            cgs_coulomb = ((10.0) * (statcoulomb)) * (c);
            cgs_farad = cgs_coulomb / cgs_volt;
            cgs_ampere = ((10.0) * (statampere)) * (c);
            cgs_ohm = cgs_volt / cgs_ampere;
            cgs_siemen = 1.0 / cgs_ohm;
            cgs_accel = cm / square(second);
            // Both cgs_gauss and stattesla simply take the value of cgs_oersted; changing
            // cgs_oersted changes all three.
            cgs_gauss = cgs_oersted;
            stattesla = cgs_oersted;
            statfarad = statcoulomb / statvolt;
            statsiemen = 1.0 / statohm;
            newton = (meter * kilogram) / square(second);
            pascal = newton / square(meter);
            barye = deci(pascal);
            inch = (0.0254) * (meter);
            dpi = 1.0 / inch;
            ampere = 1.0;
            // Trace: 1000 / (4π) ≈ 79.577 ampere per meter.
            oersted = ((1.0 / (4.0 * pi)) * (kilo(ampere))) / (meter);
            joule = newton * meter;
            watt = joule / second;
            volt = watt / ampere;
            weber = volt * second;
            tesla = weber / square(meter);
            gauss = (0.0001) * (tesla);
            inches_mercury = (3.38638) * (kilo(pascal));
            atmosphere = (101.325) * (kilo(pascal));
            // Trace: 101325 Pa / 760 ≈ 133.322 Pa.
            torr = (1.0 / 760.0) * (atmosphere);
            ounce = (0.028349523125) * (kilogram);
            // Trace: 16 × 0.028349523125 = 0.45359237 kg.
            pound = (16.0) * (ounce);
            g = (9.80665 * meter) / square(second);
            // Trace: 9.80665 × 0.45359237 ≈ 4.44822 N, and an inch squared is 0.00064516 m²,
            // giving about 6894.76 Pa.
            psi = (g * pound) / (square(inch));
            stokes = square(cm) / (second);
            poise = (deci(pascal)) * (second);
            calorie_thermo = (4.184) * (joule);
            calorie_mean = (4.19002) * (joule);
            // Unlike its neighbours this entry multiplies by kilo(joule), so it is a thousand
            // times larger in scale.
            calorie_diet = (4.1855) * (kilo(joule));
            calorie_20C = (4.1819) * (joule);
            calorie_15C = (4.1858) * (joule);
            calorie = (4.1868) * (joule);
            btu_thermo = (1.05435) * (kilo(joule));
            btu_mean = (1.05587) * (kilo(joule));
            btu_iso = (1.0545) * (kilo(joule));
            btu_canadian = (1.054615) * (kilo(joule));
            btu_15C = (1.0548) * (kilo(joule));
            btu = (1.05505585262) * (kilo(joule));
            hp_water = (746.043) * (watt);
            hp_metric = (735.49875) * (watt);
            hp_boiler = (9809.50) * (watt);
            hp_uk = (745.7) * (watt);
            hp_electric = (746.0) * (watt);
            pound_force = g * pound;
            foot = (0.3048) * (meter);
            // Uses foot and pound_force, both set just above. Trace: 550 × 0.3048 × 4.44822 ≈
            // 745.70 W, close to hp_uk.
            hp = (((550.0 * foot) * pound_force)) / (second);
            dyne = (1e-05) * (newton);
            erg = dyne * centi(meter);
            tonne = (1000.0) * (kilogram);
            tonne_force = g * tonne;
            ounce_force = g * ounce;
            kilogram_force = g * kilogram;
            year = (3.15569259747e+07) * (second);
            minute = (60.0) * (second);
            hour = (60.0) * (minute);
            day = (24.0) * (hour);
            fortnight = (14.0) * (day);
            // Built from pi alone, so it does not depend on radian, which is assigned later.
            revolution = (2.0) * (pi);
            hertz = 1.0 / second;
            angular_hertz = ((2.0 * pi)) * (hertz);
            kelvin = 1.0;
            // This is only a scale factor of 5/9 with no zero offset, so it converts temperature
            // differences, not readings.
            rankine = ((5.0 / 9.0)) * (kelvin);
            ton = (2000.0) * (pound);
            slug = (14.5939029372064) * (kilogram);
            liter = (0.001) * (cubic(meter));
            gallon_uk = (4.54609) * (liter);
            // Trace: an inch cubed is 1.6387064e-5 m³, and 231 of them make about 0.0037854 m³,
            // roughly 3.785 liters.
            gallon = (231.0) * (cubic(inch));
            fluid_ounce = ((1.0 / 128.0)) * (gallon);
            yard = (3.0) * (foot);
            acre = (4840.0) * (square(yard));
            smoot = (67.0) * (inch);
            mile = (1760.0) * (yard);
            furlong = (220.0) * (yard);
            cubit = (18.0) * (inch);
            mil = (0.001) * (inch);
            micron = micro(meter);
            // square(square(kelvin)) raises kelvin to the fourth power. With all base units at
            // 1.0, sigma reduces to the bare coefficient.
            sigma = ((5.670374419e-08 * watt) / (square(meter))) / (square(square(kelvin)));
            phi_0 = (2.067833848e-15) * (weber);
            alpha = 0.0072973525643;
            rydberg_constant = (1.097373156816e+07) / (meter);
            mole = 1.0;
            molar_gas_constant = ((8.314462618 * joule) / (mole)) / (kelvin);
            avogadro_constant = (6.02214076e+23) / (mole);
            m_u = (1.66053906892e-27) * (kilogram);
            k = (1.380649e-23 * joule) / (kelvin);
            h_bar = (1.054571817e-34 * joule) * (second);
            h = (6.62607015e-34 * joule) * (second);
            coulomb = second * ampere;
            e_c = (1.602176634e-19) * (coulomb);
            henry = weber / ampere;
            // With meter, second and henry reduced to base values, the meters and seconds cancel,
            // so the result equals the leading coefficient.
            epsilon0 = ((((8.8541878188e-12 * meter) / (henry))) * (square(second))) / (square(meter));
            mu0 = (1.25663706127e-06 * henry) / (meter);
            bohr = (5.291772108e-11) * (meter);
            sievert = joule / kilogram;
            rem = centi(sievert);
            // Gray is computed with the same expression as sievert, so both fields hold equal
            // values; rem and rad then share the centi scaling.
            gray = joule / kilogram;
            rad = centi(gray);
            becquerel = 1.0 / second;
            curie = (3.7e+10) * (becquerel);
            roentgen = ((0.000258 * coulomb) / (kilogram));
            // femto(meter) squared is 1e-30 m², so barn comes to 1e-28 m².
            barn = (100.0) * (square(femto(meter)));
            angstrom = (0.1) * (nano(meter));
            bar = (100.0) * (kilo(pascal));
            // hecto(meter) is 100 m, so its square gives 1e4 m²; are, one line down, is the square
            // of deka(meter), which is 100 m².
            hectare = square(hecto(meter));
            are = square(deka(meter));
            nautical_mile = (1852.0) * (meter);
            knot = nautical_mile / hour;
            astronomical = (1.49598e+11) * (meter);
            atomic_mass = (1.66053886e-27) * (kilogram);
            electronvolt = (1.60217653e-19) * (joule);
            neper = 1.0;
            radian = 1.0;
            // Trace: π / 180 ≈ 0.0174533 radian. The arcsecond and arcminute lines below scale
            // this value, so degree must come first.
            degree = (pi / 180.0) * (radian);
            arcsecond = ((1.0 / 3600.0)) * (degree);
            arcminute = ((1.0 / 60.0)) * (degree);
            katal = mole / second;
            steradian = 1.0;
            candela = 1.0;
            lumen = (candela) * (steradian);
            lux = lumen / square(meter);
            // This copies kelvin with no offset, so celsius works only as a temperature interval.
            celsius = kelvin;
            // Siemens and ohm are reciprocals, computed separately from volt and ampere.
            siemens = ampere / volt;
            ohm = volt / ampere;
            farad = coulomb / volt;
            basecurrency = 1.0;
        }
        /// <summary>
        /// Returns the product of its two arguments, with the operator chosen at run time from
        /// their actual types.
        /// </summary>
        public static dynamic a(dynamic d, dynamic e) {
            return (d) * (e);
        }
        /// <summary>
        /// Each prefix helper multiplies its argument by a fixed power of ten and returns the
        /// result as dynamic.
        /// </summary>
        public static dynamic centi(dynamic d) {
            return (d) * (0.01);
        }
        /// <summary>
        /// This multiplies the value by itself twice, so a length gives a volume. For example,
        /// cubic(cm) is 1e-6.
        /// </summary>
        public static dynamic cubic(dynamic d) {
            return ((d) * (d)) * (d);
        }
        /// <summary>
        /// Returns d divided by e using run-time binding; a zero divisor of double type yields
        /// infinity or NaN rather than throwing.
        /// </summary>
        public static dynamic b(dynamic d, dynamic e) {
            return d / e;
        }
        /// <summary>
        /// Used in Update for areas and squared times. For example, square(c) is about 8.98755e16.
        /// </summary>
        public static dynamic square(dynamic d) {
            return d * d;
        }
        /// <summary>
        /// One tenth; Update uses it for barye and poise.
        /// </summary>
        public static dynamic deci(dynamic d) {
            return (d) * (0.1);
        }
        /// <summary>
        /// A factor of 1000; in Update this builds kilopascal- and kilojoule-based entries such as
        /// atmosphere and btu.
        /// </summary>
        public static dynamic kilo(dynamic d) {
            return (d) * (1000.0);
        }
        public static dynamic micro(dynamic d) {
            return (d) * (1e-06);
        }
        public static dynamic femto(dynamic d) {
            return (d) * (1e-15);
        }
        public static dynamic nano(dynamic d) {
            return (d) * (1e-09);
        }
        public static dynamic hecto(dynamic d) {
            return (d) * (100.0);
        }
        public static dynamic deka(dynamic d) {
            return (d) * (10.0);
        }
        /// <summary>
        /// The prefixes from yocto through yotta follow the same multiply-by-power-of-ten pattern
        /// as those above.
        /// </summary>
        public static dynamic yocto(dynamic d) {
            return (d) * (1e-24);
        }
        public static dynamic zepto(dynamic d) {
            return (d) * (1e-21);
        }
        public static dynamic atto(dynamic d) {
            return (d) * (1e-18);
        }
        public static dynamic pico(dynamic d) {
            return (d) * (1e-12);
        }
        /// <summary>
        /// The factor 0.001 matches the literal scaling used in Update for gram and liter.
        /// </summary>
        public static dynamic milli(dynamic d) {
            return (d) * (0.001);
        }
        public static dynamic mega(dynamic d) {
            return (d) * (1e+06);
        }
        public static dynamic giga(dynamic d) {
            return (d) * (1e+09);
        }
        public static dynamic tera(dynamic d) {
            return (d) * (1e+12);
        }
        public static dynamic peta(dynamic d) {
            return (d) * (1e+15);
        }
        public static dynamic exa(dynamic d) {
            return (d) * (1e+18);
        }
        public static dynamic zetta(dynamic d) {
            return (d) * (1e+21);
        }
        public static dynamic yotta(dynamic d) {
            return (d) * (1e+24);
        }
        /// <summary>
        /// Runs Update once before the first access to any static member, so every field is
        /// populated before callers read it.
        /// </summary>
        static values() {
            Update();
        }
    }
}
