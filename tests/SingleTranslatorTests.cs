/*
 * Queues answers to every prompt of new Translator(), which reads the picked texts of one device,
 * then its power and an insertion point, and inserts one block there. The tests check the block's
 * name, position, attributes and stub rows, and that running out of answers at a prompt inserts
 * nothing and defines no block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace taltaren.Tests
{
    /// <summary>
    /// The "Single" button's job: new Translator() on the picks of one device.
    /// </summary>
    public class SingleTranslatorTests
    {
        [Fact]
        public void PickedTextsOfOneDeviceBecomeOneBlockAtTheGivenPoint()
        {
            var doc = Drawing.NewActiveDocument();
            var texts = Drawing.AddDevice(doc, 0, 0, "Acme", "DSP100", "DSP-1", true);
            // The inputs are picked second first, yet the expected rows list IN1 above IN2,
            // matching their heights in the drawing.
            Drawing.Answer(texts["Manufacturer"], texts["Model"], texts["Sysname"],
                texts["InDescription2"] + " " + texts["InDescription1"],
                texts["InConnector2"] + " " + texts["InConnector1"],
                texts["OutDescription1"], texts["OutConnector1"], texts["Power"], "100,50");

            new Translator();

            var reference = Assert.Single(Drawing.References(doc));
            Assert.Equal("Acme DSP100_01", reference.Name);
            Assert.Equal(new Point3d(100, 50, 0), reference.Position);
            // MODEL joins manufacturer and model with a space, and POWER keeps the picked text
            // 150W as it is.
            Assert.Equal(new Dictionary<string, string> { { "SYSNAME", "DSP-1" }, { "MODEL", "Acme DSP100" }, { "POWER", "150W" } },
                Drawing.Attributes(reference));
            Assert.Equal(new[] { "IN|DSP-1.IN1|DSP-1 Mic 1", "IN|DSP-1.IN2|DSP-1 Mic 2", "OUT|DSP-1.OUT1|DSP-1 Main" },
                Drawing.Rows(reference));
        }

        [Fact]
        public void PowerPromptAnsweredWithEnterGivesPowerZero()
        {
            var doc = Drawing.NewActiveDocument();
            var texts = Drawing.AddDevice(doc, 0, 0, "Acme", "DSP100", "DSP-1", false);
            // Empty answers skip both connector lists and the power, giving POWER 0 and a block
            // with no stub rows.
            Drawing.Answer(texts["Manufacturer"], texts["Model"], texts["Sysname"], "", "", "", "", "", "0,0");

            new Translator();

            var reference = Assert.Single(Drawing.References(doc));
            Assert.Equal("0", Drawing.Attributes(reference)["POWER"]);
            Assert.Empty(Drawing.Rows(reference));
        }

        [Fact]
        public void CancelledPromptsInsertNothing()
        {
            var doc = Drawing.NewActiveDocument();
            var texts = Drawing.AddDevice(doc, 0, 0, "Acme", "DSP100", "DSP-1", false);
            // With no lines the input ends at once, so the first prompt is already cancelled.
            Drawing.Answer();
            new Translator();
            // Eight answers reach the insertion-point prompt, which then meets the end of input.
            Drawing.Answer(texts["Manufacturer"], texts["Model"], texts["Sysname"], "", "", "", "", "");
            new Translator();
            // Cancelled at the power prompt: the insertion point is not asked for.
            var stdout = Console.Out;
            var prompts = new StringWriter();
            Console.SetOut(prompts);
            Drawing.Answer(texts["Manufacturer"], texts["Model"], texts["Sysname"], "", "", "", "");
            new Translator();
            Console.SetOut(stdout);

            Assert.DoesNotContain("Select insertion point", prompts.ToString());

            Assert.Empty(Drawing.References(doc));
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                var blockTable = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                // Cancelling leaves no block definition behind either, not only no reference in
                // model space.
                Assert.False(blockTable.Has("Acme DSP100_01"));
            }
        }
    }
}
