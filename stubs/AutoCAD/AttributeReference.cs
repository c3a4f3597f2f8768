// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class AttributeReference : DBText
    {
        public string Tag { get; set; }

        public void SetAttributeFromBlock(AttributeDefinition definition, Matrix3d blockTransform)
        {
            Tag = definition.Tag;
            TextString = definition.TextString;
            Layer = definition.Layer;
            Position = definition.Position;
            Height = definition.Height;
            TransformBy(blockTransform);
        }
    }
}
