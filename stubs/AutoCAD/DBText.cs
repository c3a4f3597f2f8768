// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBText : Entity
    {
        public Point3d Position { get; set; }
        public string TextString { get; set; } = "";
        public double Height { get; set; } = 1;

        /// <summary>
        /// Each character is taken as wide as the text is high.
        /// </summary>
        public override Extents3d GeometricExtents =>
            new Extents3d(Position, Position + new Vector3d(Height * TextString.Length, Height, 0));

        public override void TransformBy(Matrix3d transform)
        {
            Position = Position.TransformBy(transform);
            Height *= transform.ScaleX;
        }
    }
}
