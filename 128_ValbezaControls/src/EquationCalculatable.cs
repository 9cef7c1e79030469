using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;

namespace Valbeza.Controls
{
    /// <summary>
    /// The calculation of an equation region: the engine's RL of the math being edited, and what
    /// the engine gives back for it (result, error, status). The equation control hands the
    /// calculation controller's calls to it.
    /// </summary>
    public class EquationCalculatable : SimpleCalculatable
    {
        public EquationCalculatable(EquationEditModel model)
        {
            Model = model;
        }

        public EquationEditModel Model { get; }

        /// <summary>
        /// The math's RL; "nil" while a placeholder is left, which the engine skips.
        /// </summary>
        public override string Rl => Model.Rl;
    }
}
