// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// An open drawing. AutoCAD opens documents itself; here the host's part (a test) makes one
    /// with an empty drawing and sets it as DocumentManager.MdiActiveDocument.
    /// </summary>
    public class Document
    {
        public Document()
        {
            Database = new Database();
            Editor = new Editor(this);
        }

        public Database Database { get; }

        public Editor Editor { get; }

        public TransactionManager TransactionManager => Database.TransactionManager;

        public DocumentLock LockDocument()
        {
            return new DocumentLock();
        }
    }
}
