// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}
