// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// What is added while a transaction is open is erased again when it is disposed without
    /// Commit, or when an enclosing transaction is.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly Database database;
        private bool committed;

        internal Transaction(Database database)
        {
            this.database = database;
            database.OpenTransactions.Add(this);
        }

        internal List<DBObject> Added { get; } = new List<DBObject>();

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return id.Target;
        }

        public void AddNewlyCreatedDBObject(DBObject dbObject, bool add)
        {
        }

        public void Commit()
        {
            committed = true;
        }

        public void Dispose()
        {
            database.OpenTransactions.Remove(this);
            if (!committed)
            {
                foreach (var dbObject in Added)
                    dbObject.Erased = true;
            }
            else if (database.OpenTransactions.Count > 0)
            {
                database.OpenTransactions[database.OpenTransactions.Count - 1].Added.AddRange(Added);
            }
        }
    }
}
