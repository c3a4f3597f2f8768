// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBObjectCollection : IEnumerable
    {
        private readonly List<DBObject> objects = new List<DBObject>();

        public void Add(DBObject dbObject)
        {
            objects.Add(dbObject);
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }
}
