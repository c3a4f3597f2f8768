/*
 * Draws one device block with DrawClass, checks that DatabaseCreator accepts it and reads each
 * connector back with the device's data, then builds a catalog for the manufacturer in a temporary
 * folder and reads it with SQLite. The parser is made without any constructor, its folder field is
 * set by reflection, and its private CreateDatabase and CreateDeviceTable run before
 * InsertDeviceToTable. The other two tests change the drawn block's attributes under a committed
 * transaction first.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace taltaren.Tests
{
    /// <summary>
    /// The parser's job below its constructor, which Mono cannot start (it ends in a WPF message
    /// box): a block that DrawClass draws is read back and filed into its manufacturer's catalog.
    /// </summary>
    public class DatabaseCreatorTests
    {
        [Fact]
        public void DeviceBlockIsReadBackIntoItsManufacturersCatalog()
        {
            // A new active document per test keeps blocks from earlier tests out of model space,
            // which the Single() call in DrawDevice relies on.
            Drawing.NewActiveDocument();
            var reference = DrawDevice();

            Assert.True(DatabaseCreator.CheckTypeOfAddSpaceBlockReference(reference));
            var parts = new DBObjectCollection();
            reference.Explode(parts);
            var connectors = parts.OfType<Line>()
                .Where(line => Math.Round(line.Length, 2) == 6 && line.Delta.X != 0)
                .OrderByDescending(line => line.EndPoint.Y)
                .Select(line => (line.Delta.X < 0 ? "IN|" : "OUT|") + Read(DatabaseCreator.GetConnectorInfo(reference, line.EndPoint)));
            // Each connector answer carries the same manufacturer, model, system name and power
            // for all three rows, beside its own connector and description.
            Assert.Equal(new[] { "IN|XLR1|Mic 1|Acme|DSP 100|DSP-1|150W", "IN|XLR2|Mic 2|Acme|DSP 100|DSP-1|150W",
                "OUT|XLR3|Main|Acme|DSP 100|DSP-1|150W" }, connectors);

            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // No constructor or field initializer runs here, so _addressOfBases is the only field
            // given a value; every other field keeps its default.
            var creator = (DatabaseCreator)FormatterServices.GetUninitializedObject(typeof(DatabaseCreator));
            typeof(DatabaseCreator).GetField("_addressOfBases", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(creator, folder);
            // The catalog file is named Acme.xml, yet Query opens it as a SQLite database.
            Invoke(creator, "CreateDatabase", folder, "Acme");
            Invoke(creator, "CreateDeviceTable", folder, "Acme.xml", "Devices", "Acme");
            DatabaseCreator.InsertDeviceToTable(folder, "Acme", "Devices", new Device
            {
                Manufacturer = "Acme", Model = "DSP 100", Sysname = "DSP-1", PowerString = "150W",
                INs = @"Translator:1_XLR1(Mic 1\Translator:1_XLR2(Mic 2", OUTs = "Translator:1_XLR3(Main"
            });

            Assert.True(File.Exists(Path.Combine(folder, "Acme.xml")));
            // The device was inserted with PowerString 150W; the Power column is expected to read
            // back as 150.
            var row = @"Acme|DSP 100|DSP-1|Translator:1_XLR1(Mic 1\Translator:1_XLR2(Mic 2|Translator:1_XLR3(Main|150";
            Assert.Equal(new[] { row }, Query(folder, "SELECT Manufacturer, Model, Sysname, INs, OUTs, Power FROM Devices"));
            Assert.Equal(new[] { row }, Query(folder, "SELECT Manufacturer, Model, Sysname, INs, OUTs, Power FROM Full_Table"));
            // Names starting with sqlite are left out, so the list holds exactly these seven
            // objects, sorted by name.
            Assert.Equal(new[] { "Delete_From_Full_Because_Devices", "Devices", "Full_Table", "Insert_to_Full_from_Devices",
                "Options", "Options_Hard", "Update_Full_Because_Devices" },
                Query(folder, "SELECT name FROM sqlite_master WHERE name NOT LIKE 'sqlite%' ORDER BY name"));
            // The catalog holds DSP 100, so this lookup of dsp 100 ignores case.
            Assert.True(DatabaseCreator.CheckIfDeviceExistsInTable(folder, "Acme", "Devices", "dsp 100"));
            Assert.False(DatabaseCreator.CheckIfDeviceExistsInTable(folder, "Acme", "Devices", "DSP 200"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void BlockWithARackAttributeIsNotADevice()
        {
            Drawing.NewActiveDocument();
            var reference = DrawDevice();
            using (var tr = reference.Database.TransactionManager.StartTransaction())
            {
                // Committed because the drawing's Transaction erases objects added under it when
                // it is disposed without Commit.
                reference.AttributeCollection.AppendAttribute(new AttributeReference { Tag = "RACK" });
                tr.Commit();
            }

            Assert.False(DatabaseCreator.CheckTypeOfAddSpaceBlockReference(reference));
        }

        [Fact]
        public void OneWordModelAttributeGivesAnEmptyModel()
        {
            Drawing.NewActiveDocument();
            var reference = DrawDevice();
            using (var tr = reference.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in reference.AttributeCollection)
                {
                    var attribute = (AttributeReference)tr.GetObject(id, OpenMode.ForWrite);
                    // With MODEL reduced to one word, that word is expected as the manufacturer of
                    // both the device and the connector info, and the model as an empty string.
                    if (attribute.Tag == "MODEL")
                        attribute.TextString = "Acme";
                }
                tr.Commit();
            }

            var device = DatabaseCreator.GetDeviceInfo(reference);
            var connector = DatabaseCreator.GetConnectorInfo(reference, reference.Position);
            Assert.Equal(new[] { "Acme", "", "Acme", "" }, new[] { device.Manufacturer, device.Model, connector.Manufacturer, connector.Model });
        }

        /// <summary>
        /// The block that the translator draws for a device with two inputs and one output.
        /// </summary>
        private static BlockReference DrawDevice()
        {
            var connector = new Func<string, string, Connector>((info, description) =>
                new Connector { Layer = "Audio", Quantity = "1", ConnectorInfo = info, Description = description });
            var device = new Device
            {
                Manufacturer = "Acme", Model = "DSP 100", Sysname = "DSP-1", PowerString = "150W", X = 10, Y = 20,
                INs = Translator.GetConnectorsStringFromList(new List<Connector> { connector("XLR1", "Mic 1"), connector("XLR2", "Mic 2") }),
                OUTs = Translator.GetConnectorsStringFromList(new List<Connector> { connector("XLR3", "Main") })
            };
            new DrawClass().CreateBlock("Acme DSP 100_01", "Full", device, true);
            // Single() throws unless model space holds exactly one block reference.
            return Drawing.References(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument).Single();
        }

        private static string Read(ConnectorInfo info)
        {
            return string.Join("|", info.Connector, info.Description, info.Manufacturer, info.Model, info.Sysname, info.Power);
        }

        private static void Invoke(DatabaseCreator creator, string method, params object[] arguments)
        {
            // Looks up a private instance method by name; if none matches, GetMethod returns null
            // and the call throws NullReferenceException, and an exception inside the method
            // arrives wrapped in TargetInvocationException.
            typeof(DatabaseCreator).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(creator, arguments);
        }

        /// <summary>
        /// Each row of the catalog's answer, its fields joined by "|".
        /// </summary>
        private static List<string> Query(string folder, string sql)
        {
            var rows = new List<string>();
            using (var con = new SQLiteConnection("Data Source=" + folder + @"\Acme.xml;Version=3"))
            {
                con.Open();
                using (var com = new SQLiteCommand(sql, con))
                using (var reader = com.ExecuteReader())
                {
                    while (reader.Read())
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue)));
                }
            }
            return rows;
        }
    }
}
