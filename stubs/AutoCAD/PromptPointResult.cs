// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptPointResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }
        public Point3d Value { get; }
    }
}
