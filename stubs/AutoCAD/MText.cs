// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class MText : Entity
    {
        /// <summary>
        /// The top left corner.
        /// </summary>
        public Point3d Location { get; set; }

        /// <summary>
        /// The stand-in keeps no formatting codes, so Text is Contents.
        /// </summary>
        public string Contents { get; set; } = "";
        public string Text => Contents;
        public double TextHeight { get; set; } = 1;
        public double Width { get; set; }

        /// <summary>
        /// One line, as wide as Width, or with each character as wide as the text is high.
        /// </summary>
        public override Extents3d GeometricExtents =>
            new Extents3d(Location + new Vector3d(0, -TextHeight, 0),
                Location + new Vector3d(Width > 0 ? Width : TextHeight * Text.Length, 0, 0));

        public override void TransformBy(Matrix3d transform)
        {
            Location = Location.TransformBy(transform);
            TextHeight *= transform.ScaleX;
            Width *= transform.ScaleX;
        }
    }
}
