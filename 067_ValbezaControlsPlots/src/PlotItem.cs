using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Media;

using Valbeza.Controls.Core;

namespace Valbeza.Controls.Plots
{
   /// <summary>
   /// Templates must name a RegionBorder part this way for the item to be draggable; without it the
   /// border events are never hooked.
   /// </summary>
   [TemplatePart(Name = DragBorder, Type = typeof(RegionBorder))]
   public class PlotItem : UserControl
   {
      private static readonly Type _typeOfThis = typeof(PlotItem);

      internal const string DragBorder = "PART_DragBorder";

      public static readonly DependencyProperty IsBorderVisibleProperty = DependencyProperty.Register("IsBorderVisible", typeof(bool), _typeOfThis, new FrameworkPropertyMetadata(false));
      /// <summary>
      /// Shares the border's dependency property so one value drives both, and a change here
      /// rewires the border events instead of only changing visibility.
      /// </summary>
      public static readonly DependencyProperty MoveDraggerVisibilityProperty = RegionBorder.MoveDraggerVisibilityProperty.AddOwner(_typeOfThis, new PropertyMetadata(OnIsMoveableChanged));

      /// <summary>
      /// Hooks the border events only while the move dragger is visible, and unhooks them when it
      /// is hidden or collapsed.
      /// </summary>
      protected static void OnIsMoveableChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs eArgs)
      {
         ((PlotItem)dObj).RegisterOrUnregisterFromBorderEvents((Visibility)eArgs.NewValue == Visibility.Visible);
      }

      public string Header { get; set; }
      public Visibility RightDraggerVisibility { get; set; }

      // This will be set in RequestMoveAndResize, when a move is requested on the border
      protected bool _dragStarted;

      // The move part of the item
      protected RegionBorder _border;

      public event Action<PlotItem> DragStarted;

      public event Action<PlotItem> DragEnded;

      internal bool IsWidthExplicitlySet { get; set; }

      /// <summary>
      /// Keeps Width in step with the content width, unless a width was set explicitly, in which
      /// case content size changes are ignored.
      /// </summary>
      protected void OnContentSizeChanged(object sender, SizeChangedEventArgs e)
      {
         if(IsWidthExplicitlySet)
         {
            return;
         }

         if(e.WidthChanged)
         {
            // Skipping an equal width avoids setting Width again, which would start another layout
            // pass.
            if(e.NewSize.Width != Width)
            {
               Width = e.NewSize.Width;
            }
         }
      }

      protected void FireDragStarted()
      {
         if(DragStarted != null)
         {
            DragStarted(this);
         }
      }

      protected void FireDragEnded()
      {
         if(DragEnded != null)
         {
            DragEnded(this);
         }
      }

      public override void OnApplyTemplate()
      {
         // When the template has no matching part, the cast yields null and the item cannot start
         // a drag.
         Border = Template.FindName(DragBorder, this) as RegionBorder;
      }

      protected RegionBorder Border
      {
         get
         {
            return _border;
         }
         set
         {
            // Handlers are removed from the old border before it is replaced, so a replaced
            // template border keeps no handlers that point at this item.
            if(MoveDraggerVisibility == Visibility.Visible)
            {
               RegisterOrUnregisterFromBorderEvents(false);
            }

            _border = value;

            if(MoveDraggerVisibility == Visibility.Visible)
            {
               RegisterOrUnregisterFromBorderEvents(true);
            }
         }
      }

      public Visibility MoveDraggerVisibility
      {
         get
         {
            return (Visibility)GetValue(MoveDraggerVisibilityProperty);
         }
         set
         {
            SetValue(MoveDraggerVisibilityProperty, value);
         }
      }

      public bool IsBorderVisible
      {
         get
         {
            return (bool)GetValue(IsBorderVisibleProperty);
         }
         set
         {
            SetValue(IsBorderVisibleProperty, value);
         }
      }

