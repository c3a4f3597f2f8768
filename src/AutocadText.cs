using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace taltaren
{
    /// <summary>
    /// A text of model space as the batch translator scans it.
    /// </summary>
    internal class AutocadText
    {
        public string Text { get; set; }
        public string Layer { get; set; }
        public Point3d Point { get; set; }
        public Extents3d Extent { get; set; }
    }
}
