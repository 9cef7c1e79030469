/*
 * Names five number notations with explicit values 0 through 4, General being 0.
 */
namespace Valbeza.PersistentDataObjects
{
    /// <summary>
    /// Number format enumeration.
    /// </summary>
    public enum Mathcad14NumberFormatNotation
    {
        General = 0,
        Decimal = 1,
        Scientific = 2,
        Engineering = 3,
        Fraction = 4
    }
}
