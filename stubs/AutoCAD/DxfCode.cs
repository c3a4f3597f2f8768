// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DxfCode
    {
        Start = 0,
        LayoutName = 410
    }
}
