// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockReference : Entity
    {
        private readonly ObjectId definition;

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            definition = blockTableRecord;
            AttributeCollection = new AttributeCollection(this);
        }

        public Point3d Position { get; set; }

        public string Name => ((BlockTableRecord)definition.Target).Name;

        public Scale3d ScaleFactors { get; } = new Scale3d(1);

        public AttributeCollection AttributeCollection { get; }

        public Matrix3d BlockTransform => new Matrix3d(ScaleFactors, new Vector3d(Position.X, Position.Y, Position.Z));

        /// <summary>
        /// Adds transformed copies of the definition's entities, attribute definitions included.
        /// </summary>
        public void Explode(DBObjectCollection entitySet)
        {
            foreach (ObjectId id in (BlockTableRecord)definition.Target)
                entitySet.Add(((Entity)id.Target).TransformedCopy(BlockTransform));
        }

        public override void TransformBy(Matrix3d transform)
        {
            Position = Position.TransformBy(transform);
        }
    }
}
