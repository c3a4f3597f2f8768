// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        OK,
        None,
        Error,
        Cancel
    }
}
