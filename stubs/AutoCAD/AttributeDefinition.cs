// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class AttributeDefinition : DBText
    {
        public string Tag { get; set; }
        public bool Constant { get; set; }
    }
}
