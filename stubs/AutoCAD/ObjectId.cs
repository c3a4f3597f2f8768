// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct ObjectId
    {
        internal ObjectId(DBObject target)
        {
            Target = target;
        }

        internal DBObject Target { get; }

        public static ObjectId Null => new ObjectId();

        public Handle Handle => Target.Handle;

        public RXClass ObjectClass => RXClass.GetClass(Target.GetType());
    }
}
