using System.Numerics;
using MathcadAutomationPrivate;

namespace Mathcad.Automation
{
    /// <summary>
    /// Value automation object properties
    /// </summary>
    public interface IAutomationValue : IValue, IValuePrivate
    {
        /// <summary>
        /// Calculate a proxy object, that allows access to a base data type,
        /// optionally simplified or not
        /// </summary>
        /// <param name="bSimplify">
        /// Simplify value according to <see cref="Simplified"/> property
        /// </param>
        /// <returns>Value proxy</returns>
        IValueProxy GetProxy(bool bSimplify);

        /// <summary>
        /// Automation internal native object
        /// </summary>
        object Core { get; set; }
        /// <summary>
        /// Gets the dimension of the value.
        /// </summary>
        Lorrevex.Dim Dim { get; }
        /// <summary>
        /// Get value in real/imaginary format</summary>
        string RL { get; }
        /// <summary>
        /// Raw represent the value as it is.
        /// </summary>
        IValueProxy Raw { get; }
        /// <summary>
        /// Simplified represent the value with invalid references replaced
        /// by their values:
        /// <list type="">
        ///   <item>
        ///     Undefined variable:
        ///     If the value has "undefined symbol" errors and you'ld like
        ///     to treat them as numbers, then a substitution with
        ///     a scalar 0 takes place.
        ///   </item>
        ///   <item>
        ///     User defined function:
        ///     If the value has references to a user-defined function that
        ///     has not been calculated, that function is calculated and
        ///     its value is
        ///     substituted in the value.
        ///   </item>
        /// </list>
        /// </summary>
        IValueProxy Simplified { get; }
    }
}
