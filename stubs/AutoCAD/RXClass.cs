// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>
    /// The class names that AutoCAD gives its objects.
    /// </summary>
    public class RXClass
    {
        private RXClass(string name, string dxfName)
        {
            Name = name;
            DxfName = dxfName;
        }

        public string Name { get; }
        public string DxfName { get; }

        public static RXClass GetClass(Type type)
        {
            switch (type.Name)
            {
                case "DBText": return new RXClass("AcDbText", "TEXT");
                case "MText": return new RXClass("AcDbMText", "MTEXT");
                case "Line": return new RXClass("AcDbLine", "LINE");
                case "BlockReference": return new RXClass("AcDbBlockReference", "INSERT");
                case "AttributeDefinition": return new RXClass("AcDbAttributeDefinition", "ATTDEF");
                case "AttributeReference": return new RXClass("AcDbAttribute", "ATTRIB");
                default: return new RXClass("AcDb" + type.Name, type.Name.ToUpperInvariant());
            }
        }
    }
}
