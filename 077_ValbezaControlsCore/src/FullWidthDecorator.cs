using System;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using Valbeza.Core;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Decorator that stretches the desired size to the full available width (<see cref="Constraint.Width"/>)
    /// </summary>
    /// <remarks>
    /// Placing such a decorator into a <see cref="ControlItem"/> ensures that controls that require the full width
    /// (notable example: <see cref="FormulaBox{T}"/>) behave properly.
    /// See also <see cref="ConditionalFixItem"/> and the ControlItemControlSelector, which take care of setting
    /// FullWidthDecorator when receiving controls.
    /// </remarks>
    public class FullWidthDecorator : Decorator
    {
        /// <inheritdoc/>
        [NotNull]
        protected override Size MeasureOverride([NotNull]Size constraint)
        {
            Size desiredSize = base.MeasureOverride(constraint);
            // Report the larger of the offered width and the child's width, so content narrower
            // than the slot still claims all of it. Example: constraint 300, child 120 gives 300.
            // When the offered width fails IsValid, the child's width is kept.
            desiredSize = new Size(constraint.Width.IsValid() ? Math.Max(constraint.Width, desiredSize.Width) : desiredSize.Width, desiredSize.Height);
            return desiredSize;
        }
    }
}
