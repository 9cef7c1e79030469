/*
 * Makes its child ask for at least the full available width: when the width constraint passes
 * IsValid, the result takes the larger of the constraint and the child's measured width, and the
 * height is unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Core.Dialogs
{
    public class FullWidthDecorator : Decorator
    {
        protected override Size MeasureOverride(Size constraint)
        {
            var measure = base.MeasureOverride(constraint);

            measure = new Size(
                constraint.Width.IsValid() ? Math.Max(constraint.Width, measure.Width) : measure.Width, 
                measure.Height);

            return measure;
        }
    }
}
