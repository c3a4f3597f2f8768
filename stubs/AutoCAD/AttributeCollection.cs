// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// The attribute references of a block reference; enumerating it gives their ids.
    /// </summary>
    public class AttributeCollection : IEnumerable
    {
        private readonly BlockReference owner;
        private readonly List<AttributeReference> attributes = new List<AttributeReference>();

        internal AttributeCollection(BlockReference owner)
        {
            this.owner = owner;
        }

        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            attributes.Add(attribute);
            return owner.Database.Add(attribute);
        }

        public IEnumerator GetEnumerator()
        {
            return attributes.Where(attribute => !attribute.Erased).Select(attribute => attribute.ObjectId).GetEnumerator();
        }
    }
}
