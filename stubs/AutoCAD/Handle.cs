// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Handle
    {
        internal Handle(long value)
        {
            Value = value;
        }

        public long Value { get; }

        /// <summary>
        /// Hexadecimal, as AutoCAD shows handles; the stand-in's Editor takes them in this form.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString("X");
        }
    }
}
