using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Valbeza.Controls.Plots
{
   /// <summary>
   /// Slot for one PlotItem. It pads its content evenly on both sides so its size snaps to whole
   /// grid cells.
   /// </summary>
   public class PlotItemPlaceholder : ContentControl
   {
      private static readonly DoubleComparer _doubleComparer = DoubleComparer.DefaultDoubleComparer;

      public bool SnapToGrid { get; private set; }
      public Size GridCellSize { get; private set; }

      private Size _expectedRenderSize = new(0, 0);

      /// <summary>
      /// Padding is only changed right away when a measure is valid. Otherwise the next measure
      /// pass applies the new settings.
      /// </summary>
      public void Update(Size gridCellSize, bool snapToGrid)
      {
         if(snapToGrid == SnapToGrid && gridCellSize == GridCellSize)
         {
            // nothing to do
            return;
         }

         SnapToGrid = snapToGrid;
         GridCellSize = gridCellSize;

         if(IsMeasureValid)
         {
            AdjustPadding();
         }
      }

      private const int Angle90 = 90;
      private const int Angle270 = 270;
      private const int Angle360 = 360;

      private const double CollapsedHeight = 0;
      private const double CollapsedWidth = 0;

      /// <summary>
      /// Measures the content with unlimited space, so the content reports its natural size and
      /// padding alone decides the snapped size.
      /// </summary>
      protected override Size MeasureOverride(Size constraint)
      {
         if(VisualChildrenCount > 0)
         {
            if(GetVisualChild(0) is UIElement visualChild)
            {
               // Forces the child to measure again, since a change in the content may not have
               // invalidated this slot.
               visualChild.InvalidateMeasure();
            }
         }

         Size constraintNoLimits = new(double.PositiveInfinity, double.PositiveInfinity);

         // This size includes the padding from before this pass, so the padding change is added
         // afterwards.
         Size desiredSizeAdjusted = base.MeasureOverride(constraintNoLimits);

         // remember the padding value before change
         Thickness paddingBefore = Padding;

         AdjustPadding(desiredSizeAdjusted);

         //
         // Adjust the expected render size, knowing we modified the paddings
         //

         // compute horizontal and vertical sizes before and after the padding change
         double widthAfterMinusWidthBefore = Padding.Left + Padding.Right - (paddingBefore.Left + paddingBefore.Right);
         double heightAfterMinusHeightBefore = Padding.Top + Padding.Bottom - (paddingBefore.Top + paddingBefore.Bottom);

         // produced the expected mean
         _expectedRenderSize = new Size(desiredSizeAdjusted.Width + widthAfterMinusWidthBefore, desiredSizeAdjusted.Height + heightAfterMinusHeightBefore);

         //now i am recomputing with the final padding value to see what is the size when the padding is there
         if(widthAfterMinusWidthBefore != 0 || heightAfterMinusHeightBefore != 0)
         {
            // Once the paddings were set, let's check that the calculation was right,
            // and that the call to base.MeasureOverride returns what we expected for our experiment of setting a set padding value

            desiredSizeAdjusted = base.MeasureOverride(constraintNoLimits);

            DebugTools.DevAssert(_doubleComparer.Compare(desiredSizeAdjusted.Width, _expectedRenderSize.Width) == 0 &&
               _doubleComparer.Compare(desiredSizeAdjusted.Height, _expectedRenderSize.Height) == 0);
         }

         // The predicted size is returned even when the second measure was not run.
         return _expectedRenderSize;
      }

      internal void AdjustPadding()
      {
         // do nothing while we are collapsed
         if(Visibility == Visibility.Collapsed)
         {
            return;
         }

         DebugTools.DevAssert(IsMeasureValid);

         if(IsArrangeValid)
         {
            DebugTools.DevAssert(_doubleComparer.Compare(_expectedRenderSize.Width, RenderSize.Width) == 0 &&
               _doubleComparer.Compare(_expectedRenderSize.Height, RenderSize.Height) == 0);
         }

         AdjustPadding(_expectedRenderSize);
      }

      /// <summary>
      /// An empty slot is still snapped when its Tag is "0" or "1". Any other empty slot is left as
      /// it is.
      /// </summary>
      private void AdjustPadding(Size expectedRenderSize)
      {
         // do nothing for a pure placeholder having nothing to snap witgrid on
         if(Content == null &&
            (string)Tag != "0" &&
            (string)Tag != "1")
         {
            return;
         }

         DebugTools.DevAssert(Visibility != Visibility.Collapsed);

         if(SnapToGrid)
         {
            double widthNoPadding, heightNoPadding;

            FrameworkElement frameworkElement = Content as FrameworkElement;

            if(HasContent && DebugTools.AssertNotNull(frameworkElement).Passed)
            {
               // For a title rotated 90 or 270 degrees, its desired width and height are swapped
               // into slot width and height.
               bool isThisNotCenteredTitle = IsPlotTitleOrientationSwapped(frameworkElement);

               // DesiredSize includes the content's margin, and the assertions below subtract that
               // margin again to compare against the actual size.
               widthNoPadding = isThisNotCenteredTitle ? frameworkElement.DesiredSize.Height : frameworkElement.DesiredSize.Width;
               heightNoPadding = isThisNotCenteredTitle ? frameworkElement.DesiredSize.Width : frameworkElement.DesiredSize.Height;

               if(frameworkElement.IsArrangeValid && frameworkElement.IsMeasureValid)
               {
                  // Subtract the center margin
                  double renderWidth = isThisNotCenteredTitle ? widthNoPadding - (frameworkElement.Margin.Top + frameworkElement.Margin.Bottom) : widthNoPadding - (frameworkElement.Margin.Left + frameworkElement.Margin.Right);

                  double renderHeight = isThisNotCenteredTitle ? heightNoPadding - (frameworkElement.Margin.Left + frameworkElement.Margin.Right) : heightNoPadding - (frameworkElement.Margin.Top + frameworkElement.Margin.Bottom);

                  DebugTools.DevAssert(_doubleComparer.Compare(renderWidth, frameworkElement.ActualWidth) == 0);
                  DebugTools.DevAssert(_doubleComparer.Compare(renderHeight, frameworkElement.ActualHeight) == 0);
               }
            }
            else
            {
               // Compute the width out of the expected render size and the grid width that cannot adjust
               widthNoPadding = expectedRenderSize.Width - (Padding.Left + Padding.Right);

               // Compute the height out of the expected render size and the grid height that cannot adjust
               heightNoPadding = expectedRenderSize.Height - (Padding.Top + Padding.Bottom);
            }

            // The slot's own margin counts toward the snapped size, so the margin plus the content
            // fill whole cells.
            double horizontalPadding = GetHalfPaddingValue(widthNoPadding + Margin.Left + Margin.Right, GridCellSize.Width);
            double verticalPadding = GetHalfPaddingValue(heightNoPadding + Margin.Top + Margin.Bottom, GridCellSize.Height);

            // We need to measure again when the padding values will not match
            Thickness paddingValues = Padding;
            // Padding is only set when it differs, because setting it invalidates measure and
            // would loop layout.
            if(_doubleComparer.Compare(paddingValues.Left, horizontalPadding) != 0 ||
               _doubleComparer.Compare(paddingValues.Top, verticalPadding) != 0 ||
               _doubleComparer.Compare(paddingValues.Right, horizontalPadding) != 0 ||
               _doubleComparer.Compare(paddingValues.Bottom, verticalPadding) != 0)
            {
               Padding = new Thickness(horizontalPadding, verticalPadding, horizontalPadding, verticalPadding);
            }
         }
         else
         {
            // Inalize the padding to zero
            Padding = new Thickness(0.0d);
         }
      }

      /// <summary>
      /// Angles are rounded to whole degrees, so 89.6 counts as 90. A rotate inside a
      /// TransformGroup counts too, but only the first one.
      /// </summary>
      private static bool IsPlotTitleOrientationSwapped(FrameworkElement element)
      {
         if (element is not PlotTitle plotTitle || !plotTitle.IsRotationAllowed)
            return false;

         Transform layoutTransform = element.LayoutTransform;
         if (layoutTransform == null || layoutTransform == Transform.Identity)
            return false;

         RotateTransform rotate = layoutTransform as RotateTransform;
         if (rotate == null && layoutTransform is TransformGroup group)
            rotate = group.Children.OfType<RotateTransform>().FirstOrDefault();

         if (rotate == null)
            return false;

         // Normalize to [0, 360)
         int angle = (int)Math.Round(rotate.Angle);
         // The double modulo maps negative angles into range, for example -90 gives 270.
         angle = ((angle % Angle360) + Angle360) % Angle360;

         return angle == Angle90 || angle == Angle270;
      }

      /// <summary>
      /// The smallest width the slot can have is the content's minimum width plus its margin,
      /// rounded up to the grid, plus the slot's margin. A collapsed slot reports 0.
      /// </summary>
      public double GetMinLegendPlaceholderWidth()
      {
         if(Visibility == Visibility.Collapsed) { return CollapsedWidth; }

         double sizeWithoutMargin;
         FrameworkElement frameworkElement = Content as FrameworkElement;

         if(HasContent && DebugTools.AssertNotNull(frameworkElement).Passed)
         {
            bool isNotCenteredTitle = IsPlotTitleOrientationSwapped(frameworkElement);

            double width = isNotCenteredTitle
             ? frameworkElement.MinHeight + frameworkElement.Margin.Top + frameworkElement.Margin.Bottom
             : frameworkElement.MinWidth + frameworkElement.Margin.Left + frameworkElement.Margin.Right;
            
            // Extend the width with the padding that will be needed to round up the size up to the closest grid cell dimensions
            sizeWithoutMargin = width + (2 * GetHalfPaddingValue(width, GridCellSize.Width));
         }
         else
         {
            // Make sure the value was set
            sizeWithoutMargin = _expectedRenderSize.Width;
            if(IsArrangeValid)
            {
               // Make sure the desired size is the exepected one
               DebugTools.DevAssert(_doubleComparer.Compare(sizeWithoutMargin, ActualWidth) == 0);
            }
         }

         return sizeWithoutMargin + Margin.Left + Margin.Right;
      }

      public double GetMinLegendPlaceholderHeight()
      {
         if(Visibility == Visibility.Collapsed) { return CollapsedHeight; }

         FrameworkElement frameworkElement = Content as FrameworkElement;

         // Only titles and legends use their minimum height. Other content uses the last expected
         // height.
         if(HasContent && DebugTools.AssertNotNull(frameworkElement).Passed && frameworkElement is PlotTitle or PlotLegend)
         {
            bool isNotCenteredTitle = IsPlotTitleOrientationSwapped(frameworkElement);

            double requiredHeight = isNotCenteredTitle
             ? frameworkElement.MinWidth + frameworkElement.Margin.Left + frameworkElement.Margin.Right
             : frameworkElement.MinHeight + frameworkElement.Margin.Top + frameworkElement.Margin.Bottom;

            // Extend the height with the padding that will be needed to round up the size up to the closest grid cell dimensions
            return requiredHeight + (2 * GetHalfPaddingValue(requiredHeight, GridCellSize.Height)) + Margin.Top + Margin.Bottom;
         }
         else
         {
            // Make sure the value was set
            double sizeWithoutMargin = _expectedRenderSize.Height;
            if(IsArrangeValid)
            {
               // Make sure the desired size is the exepected one
               DebugTools.DevAssert(_doubleComparer.Compare(sizeWithoutMargin, ActualHeight) == 0);
            }
            return sizeWithoutMargin + Margin.Top + Margin.Bottom;
         }
      }

      /// <summary>
      /// For example, content 50 with cell 20: 20 - 50 % 20 = 10, so 5 per side. Content 60 gives
      /// 20, which is a full cell and is treated as 0. A cell size of 0 gives NaN.
      /// </summary>
      private static double GetHalfPaddingValue(double contentDimension, double gridCellDimension)
      {
         // Compute the extra dimension required to reach the closest grid cell size
         double extraSize = gridCellDimension - contentDimension % gridCellDimension;

         // Is the dimension preciely fit on grid size, no extra needed?
         if(_doubleComparer.Compare(extraSize, 0) == 0 || _doubleComparer.Compare(extraSize, gridCellDimension) == 0)
         {
            extraSize = 0;
         }

         // The dimension is derived by an half factor because it will be applied on both side of the control
         return extraSize / 2;
      }
   }
}
