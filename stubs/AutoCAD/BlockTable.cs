// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockTable : DBObject
    {
        private readonly List<BlockTableRecord> records = new List<BlockTableRecord>();

        public ObjectId this[string name] => records.Single(record => IsNamed(record, name)).ObjectId;

        public bool Has(string name)
        {
            return records.Any(record => IsNamed(record, name));
        }

        /// <summary>
        /// Unlike AutoCAD, which throws when the table already holds the name, this stub adds a
        /// duplicate record.
        /// </summary>
        public ObjectId Add(BlockTableRecord record)
        {
            records.Add(record);
            return Database.Add(record);
        }

        private static bool IsNamed(BlockTableRecord record, string name)
        {
            return !record.Erased && string.Equals(record.Name, name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
