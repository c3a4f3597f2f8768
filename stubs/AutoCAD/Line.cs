// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Line : Entity
    {
        public Line(Point3d start, Point3d end)
        {
            StartPoint = start;
            EndPoint = end;
        }

        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double Length => StartPoint.DistanceTo(EndPoint);
        public Vector3d Delta => EndPoint - StartPoint;

        public override void TransformBy(Matrix3d transform)
        {
            StartPoint = StartPoint.TransformBy(transform);
            EndPoint = EndPoint.TransformBy(transform);
        }
    }
}
