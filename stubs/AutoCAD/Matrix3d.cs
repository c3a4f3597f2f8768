// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>
    /// Only scaling along the axes followed by a displacement: the stand-in's blocks are never
    /// rotated.
    /// </summary>
    public struct Matrix3d
    {
        private readonly Scale3d scale;
        private readonly Vector3d displacement;

        internal Matrix3d(Scale3d scale, Vector3d displacement)
        {
            this.scale = scale;
            this.displacement = displacement;
        }

        public static Matrix3d Identity => new Matrix3d(new Scale3d(1), new Vector3d(0, 0, 0));

        internal double ScaleX => scale.X;

        public Matrix3d Inverse()
        {
            return new Matrix3d(new Scale3d(1 / scale.X, 1 / scale.Y, 1 / scale.Z),
                new Vector3d(-displacement.X / scale.X, -displacement.Y / scale.Y, -displacement.Z / scale.Z));
        }

        internal Point3d Apply(Point3d point)
        {
            return new Point3d(point.X * scale.X, point.Y * scale.Y, point.Z * scale.Z) + displacement;
        }
    }
}
