/*
 * Builds the matrices that take world points into normalized view space for a WPF projection
 * camera, and draws thin 3-D wire lines and dots as mesh geometry. CameraInfo builds a view matrix
 * from the camera's position, look and up directions, undoes any camera transform, then appends an
 * orthographic or perspective projection; GetInverseTransform inverts that product. ViewportInfo
 * uses such a matrix to find the depth of a model's bounding-box centre. WireBase subclasses hand
 * their point collections to Watch, and each change of points, colour or thickness rebuilds one
 * emissive mesh through the subclass's AddGeometry, which calls AddBox once per dot or segment.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Valbeza.Media3D
{
    /// <summary>
    /// The matrices of a camera: world to normalized view (view then projection), and back.
    /// </summary>
    public static class CameraInfo
    {
        public static Matrix3D GetViewMatrix(ProjectionCamera camera)
        {
            // z is the camera's backward axis, so view space looks down -z, as WPF cameras do.
            var z = camera.LookDirection;
            z.Normalize();
            z.Negate();
            // Up × z gives the right axis and z × x the true up; y needs no normalizing since z
            // and x are unit and perpendicular.
            var x = Vector3D.CrossProduct(camera.UpDirection, z);
            x.Normalize();
            var y = Vector3D.CrossProduct(z, x);
            var position = (Vector3D)camera.Position;
            // Row-vector layout, as Matrix3D uses: the basis sits in the columns and the last row
            // moves the camera position to the origin.
            return new Matrix3D(
                x.X, y.X, z.X, 0,
                x.Y, y.Y, z.Y, 0,
                x.Z, y.Z, z.Z, 0,
                -Vector3D.DotProduct(x, position), -Vector3D.DotProduct(y, position), -Vector3D.DotProduct(z, position), 1);
        }

        /// <summary>
        /// An orthographic projection of the camera's width, or a perspective one of its field of
        /// view, both for a square viewport.
        /// </summary>
        public static Matrix3D GetProjectionMatrix(ProjectionCamera camera)
        {
            // An infinite far plane is replaced by 1e5 so the depth terms stay finite.
            double near = camera.NearPlaneDistance, far = double.IsInfinity(camera.FarPlaneDistance) ? 1e5 : camera.FarPlaneDistance;
            if (camera is OrthographicCamera ortho)
            {
                var scale = 2.0 / ortho.Width;
                // Width maps to -1..1 at scale 2/width; depth maps view z = -near to 0 and z =
                // -far to 1.
                return new Matrix3D(scale, 0, 0, 0, 0, scale, 0, 0, 0, 0, 1 / (near - far), 0, 0, 0, near / (near - far), 1);
            }
            // Other projection cameras fall back to 45 degrees; s is 1/tan of half the field of
            // view, about 2.414 for 45.
            var fov = camera is PerspectiveCamera perspective ? perspective.FieldOfView : 45.0;
            var s = 1.0 / Math.Tan(fov * Math.PI / 360.0);
            var m33 = far / (near - far);
            // W becomes -z and z' = m33 * (z + near), so after the divide z = -near gives 0 and z
            // = -far gives far/far = 1.
            return new Matrix3D(s, 0, 0, 0, 0, s, 0, 0, 0, 0, m33, -1, 0, 0, near * m33, 0);
        }

        public static Matrix3D GetTotalTransform(Camera camera)
        {
            // Cameras without a position and look direction get the identity.
            if (!(camera is ProjectionCamera projection))
                return Matrix3D.Identity;
            var view = GetViewMatrix(projection);
            // The camera's own transform moves it; its inverse, applied first under row vectors,
            // brings world points into the frame the untransformed camera sees.
            if (camera.Transform != null && !camera.Transform.Value.IsIdentity)
            {
                var inverse = camera.Transform.Value;
                inverse.Invert();
                view = inverse * view;
            }
            return view * GetProjectionMatrix(projection);
        }

        public static Matrix3D GetInverseTransform(Camera camera)
        {
            var total = GetTotalTransform(camera);
            // A matrix that cannot be inverted comes back as the total transform itself.
            if (total.HasInverse)
                total.Invert();
            return total;
        }
    }

    public static class ViewportInfo
    {
        /// <summary>
        /// The normalized depth of the centre of the model's box, where hit tests are made.
        /// </summary>
        public static double GetZValueForHitTesting(Camera camera, Matrix3D worldToView, Rect3D bounds)
        {
            if (bounds.IsEmpty)
                return 0.5;
            var center = new Point3D(bounds.X + bounds.SizeX / 2, bounds.Y + bounds.SizeY / 2, bounds.Z + bounds.SizeZ / 2);
            var projected = worldToView.Transform(new Point4D(center.X, center.Y, center.Z, 1));
            // Dividing by W gives the normalized depth; an empty box or a W of zero gives the
            // middle depth 0.5.
            return projected.W == 0 ? 0.5 : projected.Z / projected.W;
        }
    }
}

namespace Valbeza.Media3D.Wires
{
    /// <summary>
    /// Thin 3-D lines and dots: each position becomes a small camera-independent cube (a dot) or
    /// a thin box along the segment (a line).
    /// </summary>
    public abstract class WireBase : ModelVisual3D
    {
        private Color _color = Colors.Black;
        private double _thickness = 1.0;

        public Color Color
        {
            get => _color;
            set
            {
                _color = value;
                // Each set rebuilds the whole mesh, even when the value is unchanged.
                Rebuild();
            }
        }

        public double Thickness
        {
            get => _thickness;
            set
            {
                _thickness = value;
                Rebuild();
            }
        }

        protected void Watch(Point3DCollection points)
        {
            // Edits to the collection rebuild the mesh; a null collection is rebuilt once, as
            // empty.
            if (points != null)
                points.Changed += (s, e) => Rebuild();
            Rebuild();
        }

        protected abstract void AddGeometry(MeshGeometry3D mesh, double size);

        protected void Rebuild()
        {
            var mesh = new MeshGeometry3D();
            // Thickness 1 gives a half-size of 0.01 in model units.
            AddGeometry(mesh, 0.01 * _thickness);
            // Emissive material keeps the colour independent of scene lights; Content is replaced
            // on every rebuild.
            Content = new GeometryModel3D(mesh, new EmissiveMaterial(new SolidColorBrush(_color)));
        }

        protected static void AddBox(MeshGeometry3D mesh, Point3D from, Point3D to, double size)
        {
            // Indices are offset by the positions already in the mesh, so many boxes share one
            // mesh.
            var start = mesh.Positions.Count;
            var d = new Vector3D(size, size, size);
            mesh.Positions.Add(from - d);
            mesh.Positions.Add(from + d);
            mesh.Positions.Add(to - d);
            mesh.Positions.Add(to + d);
            // The quad through the four corners is listed in both windings so it shows from either
            // side.
            foreach (var i in new[] { 0, 1, 2, 1, 3, 2, 0, 2, 1, 1, 2, 3 })
                mesh.TriangleIndices.Add(start + i);
        }
    }

    public class WirePoints : WireBase
    {
        private Point3DCollection _positions = new Point3DCollection();

        public Point3DCollection Positions
        {
            get => _positions;
            set
            {
                _positions = value;
                Watch(value);
            }
        }

        protected override void AddGeometry(MeshGeometry3D mesh, double size)
        {
            // Each point is both ends of one box at double size: thickness 1 gives half-size 0.02.
            foreach (var point in _positions ?? new Point3DCollection())
                AddBox(mesh, point, point, size * 2);
        }
    }

    public class WireLines : WireBase
    {
        private Point3DCollection _lines = new Point3DCollection();

        /// <summary>
        /// Pairs of points, one pair a segment.
        /// </summary>
        public Point3DCollection Lines
        {
            get => _lines;
            set
            {
                _lines = value;
                Watch(value);
            }
        }

        protected override void AddGeometry(MeshGeometry3D mesh, double size)
        {
            var lines = _lines ?? new Point3DCollection();
            // Stepping by two pairs points 0-1, 2-3 and so on; an odd last point is skipped, so 5
            // points make 2 segments.
            for (var i = 0; i + 1 < lines.Count; i += 2)
                AddBox(mesh, lines[i], lines[i + 1], size);
        }
    }
}
