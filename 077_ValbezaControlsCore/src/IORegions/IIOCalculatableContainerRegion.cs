using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// ICalculatableContainer that provides us a method to get items by SExpressionIdentifiers.
    /// </summary>
    public interface IIOCalculatableContainerRegion
    {
        /// <summary>
        /// Gets the calculatable by sexpression.
        /// </summary>
        /// <param name="sExpr">The sexpression.</param>
        /// <returns></returns>
        ICalculatable GetCalculatableBySExpression(string sExpr);
    }
}
