// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
    }
}
