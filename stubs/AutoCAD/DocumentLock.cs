// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// Nothing else writes to the stand-in's drawing, so the lock holds nothing.
    /// </summary>
    public class DocumentLock : IDisposable
    {
        internal DocumentLock()
        {
        }

        public void Dispose()
        {
        }
    }
}
