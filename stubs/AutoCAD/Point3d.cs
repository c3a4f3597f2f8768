// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double DistanceTo(Point3d point)
        {
            return (point - this).Length;
        }

        /// <summary>
        /// Applies only axis scaling and displacement here; AutoCAD's Point3d.TransformBy applies
        /// any matrix, rotation included.
        /// </summary>
        public Point3d TransformBy(Matrix3d transform)
        {
            return transform.Apply(this);
        }

        public static Point3d operator +(Point3d point, Vector3d vector)
        {
            return new Point3d(point.X + vector.X, point.Y + vector.Y, point.Z + vector.Z);
        }

        public static Vector3d operator -(Point3d end, Point3d start)
        {
            return new Vector3d(end.X - start.X, end.Y - start.Y, end.Z - start.Z);
        }
    }
}
