// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptEntityResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId objectId)
        {
            Status = status;
            ObjectId = objectId;
        }

        public PromptStatus Status { get; }
        public ObjectId ObjectId { get; }
    }
}
