// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value)
        {
            Status = status;
            Value = value;
        }

        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }
}
