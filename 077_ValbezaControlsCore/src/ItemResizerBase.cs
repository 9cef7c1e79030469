/*
 * Base for resize handles that captures an element's starting size once, at construction. Each
 * ResizeElementBasedOnOffset call applies the drag offset to that captured size, not to the
 * current one, so offsets count from the start of the drag. Auto (NaN) sizes are replaced by the
 * rendered ActualWidth or ActualHeight. A resize either keeps the starting aspect ratio, hands off
 * to an IEquationControl, or clamps width and height on their own.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Core
{
    public abstract class ItemResizerBase
    {
        protected readonly FrameworkElement ElementToResize;
        protected readonly double OriginalWidth;
        protected readonly double OriginalHeight;
        protected readonly bool WidthIsAuto;
        protected readonly bool HeightIsAuto;
        private readonly bool _preserveAspectRatio;

        protected ItemResizerBase(FrameworkElement elementToResize, bool preserveAspectRatio)
        {
            ElementToResize = elementToResize;
            _preserveAspectRatio = preserveAspectRatio;
            // A NaN Width means Auto, so the starting width becomes the laid-out ActualWidth
            // instead.
            WidthIsAuto = double.IsNaN(elementToResize.Width);
            HeightIsAuto = double.IsNaN(elementToResize.Height);
            OriginalWidth = WidthIsAuto ? elementToResize.ActualWidth : elementToResize.Width;
            OriginalHeight = HeightIsAuto ? elementToResize.ActualHeight : elementToResize.Height;
        }

        /// <summary>
        /// The element passed in is the one resized, but the starting size always comes from
        /// ElementToResize.
        /// </summary>
        protected void ResizeElementBasedOnOffset(FrameworkElement element,
                                                  Vector offset,
                                                  bool changeWidth,
                                                  bool changeHeight,
                                                  bool resizeInProgress = false)
        {
            if (_preserveAspectRatio)
            {
                double originalAspectRatio = OriginalWidth / OriginalHeight;

                // Only one axis is expected at a time; if both are set, the width branch wins
                // because of the else-if below.
                DebugTools.DevAssert(!changeWidth || !changeHeight, null);

                if (changeWidth && offset.X != 0)
                {
                    // If width is changed, compute new width and height values based on AR
                    double newWidth = Math.Max(element.MinWidth, Math.Min(element.MaxWidth, OriginalWidth + offset.X));

                    // For a 200x100 start (ratio 2) and offset.X 50, width 250 gives height 125;
                    // if MinHeight were 150, height becomes 150 and width 300.
                    double newShapeHeight = newWidth / originalAspectRatio;

                    if (newShapeHeight.IsLessThan(element.MinHeight))
                    {
                        newShapeHeight = element.MinHeight;
                        newWidth = newShapeHeight * originalAspectRatio;
                    }
                    else if (newShapeHeight.IsGreaterThan(element.MaxHeight))
                    {
                        newShapeHeight = element.MaxHeight;
                        newWidth = newShapeHeight * originalAspectRatio;
                    }

                    // Finally combine new width and height
                    element.Width = newWidth;
                    element.Height = newShapeHeight;
                }
                else if (changeHeight && offset.Y != 0)
                {
                    // If height is changed, compute new width and height values based on AR
                    double newShapeHeight = Math.Max(element.MinHeight,
                                                     Math.Min(element.MaxHeight, OriginalHeight + offset.Y));

                    // This mirrors the width case: height drives the resize and width follows the
                    // ratio, with width limits taking priority.
                    double newWidth = newShapeHeight * originalAspectRatio;

                    if (newWidth.IsLessThan(element.MinWidth))
                    {
                        newWidth = element.MinWidth;
                        newShapeHeight = newWidth / originalAspectRatio;
                    }
                    else if (newWidth.IsGreaterThan(element.MaxWidth))
                    {
                        newWidth = element.MaxWidth;
                        newShapeHeight = newWidth / originalAspectRatio;
                    }

                    // Finally combine new width and height
                    element.Width = newWidth;
                    element.Height = newShapeHeight;
                }
            }
            else if(element is IEquationControl equControl && equControl.IsResizableInputControl)
            {
                // Equation input controls compute their own size and are told whether the drag is
                // still in progress.
                equControl.HandleSizeChanged(offset, changeWidth, changeHeight, resizeInProgress);
            }
            else
            {
                // A zero offset on an axis leaves that dimension unassigned, so an Auto size stays
                // Auto.
                if (changeWidth && offset.X != 0)
                {
                    element.Width = Math.Max(element.MinWidth, Math.Min(element.MaxWidth, OriginalWidth + offset.X));
                }

                if (changeHeight && offset.Y != 0)
                {
                    element.Height = Math.Max(element.MinHeight, Math.Min(element.MaxHeight, OriginalHeight + offset.Y));
                }
            }
        }
    }
}
