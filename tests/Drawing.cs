using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace taltaren.Tests
{
    /// <summary>
    /// The host's part for the tests: a drawing on the AutoCAD stand-in, the user's answers, and
    /// what the tests read back from the blocks.
    /// </summary>
    internal static class Drawing
    {
        public static Document NewActiveDocument()
        {
            var doc = new Document();
            CadApp.DocumentManager.MdiActiveDocument = doc;
            return doc;
        }

        /// <summary>
        /// The user's answers to the prompts, one a line; after them the input ends.
        /// </summary>
        public static void Answer(params string[] lines)
        {
            Console.SetIn(new StringReader(string.Join("\n", lines)));
        }

        /// <summary>
        /// The texts of one device around its system name at (x, y): manufacturer 6 above with the
        /// power 10 right of it, model 3 above (none where model is null), two input rows to the
        /// left and one output row to the right below, each row a description 10 and a connector
        /// 20 from the system name. The handles are keyed by role; the second input connector is
        /// drawn first.
        /// </summary>
        public static Dictionary<string, string> AddDevice(Document doc, double x, double y, string manufacturer,
            string model, string sysname, bool mText)
        {
            var texts = new Dictionary<string, string>();
            texts["InConnector2"] = AddText(doc, sysname + ".IN2", x - 20, y - 6, "Audio", mText);
            texts["Manufacturer"] = AddText(doc, manufacturer, x, y + 6, "0", false);
            if (model != null)
                texts["Model"] = AddText(doc, model, x, y + 3, "0", true);
            texts["Sysname"] = AddText(doc, sysname, x, y, "0", false);
            texts["Power"] = AddText(doc, "150W", x + 10, y + 6, "0", false);
            texts["InDescription1"] = AddText(doc, sysname + " Mic 1", x - 10, y - 3, "0", mText);
            texts["InConnector1"] = AddText(doc, sysname + ".IN1", x - 20, y - 3, "Audio", false);
            texts["InDescription2"] = AddText(doc, sysname + " Mic 2", x - 10, y - 6, "0", false);
            texts["OutDescription1"] = AddText(doc, sysname + " Main", x + 10, y - 3, "0", false);
            texts["OutConnector1"] = AddText(doc, sysname + ".OUT1", x + 20, y - 3, "Audio", false);
            return texts;
        }

        private static string AddText(Document doc, string text, double x, double y, string layer, bool mText)
        {
            var position = new Point3d(x, y, 0);
            Entity entity = mText
                ? (Entity)new MText { Contents = text, Location = position }
                : new DBText { TextString = text, Position = position };
            entity.Layer = layer;
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                var id = ModelSpace(doc, tr).AppendEntity(entity);
                tr.Commit();
                return id.Handle.ToString();
            }
        }

        private static BlockTableRecord ModelSpace(Document doc, Transaction tr)
        {
            var blockTable = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
            return (BlockTableRecord)tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
        }

        public static List<BlockReference> References(Document doc)
        {
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                return ModelSpace(doc, tr).Cast<ObjectId>()
                    .Select(id => tr.GetObject(id, OpenMode.ForRead)).OfType<BlockReference>().ToList();
            }
        }

        public static Dictionary<string, string> Attributes(BlockReference reference)
        {
            using (var tr = reference.Database.TransactionManager.StartTransaction())
            {
                return reference.AttributeCollection.Cast<ObjectId>()
                    .Select(id => (AttributeReference)tr.GetObject(id, OpenMode.ForRead))
                    .ToDictionary(attribute => attribute.Tag, attribute => attribute.TextString);
            }
        }

        /// <summary>
        /// The block's stubs from top to bottom, each "IN" or "OUT", the constant label 0.5 above
        /// its outer end and the one 1 below it inside the 40 wide body, joined by "|".
        /// </summary>
        public static List<string> Rows(BlockReference reference)
        {
            var parts = new DBObjectCollection();
            reference.Explode(parts);
            var entities = parts.Cast<Entity>().ToList();
            var labels = entities.OfType<AttributeDefinition>().Where(label => label.Constant).ToList();
            return entities.OfType<Line>()
                .Where(line => Math.Round(line.Length, 2) == 6 && line.Delta.Y == 0)
                .OrderByDescending(line => line.EndPoint.Y)
                .Select(line => (line.Delta.X < 0 ? "IN" : "OUT") + "|" +
                                labels.Single(label => label.Position.DistanceTo(line.EndPoint + new Vector3d(0, 0.5, 0)) < 1e-9).TextString + "|" +
                                labels.Single(label => Math.Abs(label.Position.Y - line.EndPoint.Y + 1) < 1e-9 &&
                                                       label.Position.X > reference.Position.X &&
                                                       label.Position.X < reference.Position.X + 40).TextString)
                .ToList();
        }
    }
}
