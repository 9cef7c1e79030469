using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Valbeza.Controls.Plots.Base3D.ViewModel;
using Valbeza.Services;

namespace Valbeza.Controls.Plots.Plot3D.Tools
{
    /// <summary>
    /// The points and lines a trackball draws in the graph while it is dragged.
    /// </summary>
    public interface ITrackingHelper
    {
        void Attach();
        void Detach();
        void Reset();
        void TrackStart();
        void TrackEnd();
        ITrackingHelper SetTrackingPoint(Point3D point, int colorId = 0);
        ITrackingHelper AddTrackingPoint(Point3D point, int colorId = 0);
        ITrackingHelper SetTrackingLine(Point3D from, Point3D to, int colorId = 0);
        ITrackingHelper AddTrackingLine(Point3D from, Point3D to, int colorId = 0);
        ITrackingHelper SetTrackingPoint2D(Point point, int colorId = 0);
        ITrackingHelper AddTrackingPoint2D(Point point, int colorId = 0);
        ITrackingHelper SetTrackingLine2D(Point from, Point to, int colorId = 0);
        ITrackingHelper AddTrackingLine2D(Point from, Point to, int colorId = 0);
        void PerformHitTest(Point position, ref Point3D? initialHit);
    }

    /// <summary>
    /// A mouse tool on a 3-D graph that moves its camera; MouseUp and MouseWheel hand the camera
    /// transform from before the gesture to the view model, which records the move for undo.
    /// </summary>
    internal interface IBaseTrackball
    {
        void Attach(FrameworkElement container, IHasCameraTransform owner, Viewport3D viewport);
        void Detach();
        event Action<Matrix3D> MouseUp;
        event Action<Matrix3D> MouseWheel;
        Viewport3D Viewport { get; }
        Rect3D Model3DBoundingBox { get; }
        bool HandleMouseDown(Point position, MouseButton button, bool useTimer);
        void HandleMouseMove(Point position);
        void HandleMouseUp(Point position, MouseButton button);
        bool HandleMouseWheel(int delta, Point? position = null);
    }

    /// <summary>
    /// Where a drag started and stands.
    /// </summary>
    public class TrackingInfo
    {
        /// <summary>
        /// A drag counts as a move only once it ends more than 3 units from where it started; at
        /// exactly 3 or less, the release is treated as a click.
        /// </summary>
        private const double SignificantMove = 3.0;

        public MouseButton TrackingButton { get; set; }
        public Point CaptureStartPosition { get; set; }
        public Point LastPosition { get; set; }
        public bool HasSignificantMove => (LastPosition - CaptureStartPosition).Length > SignificantMove;
    }

    public abstract class BaseTrackball : IBaseTrackball
    {
        private FrameworkElement _container;
        private IHasCameraTransform _owner;
        private Matrix3D _transformAtStart;
        private bool _tracking;

        public event Action<Matrix3D> MouseUp;
        public event Action<Matrix3D> MouseWheel;

        internal BaseTrackball()
        {
            // A dummy helper stands in before Attach and after Detach, so TrackingHelper is never
            // null and the handlers need no null checks.
            TrackingHelper = new DummyTrackingHelper();
        }

        internal ITrackingHelper TrackingHelper { get; private set; }

        public Viewport3D Viewport { get; private set; }

        protected IHasCameraTransform Owner => _owner;

        protected TrackingInfo CurrentTrackingInfo { get; } = new TrackingInfo();

        public Rect3D Model3DBoundingBox
        {
            get
            {
                // Rect3D.Empty is returned when there is no viewport or no content. A union with
                // Empty yields the other box, so the first child's bounds seed the result.
                var bounds = Rect3D.Empty;
                if (Viewport == null)
                    return bounds;
                // Only direct ModelVisual3D children with content are measured. Visuals nested
                // inside a child are not added.
                foreach (var child in Viewport.Children)
                {
                    if (child is ModelVisual3D visual && visual.Content != null)
                        bounds.Union(visual.Content.Bounds);
                }
                return bounds;
            }
        }

        /// <summary>
        /// The camera transform the trackball works on.
        /// </summary>
        protected Matrix3D Transform
        {
            // An owner with no camera transform reads as identity. The setter always stores a new
            // MatrixTransform3D.
            get => _owner.CameraTransform?.Value ?? Matrix3D.Identity;
            set => _owner.CameraTransform = new MatrixTransform3D(value);
        }

