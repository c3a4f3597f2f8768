// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A drawing: a block table holding model space, and every object added, by handle.
    /// </summary>
    public class Database
    {
        private readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        private long nextHandle = 1;

        internal Database()
        {
            TransactionManager = new TransactionManager(this);
            var blockTable = new BlockTable();
            BlockTableId = Add(blockTable);
            blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
        }

        public ObjectId BlockTableId { get; }

        public TransactionManager TransactionManager { get; }

        /// <summary>
        /// The open transactions, innermost last.
        /// </summary>
        internal List<Transaction> OpenTransactions { get; } = new List<Transaction>();

        internal BlockTableRecord ModelSpace =>
            (BlockTableRecord)((BlockTable)BlockTableId.Target)[BlockTableRecord.ModelSpace].Target;

        internal ObjectId Add(DBObject dbObject)
        {
            dbObject.Database = this;
            dbObject.Handle = new Handle(nextHandle++);
            dbObject.ObjectId = new ObjectId(dbObject);
            objects[dbObject.Handle.Value] = dbObject;
            if (OpenTransactions.Count > 0)
                OpenTransactions[OpenTransactions.Count - 1].Added.Add(dbObject);
            return dbObject.ObjectId;
        }

        /// <summary>
        /// The object whose handle is the hexadecimal text, or null.
        /// </summary>
        internal DBObject Find(string handle)
        {
            long value;
            DBObject dbObject;
            if (long.TryParse(handle, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) &&
                objects.TryGetValue(value, out dbObject) && !dbObject.Erased)
                return dbObject;
            return null;
        }
    }
}
