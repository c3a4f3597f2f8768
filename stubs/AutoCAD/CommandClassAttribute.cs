// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type)
        {
        }
    }
}
