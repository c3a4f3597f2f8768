// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A block definition, or model space; enumerating it gives the ids of its entities.
    /// </summary>
    public class BlockTableRecord : DBObject, IEnumerable
    {
        public const string ModelSpace = "*Model_Space";

        private readonly List<Entity> entities = new List<Entity>();

        public string Name { get; set; }

        public ObjectId AppendEntity(Entity entity)
        {
            entities.Add(entity);
            return Database.Add(entity);
        }

        public IEnumerator GetEnumerator()
        {
            return entities.Where(entity => !entity.Erased).Select(entity => entity.ObjectId).GetEnumerator();
        }
    }
}
