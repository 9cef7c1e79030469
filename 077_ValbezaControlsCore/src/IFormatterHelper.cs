/*
 * Builds formatted text for multiplication, exponentiation, negation and percent from operand
 * strings.
 */
#region Using directives


#endregion

namespace Valbeza.Controls.Core
{
    public interface IFormatterHelper
    {
        string Mult(string left, string right);
        string Exponent(string left, string right);
        string Neg(string arg);
        string Percent(string arg);
    }
}
