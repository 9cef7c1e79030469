using Valbeza.Calculation.Core.Support;
using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// A calculatable that no region shows: the worksheet adds it beside an input/output region so
    /// that the engine defines or evaluates an expression for that region (a definition, a scaled
    /// evaluation). It keeps its result, error and status as a simple calculatable does; each kind
    /// builds its own rl from s-expressions.
    /// </summary>
    internal abstract class ShadowCalculatable : SimpleCalculatable
    {
        public abstract override string Rl { get; set; }

        /// <summary>
        /// The engine's rl of an s-expression; a malformed one throws <see cref="InvalidSExpression"/>.
        /// </summary>
        protected static string ConvertSExpressionToRl(string sExpression)
        {
            return SExpressionToRlTransform.Default.Transform(sExpression);
        }
    }
}
