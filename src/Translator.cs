/*
 * Turns text already drawn in the active AutoCAD drawing into device records and passes each one
 * to DrawClass.CreateBlock. The parameterless constructor builds one device from explicit picks:
 * manufacturer, model, system name and power texts, plus description and connector texts for
 * inputs and outputs, which are paired by index. The four-argument constructor treats the same
 * kind of picks as a sample layout. It measures every sample text's offset from the sample system
 * name, then scans all TEXT and MTEXT in model space for other groups laid out the same way, and
 * builds one device per match. Both constructors store picked insertion points in shared fields,
 * and both rely on SelectTexts returning lists sorted top-down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Data.SQLite;
using System.Windows;
using taltaren;
using CadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
// ReSharper disable AccessToDisposedClosure

namespace taltaren
{
    /// <summary>
    /// All of the work runs inside the constructors, so creating an instance runs a whole
    /// interactive command against the active document. The instance fields only carry picked
    /// points and tolerances between the steps of one constructor run.
    /// </summary>
    internal class Translator
    {
        /// <summary>
        /// Builds a single device from explicit picks. A cancel at any of the four single-entity
        /// prompts returns before anything is drawn, and so does a count mismatch between
        /// descriptions and connectors. The block name is the manufacturer, a space, the model and
        /// "_01". The last argument to CreateBlock is false here, where the batch constructor
        /// passes true.
        /// </summary>
        public Translator()
        {
            var acDoc = CadApp.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;
            var newDevice = new Device();
            // Each prompt gets its own transaction, used only to read the picked entity. The using
            // block disposes it on the early returns as well.
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                PromptEntityOptions entOpt =
                    new PromptEntityOptions("Select Manufacturer or Manufacturer + Model");
                entOpt.SetRejectMessage("Only text!");
                entOpt.AllowNone = false;
                // Only DBText and MText are accepted. The true argument asks for an exact class
                // match, so other entities are rejected with the "Only text!" message.
                entOpt.AddAllowedClass(typeof(DBText), true);
                entOpt.AddAllowedClass(typeof(MText), true);
                PromptEntityResult entRes = ed.GetEntity(entOpt);
                // Only Cancel ends the command here. The picked entity is then tried as DBText and
                // as MText, and whichever cast succeeds supplies the text and its insertion point.
                if (entRes.Status == PromptStatus.Cancel)
                    return;
                var tmanuf = acTrans.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;
                var txt = tmanuf as DBText;
                if (txt != null)
                {
                    newDevice.Manufacturer = txt.TextString;
                    manufacturerPoint = txt.Position;
                }

                var mtxt = tmanuf as MText;
                if (mtxt != null)
                {
                    // For MText the Text property is used, which gives the contents without inline
                    // format codes, and Location is its insertion point.
                    newDevice.Manufacturer = mtxt.Text;
                    manufacturerPoint = mtxt.Location;
                }               
                acTrans.Commit();
            }

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                PromptEntityOptions entOpt = new PromptEntityOptions("Select Model or Manufacturer + Model");
                entOpt.SetRejectMessage("Only text!");
                entOpt.AllowNone = false;
                entOpt.AddAllowedClass(typeof(DBText), true);
                entOpt.AddAllowedClass(typeof(MText), true);
                PromptEntityResult entRes = ed.GetEntity(entOpt);
                if (entRes.Status == PromptStatus.Cancel)
                    return;
                // If the prompt comes back with status None, the model is copied from the
                // manufacturer text, which suits a label that holds both. modelPoint is left
                // unchanged in that case.
                if (entRes.Status != PromptStatus.None)
                {
                    var tmanuf = acTrans.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;
                    var txt = tmanuf as DBText;
                    if (txt != null)
                    {
                        newDevice.Model = txt.TextString;
                        modelPoint = txt.Position;
                    }


                    var mtxt = tmanuf as MText;
                    if (mtxt != null)
                    {
                        newDevice.Model = mtxt.Text;
                        modelPoint = mtxt.Location;
                    }
                }
                else
                    newDevice.Model = newDevice.Manufacturer;

                acTrans.Commit();
            }

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                PromptEntityOptions entOpt = new PromptEntityOptions("Select System Name");
                entOpt.SetRejectMessage("Only text!");
                entOpt.AllowNone = false;
                entOpt.AddAllowedClass(typeof(DBText), true);
                entOpt.AddAllowedClass(typeof(MText), true);
                PromptEntityResult entRes = ed.GetEntity(entOpt);
                if (entRes.Status == PromptStatus.Cancel)
                    return;
                if (entRes.Status != PromptStatus.None)
                {
                    var tmanuf = acTrans.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;
                    var txt = tmanuf as DBText;
                    if (txt != null)
                    {
                        newDevice.Sysname = txt.TextString;
                        sysnamePoint = txt.Position;
                    }


                    var mtxt = tmanuf as MText;
                    if (mtxt != null)
                    {
                        newDevice.Sysname = mtxt.Text;
                        sysnamePoint = mtxt.Location;
                    }
                }

                // If no system name text was read, Sysname falls back to the literal "Sysname" so
                // the device always carries some name.
                if (string.IsNullOrEmpty(newDevice.Sysname))
                    newDevice.Sysname = "Sysname";

                acTrans.Commit();
            }

            // The four selections run in this fixed order. Each list comes back sorted top-down,
            // so index i in a description list lines up with index i in its connector list.
            // Example: descriptions at Y 50 and 45 and connectors at Y 50 and 45 pair first with
            // first and second with second.
            var inDesc = SelectTexts(acDoc, acCurDb, "Select descriptions for INs");
            var inConns = SelectTexts(acDoc, acCurDb, "Select connectors for INs");
            var outDesc = SelectTexts(acDoc, acCurDb, "Select descriptions for OUTs");
            var outConns = SelectTexts(acDoc, acCurDb, "Select connectors for OUTs");

            // Pairing by index needs equal counts, so a mismatch on either side stops the command
            // with a message box before the power prompt.
            if (inDesc.Count != inConns.Count)
            {
                System.Windows.Forms.MessageBox.Show("Quantity of descriptions and connectors is not equal");
                return;
            }

            if (outDesc.Count != outConns.Count)
            {
                System.Windows.Forms.MessageBox.Show("Quantity of descriptions and connectors is not equal");
                return;
            }

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                PromptEntityOptions entOpt = new PromptEntityOptions("Select Power");
                entOpt.SetRejectMessage("Only text!");
                // Unlike the earlier prompts, this one may be skipped. Both a None result and any
                // exception while reading the picked text leave PowerString as "0".
                entOpt.AllowNone = true;
                entOpt.AddAllowedClass(typeof(DBText), true);
                entOpt.AddAllowedClass(typeof(MText), true);
                PromptEntityResult entRes = ed.GetEntity(entOpt);
                if (entRes.Status == PromptStatus.Cancel)
                    return;
                if (entRes.Status != PromptStatus.None)
                {
                    try
                    {
                        var tmanuf = acTrans.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;
                        var txt = tmanuf as DBText;
                        if (txt != null)
                            newDevice.PowerString = txt.TextString;

                        var mtxt = tmanuf as MText;
                        if (mtxt != null)
                            newDevice.PowerString = mtxt.Text;
                    }
                    catch
                    {
                        newDevice.PowerString = "0";
                    }
                }
                else
                {
                    newDevice.PowerString = "0";
                }

                acTrans.Commit();
            }
        

            // Each input row becomes one Connector. The layer and connector text come from the
            // connector pick, the description comes from the description pick at the same index,
            // and quantity is fixed at "1".
            List<Connector> connectorsIN = new List<Connector>();
            for (int i = 0; i < inDesc.Count; i++)
            {
                var connector = new Connector
                {
                    Layer = inConns[i].Layer, Quantity = "1", ConnectorInfo = inConns[i].Text,
                    Description = inDesc[i].Text
                };
                connectorsIN.Add(connector);
            }

            List<Connector> connectorsOUT = new List<Connector>();
            for (int i = 0; i < outDesc.Count; i++)
            {
                var connector = new Connector
                {
                    Layer = outConns[i].Layer, Quantity = "1", ConnectorInfo = outConns[i].Text,
                    Description = outDesc[i].Text
                };
                connectorsOUT.Add(connector);
            }

            // INs and OUTs receive the serialized connector strings, which become "No" when a list
            // is empty.
            newDevice.BlockForm = "Square";
            newDevice.INs = GetConnectorsStringFromList(connectorsIN);
            newDevice.OUTs = GetConnectorsStringFromList(connectorsOUT);
            newDevice.User = "Yes";
            var d = new DrawClass();
            d.CreateBlock(newDevice.Manufacturer + " " + newDevice.Model + "_01", "Full", newDevice, false);
        }

        /// <summary>
        /// Batch mode. precision1X and precision1Y bound how far a candidate manufacturer or model
        /// may stray from the sampled offsets. precision2X and precision2Y do the same for
        /// connectors and descriptions. Every comparison uses strict less-than, so a tolerance of
        /// zero never matches. A cancel at the first three prompts, or a count mismatch, returns
        /// before any block is made.
        /// </summary>
        public Translator(double precision1X, double precision1Y, double precision2X, double precision2Y)
        {
            var acDoc = CadApp.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;
            distanceX = precision1X;
            distanceY = precision1Y;
            horizontalDistance = precision2X;
            verticalDistance = precision2Y;
            var newDevice = new Device();
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                PromptEntityOptions entOpt = new PromptEntityOptions("Select Manufacturer");
                entOpt.AllowNone = false;
                entOpt.SetRejectMessage("Only text!");
                entOpt.AddAllowedClass(typeof(DBText), true);
                entOpt.AddAllowedClass(typeof(MText), true);
                PromptEntityResult entRes = ed.GetEntity(entOpt);
                if (entRes.Status == PromptStatus.Cancel)
                    return;
                var tmanuf = acTrans.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;
                var txt = tmanuf as DBText;
                if (txt != null)
                {
                    newDevice.Manufacturer = txt.TextString;
                    manufacturerPoint = txt.Position;
                }

                var mtxt = tmanuf as MText;
                if (mtxt != null)
                {
                    newDevice.Manufacturer = mtxt.Text;
                    manufacturerPoint = mtxt.Location;
                }
                acTrans.Commit();
            }

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                PromptEntityOptions entOpt = new PromptEntityOptions("Select Model");
                entOpt.SetRejectMessage("Only text!");
                // AllowNone lets the user press Enter to skip the model pick and take the else
                // branch below.
                entOpt.AllowNone = true;
                entOpt.AddAllowedClass(typeof(DBText), true);
                entOpt.AddAllowedClass(typeof(MText), true);
                PromptEntityResult entRes = ed.GetEntity(entOpt);
                if (entRes.Status == PromptStatus.Cancel)
                    return;
                if (entRes.Status != PromptStatus.None)
                {
                    var tmanuf = acTrans.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;
                    var txt = tmanuf as DBText;
                    if (txt != null)
                    {
                        newDevice.Model = txt.TextString;
                        modelPoint = txt.Position;
                    }


                    var mtxt = tmanuf as MText;
                    if (mtxt != null)
                    {
                        newDevice.Model = mtxt.Text;
                        modelPoint = mtxt.Location;
                    }
                }
                else
                {
                    newDevice.Model = newDevice.Manufacturer;
                    modelPoint = manufacturerPoint;
                }

                acTrans.Commit();
            }

            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                PromptEntityOptions entOpt = new PromptEntityOptions("Select System Name");
                entOpt.SetRejectMessage("Only text!");
                entOpt.AllowNone = false;
                entOpt.AddAllowedClass(typeof(DBText), true);
                entOpt.AddAllowedClass(typeof(MText), true);
                PromptEntityResult entRes = ed.GetEntity(entOpt);
                if (entRes.Status == PromptStatus.Cancel)
                    return;
                if (entRes.Status != PromptStatus.None)
                {
                    var tmanuf = acTrans.GetObject(entRes.ObjectId, OpenMode.ForRead) as Entity;
                    var txt = tmanuf as DBText;
                    if (txt != null)
                    {
                        newDevice.Sysname = txt.TextString;
                        sysnamePoint = txt.Position;
                    }


                    var mtxt = tmanuf as MText;
                    if (mtxt != null)
                    {
                        newDevice.Sysname = mtxt.Text;
                        sysnamePoint = mtxt.Location;
                    }
                }

                if (string.IsNullOrEmpty(newDevice.Sysname))
                    newDevice.Sysname = "Sysname";

                acTrans.Commit();
            }

            // These are the offsets of the picked sample sysname from its manufacturer (t1, t2)
            // and from its model (t3, t4). The scan looks for the same layout elsewhere. If the
            // model prompt was skipped, the model text is the manufacturer's, and so is its point.
            var t1 = sysnamePoint.X - manufacturerPoint.X;
            var t2 = sysnamePoint.Y - manufacturerPoint.Y;
            var t3 = sysnamePoint.X - modelPoint.X;
            var t4 = sysnamePoint.Y - modelPoint.Y;

            // The filter keeps TEXT and MTEXT entities whose layout name is Model, so only model
            // space text is scanned. Paper space layouts are left out.
            TypedValue[] wander = new[]
            {
                new TypedValue((int) DxfCode.Start, "TEXT,MTEXT"), new TypedValue((int) DxfCode.LayoutName, "Model")
            };
            // assign the filter to the SelectionFilter
            SelectionFilter filter = new SelectionFilter(wander);
            PromptSelectionResult psr = ed.SelectAll(filter);
            List<AutocadText> autoCadText = new List<AutocadText>();
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                // Every gathered text becomes a candidate for each role in the scan below: system
                // name, manufacturer, model, connector and description.
                foreach (SelectedObject tmp in psr.Value)
                {
                    var oID = tmp.ObjectId;
                    // The selection filter admits only TEXT and MTEXT, so any object whose DXF
                    // name is not TEXT is read as MText.
                    if (oID.ObjectClass.DxfName == "TEXT")
                    {
                        var txt = acTrans.GetObject(oID, OpenMode.ForRead) as DBText;
                        // GeometricExtents can throw for some text objects. The fallback still
                        // records the text, point and layer, just without an Extent.
                        try
                        {
                            autoCadText.Add(new AutocadText
                            {
                                Text = txt.TextString, Point = txt.Position, Extent = txt.GeometricExtents,
                                Layer = txt.Layer
                            });
                        }
                        catch (Exception)
                        {
                            autoCadText.Add(new AutocadText
                                { Text = txt.TextString, Point = txt.Position,Layer = txt.Layer});
                        }
                    }
                    else
                    {
                        var txt = acTrans.GetObject(oID, OpenMode.ForRead) as MText;
                        try
                        {
                            autoCadText.Add(new AutocadText
                                { Text = txt.Text, Point = txt.Location, Extent = txt.GeometricExtents ,Layer = txt.Layer});
                        }
                        catch (Exception)
                        {
                            autoCadText.Add(new AutocadText
                                { Text = txt.Text, Point = txt.Location ,Layer = txt.Layer});
                        }
                    }
                }

                acTrans.Commit();
            }

            // These picks are samples from one device and are used here only for their positions.
            // Their counts must still match, as in the other constructor.
            var inDesc = SelectTexts(acDoc, acCurDb, "Select descriptions for INs");
            var inConns = SelectTexts(acDoc, acCurDb, "Select connectors for INs");
            var outDesc = SelectTexts(acDoc, acCurDb, "Select descriptions for OUTs");
            var outConns = SelectTexts(acDoc, acCurDb, "Select connectors for OUTs");

            if (inDesc.Count != inConns.Count)
            {
                System.Windows.Forms.MessageBox.Show("Quantity of descriptions and connectors is not equal");
                return;
            }

            if (outDesc.Count != outConns.Count)
            {
                System.Windows.Forms.MessageBox.Show("Quantity of descriptions and connectors is not equal");
                return;
            }


            // These hold the offsets of the first sample connector and description from the sample
            // system name. Each stays 0 when its list is empty, and the Count checks in the scan
            // then skip that role, so a zero target never matches the system name itself.
            double descriptionConnectorDistanceXIn = 0;
            double descriptionDifferenceYIn = 0;
            double sysnameDistanceXIn = 0;
            double sysnameDistanceYIn = 0;

            double connectionConnectorDistanceXOut = 0;
            double connectionDifferenceYOut = 0;
            double descriptionDifferenceYOut = 0;
            double sysnameDistanceYOut = 0;


            // Row pitch for each list is the first sample's Y minus the second's, and defaults to
            // 1 when there are fewer than two samples. Because SelectTexts sorts top-down, the
            // pitch is positive for rows running downward. Y1 is for IN descriptions, Y2 for IN
            // connectors, Y3 for OUT descriptions and Y4 for OUT connectors. Example: IN
            // descriptions at Y 100 and 95 give Y1 = 5.
            double descriptionDifferenceDistanceY1 = 1;
            double descriptionDifferenceDistanceY2 = 1;
            double descriptionDifferenceDistanceY3 = 1;
            double descriptionDifferenceDistanceY4 = 1;

            if (inConns.Count > 1)
            {
                descriptionDifferenceDistanceY2 = inConns[0].Y - inConns[1].Y;
            }

            if (inDesc.Count > 1)
            {
                descriptionDifferenceDistanceY1 = inDesc[0].Y - inDesc[1].Y;
            }

            if (outConns.Count > 1)
            {
                descriptionDifferenceDistanceY4 = outConns[0].Y - outConns[1].Y;
            }

            if (outDesc.Count > 1)
            {
                descriptionDifferenceDistanceY3 = outDesc[0].Y - outDesc[1].Y;
            }

            // Example: a sample system name at (50, 120) and a first IN connector at (40, 100)
            // give an X offset of 10 and a Y offset of 20.
            if (inConns.Count > 0)
            {
                descriptionConnectorDistanceXIn = sysnamePoint.X - inConns[0].X;
                descriptionDifferenceYIn = sysnamePoint.Y - inConns[0].Y;
            }

            if (inDesc.Count > 0)
            {
                sysnameDistanceXIn = sysnamePoint.X - inDesc[0].X;
                sysnameDistanceYIn = sysnamePoint.Y - inDesc[0].Y;
            }

            if (outConns.Count > 0)
            {
                connectionConnectorDistanceXOut =  sysnamePoint.X - outConns[0].X;
                connectionDifferenceYOut =  sysnamePoint.Y - outConns[0].Y;
            }

            if (outDesc.Count > 0)
            {
                // descriptionDifferenceYOut receives the X offset of the first OUT description,
                // and the scan uses it as an X target.
                descriptionDifferenceYOut = sysnamePoint.X - outDesc[0].X;
                sysnameDistanceYOut =   sysnamePoint.Y - outDesc[0].Y;
            }
            
            //Final code for device piecing.
            var foundDevices = new List<Device>();
            // Every text is tried as a system name, every text as its manufacturer and every text
            // as its model, so this part alone grows with the cube of the text count. Each
            // manufacturer and model pair that matches one system name yields its own device, so a
            // single system name can produce several devices.
            for (var i = 0; i < autoCadText.Count; i++)
            {
                //Step 1 - find a System Name from which we will go
                for (var j = 0; j < autoCadText.Count; j++)
                {
                    // Offsets are rounded to two decimals before the tolerance test. Example: t1 =
                    // 10 and t2 = -5, with a candidate system name at (200, 300) and a text at
                    // (190, 305), give dX = 10 and dY = -5, which matches for any positive
                    // tolerance.
                    var dX = Math.Round(autoCadText[i].Point.X - autoCadText[j].Point.X, 2);
                    var dY = Math.Round(autoCadText[i].Point.Y - autoCadText[j].Point.Y, 2);

                    var dX1 = Math.Round(t1, 2);
                    var dY1 = Math.Round(t2, 2);
                    //Found suitable manufacturer!
                    if (Math.Abs(dX - dX1) < distanceX && Math.Abs(dY - dY1) < distanceY)
                    {
                        //Scan again to find model
                        for (var k = 0; k < autoCadText.Count; k++)
                        {
                            var dDx = Math.Round(autoCadText[i].Point.X - autoCadText[k].Point.X, 2);
                            var dDy = Math.Round(autoCadText[i].Point.Y - autoCadText[k].Point.Y, 2);

                            var dDx1 = Math.Round(t3, 2);
                            var dDy1 = Math.Round(t4, 2);

                            // Same test for the model, against t3 and t4. When the model pick was
                            // skipped these equal t1 and t2, so k can land on the manufacturer
                            // text that j already matched.
                            if (Math.Abs(dDx - dDx1) < distanceX && Math.Abs(dDy - dDy1) < distanceY)
                            {
                                // The device is placed at the candidate system name's insertion
                                // point. Power is fixed at "0" because batch mode never searches
                                // for a power text.
                                Device foundDevice = new Device
                                {
                                    Sysname = autoCadText[i].Text,
                                    Manufacturer = autoCadText[j].Text,
                                    Model = autoCadText[k].Text,
                                    User = "Yes",
                                    PowerString = "0",
                                    BlockForm = "Square",
                                    X = autoCadText[i].Point.X,
                                    Y = autoCadText[i].Point.Y
                                };
                                var inputConnectors = new List<Connector>();
                                var outputConnectors = new List<Connector>();
                                //Scan for Input connector
                                //Input connector has input description
                                bool inP = false;
                                bool outP = false;
                                string inC = string.Empty;
                                string inD = string.Empty;

                                //Output connector has output description
                                bool outC = false;
                                bool outD = false;
                                string outCS = string.Empty;
                                string outDS = string.Empty;

                                // Targets start at the first sample row's offsets. A target moves
                                // down by its row pitch every time a text matches it, so
                                // successive matches walk down the rows. Example: a sample Y
                                // offset of 20 with a pitch of 5 looks 20 below the candidate
                                // system name first, then 25, then 30.
                                var inputConnectorConnectorX = Math.Round(descriptionConnectorDistanceXIn, 2);
                                var inputConnectorConnectorY = Math.Round(descriptionDifferenceYIn, 2);
                                var inputConnectorDescriptionX = Math.Round(sysnameDistanceXIn, 2);
                                var inputConnectorDescriptionY = Math.Round(sysnameDistanceYIn, 2);

                                var outputConnectorConnectorX = Math.Round(connectionConnectorDistanceXOut, 2);
                                var outputConnectorConnectorY = Math.Round(connectionDifferenceYOut, 2);
                                var outputConnectorDescriptionX = Math.Round(descriptionDifferenceYOut, 2);
                                var outputConnectorDescriptionY = Math.Round(sysnameDistanceYOut, 2);
                                //find connectors & descriptions
                                for (var l = 0; l < autoCadText.Count; l++)
                                {
                                    // Each text is measured from the candidate system name in the
                                    // same direction as the sample offsets, so a positive Y offset
                                    // means the text lies below it.
                                    var connectorX = Math.Round(autoCadText[i].Point.X - autoCadText[l].Point.X, 2);
                                    var connectorY = Math.Round(autoCadText[i].Point.Y - autoCadText[l].Point.Y, 2);
                                    // A connector match moves the target even when its description
                                    // has not been found yet. A second connector match before then
                                    // replaces inC.
                                    if (inConns.Count > 0 && Math.Abs(connectorX - inputConnectorConnectorX) < horizontalDistance &&
                                        Math.Abs(connectorY - inputConnectorConnectorY) < verticalDistance)
                                    {
                                        inC = autoCadText[l].Text;
                                        inputConnectorConnectorY += descriptionDifferenceDistanceY2;
                                        inP = true;
                                        if (inP && outP)
                                        {
                                            // The layer comes from the text that completes the
                                            // pair, which here is the connector text.
                                            var connector1 = new Connector
                                            {
                                                Layer = autoCadText[l].Layer, Quantity = "1",
                                                ConnectorInfo = inC, Description = inD
                                            };
                                            inputConnectors.Add(connector1);
                                            inP = false;
                                            outP = false;
                                            // Restarting the scan lets the next row be found
                                            // wherever it sits in the list. The loop increment
                                            // runs right after this, so the next pass begins at
                                            // index 0.
                                            l = -1;
                                        }
                                    }

                                    
                                    if (inDesc.Count > 0 && Math.Abs(connectorX - inputConnectorDescriptionX) < horizontalDistance &&
                                        Math.Abs(connectorY - inputConnectorDescriptionY) < verticalDistance)
                                    {
                                        inD = autoCadText[l].Text;
                                        inputConnectorDescriptionY += descriptionDifferenceDistanceY1;
                                        outP = true;
                                        if (inP && outP)
                                        {
                                            // Here the description completes the pair, so the row
                                            // carries the description text's layer instead of the
                                            // connector's.
                                            var connector1 = new Connector
                                            {
                                                Layer = autoCadText[l].Layer, Quantity = "1",
                                                ConnectorInfo = inC, Description = inD
                                            };
                                            inputConnectors.Add(connector1);
                                            inP = false;
                                            outP = false;
                                            l = -1;
                                        }
                                    }

                                    // OUT matching mirrors the IN logic with its own flags and
                                    // pitches. Both sides share this one pass over the texts, and
                                    // a restart from any side restarts the search for all four
                                    // targets.
                                    if (outConns.Count > 0 && Math.Abs(connectorX - outputConnectorConnectorX) < horizontalDistance &&
                                        Math.Abs(connectorY - outputConnectorConnectorY) < verticalDistance)
                                    {
                                        outCS = autoCadText[l].Text;

                                        outputConnectorConnectorY += descriptionDifferenceDistanceY4;

                                        outC = true;
                                        if (outC && outD)
                                        {
                                            var connector1 = new Connector
                                            {
                                                Layer = autoCadText[l].Layer, Quantity = "1",
                                                ConnectorInfo = outCS, Description = outDS
                                            };
                                            outputConnectors.Add(connector1);
                                            outC = false;
                                            outD = false;
                                            l = -1;
                                        }
                                    }


                                    // The X target here comes from descriptionDifferenceYOut,
                                    // which holds the X offset of the first OUT description.
                                    if (outDesc.Count > 0 && Math.Abs(connectorX - outputConnectorDescriptionX) < horizontalDistance &&
                                        Math.Abs(connectorY - outputConnectorDescriptionY) < verticalDistance)
                                    {
                                        outDS = autoCadText[l].Text;
                                        outputConnectorDescriptionY += descriptionDifferenceDistanceY3;

                                        outD = true;
                                        if (outC && outD)
                                        {
                                            var connector1 = new Connector
                                            {
                                                Layer = autoCadText[l].Layer, Quantity = "1",
                                                ConnectorInfo = outCS, Description = outDS
                                            };
                                            outputConnectors.Add(connector1);
                                            outC = false;
                                            outD = false;
                                            l = -1;
                                        }
                                    }
                                }

                                // A side with no completed rows is serialized as "No".
                                foundDevice.INs = GetConnectorsStringFromList(inputConnectors);
                                foundDevice.OUTs = GetConnectorsStringFromList(outputConnectors);

                                foundDevices.Add(foundDevice);
                            }
                        }
                    }
                }
            }


            // Blocks are created only after the whole scan, one per found device. They are named
            // the same way as in the single-device constructor and get true as the last argument.
            foreach (var item in foundDevices)
            {
                var imageDrawing = new DrawClass();
                imageDrawing.CreateBlock(item.Manufacturer + " " + item.Model + "_01", "Full", item, true);
            }
        }
        /// <summary>
        /// Insertion points of the picked system name, manufacturer and model texts. The pick steps
        /// set them and the batch offset math reads them. A text that was never read leaves its
        /// point at the origin.
        /// </summary>
        private Point3d sysnamePoint;

        private Point3d manufacturerPoint;

        private Point3d modelPoint;

        /// <summary>
        /// Tolerance for the manufacturer and model X offsets, copied from precision1X. distanceY
        /// holds the Y tolerance from precision1Y.
        /// </summary>
        private double distanceX;

        private double distanceY;

        /// <summary>
        /// Tolerances for connector and description offsets: verticalDistance bounds the Y
        /// difference and horizontalDistance bounds the X difference.
        /// </summary>
        private double verticalDistance;
        private double horizontalDistance;

        /// <summary>
        /// Returns the picked DBText/MText items ordered by the top of their extents, highest
        /// first. This order is what lets the callers pair lists by index. X/Y hold the insertion
        /// point, as the batch scan measures every text from it. Non-text picks add nothing. A
        /// cancelled or empty selection returns an empty list.
        /// </summary>
        public List<CustomText> SelectTexts(Document doc, Database db, string message)
        {
            List<CustomText> customTexts = new List<CustomText>();
            using (var trans = db.TransactionManager.StartTransaction())
            {
                var opts = new PromptSelectionOptions();
                opts.MessageForAdding = message;
                PromptSelectionResult res = doc.Editor.GetSelection(opts);
                // Any status other than OK, such as a cancelled prompt, goes straight to the
                // commit and returns the empty list.
                if (res.Status == PromptStatus.OK)
                {
                    SelectionSet ss = res.Value;
                    var entities = new List<Entity>();
                    foreach (SelectedObject item in ss)
                    {
                        if (item != null)
                        {
                            Entity entobj = trans.GetObject(item.ObjectId, OpenMode.ForRead) as Entity;
                            entities.Add(entobj);
                        }
                    }

                    // OrderByDescending is stable, so texts whose tops are equal keep their
                    // selection order. The sort uses the top of each extent, while the stored Y
                    // below is the insertion point.
                    entities = entities.OrderByDescending(x => x.GeometricExtents.MaxPoint.Y).ToList();
                    foreach (var item in entities)
                    {
                        if (item != null)
                        {
                            var mtext = item as MText;
                            if (mtext != null)
                            {
                                var cT = new CustomText
                                {
                                    Layer = mtext.Layer, Text = mtext.Text, X = mtext.Location.X,
                                    Y = mtext.Location.Y
                                };
                                customTexts.Add(cT);
                            }

                            var dbText = item as DBText;
                            if (dbText != null)
                            {
                                var cT = new CustomText
                                {
                                    Layer = dbText.Layer, Text = dbText.TextString, X = dbText.Position.X,
                                    Y = dbText.Position.Y
                                };
                                customTexts.Add(cT);
                            }
                        }
                    }
                }

                trans.Commit();
            }

            return customTexts;
        }

        /// <summary>
        /// Serializes connectors as Layer:Quantity_ConnectorInfo(Description, joined with a
        /// backslash, and returns "No" for an empty list. Example: layer IN, quantity 1, info XLR
        /// and TRS, descriptions Mic and Line give IN:1_XLR(Mic\IN:1_TRS(Line.
        /// </summary>
        public static string GetConnectorsStringFromList(List<Connector> list)
        {
            var connectorStrings = new List<string>();
            foreach (var connector in list)
            {
                var connector_string = $@"{connector.Layer}:{connector.Quantity}_{connector.ConnectorInfo}({connector.Description}";
                connectorStrings.Add(connector_string);
            }
            return connectorStrings.Count > 0 ? string.Join(@"\", connectorStrings) : "No";
        }
        /// <summary>
        /// Tests whether a point lies in the rectangle spanned by an extent's X and Y range. It
        /// adds up the areas of four triangles, each joining the point to one edge, and compares
        /// that sum with the rectangle's area. The two are equal when the point is inside or on the
        /// border, and the sum is larger when it is outside. Example: an extent from (0,0) to
        /// (10,4) and the point (5,2) give four triangles of area 10 each, 40 in total, equal to
        /// the area.
        /// </summary>
        public static bool IsPointInsideExtends3d(Point3d locationPoint, Extents3d extent)
        {
            bool isPointInside = false;
            //Extrac all the 4 verticeis of the extent.
            var extentMinXMinYMinZ = extent.MinPoint;
            // The corners go around the rectangle in order: min, (minX, maxY), max, (maxX, minY).
            // Each consecutive pair in the triangle calls below is one edge.
            var extentMinMaxYMinZ = new Point3d(extent.MinPoint.X, extent.MaxPoint.Y, 0);
            var extentMaxMaxYMaxZ = (extent.MaxPoint);
            var extentMaxXMinYMinZ = new Point3d(extent.MaxPoint.X, extent.MinPoint.Y, 0);
            //Using Heron's formula find the area of the traingl inside the rectangle.
            double triArea1 = ReturnTriangleArea(extentMinXMinYMinZ, extentMinMaxYMinZ, locationPoint);
            double triArea2 = ReturnTriangleArea(extentMinMaxYMinZ, extentMaxMaxYMaxZ, locationPoint);
            double triArea3 = ReturnTriangleArea(extentMaxMaxYMaxZ, extentMaxXMinYMinZ, locationPoint);
            double triArea4 = ReturnTriangleArea(extentMaxXMinYMinZ, extentMinXMinYMinZ, locationPoint);
            //Find total area of the rectangle.
            double rectangleArea =
                Math.Sqrt(Math.Pow((extentMinMaxYMinZ.X - extentMinXMinYMinZ.X), 2) +
                          Math.Pow((extentMinMaxYMinZ.Y - extentMinXMinYMinZ.Y), 2) +
                          Math.Pow((extentMinMaxYMinZ.Z - extentMinXMinYMinZ.Z), 2)) *
                Math.Sqrt(Math.Pow((extentMaxMaxYMaxZ.X - extentMinMaxYMinZ.X), 2) +
                          Math.Pow((extentMaxMaxYMaxZ.Y - extentMinMaxYMinZ.Y), 2)
                          + Math.Pow((extentMaxMaxYMaxZ.Z - extentMinMaxYMinZ.Z), 2));
            //If Rec area is subtracted by the sum of the respective traingles resulting in ~0 we have a match.
            double rectangleAreaMinusTriangles = Math.Round(rectangleArea - (triArea1 + triArea2 + triArea3 + triArea4));
            // The difference is rounded to a whole number, so gaps under 0.5 square units still
            // count as inside. Example: the point (15,2) with the extent (0,0)-(10,4) gives
            // triangles of 30, 10, 10 and 10, a sum of 60, and a difference of -20, so the result
            // is false.
            if (rectangleAreaMinusTriangles == 0)
                isPointInside = true;
            return isPointInside;
        }

        /// <summary>
        /// Get Area of Triangle using Heron's formula
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <param name="pointC"></param>
        /// <returns></returns>
        public static double ReturnTriangleArea(Point3d pointA, Point3d pointB, Point3d pointC)
        {
            // a, b and c are the 3D lengths of sides AB, BC and CA.
            double a = (Math.Sqrt((Math.Pow((pointB.X - pointA.X), 2)) + Math.Pow((pointB.Y - pointA.Y), 2) +
                              Math.Pow((pointB.Z - pointA.Z), 2)));
            double b = (Math.Sqrt((Math.Pow((pointC.X - pointB.X), 2)) + Math.Pow((pointC.Y - pointB.Y), 2) +
                              Math.Pow((pointC.Z - pointB.Z), 2)));
            double c = (Math.Sqrt((Math.Pow((pointA.X - pointC.X), 2)) + Math.Pow((pointA.Y - pointC.Y), 2) +
                              Math.Pow((pointA.Z - pointC.Z), 2)));
            // s is half the perimeter, and the area is sqrt(s(s-a)(s-b)(s-c)). Example: sides 3, 4
            // and 5 give s = 6 and an area of sqrt(6·3·2·1) = 6. Collinear points make s equal the
            // longest side, so the area is 0.
            var s = (a + b + c) / 2;
            double Area = Math.Sqrt(s * (s - a) * (s - b) * (s - c));
            return Area;
        }
    }
}
