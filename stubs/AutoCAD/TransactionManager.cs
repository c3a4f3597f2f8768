// Stand-in for AutoCAD's managed API (not AutoCAD): only what taltaren calls, on an in-memory drawing.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class TransactionManager
    {
        private readonly Database database;

        internal TransactionManager(Database database)
        {
            this.database = database;
        }

        public Transaction StartTransaction()
        {
            return new Transaction(database);
        }
    }
}
