/*
 * Marks tracked positions in a 3D viewport as wire points and lines, and turns 2D viewport
 * positions into 3D points by hit-testing an invisible, camera-aligned quad. The viewport comes
 * from the trackball given to the constructor. Attach builds the quad and inserts the wire
 * visuals. TrackStart clears old marks, rebuilds the quad and follows camera changes until
 * TrackEnd unsubscribes. The 2D Set/Add methods hit-test each screen point and forward to the 3D
 * methods only when every point hit; all of them return the helper so calls can be chained.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Valbeza.Media3D;
using Valbeza.Media3D.Wires;
using Viewport3D = System.Windows.Controls.Viewport3D;

namespace Valbeza.Controls.Plots.Plot3D.Tools
{
    internal class TrackingHelper : ITrackingHelper
    {
        public TrackingHelper(IBaseTrackball trackball)
        {
            _trackball = trackball;
        }

        public void Attach()
        {
            UpdateHitTestTarget();

            // Points and lines are merged into one WireBase sequence so a single loop handles
            // both. The Contains check stops repeated Attach calls from inserting the same wire
            // twice. Index 0 places the wires ahead of the hit-test quad, which
            // UpdateHitTestTarget appends at the end.
            _trackingPointsArray.Cast<WireBase>().Concat(_trackingLinesArray).Each(wire =>
                                                                  {
                                                                      if (Viewport.Children.Contains(wire) == false)
                                                                      {
                                                                          Viewport.Children.Insert(0, wire);
                                                                      }
                                                                  });
        }

        public void Detach()
        {
            // Dropping the cached transform stops the next UpdateHitTestTarget from returning
            // early. The wires stay in the viewport children; only their contents are emptied.
            _wTransform = null;
            ClearTrackingVisuals();
        }

        public void Reset()
        {
            ClearTrackingVisuals();
        }

        private void ClearTrackingVisuals()
        {
            _trackingPointsArray.Each(points => points.Positions.Clear());

            _trackingLinesArray.Each(lines => lines.Lines.Clear());
        }

        public void TrackStart()
        {
            ClearTrackingVisuals();
            UpdateHitTestTarget();
            // Rebuilding the quad on every camera change keeps 2D hit tests valid while the camera
            // moves during a drag. Each TrackStart subscribes again, so it must be paired with
            // TrackEnd or the handler is attached twice.
            Viewport.Camera.Changed += UpdateHitTestTarget;
        }

        public void TrackEnd()
        {
            Viewport.Camera.Changed -= UpdateHitTestTarget;
        }

        public ITrackingHelper SetTrackingPoint(Point3D point, int colorId)
        {
            // colorId indexes the array directly: points accept 0 or 1, and any other value throws
            // IndexOutOfRangeException. Only the collection for that color is cleared before the
            // point is added.
            _trackingPointsArray[colorId].Positions.Clear();
            return AddTrackingPoint(point, colorId);
        }

        public ITrackingHelper AddTrackingPoint(Point3D point, int colorId = 0)
        {
            _trackingPointsArray[colorId].Positions.Add(point);
            return this;
        }

        public ITrackingHelper SetTrackingLine(Point3D from, Point3D to, int colorId)
        {
            _trackingLinesArray[colorId].Lines.Clear();
            return AddTrackingLine(from, to, colorId);
        }

        public ITrackingHelper AddTrackingLine(Point3D from, Point3D to, int colorId = 0)
        {
            // A line is stored as two consecutive positions, start then end, so a call with
            // colorId other than 0 throws, because only one line set exists.
            _trackingLinesArray[colorId].Lines.Add(from);
            _trackingLinesArray[colorId].Lines.Add(to);
            return this;
        }


        public ITrackingHelper SetTrackingPoint2D(Point point, int colorId)
        {
            // hit starts null so PerformHitTest stores the first hit it finds. On a miss, the
            // helper is returned and the existing point for that color stays as it was.
            Point3D? hit = null;
            PerformHitTest(point, ref hit);
            return (hit.HasValue == false) ? this : SetTrackingPoint(hit.Value, colorId);
        }

        public ITrackingHelper AddTrackingPoint2D(Point point, int colorId)
        {
            Point3D? hit = null;
            PerformHitTest(point, ref hit);
            return (hit.HasValue == false) ? this : AddTrackingPoint(hit.Value, colorId);
        }

        public ITrackingHelper SetTrackingLine2D(Point from, Point to, int colorId)
        {
            Point3D? hit0 = null;
            Point3D? hit1 = null;
            PerformHitTest(from, ref hit0);
            PerformHitTest(to, ref hit1);
            // A line is set only when both endpoints hit the quad. If either misses, nothing
            // changes, and the previous line for that color is not cleared.
            return (hit0.HasValue == false || hit1.HasValue == false) ? this : SetTrackingLine(hit0.Value, hit1.Value, colorId);
        }

        public ITrackingHelper AddTrackingLine2D(Point from, Point to, int colorId)
        {
            Point3D? hit0 = null;
            Point3D? hit1 = null;
            PerformHitTest(from, ref hit0);
            PerformHitTest(to, ref hit1);
            return (hit0.HasValue == false || hit1.HasValue == false) ? this : AddTrackingLine(hit0.Value, hit1.Value, colorId);
        }

        /// <summary>
        /// initialHit is both input and output. A null value is filled with the new hit, or stays
        /// null on a miss. A non-null value is kept and only checked by DevAssert against the new
        /// hit, coordinate by coordinate with DoubleComparer.
        /// </summary>
        public void PerformHitTest(Point position, ref Point3D? initialHit)
        {
            bool currentVisibility = Viewport.IsHitTestVisible;

            try
            {
                // Hit testing is forced on for the call, and the finally block restores the
                // caller's setting even if HitTest throws.
                Viewport.IsHitTestVisible = true;

                var pointParams = new PointHitTestParameters(position);

                Point3D? previousHit = initialHit;
                Point3D? current2 = null;

                // The callback writes current2 through the closure. It stops at the first hit on
                // the quad, so current2 holds that point, or stays null when the ray never reaches
                // the quad.
                VisualTreeHelper.HitTest(Viewport, filterCallback: null, resultCallback: result => HitTestResultCallback(result, out current2),
                                         hitTestParameters: pointParams);

                DebugTools.DevAssert((previousHit.HasValue == false || current2.HasValue == false) ||
                                     (DoubleComparer.DefaultDoubleComparer.Compare(previousHit.Value.X, current2.Value.X) == 0 &&
                                      DoubleComparer.DefaultDoubleComparer.Compare(previousHit.Value.Y, current2.Value.Y) == 0 &&
                                      DoubleComparer.DefaultDoubleComparer.Compare(previousHit.Value.Z, current2.Value.Z) == 0));

                // An already set initialHit wins over the new result.
                if (initialHit.HasValue == false)
                {
                    initialHit = current2;
                }
            }
            finally { Viewport.IsHitTestVisible = currentVisibility; }
        }

        private Viewport3D Viewport => _trackball.Viewport;

        /// <summary>
        /// current is reset to null on every call. Only a ray hit on the quad sets the point and
        /// stops the walk, so hits on plot geometry, wires or anything else are passed over.
        /// </summary>
        private HitTestResultBehavior HitTestResultCallback(HitTestResult result, out Point3D? current)
        {
            current = null;

            var behavior = HitTestResultBehavior.Continue;

            var rayHitTestResult = result as RayHitTestResult;
            if (rayHitTestResult != null && rayHitTestResult.VisualHit == _hitTestTarget)
            {
                behavior = HitTestResultBehavior.Stop;
                current  = rayHitTestResult.PointHit;
            }

            return behavior;
        }

        /// <summary>
        /// Adapts the parameterless rebuild to the Camera.Changed event signature used by
        /// TrackStart and TrackEnd.
        /// </summary>
        private void UpdateHitTestTarget(object sender, EventArgs e)
        {
            UpdateHitTestTarget();
        }

        private void UpdateHitTestTarget()
        {
            Matrix3D wTransform = CameraInfo.GetTotalTransform(Viewport.Camera);

            if (_wTransform.HasValue && _wTransform.Value == wTransform)
            {
                return;
            }

            // inverse transform the bounds of the viewport
            double dz = ViewportInfo.GetZValueForHitTesting(Viewport.Camera, wTransform, _trackball.Model3DBoundingBox);

            // The four corners form a square from -1 to 1 in x and y at depth dz. dz comes from
            // the camera, its total transform and the trackball's model bounding box.
            var hitTestTargetPoints = new Point3DCollection
                                      {
                                          new Point3D(-1.0, -1.0, dz),
                                          new Point3D(-1.0, 1.0, dz),
                                          new Point3D(1.0, -1.0, dz),
                                          new Point3D(1.0, 1.0, dz)
                                      };

            Matrix3D htTransform = CameraInfo.GetInverseTransform(Viewport.Camera);

            Point3DCollection hitTestTargetTransformed = GetHitTestTargetTransformed(htTransform, hitTestTargetPoints);

            // The old quad is removed before a new one is added, so the viewport holds a single
            // hit-test target that HitTestResultCallback compares by reference.
            if (_hitTestTarget != null)
            {
                Viewport.Children.Remove(_hitTestTarget);
            }

            // TriangleIndices {1,0,2} and {3,1,2} split the square into two triangles sharing
            // corners 1 (-1,1) and 2 (1,-1). The transparent brush keeps it invisible but still
            // hit-testable.
            _hitTestTarget = new ModelVisual3D
                             {
                                 Content = new GeometryModel3D
                                           {
                                               Geometry = new MeshGeometry3D
                                                          {
                                                              Positions        = hitTestTargetTransformed,
                                                              TriangleIndices  = { 1, 0, 2, 3, 1, 2 }
                                                          },
                                               Material = new DiffuseMaterial
                                                          {
                                                              Brush = Brushes.Transparent
                                                          }
                                           }
                             };

            // Freezing makes the geometry and material immutable once built; a camera change
            // replaces the whole quad instead of editing it.
            _hitTestTarget.Content.Freeze();

            Viewport.Children.Add(_hitTestTarget);
        }

        private static Point3DCollection GetHitTestTargetTransformed(Matrix3D htTransform, Point3DCollection hitTestTargetPoints)
        {
            var hitTestTargetTransformed = new Point3DCollection(hitTestTargetPoints.Count);
            // Each corner is mapped separately through the inverse camera transform into a
            // collection presized to the input count.
            hitTestTargetPoints.Each(pt => hitTestTargetTransformed.Add(htTransform.Transform(pt)));
            return hitTestTargetTransformed;
        }
        private readonly IBaseTrackball _trackball;
        private Matrix3D? _wTransform;
        private ModelVisual3D _hitTestTarget;

        /// <summary>
        /// colorId 0 is a green point set and colorId 1 is a violet point set with thickness 2.0.
        /// The lines array holds only colorId 0, in violet.
        /// </summary>
        private WirePoints[] _trackingPointsArray =
        {
            new () { Positions = new Point3DCollection(), Color = Brushes.Green.Color },
            new () { Positions = new Point3DCollection(), Color = Brushes.Violet.Color, Thickness = 2.0 }
        };

        private WireLines[] _trackingLinesArray =
        {
            new () { Lines  = new Point3DCollection(), Color = Brushes.Violet.Color },
        };
    }

    internal class DummyTrackingHelper : ITrackingHelper
    {
        public void Attach()
        {
        }

        public void Detach()
        {
        }

        public void TrackStart()
        {
        }

        public void TrackEnd()
        {
        }

        public ITrackingHelper SetTrackingPoint(Point3D point, int colorId = 0)
        {
            return this;
        }

        public ITrackingHelper AddTrackingPoint(Point3D point, int colorId = 0)
        {
            return this;
        }

        public ITrackingHelper SetTrackingLine(Point3D from, Point3D to, int colorId = 0)
        {
            return this;
        }

        public ITrackingHelper AddTrackingLine(Point3D from, Point3D to, int colorId = 0)
        {
            return this;
        }

        public ITrackingHelper SetTrackingPoint2D(Point point, int colorId = 0)
        {
            return this;
        }

        public ITrackingHelper AddTrackingPoint2D(Point point, int colorId = 0)
        {
            return this;
        }

        public ITrackingHelper SetTrackingLine2D(Point from, Point to, int colorId = 0)
        {
            return this;
        }

        public ITrackingHelper AddTrackingLine2D(Point from, Point to, int colorId = 0)
        {
            return this;
        }

        /// <summary>
        /// initialHit is left untouched, so a caller passing null still sees no hit.
        /// </summary>
        public void PerformHitTest(Point position, ref Point3D? initialHit)
        {
        }

        public void Reset()
        {
        }
    }
}
