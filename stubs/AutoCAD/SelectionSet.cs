// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// Enumerating it gives SelectedObject items.
    /// </summary>
    public class SelectionSet : IEnumerable
    {
        private readonly List<SelectedObject> objects;

        internal SelectionSet(List<SelectedObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }
}