      /// <summary>
      /// Adds or removes all three handlers together, so a border never ends up with only some of
      /// them attached.
      /// </summary>
      protected void RegisterOrUnregisterFromBorderEvents(bool register)
      {
         if(_border == null)
         {
            return;
         }

         if(register)
         {
            _border.RequestMoveAndResize += RequestMoveAndResize;
            _border.PreviewMouseMove += BorderPreviewMouseMove;
            _border.MouseUp += BorderMouseUp;
         }
         else
         {
            _border.RequestMoveAndResize -= RequestMoveAndResize;
            _border.PreviewMouseMove -= BorderPreviewMouseMove;
            _border.MouseUp -= BorderMouseUp;
         }
      }

      protected void BorderMouseUp(object sender, MouseButtonEventArgs e)
      {
         _dragStarted = false;
      }

      protected void RequestMoveAndResize(object sender, ResizeEventMouseArgs resizeEventMouseArgs)
      {
         if(resizeEventMouseArgs.DragMode == DragMode.Move)
         {
            // A move intention is clearly expressed.
            // Remember it so the next mouse move starts the drag operation,
            // and stop any further propagation of this event.
            _dragStarted = true;
            resizeEventMouseArgs.Handled = true;
         }
      }

      protected void BorderPreviewMouseMove(object sender, MouseEventArgs e)
      {
         // The sender check ignores move events from any element other than the current border.
         if(_dragStarted && sender == Border)
         {
            // stop the drag mode (forever, until another mode is set)
            _dragStarted = false;

            DataObject data = new DataObject();
            // The key is the type name, so a drop target must ask for "PlotItem" to get this item
            // back.
            data.SetData(_typeOfThis.Name, this);

            // Capture the mouse during the drag operation.
            // At the end of the drag and drop, we will release the mouse capture.
            Mouse.Capture(this);

            FireDragStarted();

            // drag the PlotItem until the drag is interrupted
            DragDrop.DoDragDrop(this, data, DragDropEffects.Move);

            FireDragEnded();

            Mouse.Capture(null);

            // What we have dragged is PlotItem itself, 
            // so don't do anything here (other than releasing the mouse capture)!
         }

         // Runs on every border move, whether or not a drag started.
         base.OnPreviewMouseMove(e);
      }

      // we want to return a copy of the shape because
      // UIElement cannot have have more than one parent
      internal UIElement VisualBrushRectangle
      {
         get
         {
            // draw the rectangle to be dragged around
            // width = item width
            // height = item height
            // Fill = VisualBrush set to this item
            // Opacity = .8

            Rectangle r = new Rectangle
            {
               Width = ActualWidth,
               Height = ActualHeight,
               Fill = new VisualBrush(this),
               Opacity = .8,
               IsHitTestVisible = false
            };

            return r;
         }
      }

      /// <summary>
      /// Does nothing when there is no target slot. The old slot loses its content and its local
      /// Visibility, so it falls back to its default visibility.
      /// </summary>
      internal void Move(PlotItemPlaceholder plotItemPlaceholderAtNewPosition, PlotItemPlaceholder plotItemPlaceholderAtOldPosition)
      {
         if(plotItemPlaceholderAtNewPosition != null)
         {
            if(plotItemPlaceholderAtOldPosition != null)
            {
               plotItemPlaceholderAtOldPosition.Content = null;
               plotItemPlaceholderAtOldPosition.ClearValue(VisibilityProperty);
            }

            plotItemPlaceholderAtNewPosition.Content = this;
            // Title and legend slots follow their view model's show flags, so a hidden title or
            // legend leaves its new slot collapsed instead of shown empty.
            plotItemPlaceholderAtNewPosition.Visibility = this switch
            {
                PlotTitle plotTitle => plotTitle.ViewModel.ShowTitle ? Visibility.Visible : Visibility.Collapsed,
                PlotLegend plotLegend => plotLegend.ViewModel.ShowPlotLegend ? Visibility.Visible : Visibility.Collapsed,
                _ => Visibility.Visible,
            };
         }
      }
   }
}
