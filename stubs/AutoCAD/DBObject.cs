// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class DBObject
    {
        public ObjectId ObjectId { get; internal set; }

        public Database Database { get; internal set; }

        internal Handle Handle { get; set; }

        /// <summary>
        /// Set when the transaction that added the object is aborted.
        /// </summary>
        internal bool Erased { get; set; }

        public void UpgradeOpen()
        {
        }
    }
}
