/*
 * Names engine choices, and Unknown, listed first, equals zero and is the default.
 */
namespace Valbeza.Controls.Worksheet
{
    public enum SymbolicEngine
    {
        Unknown,
        Mupad,
        Axiom
    }
}