        public void Attach(FrameworkElement container, IHasCameraTransform owner, Viewport3D viewport)
        {
            _container = container;
            _owner = owner;
            Viewport = viewport;
            // A factory registered in the service registry takes precedence; without one, the
            // default TrackingHelper is used.
            TrackingHelper = AppServiceRegistry.GetService<ITrackingHelperFactory>()?.CreateTrackingHelper(this)
                ?? new TrackingHelper(this);
            // The helper is attached before the mouse handlers are hooked, so the first event
            // already finds it attached.
            TrackingHelper.Attach();
            _container.MouseDown += OnMouseDown;
            _container.MouseMove += OnMouseMove;
            _container.MouseUp += OnMouseUp;
            _container.MouseWheel += OnMouseWheel;
        }

        public virtual void Detach()
        {
            // _container is null before Attach and after Detach, so the handlers are removed only
            // while attached. Owner and Viewport stay set.
            if (_container != null)
            {
                _container.MouseDown -= OnMouseDown;
                _container.MouseMove -= OnMouseMove;
                _container.MouseUp -= OnMouseUp;
                _container.MouseWheel -= OnMouseWheel;
            }
            TrackingHelper.Detach();
            TrackingHelper = new DummyTrackingHelper();
            _container = null;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Handled is set only when a drag starts, so a press the trackball declines still
            // reaches other handlers.
            if (HandleMouseDown(e.GetPosition(Viewport), e.ChangedButton, true))
                e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e) => HandleMouseMove(e.GetPosition(Viewport));

        private void OnMouseUp(object sender, MouseButtonEventArgs e) => HandleMouseUp(e.GetPosition(Viewport), e.ChangedButton);

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            HandleMouseWheel(e.Delta, e.GetPosition(Viewport));
            // The wheel event is marked handled even when the camera did not move.
            e.Handled = true;
        }

        /// <summary>
        /// A button goes down at the position of the graph: the drag starts; true when the
        /// trackball tracks it (and has captured the mouse).
        /// </summary>
        public bool HandleMouseDown(Point position, MouseButton button, bool useTimer)
        {
            // Start position and starting transform are recorded before TrackStart, so an override
            // can read them. _transformAtStart is what MouseUp later reports for undo.
            position = CoercePosition(position);
            CurrentTrackingInfo.TrackingButton = button;
            CurrentTrackingInfo.CaptureStartPosition = CurrentTrackingInfo.LastPosition = position;
            _transformAtStart = Transform;
            TrackingHelper.TrackStart();
            _tracking = TrackStart(position, useTimer);
            // Capturing the mouse keeps move and up events arriving after the pointer leaves the
            // container.
            if (_tracking)
                _container?.CaptureMouse();
            return _tracking;
        }

        public void HandleMouseMove(Point position)
        {
            if (!_tracking)
                return;
            position = CoercePosition(position);
            // Track sees LastPosition as the previous point, so subclasses move by the step since
            // the last event. The position is updated only afterwards.
            Track(position);
            CurrentTrackingInfo.LastPosition = position;
        }

        public void HandleMouseUp(Point position, MouseButton button)
        {
            if (!_tracking)
                return;
            // Tracking is cleared before capture is released, so any mouse event raised during the
            // release is ignored. A release of any button ends the drag; TrackingButton is not
            // compared.
            _tracking = false;
            _container?.ReleaseMouseCapture();
            TrackEnd(CoercePosition(position));
            TrackingHelper.TrackEnd();
            // This is raised after TrackEnd, so a click zoom done there is already part of the
            // final transform. It carries the transform from before the gesture.
            MouseUp?.Invoke(_transformAtStart);
        }

        /// <summary>
        /// The wheel turns by delta (120 a notch) over the position, the centre of the graph when
        /// none is given; true when the camera moved.
        /// </summary>
        public bool HandleMouseWheel(int delta, Point? position = null)
        {
            var before = Transform;
            var at = position ?? new Point(Viewport.ActualWidth / 2, Viewport.ActualHeight / 2);
            // When Wheel reports no change, no event is raised and nothing is recorded for undo.
            if (!Wheel(delta, CoercePosition(at)))
                return false;
            MouseWheel?.Invoke(before);
            return true;
        }

