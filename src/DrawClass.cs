using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace taltaren
{
    /// <summary>
    /// Draws a device as a block in the form that DatabaseCreator reads back: a body 40 wide with a
    /// row every 3 units below its top, the inputs first and then the outputs. Each row has a stub
    /// 6 long, left of the body for an input and right of it for an output, the connector's name
    /// 0.5 above the stub's outer end and its description 1 below the stub inside the body. Inputs
    /// and outputs never share a row, since the parser tells descriptions apart by height alone.
    /// </summary>
    internal class DrawClass
    {
        private const double BodyWidth = 40;
        private const double RowPitch = 3;
        private const double StubLength = 6;
        private const double TextHeight = 1;

        /// <summary>
        /// Inserts a reference of the block blockName, drawing its definition first where the
        /// drawing has none, at the device's point or at the point the user gives. "Full" is the
        /// only block type the callers pass.
        /// </summary>
        public void CreateBlock(string blockName, string blockType, Device device, bool atDevicePoint)
        {
            var acDoc = CadApp.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            // The window that starts the translator is modeless, so the drawing must be locked.
            using (acDoc.LockDocument())
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                var blockTable = (BlockTable)acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead);
                if (!blockTable.Has(blockName))
                {
                    blockTable.UpgradeOpen();
                    var definition = new BlockTableRecord { Name = blockName };
                    blockTable.Add(definition);
                    acTrans.AddNewlyCreatedDBObject(definition, true);
                    DrawDevice(acTrans, definition, device);
                }

                var position = new Point3d(device.X, device.Y, 0);
                if (!atDevicePoint)
                {
                    PromptPointResult pointRes = acDoc.Editor.GetPoint(new PromptPointOptions("Select insertion point"));
                    // Leaving without Commit also drops a definition drawn above.
                    if (pointRes.Status != PromptStatus.OK)
                        return;
                    position = pointRes.Value;
                }

                var modelSpace = (BlockTableRecord)acTrans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                var reference = new BlockReference(position, blockTable[blockName]);
                modelSpace.AppendEntity(reference);
                acTrans.AddNewlyCreatedDBObject(reference, true);

                var values = new Dictionary<string, string>
                {
                    { "SYSNAME", device.Sysname },
                    { "MODEL", device.Manufacturer + " " + device.Model },
                    { "POWER", device.PowerString }
                };
                foreach (ObjectId id in (BlockTableRecord)acTrans.GetObject(blockTable[blockName], OpenMode.ForRead))
                {
                    var attDef = acTrans.GetObject(id, OpenMode.ForRead) as AttributeDefinition;
                    if (attDef == null || attDef.Constant)
                        continue;
                    var attRef = new AttributeReference();
                    attRef.SetAttributeFromBlock(attDef, reference.BlockTransform);
                    string value;
                    if (values.TryGetValue(attDef.Tag, out value))
                        attRef.TextString = value;
                    reference.AttributeCollection.AppendAttribute(attRef);
                    acTrans.AddNewlyCreatedDBObject(attRef, true);
                }

                acTrans.Commit();
            }
        }

        private static void DrawDevice(Transaction acTrans, BlockTableRecord definition, Device device)
        {
            var inputs = GetConnectorsFromString(device.INs);
            var outputs = GetConnectorsFromString(device.OUTs);
            var bottom = -RowPitch * (inputs.Count + outputs.Count + 1);
            AddEntity(acTrans, definition, new Line(new Point3d(0, 0, 0), new Point3d(BodyWidth, 0, 0)));
            AddEntity(acTrans, definition, new Line(new Point3d(BodyWidth, 0, 0), new Point3d(BodyWidth, bottom, 0)));
            AddEntity(acTrans, definition, new Line(new Point3d(BodyWidth, bottom, 0), new Point3d(0, bottom, 0)));
            AddEntity(acTrans, definition, new Line(new Point3d(0, bottom, 0), new Point3d(0, 0, 0)));

            var tags = new[] { "POWER", "MODEL", "SYSNAME" };
            for (var i = 0; i < tags.Length; i++)
                AddEntity(acTrans, definition, new AttributeDefinition
                {
                    Tag = tags[i], Position = new Point3d(0, 1 + 1.5 * i, 0), Height = TextHeight
                });

            for (var i = 0; i < inputs.Count; i++)
                DrawConnector(acTrans, definition, inputs[i], "IN" + (i + 1), -RowPitch * (i + 1), 0, -StubLength, 1);
            for (var i = 0; i < outputs.Count; i++)
                DrawConnector(acTrans, definition, outputs[i], "OUT" + (i + 1), -RowPitch * (inputs.Count + i + 1),
                    BodyWidth, StubLength, BodyWidth / 2);
        }

        /// <summary>
        /// A stub from the body's edge at edgeX, stub long, with the connector's name above its
        /// outer end and its description below it from descriptionX, on the connector's layer.
        /// </summary>
        private static void DrawConnector(Transaction acTrans, BlockTableRecord definition, Connector connector,
            string tag, double y, double edgeX, double stub, double descriptionX)
        {
            AddEntity(acTrans, definition, new Line(new Point3d(edgeX, y, 0), new Point3d(edgeX + stub, y, 0)));
            AddEntity(acTrans, definition, new AttributeDefinition
            {
                Tag = tag, TextString = connector.ConnectorInfo, Constant = true, Layer = connector.Layer,
                Position = new Point3d(edgeX + stub, y + 0.5, 0), Height = TextHeight
            });
            AddEntity(acTrans, definition, new AttributeDefinition
            {
                Tag = tag + "DESC", TextString = connector.Description, Constant = true, Layer = connector.Layer,
                Position = new Point3d(descriptionX, y - 1, 0), Height = TextHeight
            });
        }

        private static void AddEntity(Transaction acTrans, BlockTableRecord definition, Entity entity)
        {
            definition.AppendEntity(entity);
            acTrans.AddNewlyCreatedDBObject(entity, true);
        }

        /// <summary>
        /// The connectors of an INs or OUTs string: "No", or entries joined by a backslash, each
        /// Layer:Quantity_Info(Description as Translator.GetConnectorsStringFromList writes them.
        /// </summary>
        private static List<Connector> GetConnectorsFromString(string connectors)
        {
            var list = new List<Connector>();
            if (connectors == "No")
                return list;
            foreach (var entry in connectors.Split('\\'))
            {
                var layerAndRest = entry.Split(new[] { ':' }, 2);
                var quantityAndRest = layerAndRest[1].Split(new[] { '_' }, 2);
                var infoAndDescription = quantityAndRest[1].Split(new[] { '(' }, 2);
                list.Add(new Connector
                {
                    Layer = layerAndRest[0], Quantity = quantityAndRest[0],
                    ConnectorInfo = infoAndDescription[0], Description = infoAndDescription[1]
                });
            }
            return list;
        }
    }
}
