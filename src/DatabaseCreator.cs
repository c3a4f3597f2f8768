/*
 * Reads device blocks from the active drawing's model space and saves them as rows in one SQLite
 * file per manufacturer. All of the work runs in the constructor. Each block reference that passes
 * CheckTypeOfAddSpaceBlockReference is exploded, and its short connector stubs are sorted into a
 * left group and a right group. GetConnectorInfo turns the end point of each stub into a connector
 * name and a description, taken from the text nearest to it. When the scan is done, the user picks
 * a folder. For each device, a file named after its manufacturer is created with its tables and
 * triggers if the file is missing, and the device is inserted unless its model is already stored
 * there.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using WK.Libraries.BetterFolderBrowserNS;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace taltaren
{
    internal class DatabaseCreator
    {
        /// <summary>
        /// Scratch lists for the connector strings of the block being read, left side in LSC and
        /// right side in RSC. They are cleared at the start of each block, because the
        /// string-building loops read them by index.
        /// </summary>
        private List<string> LSC = new List<string>();
        private List<string> RSC = new List<string>();
        /// <summary>
        /// Folder chosen in the dialog. CreateTable and CreateTrigger build their file paths from
        /// this field rather than from a parameter, so it must be set before CreateDeviceTable
        /// runs.
        /// </summary>
        private string _addressOfBases = "";

        public DatabaseCreator()
        {
            // With no active document the constructor returns at once, and nothing is scanned or
            // written.
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;


            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = db.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl2 = acTrans.GetObject(db.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as BlockTable;

                BlockTableRecord acBlkTblRec2 = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)acTrans.GetObject(acBlkTbl2[BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);

                var listOfDevices = new List<Device>();

                // Walks every entity id in model space. It checks the class name first, so that
                // only block references are opened.
                foreach (ObjectId Id in acBlkTblRec2)
                {
                    if (Id.ObjectClass.Name == "AcDbBlockReference")
                    {
                        Matrix3d ucs2wcs = ed.CurrentUserCoordinateSystem;
                        Matrix3d wcs2ucs = ed.CurrentUserCoordinateSystem.Inverse();

                        DBObjectCollection bReferenceObjects = new DBObjectCollection();
                        var linesLeftSide = new List<Point3d>();
                        var linesRightSide = new List<Point3d>();


                        // Each block reference is read in its own transaction. A `continue` inside
                        // the using block still disposes that transaction before the next id.
                        using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans3 = db.TransactionManager.StartTransaction())
                        {
                            BlockReference br = acTrans3.GetObject(Id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as BlockReference;
                            // Only blocks that carry a SYSNAME attribute and no RACK or FRAME
                            // attribute go on to be treated as devices.
                            bool checked1 = CheckTypeOfAddSpaceBlockReference(br);
                            if (!checked1)
                            {
                                continue;
                            }

                            Device dv = new Device();
                            // Explode fills the collection with the block's entities, transformed
                            // by the insertion's position, scale and rotation, and does not add
                            // them to the drawing. Their lengths and points are therefore in
                            // drawing units and world coordinates.
                            br.Explode(bReferenceObjects);
                            List<AttributeDefinition> attDefs = new List<AttributeDefinition>();
                            List<MText> mTexts = new List<MText>();
                            var scale = br.ScaleFactors;
                            // Connector stubs are drawn six units long in the block definition.
                            // Scaling by X turns that into a drawing length, for example 6 * 2.5 =
                            // 15 for a block inserted at scale 2.5, or at -2.5 when mirrored. A
                            // non-uniform scale with a different Y or Z is not allowed for.
                            var smallLineDelta = 6 * Math.Abs(scale.X);
                            foreach (var ent in bReferenceObjects)
                            {
                                if (ent is Autodesk.AutoCAD.DatabaseServices.Line)
                                {
                                    Line smallLine = (Autodesk.AutoCAD.DatabaseServices.Line)ent;
                                    // Delta is EndPoint minus StartPoint. A stub of the right
                                    // length that runs leftwards (negative X) has its outer end on
                                    // the left side, and one that runs rightwards has it on the
                                    // right. Rounding both lengths to two decimals lets 14.999
                                    // match 15. Vertical stubs, with Delta.X equal to 0, go into
                                    // neither list.
                                    if ((Math.Round(smallLine.Length, 2) == Math.Round(smallLineDelta, 2)) && smallLine.Delta.X < 0)
                                    {
                                        linesLeftSide.Add(smallLine.EndPoint);
                                    }
                                    else if ((Math.Round(smallLine.Length, 2) == Math.Round(smallLineDelta, 2)) && smallLine.Delta.X > 0)
                                    {
                                        linesRightSide.Add(smallLine.EndPoint);
                                    }
                                }
                            }

                            string ins = null;
                            LSC.Clear();
                            
                            // Loop through each point and get connector info
                            for (int i = 0; i < linesLeftSide.Count(); i++)
                            {
                                // Each stub's end point is handed to GetConnectorInfo, which finds
                                // the connector label and description nearest to that point.
                                var connector = GetConnectorInfo(br, linesLeftSide.ElementAt(i));
                                // The layer returned by GetConnectorInfo is replaced, so every
                                // connector string starts with the same fixed prefix.
                                connector.Layer = "Translator";
                                // Each entry has the form prefix, ":1_", connector, "(",
                                // description, then a backslash that acts as separator. For
                                // example, connector IN1 with description Mic gives
                                // "Translator:1_IN1(Mic\".
                                string temp = (connector.Layer + ":1_" + connector.Connector + "(" + connector.Description + "\\");
                                LSC.Add(temp);

                                // Device-level fields are copied from the first connector only.
                                // They come from the block's attributes, so they are the same for
                                // every connector of one block.
                                if (i == 0)
                                {
                                    dv.FullName = connector.FullModel;
                                    dv.Manufacturer = connector.Manufacturer;
                                    dv.Model = connector.Model;
                                    dv.Sysname = connector.Sysname;
                                    dv.PowerString = connector.Power;
                                    dv.IP = connector.IP;
                                    dv.Location = connector.Location;
                                    dv.HardOptionsList = connector.HardOptions;
                                    dv.SoftOptionsList = connector.SoftOptions;
                                }
                            }

                            ins = null;
                            // Loop through each string and putting them in INs string
                            for (int i = 0; i < linesLeftSide.Count(); i++)
                            {
                                // Concatenating onto null yields the string itself, so ins stays
                                // null only when the block has no left stubs. Two entries give
                                // "Translator:1_IN1(Mic\Translator:1_IN2(Line\".
                                ins = ins + LSC.ElementAt(i);
                            }
                            if (ins != null)
                            {
                                // Drops the backslash after the last entry, so the example ends
                                // "…(Line" and only the separators between entries are kept.
                                ins = ins.Substring(0, ins.Length - 1);
                            }
                            string outs = null;
                            RSC.Clear();
                            // Same pass for the right-side stubs. When the block has right stubs,
                            // their first connector overwrites the device fields set from the left
                            // side.
                            for (int i = 0; i < linesRightSide.Count(); i++)
                            {
                                var connector = GetConnectorInfo(br, linesRightSide.ElementAt(i));
                                connector.Layer = "Translator";
                                string temp = (connector.Layer + ":1_" + connector.Connector + "(" + connector.Description + "\\");
                                RSC.Add(temp);

                                if (i == 0)
                                {
                                    dv.FullName = connector.FullModel;
                                    dv.Manufacturer = connector.Manufacturer;
                                    dv.Model = connector.Model;
                                    dv.Sysname = connector.Sysname;
                                    dv.PowerString = connector.Power;
                                    dv.IP = connector.IP;
                                    dv.Location = connector.Location;
                                    dv.HardOptionsList = connector.HardOptions;
                                    dv.SoftOptionsList = connector.SoftOptions;
                                }
                            }
                            outs = null;
                            // Loop through each string and putting them in OUTs string
                            for (int i = 0; i < linesRightSide.Count(); i++)
                            {
                                outs = outs + RSC.ElementAt(i);
                            }
                            if (outs != null)
                            {
                                outs = outs.Substring(0, outs.Length - 1);
                            }

                            // A block with no stubs on either side still becomes a device. Its
                            // fields are read straight from the block attributes by GetDeviceInfo.
                            if (outs == null && ins == null)
                            {
                                var connector = GetDeviceInfo(br);
                                dv.FullName = connector.FullModel;
                                dv.Manufacturer = connector.Manufacturer;
                                dv.Model = connector.Model;
                                dv.Sysname = connector.Sysname;
                                dv.PowerString = connector.Power;
                                dv.IP = connector.IP;
                                dv.Location = connector.Location;
                                dv.HardOptionsList = connector.HardOptions;
                                dv.SoftOptionsList = connector.SoftOptions;
                            }

                            // "No" marks a side with no connectors, and it is stored in the
                            // database as it stands.
                            if (ins == null)
                            {
                                dv.INs = "No";
                            }
                            else
                            {
                                dv.INs = ins;
                            }
                            if (outs == null)
                            {
                                dv.OUTs = "No";
                            }
                            else
                            {
                                dv.OUTs = outs;
                            }

                            listOfDevices.Add(dv);
                        }
                    }
                }

                // The folder is asked for only after the whole drawing has been scanned. If the
                // dialog is cancelled, nothing is written and no message is shown.
                BetterFolderBrowser browser = new BetterFolderBrowser();
                if (browser.ShowDialog() == DialogResult.OK)
                {
                    _addressOfBases = browser.SelectedFolder;
                    var notSaved = new List<string>();

                    foreach (var dv in listOfDevices)
                    {
                        try
                        {
                            // The file name is the manufacturer plus ".xml". For example,
                            // manufacturer Acme maps to "<folder>\Acme.xml", which holds an SQLite
                            // database. A new file gets the shared tables first and then the
                            // Devices table with its triggers.
                            if (!File.Exists(Path.Combine(_addressOfBases, dv.Manufacturer + ".xml")))
                            {
                                CreateDatabase(_addressOfBases, dv.Manufacturer);
                                CreateDeviceTable(_addressOfBases, dv.Manufacturer + ".xml", "Devices", dv.Manufacturer);
                            }
                            // Inserts only when no row with the same model, compared
                            // case-insensitively, exists yet. Two blocks of one model in the same
                            // drawing therefore produce a single row.
                            if(!CheckIfDeviceExistsInTable(_addressOfBases,dv.Manufacturer,"Devices",dv.Model))
                            InsertDeviceToTable(_addressOfBases, dv.Manufacturer, "Devices", dv);
                        }
                        catch (Exception ex)
                        {
                            // A failure on one device is recorded and the loop goes on with the
                            // next one. Every failure is listed in the final message box.
                            notSaved.Add(dv.Manufacturer + " " + dv.Model + ": " + ex.Message);
                        }
                    } 
                    System.Windows.MessageBox.Show(notSaved.Count == 0 ? "Done" : "Not saved:\n" + string.Join("\n", notSaved));
                }
            }
        }
        /// <summary>
        /// Returns true when the table already holds at least one row whose Model equals the given
        /// name, ignoring ASCII case. A null name is searched for as the empty string. The table
        /// name is put into the SQL text, while the model is passed as a parameter.
        /// </summary>
        public static bool CheckIfDeviceExistsInTable(string addressOfBases, string database, string table, string Device)
        {
            int count;
            using (var con = new SQLiteConnection("Data Source=" + addressOfBases + @"\" + database + ".xml" + ";" +
               "Version=3"))
            {
                con.Open();
                using (var com = con.CreateCommand())
                {
                    com.CommandText = string.Format("SELECT count(*) FROM '{0}' WHERE Model = @Model COLLATE NOCASE", table);
                    com.Parameters.AddWithValue("@Model", Device ?? "");
                    com.CommandType = CommandType.Text;

                    // count(*) always returns one row, so ExecuteScalar gives 0 when nothing
                    // matches, not null.
                    count = Convert.ToInt32(com.ExecuteScalar());
                    com.ExecuteNonQuery();
                }
                con.Close();
            }
            if (count > 0)
                return true;
            return false;

        }

        /// <summary>
        /// Adds one row for the device. Manuf and Mod repeat Manufacturer and Model, and the three
        /// size columns are set to 0. Options, Options_Hard, Type and User are left to the defaults
        /// declared in CreateDeviceTable. On the Devices table, the insert trigger copies the new
        /// row into Full_Table.
        /// </summary>
        public static void InsertDeviceToTable(string addressOfBases, string database, string table, Device dv)
        {
            using (var con = new SQLiteConnection("Data Source=" + addressOfBases + @"\" + database + ".xml" + ";" +
               "Version=3"))
            {
                con.Open();

               
                using (var com = con.CreateCommand())
                {
                    com.CommandText = string.Format("INSERT INTO '{0}' (Manufacturer,Model,Comment,Manuf,Mod,Sysname,INs,OUTs,Width,Height,Depth,Power) VALUES (@Manufacturer,@Model,@Comment,@Manuf,@Mod,@Sysname,@INs,@OUTs,@Width,@Height,@Depth,@Power)", table);
                    com.Parameters.AddWithValue("@Manufacturer", dv.Manufacturer);
                    com.Parameters.AddWithValue("@Model", dv.Model);
                    com.Parameters.AddWithValue("@Comment", dv.Comment);
                    com.Parameters.AddWithValue("@Manuf", dv.Manufacturer);
                    com.Parameters.AddWithValue("@Mod", dv.Model);
                    com.Parameters.AddWithValue("@Sysname", dv.Sysname);
                    com.Parameters.AddWithValue("@INs", dv.INs);
                    com.Parameters.AddWithValue("@OUTs", dv.OUTs);
                    com.Parameters.AddWithValue("@Width", 0);
                    com.Parameters.AddWithValue("@Height", 0);
                    com.Parameters.AddWithValue("@Depth", 0);
                    com.Parameters.AddWithValue("@Power", dv.Power);
                    com.CommandType = CommandType.Text;
                    com.ExecuteNonQuery();
                }
                con.Close();
            }
        }

        /// <summary>
        /// Returns the text of the first attribute whose tag matches exactly (case-sensitive), or
        /// "" when the block has no such attribute.
        /// </summary>
        private static string GetAttributeReferenceValue(Autodesk.AutoCAD.DatabaseServices.BlockReference br, string tag)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            string result = "";
            // The transaction only opens the attribute references for reading. Committing it
            // changes nothing in the drawing.
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = doc.TransactionManager.StartTransaction())
            {
                AttributeCollection attCol = br.AttributeCollection;
                foreach (ObjectId attId in attCol)
                {
                    AttributeReference acAttRef = acTrans.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                    if (acAttRef.Tag == tag)
                    {
                        result = acAttRef.TextString;
                        break;
                    }
                }
                acTrans.Commit();
            }
            return result;
        }

        /// <summary>
        /// Builds the device fields of a block that has no connector stubs. Fields are filled only
        /// when CheckTypeOfBlockReference reports "Device"; for any other type the returned object
        /// is left as it was constructed.
        /// </summary>
        public static ConnectorInfo GetDeviceInfo(Autodesk.AutoCAD.DatabaseServices.BlockReference br)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            Matrix3d ucs2wcs = ed.CurrentUserCoordinateSystem;
            Matrix3d wcs2ucs = ed.CurrentUserCoordinateSystem.Inverse();

            DBObjectCollection bReferenceObjects = new DBObjectCollection();
            br.Explode(bReferenceObjects);
            List<AttributeDefinition> attDefs = new List<AttributeDefinition>();

            foreach (var ent in bReferenceObjects)
            {
                if (ent is AttributeDefinition)
                {
                    AttributeDefinition attdef = (AttributeDefinition)ent;
                    attDefs.Add(attdef);
                }
            }

            ConnectorInfo connectorInfo = new ConnectorInfo();

            var result = CheckTypeOfBlockReference(br);

            if (result == "Device")
            {
                connectorInfo.Sysname = GetAttributeReferenceValue(br, "SYSNAME");
                connectorInfo.Location = GetAttributeReferenceValue(br, "LOCATION");
                connectorInfo.FullModel = GetAttributeReferenceValue(br, "MODEL");
                connectorInfo.Power = GetAttributeReferenceValue(br, "POWER");
                connectorInfo.IP = GetAttributeReferenceValue(br, "IP");
                connectorInfo.Quantity = "1";
                // The layer is the part of the first attribute definition's layer name before the
                // first underscore. For example, "AUDIO_TEXT" gives "AUDIO". The block must
                // contain at least one attribute definition for ElementAt(0) to succeed.
                connectorInfo.Layer = ((Autodesk.AutoCAD.DatabaseServices.Entity)attDefs.ElementAt(0)).Layer.Split('_').ElementAt(0);
                // MODEL is split on spaces: the first word is the manufacturer and the rest is the
                // model. For example "Acme DSP 200" gives "Acme" and "DSP 200". A one-word or empty
                // MODEL gives an empty model.
                connectorInfo.Manufacturer = connectorInfo.FullModel.Split(' ').ElementAt(0);

                // Each remaining word is appended with a trailing space, and the next step removes
                // the last space. Repeated spaces in MODEL give empty words, so the spaces are
                // kept.
                for (int i = 1; i < connectorInfo.FullModel.Split(' ').Count(); i++)
                {
                    connectorInfo.Model += connectorInfo.FullModel.Split(' ').ElementAt(i) + " ";
                }
                connectorInfo.Model = connectorInfo.Model?.Substring(0, connectorInfo.Model.Length - 1) ?? "";

                connectorInfo.HardOptions = GetAttributeReferenceValue(br, true);
                connectorInfo.SoftOptions = GetAttributeReferenceValue(br, false);
            }
            
            return connectorInfo;
        }

        //For hardware & software options 
        private static List<string> GetAttributeReferenceValue(Autodesk.AutoCAD.DatabaseServices.BlockReference br, bool hardOptions)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            List<string> result = new List<string>();
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = doc.TransactionManager.StartTransaction())
            {
                AttributeCollection attCol = br.AttributeCollection;
                foreach (ObjectId attId in attCol)
                {
                    AttributeReference acAttRef = acTrans.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                    if (hardOptions)
                    {
                        if (acAttRef.Tag.Contains("HARD"))
                        {
                            result.Add(acAttRef.TextString);
                        }
                    }
                    else if (acAttRef.Tag.Contains("OPTION") && !acAttRef.Tag.Contains("HARD"))
                    {
                        result.Add(acAttRef.TextString);
                    }
                }
                acTrans.Commit();
            }
            return result;
        }

        /// <summary>
        /// Classifies a block by the first of its attributes, in collection order, whose tag is
        /// SYSNAME, PATCHNAME or TERMNAME. These map to "Device", "PP" and "TP". If a block has
        /// none of these tags, the result is "". If a block carries more than one of them, the one
        /// listed first wins.
        /// </summary>
        private static string CheckTypeOfBlockReference(Autodesk.AutoCAD.DatabaseServices.BlockReference br)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            string result = "";
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = doc.TransactionManager.StartTransaction())
            {
                AttributeCollection attCol = br.AttributeCollection;
                foreach (ObjectId attId in attCol)
                {
                    AttributeReference acAttRef = acTrans.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                    if (acAttRef.Tag == "SYSNAME")
                    {
                        result = "Device";
                        break;
                    }
                    if (acAttRef.Tag == "PATCHNAME")
                    {
                        result = "PP";
                        break;
                    }
                    if (acAttRef.Tag == "TERMNAME")
                    {
                        result = "TP";
                        break;
                    }
                }
                acTrans.Commit();
            }
            return result;
        }

        /// <summary>
        /// Finds the label and description of the connector whose stub ends at circlePoint by
        /// searching the block's exploded text. Device blocks use their attribute definitions. PP
        /// and TP blocks use MText together with the TYPE attribute. Like the caller, it explodes
        /// the block itself.
        /// </summary>
        public static ConnectorInfo GetConnectorInfo(Autodesk.AutoCAD.DatabaseServices.BlockReference br, Point3d circlePoint)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            Matrix3d ucs2wcs = ed.CurrentUserCoordinateSystem;
            Matrix3d wcs2ucs = ed.CurrentUserCoordinateSystem.Inverse();

            DBObjectCollection bReferenceObjects = new DBObjectCollection();
            br.Explode(bReferenceObjects);
            List<AttributeDefinition> attDefs = new List<AttributeDefinition>();
            List<MText> mTexts = new List<MText>();

            foreach (var ent in bReferenceObjects)
            {
                if (ent is AttributeDefinition)
                {
                    AttributeDefinition attdef = (AttributeDefinition)ent;
                    attDefs.Add(attdef);
                }
                if (ent is MText)
                {
                    MText mtext = (MText)ent;
                    mTexts.Add(mtext);
                }
            }

            ConnectorInfo connectorInfo = new ConnectorInfo();

            var result = CheckTypeOfBlockReference(br);
            if (result == "Device")
            {
                // The cast to DBText works because AttributeDefinition derives from it. The exploded
                // positions and the point are both in world coordinates, whatever the UCS.
                attDefs = attDefs.OrderBy(x => circlePoint.DistanceTo(((Autodesk.AutoCAD.DatabaseServices.DBText)x).Position)).ToList();
                
                
                
                // The attribute definition nearest to the stub end, measured as a straight-line
                // distance, is taken as the connector name.
                connectorInfo.Connector = ((Autodesk.AutoCAD.DatabaseServices.DBText)attDefs.ElementAt(0)).TextString;
                // The description is searched for by height alone, one unit below the stub end, so
                // X plays no part. For a stub ending at Y 10, the text whose Y is closest to 9 is
                // chosen.
                Point3d newPoint = new Point3d(circlePoint.X, circlePoint.Y - 1, 0);
                attDefs = attDefs.OrderBy(x => Math.Abs(newPoint.Y - x.Position.Y)).ToList();
                
                
                connectorInfo.Description = ((Autodesk.AutoCAD.DatabaseServices.DBText)attDefs.ElementAt(0)).TextString;

                connectorInfo.Sysname = GetAttributeReferenceValue(br, "SYSNAME");
                connectorInfo.Location = GetAttributeReferenceValue(br, "LOCATION");
                connectorInfo.FullModel = GetAttributeReferenceValue(br, "MODEL");
                connectorInfo.Power = GetAttributeReferenceValue(br, "POWER");
                connectorInfo.IP = GetAttributeReferenceValue(br, "IP");
                connectorInfo.Quantity = "1";
                // The layer here comes from the description text found by the second sort. The
                // constructor overwrites it with its own prefix in any case.
                connectorInfo.Layer = ((Autodesk.AutoCAD.DatabaseServices.Entity)attDefs.ElementAt(0)).Layer.Split('_').ElementAt(0);
                connectorInfo.Manufacturer = connectorInfo.FullModel.Split(' ').ElementAt(0);

                for (int i = 1; i < connectorInfo.FullModel.Split(' ').Count(); i++)
                {
                    connectorInfo.Model += connectorInfo.FullModel.Split(' ').ElementAt(i) + " ";
                }
                connectorInfo.Model = connectorInfo.Model?.Substring(0, connectorInfo.Model.Length - 1) ?? "";

                connectorInfo.HardOptions = GetAttributeReferenceValue(br, true);
                connectorInfo.SoftOptions = GetAttributeReferenceValue(br, false);
            }
            else if (result == "PP")
            {
                // For patch and terminal panels, the Contents of the two MTexts nearest to the
                // point are joined to form the description. The block needs at least two MTexts.
                // The connector type comes from the TYPE attribute, and Manufacturer and the other
                // device fields are left unset.
                mTexts = mTexts.OrderBy(x => circlePoint.DistanceTo(x.Location)).ToList();
                connectorInfo.Connector = GetAttributeReferenceValue(br, "TYPE");
                connectorInfo.Description = mTexts.ElementAt(0).Contents + mTexts.ElementAt(1).Contents;

                connectorInfo.Sysname = GetAttributeReferenceValue(br, "PATCHNAME");
                connectorInfo.Location = GetAttributeReferenceValue(br, "LOCATION");
                connectorInfo.Model = "Panel";
            }
            else if (result == "TP")
            {
                mTexts = mTexts.OrderBy(x => circlePoint.DistanceTo(x.Location)).ToList();
                connectorInfo.Connector = GetAttributeReferenceValue(br, "TYPE");
                connectorInfo.Description = mTexts.ElementAt(0).Contents + mTexts.ElementAt(1).Contents;

                connectorInfo.Sysname = GetAttributeReferenceValue(br, "TERMNAME");
                connectorInfo.Location = GetAttributeReferenceValue(br, "LOCATION");
                connectorInfo.Model = "Panel";
            }
            return connectorInfo;
        }

        /// <summary>
        /// Returns true only when the block has a SYSNAME attribute and no RACK or FRAME attribute.
        /// A RACK or FRAME tag ends the scan with false, whether it comes before or after SYSNAME.
        /// </summary>
        public static bool CheckTypeOfAddSpaceBlockReference(Autodesk.AutoCAD.DatabaseServices.BlockReference br)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            bool result = false;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = doc.TransactionManager.StartTransaction())
            {
                AttributeCollection attCol = br.AttributeCollection;
                foreach (ObjectId attId in attCol)
                {
                    AttributeReference acAttRef = acTrans.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                    if (acAttRef.Tag == "SYSNAME")
                    {
                        result = true;
                    }
                    if (acAttRef.Tag == "RACK" || acAttRef.Tag == "FRAME")
                    {
                        result = false;
                        break;
                    }


                }
                acTrans.Commit();
            }
            return result;
        }

        /// <summary>
        /// SQLiteConnection.CreateFile creates an empty database file and overwrites any existing
        /// one, so the caller runs this only when the file is missing. It then creates the shared
        /// Full_Table, Options and Options_Hard tables. The Devices triggers write into Full_Table,
        /// so it must exist first.
        /// </summary>
        private void CreateDatabase(string path, string fileName)
        {
            SQLiteConnection.CreateFile(path + @"\" + fileName + ".xml");

            using (var con = new SQLiteConnection("Data Source=" + path + @"\" + fileName + ".xml" + ";" +
                "Version=3"))
            {
                con.Open();

                using (var com = con.CreateCommand())
                {
                    com.CommandText = "create table IF NOT EXISTS [Full_Table] ([Manufacturer] STRING, [Model] STRING, [Comment] STRING, [Manuf] STRING, [Mod] STRING, [Sysname] STRING, [INs] STRING, [OUTs] STRING, [Width] DOUBLE, [Height] DOUBLE, [Depth] DOUBLE, [Power] DOUBLE, [Options] STRING DEFAULT No,[Options_Hard] STRING DEFAULT No, [Type] STRING DEFAULT Square, [User] STRING Default Yes)";
                    com.CommandType = CommandType.Text;
                    com.ExecuteNonQuery();
                    com.CommandText = "create table IF NOT EXISTS [Options] ([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [Manufacturer] STRING, [Model] STRING, [OptName] STRING, [Comment] STRING, [Counter_Options] STRING)";
                    com.CommandType = CommandType.Text;
                    com.ExecuteNonQuery();
                    com.CommandText = "create table IF NOT EXISTS [Options_Hard] ([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [Manufacturer] STRING, [Model] STRING, [Manuf] STRING DEFAULT No, [Mod] STRING DEFAULT No, [OptName] STRING, [INs] STRING, [OUTs] STRING, [Comment] STRING, [Width] DOUBLE DEFAULT 0,[Heigth] DOUBLE DEFAULT 0,[Depth] DOUBLE DEFAULT 0,[Power] DOUBLE DEFAULT 0,[Counter_Options] STRING Default No)";
                    com.CommandType = CommandType.Text;
                    com.ExecuteNonQuery();
                }
                con.Close();
            }
        }

        /// <summary>
        /// Runs "create table IF NOT EXISTS [name]" followed by the given column list. Repeating
        /// the call for a table that already exists does nothing.
        /// </summary>
        private void CreateTable(string Database, string TableName, string Command)
        {
            using (var con = new SQLiteConnection("Data Source=" + _addressOfBases + @"\" + Database + ".xml" + ";" +
               "Version=3"))
            {
                con.Open();

                using (var com = con.CreateCommand())
                {
                    com.CommandText = "create table IF NOT EXISTS [" + TableName + "]" + Command;
                    com.CommandType = CommandType.Text;
                    com.ExecuteNonQuery();
                }
                con.Close();
            }
        }

        /// <summary>
        /// Runs a single statement as given, against the file for Database under _addressOfBases.
        /// </summary>
        private void CreateTrigger(string Database, string Command)
        {
            using (var con = new SQLiteConnection("Data Source=" + _addressOfBases + @"\" + Database + ".xml" + ";" +
               "Version=3"))
            {
                con.Open();

                using (var com = con.CreateCommand())
                {
                    com.CommandText = Command;
                    com.CommandType = CommandType.Text;
                    com.ExecuteNonQuery();
                }
                con.Close();
            }
        }

        /// <summary>
        /// Creates the given table in the manufacturer's file, with the same columns as Full_Table
        /// plus an autoincrement ID. Three triggers keep Full_Table in step with it. The CREATE
        /// TRIGGER statements have no IF NOT EXISTS, so SQLite rejects them when triggers of the
        /// same names are already there. This is why the caller runs this only for a newly created
        /// file.
        /// </summary>
        private void CreateDeviceTable(string path, string fileName, string tableName, string manufacturer)
        {
            CreateTable(manufacturer, tableName, "([ID] INTEGER PRIMARY KEY AUTOINCREMENT,[Manufacturer] STRING, [Model] STRING, [Comment] STRING, [Manuf] STRING, [Mod] STRING, [Sysname] STRING, [INs] STRING, [OUTs] STRING, [Width] DOUBLE, [Height] DOUBLE, [Depth] DOUBLE, [Power] DOUBLE, [Options] STRING DEFAULT No,[Options_Hard] STRING DEFAULT No, [Type] STRING DEFAULT Square, [User] STRING DEFAULT Yes)");

            // Trigger names are built from the table name with spaces turned into underscores, so
            // "Devices" gives Delete_From_Full_Because_Devices. Deleting a device removes the
            // Full_Table rows with that model, but only those whose User is 'Yes'.
            CreateTrigger(manufacturer, "CREATE TRIGGER Delete_From_Full_Because_" + tableName.Replace(' ', '_') + " AFTER DELETE ON \"" + tableName + "\"" +
                " BEGIN " +
                "   DELETE FROM Full_Table WHERE OLD.Model = Model AND User = 'Yes';" +
                "END;");

            // After each insert into the device table, all of the new row's columns except ID are
            // copied into Full_Table. An insert on Devices therefore writes two rows, one in each
            // table.
            string InsertCommand = "CREATE TRIGGER Insert_to_Full_from_" + tableName.Replace(' ', '_') + "\r\n            AFTER INSERT\r\n            ON '" + tableName + "'" +
            "\r\n            BEGIN" +
            "\r\n                " +
            "            INSERT INTO Full_Table (" +
            "\r\n                               Manufacturer," +
            "\r\n                               Model," +
            "\r\n                               Comment," +
            "\r\n                               Manuf," +
            "\r\n                               Mod," +
            "\r\n                               Sysname," +
            "\r\n                               INs," +
            "\r\n                               OUTs," +
            "\r\n                               Width," +
            "\r\n                               Height," +
            "\r\n                               Depth," +
            "\r\n                               Power," +
            "\r\n                               Options," +
            "\r\n                               Options_Hard," +
            "\r\n                               Type," +
            "\r\n                               User" +
            "\r\n                           )" +
            "\r\n                           VALUES (" +
            "\r\n                               NEW.Manufacturer," +
            "\r\n                               NEW.Model," +
            "\r\n                               NEW.Comment," +
            "\r\n                               NEW.Manuf," +
            "\r\n                               NEW.Mod," +
            "\r\n                               NEW.Sysname," +
            "\r\n                               NEW.INs," +
            "\r\n                               NEW.OUTs," +
            "\r\n                               NEW.Width," +
            "\r\n                               NEW.Height," +
            "\r\n                               NEW.Depth," +
            "\r\n                               NEW.Power," +
            "\r\n                               NEW.Options," +
            "\r\n                               NEW.Options_Hard," +
            "\r\n                               NEW.Type," +
            "\r\n                               NEW.User" +
            "\r\n                           );" +
            "\r\n            END;";

            CreateTrigger(manufacturer, InsertCommand);
            // After an update, every Full_Table row whose Model equals the old model is
            // overwritten with the new values, whatever its User value. Renaming a model is
            // carried over, because the match uses OLD.Model.
            string UpdateCommand = "CREATE TRIGGER Update_Full_Because_" + tableName.Replace(' ', '_') + "\r\n            AFTER UPDATE" +
"\r\n            ON '" + tableName + "'\r\n" +

    "        BEGIN\r\n" +
    "            UPDATE Full_Table\r\n" +
    "            SET Manufacturer = NEW.Manufacturer,\r\n" +
    "            Model = NEW.Model,\r\n" +
    "            Comment = NEW.Comment,\r\n" +
    "            Manuf = NEW.Manuf,\r\n" +
    "            Mod = NEW.Mod,\r\n" +
    "            Sysname = NEW.Sysname,\r\n" +
    "            INs = NEW.INs,\r\n" +
    "            OUTs = NEW.OUTs,\r\n" +
    "            Width = NEW.Width,\r\n" +
    "            Height = NEW.Height,\r\n" +
    "            Depth = NEW.Depth,\r\n" +
    "            Power = NEW.Power,\r\n" +
    "            Options = NEW.Options,\r\n" +
    "            Options_Hard = NEW.Options_Hard,\r\n" +
    "            Type = NEW.Type,\r\n" +
    "            User = NEW.User\r\n" +
    "             WHERE OLD.Model = Model;" +
    "\r\n        END;";

            CreateTrigger(manufacturer, UpdateCommand);
        }
    }
}