        protected virtual bool TrackStart(Point current, bool useTimer) => true;
        protected virtual bool Track(Point current) => true;
        protected virtual bool TrackEnd(Point current) => true;
        protected virtual bool Wheel(int delta, Point position) => false;
        protected virtual Point CoercePosition(Point rawPosition) => rawPosition;
    }

    /// <summary>
    /// Turns the camera about the centre of the graph, as a ball under the mouse would turn.
    /// </summary>
    public class SpinTrackball : BaseTrackball
    {
        /// <summary>
        /// The ball's radius relative to half the graph's size.
        /// </summary>
        public static double Radius = 0.9;

        protected override bool Track(Point current)
        {
            var from = ToSphere(CurrentTrackingInfo.LastPosition);
            var to = ToSphere(current);
            // Parallel vectors give a zero-length cross product, and no rotation axis is defined;
            // that step is skipped.
            var axis = Vector3D.CrossProduct(from, to);
            var angle = Vector3D.AngleBetween(from, to);
            if (axis.Length < 1e-9 || angle == 0)
                return true;
            var rotation = new RotateTransform3D(new AxisAngleRotation3D(axis, -angle)).Value;
            // The rotation is applied after the existing camera transform.
            Transform = Transform * rotation;
            return true;
        }

        private Vector3D ToSphere(Point point)
        {
            // Math.Max(1, …) keeps the divisions finite before the viewport has a size.
            double width = Math.Max(1, Viewport.ActualWidth), height = Math.Max(1, Viewport.ActualHeight);
            // Example: width 400 and X = 200 give x = 0. X = 400 gives (2 − 1) / 0.9 ≈ 1.11,
            // outside the ball.
            var x = (point.X / (width / 2) - 1) / Radius;
            // Screen Y grows downward, so it is flipped to make up positive.
            var y = (1 - point.Y / (height / 2)) / Radius;
            var z2 = 1 - x * x - y * y;
            // Points outside the ball get z = 0, so the vector is not of unit length. AngleBetween
            // compares directions only.
            return new Vector3D(x, y, z2 > 0 ? Math.Sqrt(z2) : 0);
        }
    }

    /// <summary>
    /// What the pan and zoom trackballs share: a click or wheel step scales about a point.
    /// </summary>
    public abstract class BasePanZoomTrackball : BaseTrackball
    {
        /// <summary>
        /// One wheel notch (delta 120) scales by 1.1; delta −120 scales by 1/1.1 ≈ 0.909, and 240
        /// by 1.21.
        /// </summary>
        private const double ScaleStep = 1.1;

        protected virtual int GetNumTicksForScaleClick() => 0;

        protected override bool TrackEnd(Point current)
        {
            // Only a release without a significant move counts as a click. Ticks = 1 scales by
            // 1.1^−1 ≈ 0.909, and the base class's 0 ticks leaves the view unchanged.
            var ticks = CurrentTrackingInfo.HasSignificantMove ? 0 : GetNumTicksForScaleClick();
            if (ticks != 0)
                ApplyScaleWithCenter(Math.Pow(ScaleStep, -ticks), current);
            return true;
        }

        protected override bool Wheel(int delta, Point position)
        {
            ApplyScaleWithCenter(Math.Pow(ScaleStep, delta / 120.0), position);
            return true;
        }

        /// <summary>
        /// Scales the view by the factor, keeping the given point of the graph where it is.
        /// </summary>
        protected void ApplyScaleWithCenter(double scale, Point center)
        {
            var offset = ToViewOffset(center);
            var matrix = Transform;
            // Translate and Scale append to the matrix, so the view point at offset maps back to
            // itself. z is scaled as well.
            matrix.Translate(new Vector3D(-offset.X, -offset.Y, 0));
            matrix.Scale(new Vector3D(scale, scale, scale));
            matrix.Translate(new Vector3D(offset.X, offset.Y, 0));
            Transform = matrix;
        }

        protected Vector ToViewOffset(Point point)
        {
            double width = Math.Max(1, Viewport.ActualWidth), height = Math.Max(1, Viewport.ActualHeight);
            // This maps the viewport to −1…1 with y up. Example: 400×200 and point (300, 50) give
            // (0.5, 0.5).
            return new Vector(point.X / width * 2 - 1, 1 - point.Y / height * 2);
        }
    }

    /// <summary>
    /// Moves the camera across the view as the mouse drags.
    /// </summary>
    public class PanTrackball : BasePanZoomTrackball
    {
        protected override bool Track(Point current)
        {
            // Both points are converted with the same mapping, so a drag across the full width
            // moves by 2 view units.
            var move = ToViewOffset(current) - ToViewOffset(CurrentTrackingInfo.LastPosition);
            var matrix = Transform;
            matrix.Translate(new Vector3D(move.X, move.Y, 0));
            Transform = matrix;
            return true;
        }
    }
}
