// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectedObject
    {
        internal SelectedObject(ObjectId objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId ObjectId { get; }
    }
}
