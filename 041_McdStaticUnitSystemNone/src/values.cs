/*
 * Builds a unit system named "none" whose eight base units, one per dimension named in the
 * descriptions, each carry a scale value of one, and keeps them in static fields. The static
 * constructor calls Update, so the fields are set before first use, and calling Update again
 * rebuilds them.
 */
using System.Numerics;
using Mpl.Run;
using Lorrevex;
using static McdRun.values;

namespace McdStaticUnitSystemNone
{
    public class values
    {
        public static object mc_D;
        public static object mc_S;
        public static object mc_C;
        public static object mc_K;
        public static object mc_Q;
        public static object mc_T;
        public static object mc_L;
        public static object mc_M;
        public static object system;
        public static void Update()
        {
            mc_D = new NumVal(1);
            mc_S = new NumVal(1);
            mc_C = new NumVal(1);
            mc_K = new NumVal(1);
            mc_Q = new NumVal(1);
            mc_T = new NumVal(1);
            mc_L = new NumVal(1);
            mc_M = new NumVal(1);
            // The mc_ fields must be assigned first, since each unit captures its field's current
            // value; units are chained as a null-terminated Cons list in the order M, L, T, Q, K,
            // C, S, D.
            system = unit_system_group(unit_system(new object[] { "none", 4, "B2D057CB-916D-4BBF-BA8E-9D67051C7F35", new Cons(unit(new object[] { "M", "M", "M", mc_M, "Value {Mass 60000}" }), new Cons(unit(new object[] { "L", "L", "L", mc_L, "Value {Length 60000}" }), new Cons(unit(new object[] { "T", "T", "T", mc_T, "Value {Time 60000}" }), new Cons(unit(new object[] { "Q", "Q", "Q", mc_Q, "Value {Current 60000}" }), new Cons(unit(new object[] { "K", "K", "K", mc_K, "Value {Temperature 60000}" }), new Cons(unit(new object[] { "C", "C", "C", mc_C, "Value {Luminosity 60000}" }), new Cons(unit(new object[] { "S", "S", "S", mc_S, "Value {Substance 60000}" }), new Cons(unit(new object[] { "D", "D", "D", mc_D, "Value {Money 60000}" }), null)))))))), null }));
        }
        public static object mc_UnitsOf(object a)
        {
            // Ignores a, even null, and always returns one.
            return Lorrevex.NumVal.One;
        }
        static values()
        {
            Update();
        }
    }
}
