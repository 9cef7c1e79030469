/*
 * Tracks one mouse drag over a container and reports it through the onDragStart, onDragProgress
 * and onDragEnd delegates. Starting subscribes to the container's mouse events and captures the
 * mouse to its subtree. A mouse-up or lost capture ends the drag and reports the last known point.
 * While the pointer moves, a 25 ms timer scrolls the container to a recorded pointer position.
 * Derived classes fill the size caches and use OffsetTo with the resize methods, so sizes are
 * computed from the dimensions at drag start rather than accumulated per move.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Valbeza.Controls.Core
{
	public class CommonDragger
	{
		#region Data Members

		protected readonly UIElement[] _elementsToDrag;
		/// <summary>
		/// Forced to Move in the constructor when more than one element is dragged, so the resize
		/// paths only ever see a single element.
		/// </summary>
		protected readonly DragMode _mode;
		protected readonly FrameworkElement _container;
		protected Point _startPoint;
		private Point _currentPoint;
		private bool _started;
		/// <summary>
		/// When true, the right and bottom resizes scale the other dimension by the same ratio;
		/// nothing here sets it, so derived classes decide.
		/// </summary>
		protected bool _preserveDimensions;

		/// <summary>
		/// Filled with Dictionary.Add, so calling a Cache method twice, or passing the same element
		/// twice, throws ArgumentException.
		/// </summary>
		protected readonly Dictionary<UIElement, double> _originalWidthCache = new();
		protected readonly Dictionary<UIElement, double> _originalHeightCache = new();

		/// <summary>
		/// Null means no listener; each Notify method checks before invoking.
		/// </summary>
		public DragStartHandler onDragStart;
		public DragEndHandler onDragEnd;
		public DragProgressHandler onDragProgress;

		#endregion

		#region Constructors

		/// <summary>
		/// With bAutoStart, onDragStart fires inside the constructor, before a caller can assign
		/// it; pass false and call StartCaptureEvents to receive it.
		/// </summary>
		public CommonDragger(FrameworkElement container, Point startPosition, bool bAutoStart, DragMode mode, params UIElement[] elementsToDrag)
		{
			_container = container;
			_mode = mode;
			_elementsToDrag = elementsToDrag;

			// for now, shapes are handled individually; 
			// when more than one shape is selected, they always move the group
			if (_mode != DragMode.Move && elementsToDrag.Length > 1)
				_mode = DragMode.Move;

			// The current point starts equal to the start point, so a drag ending with no move
			// reports the start position.
			_startPoint = startPosition;
			_currentPoint = startPosition;
			_started = false;

			if (bAutoStart)
				StartCaptureEvents(_startPoint);
		} 

		#endregion
		#region Dragging Code
		/// <summary>
		/// A second call while started is ignored, including its new start point.
		/// </summary>
		public void StartCaptureEvents(Point startPoint)
		{
			if (_started)
				return;

			_started = true;

			_startPoint = startPoint;

			NotifyDragStart();

			_container.MouseMove += MouseMove;
			_container.MouseUp += MouseUp;
			Mouse.Capture(_container, CaptureMode.SubTree);
			_container.LostMouseCapture += ContainerLostMouseCapture;
		}

		public void EndCaptureEvents()
		{
			if (!_started)
				return;

			// Cleared before releasing capture because Mouse.Capture(null) can raise
			// LostMouseCapture, which re-enters here and must hit the early return.
			_started = false;
			Mouse.Capture(null);

			_container.MouseMove -= MouseMove;
			_container.MouseUp -= MouseUp;
			_container.LostMouseCapture -= ContainerLostMouseCapture;
			// Reports the mouse-up position, or the last move position when capture was lost.
			NotifyDragEnd(_currentPoint);
		}
		private void MouseUp(object sender, MouseButtonEventArgs e)
		{
			_currentPoint = e.GetPosition(_container);
			EndCaptureEvents();
		}

		private void ContainerLostMouseCapture(object sender, MouseEventArgs e)
		{
			EndCaptureEvents();
		}

		private void MouseMove(object sender, MouseEventArgs e)
		{
			_currentPoint = e.GetPosition(_container);
			NotifyDragProgress(_currentPoint);
		}

		private void NotifyDragStart()
		{
			if (null != onDragStart)
				onDragStart();
		}

		private void NotifyDragEnd(Point pt)
		{
			if (null != onDragEnd)
				onDragEnd(pt);
		}

		private void NotifyDragProgress(Point pt)
		{
			// The timer is created once, on the container's dispatcher at Input priority, and
			// restarted only when idle.
			if (bringIntoViewDispatcherTimer == null)
			{
				bringIntoViewDispatcherTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 25), DispatcherPriority.Input, BringIntoViewCallback, _container.Dispatcher);
				_pt = pt;
				bringIntoViewDispatcherTimer.Start();
			}
			else if (!bringIntoViewDispatcherTimer.IsEnabled)
			{
				// Moves while a tick is pending don't update the target, so the scroll goes to the
				// point recorded when the timer was armed.
				_pt = pt;
				bringIntoViewDispatcherTimer.Start();
			}

			// Progress is reported on every move, independent of the timer.
			if (null != onDragProgress)
				onDragProgress(pt);
		}

		#endregion
		#region Delegates
		public delegate void DragStartHandler();
		public delegate void DragEndHandler(Point endPoint);
		public delegate void DragProgressHandler(Point endPoint);

		#endregion
		#region Shared Utilities

		private DispatcherTimer bringIntoViewDispatcherTimer;
		private Point _pt;
		private void BringIntoViewCallback(object sender, EventArgs e)
		{
			// A zero-size rect at the container-relative point; stopping afterwards makes each
			// arming scroll once.
			_container.BringIntoView(new Rect(_pt, new Size(0, 0)));
			bringIntoViewDispatcherTimer.Stop();
		}

		protected void CacheOriginalWidths()
		{
			foreach (UIElement element in _elementsToDrag)
			{
				if (element is FrameworkElement fe)
				{
					// An unset (NaN) Width falls back to the rendered size: Width Auto rendered at
					// 120 caches 120.
					_originalWidthCache.Add(fe, double.IsNaN(fe.Width) ? fe.ActualWidth : fe.Width);
				}
			}
		}

		protected void CacheOriginalHeights()
		{
			foreach (UIElement element in _elementsToDrag)
			{
				if (element is FrameworkElement fe)
				{
					_originalHeightCache.Add(fe, double.IsNaN(fe.Height) ? fe.ActualHeight : fe.Height);
				}
			}
		}

		/// <summary> Calculate the offset from the current point to the start point. </summary>
		protected Vector OffsetTo(Point p)
		{
			// Start (10,10) and p (25,4) give (15,-6).
			return p - _startPoint;
		}

		#endregion
		#region Resizing

		protected virtual void MouseUp_ResizeRightMode(Vector offset, UIElement element)
		{
			MouseMove_ResizeRightMode(offset, element);
		}

		protected void MouseMove_ResizeRightMode(Vector offset, UIElement element)
		{
			SetMouseCursor(_mode);

			FrameworkElement fe = element as FrameworkElement;

			if (fe == null)
				return;

			// Throws KeyNotFoundException unless CacheOriginalWidths ran first.
			double originalWidth = _originalWidthCache[fe];

			double newWidth = originalWidth + offset.X;

			// apply width
			fe.Width = Math.Max(fe.MinWidth, Math.Min(newWidth, fe.MaxWidth));

			if (_preserveDimensions)
			{
				// apply height proportionate to the new width
				double originalHeight = _originalHeightCache[fe];
				// Uses the unclamped width: original 100x50 with offset.X 20 gives width 120 and
				// height 60.
				double newHeight = (originalHeight * newWidth) / originalWidth; // proportion: original dimensions are to new ones as original width is to new width

				// Height is clamped only at zero, not to MinHeight or MaxHeight.
				fe.Height = Math.Max(0, newHeight);
			}
		}

		protected virtual void MouseUp_ResizeBottomMode(Vector offset, UIElement element)
		{
			MouseMove_ResizeBottomMode(offset, element);
		}

		protected void MouseMove_ResizeBottomMode(Vector offset, UIElement element)
		{
			SetMouseCursor(_mode);
			FrameworkElement fe = element as FrameworkElement;

			if (fe == null)
				return;

			double originalHeight = _originalHeightCache[fe];
			double newHeight = originalHeight + offset.Y;

			// apply height
			fe.Height = Math.Max(fe.MinHeight, Math.Min(newHeight, fe.MaxHeight));

			if (_preserveDimensions)
			{
				// apply width proportionate to the new height
				double originalWidth = _originalWidthCache[fe];
				// Original 80x40 with offset.Y 10 gives height 50 and width 100.
				double newWidth = (originalWidth * newHeight) / originalHeight; // origWidth / newWidth = origHeight / newHeight

				fe.Width = Math.Max(0, newWidth);
			}
		}

		/// <summary>
		/// Returns how far the left edge moved, negative when growing; width is clamped to MinWidth
		/// only.
		/// </summary>
		protected double ResizeLeft(Vector offset, FrameworkElement fe)
		{
			double originalWidth = _originalWidthCache[fe];

			// (new) width -= offset.X
			// Consider window width 200 and mouse moving from 10 px to 5px;
			// need 200 -> 205, so offset.X = -5, 200 - (-5) = 205 

			// don't let the width be undesirably small;
			// instead, clip the position shift
			double newWidth = Math.Max(originalWidth - offset.X, fe.MinWidth);
			// Original 200, MinWidth 20, offset.X 190: 10 is raised to 20, so shift is 180 rather
			// than 190.
			double shift = originalWidth - newWidth;

			// apply width
			fe.Width = newWidth;

			return shift;
		}

		protected void MouseMove_ResizeLeftMode(Vector offset, UIElement element)
		{
			SetMouseCursor(_mode);
			FrameworkElement fe = element as FrameworkElement;

			if (fe == null)
				return;

			double shift = ResizeLeft(offset, fe);

			// Translating by the shift keeps the right edge fixed while the width changes; any
			// existing RenderTransform is replaced.
			fe.RenderTransform = new TranslateTransform(shift, 0);
		}
		#endregion
		#region Utilities

		/// <summary>
		/// Modes without a case keep the Hand cursor.
		/// </summary>
		protected static void SetMouseCursor(DragMode mode)
		{
			Cursor cursor = Cursors.Hand;

			switch (mode)
			{
				case DragMode.Move:
					cursor = Cursors.Hand;
					break;

				case DragMode.ResizeLeft:
				case DragMode.ResizeRight:
					cursor = Cursors.SizeWE;
					break;

				case DragMode.ResizeBottom:
					cursor = Cursors.SizeNS;
					break;
					
				case DragMode.ResizeBottomLeft:
					cursor = Cursors.SizeNESW;
					break;

				case DragMode.ResizeBottomRight:
					cursor = Cursors.SizeNWSE;
					break;
			}

			Mouse.SetCursor(cursor);
		}

		#endregion
	}
}
