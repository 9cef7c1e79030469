/*
 * Rubber-band zoom: dragging draws a selection rectangle from the capture start to the pointer,
 * and releasing marks its corners and zooms around its center. With useTimer, the rectangle
 * appears only after a 150 ms timer fires and the pointer has moved significantly, so short clicks
 * end without a rectangle and TrackEnd defers to the base class. The timer and rectangle are
 * shared state, and Clean resets both on TrackEnd and Detach.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Plots.Plot3D.Tools
{
    public class ZoomTrackball : BasePanZoomTrackball
    {
        public ZoomTrackball()
        {
            _timer = new DispatcherTimer(DispatcherPriority.Render)
                     {
                         Interval = new TimeSpan(0, 0, 0, 0, 150),
                     };

            // The tick stops the timer first, so it fires once per drag, and UpdateDragRect's
            // assertion that the timer is off holds.
            _timer.Tick += (_, __) => { _timer.Stop(); if (_dragRect == null && CurrentTrackingInfo.HasSignificantMove){ UpdateDragRect(CurrentTrackingInfo.LastPosition);} };
        }

        protected override bool TrackStart(Point current, bool useTimer)
        {
            // A rectangle left over from an earlier drag fails the assertion and is removed so the
            // new drag starts clean.
            if (DebugTools.DevAssert(_dragRect == null).Failed)
            {
                RemoveDragRect();
            }

            if (useTimer)
            {
                _timer.Start();
            }

            return base.TrackStart(current, useTimer);
        }

        /// <summary>
        /// With NUM_TICKS of 3, the left button gives -3 and any other button gives 3.
        /// </summary>
        protected override int GetNumTicksForScaleClick() { return (CurrentTrackingInfo.TrackingButton == MouseButton.Left ? -1 : 1) * NUM_TICKS; }

        protected override bool Track(Point current)
        {
            // While the timer is still running, pointer moves are ignored; after that, each move
            // resizes the rectangle.
            if (_timer.IsEnabled == false)
            {
                UpdateDragRect(current);
            }
            return true;
        }

        public override void Detach()
        {
            Clean();
            base.Detach();
        }

        private void Clean()
        {
            _timer.Stop();
            RemoveDragRect();
        }

        protected override bool TrackEnd(Point current)
        {
            // This is read before Clean removes the rectangle, because afterwards _dragRect is
            // always null.
            bool performZoom = _dragRect != null;
            Clean();

            if (performZoom == false)
            {
                return base.TrackEnd(current);
            }
            
            Point first   = CurrentTrackingInfo.CaptureStartPosition;
            double minX   = Math.Min(current.X, first.X);
            double maxX   = Math.Max(current.X, first.X);
            double minY   = Math.Min(current.Y, first.Y);
            double maxY   = Math.Max(current.Y, first.Y);
            var    pos    = new Point((minX + maxX) / 2, (minY + maxY) / 2);
            var    cmp    = DoubleComparer.DefaultDoubleComparer;
            Vector v      = current - first;
            // Example: an 800x600 viewport and a drag from (100,100) to (300,200) give
            // v=(200,100), scaleX=4, scaleY=6, scale=4 and center (200,150). A zero-length axis
            // contributes 1.
            double scaleX = (cmp.Compare(v.X, 0.0) == 0)? 1 : Math.Abs(Viewport.ActualWidth  / v.X);
            double scaleY = (cmp.Compare(v.Y, 0.0) == 0)? 1 : Math.Abs(Viewport.ActualHeight / v.Y);
            double scale  = Math.Min(scaleX, scaleY);

            // The corners and diagonal are hit-tested into 3D marks before scaling moves the view.
            TrackingHelper.SetTrackingPoint2D(first,   colorId: 0)
                          .SetTrackingPoint2D(current, colorId: 1)
                          .SetTrackingLine2D (first, current, colorId: 0);

            ApplyScaleWithCenter(scale, pos);

            return true;
        }

        protected override Point CoercePosition(Point rawPosition)
        {
            // Clamping keeps the rectangle and the zoom math inside the viewport; for example,
            // x=-20 becomes 0 and x=900 in an 800-wide viewport becomes 800.
            return new Point
                   {
                       X = Math.Max(0, Math.Min(Viewport.ActualWidth,  rawPosition.X)),
                       Y = Math.Max(0, Math.Min(Viewport.ActualHeight, rawPosition.Y))
                   };
        }

        /// <summary>
        ///   Updates the selection region indicator.
        /// </summary>
        private void UpdateDragRect(Point current)
        {
            DebugTools.DevAssert(_timer.IsEnabled == false);

            if (_dragRect == null)
            {
                _dragRect = new SelectionDraggerRubberBand(Viewport, Brushes.DodgerBlue);
            }

            // Rect built from two corners normalizes itself, so the rectangle is correct for a
            // drag in any direction.
            _dragRect.Bounds = new Rect(CurrentTrackingInfo.CaptureStartPosition, current);
        }

        /// <summary>
        ///   Removes the drag rectangle.
        /// </summary>
        private void RemoveDragRect()
        {
            if (_dragRect != null)
            {
                _dragRect.Remove();
                _dragRect = null;
            }
        }

        private const         int                    NUM_TICKS = 3;

        private readonly      DispatcherTimer        _timer;

        private SelectionDraggerRubberBand _dragRect;
    }
}
