// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Entity : DBObject
    {
        public string Layer { get; set; } = "0";

        public virtual Extents3d GeometricExtents => throw new InvalidOperationException("eInvalidExtents");

        public abstract void TransformBy(Matrix3d transform);

        /// <summary>
        /// A copy outside the database, transformed: what exploding a block gives.
        /// </summary>
        internal Entity TransformedCopy(Matrix3d transform)
        {
            var copy = (Entity)MemberwiseClone();
            copy.ObjectId = ObjectId.Null;
            copy.Database = null;
            copy.TransformBy(transform);
            return copy;
        }
    }
}
