/*
 * Lays out the texts of several devices, queues answers naming the handles of one sample device's
 * texts, and runs Translator(1, 1, 1, 1), which is expected to find every device laid out the same
 * way and insert one block at each system name. Answers come in the order manufacturer, model,
 * system name, input descriptions, input connectors, output description, output connector, with no
 * power or insertion point.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace taltaren.Tests
{
    /// <summary>
    /// The "Multiple" button's job: new Translator(1, 1, 1, 1) on the picks of one sample device.
    /// </summary>
    public class MultipleTranslatorTests
    {
        /// <summary>
        /// With mText true, AddDevice writes one input description and one input connector as
        /// MText, so the sample's pattern must hold across both text kinds.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void EveryDeviceLaidOutLikeTheSampleBecomesABlockAtItsSystemName(bool mText)
        {
            var doc = Drawing.NewActiveDocument();
            var sample = Drawing.AddDevice(doc, 100, 100, "Acme", "DSP100", "DSP-1", mText);
            Drawing.AddDevice(doc, 200, 100, "Acme", "DSP200", "DSP-2", mText);
            // A device of another manufacturer still gets its block, named after its own
            // manufacturer and model.
            Drawing.AddDevice(doc, 300, 100, "Bolt", "AMP1", "AMP-3", mText);
            PickSample(sample, sample["Model"]);

            new Translator(1, 1, 1, 1);

            var references = Drawing.References(doc);
            Assert.Equal(new[] { "Acme DSP100_01", "Acme DSP200_01", "Bolt AMP1_01" }, references.Select(r => r.Name));
            Assert.Equal(new[] { new Point3d(100, 100, 0), new Point3d(200, 100, 0), new Point3d(300, 100, 0) },
                references.Select(r => r.Position));
            Assert.Equal(new[] { "DSP-1", "DSP-2", "AMP-3" }, references.Select(r => Drawing.Attributes(r)["SYSNAME"]));
            Assert.Equal(new[] { "Acme DSP100", "Acme DSP200", "Bolt AMP1" }, references.Select(r => Drawing.Attributes(r)["MODEL"]));
            foreach (var sysname in new[] { "DSP-1", "DSP-2", "AMP-3" })
                Assert.Equal(new[] { $"IN|{sysname}.IN1|{sysname} Mic 1", $"IN|{sysname}.IN2|{sysname} Mic 2", $"OUT|{sysname}.OUT1|{sysname} Main" },
                    Drawing.Rows(references.Single(r => Drawing.Attributes(r)["SYSNAME"] == sysname)));
        }

        [Fact]
        public void ModelPromptAnsweredWithEnterTakesTheManufacturerTextAsModel()
        {
            var doc = Drawing.NewActiveDocument();
            // No model text is drawn, and the empty answer to the model prompt makes the
            // manufacturer text serve as model: Acme DSP100 in both places gives the MODEL
            // attribute Acme DSP100 Acme DSP100.
            var sample = Drawing.AddDevice(doc, 100, 100, "Acme DSP100", null, "DSP-1", false);
            Drawing.AddDevice(doc, 200, 100, "Acme DSP200", null, "DSP-2", false);
            PickSample(sample, "");

            new Translator(1, 1, 1, 1);

            Assert.Equal(new[] { "Acme DSP100 Acme DSP100", "Acme DSP200 Acme DSP200" },
                Drawing.References(doc).Select(r => Drawing.Attributes(r)["MODEL"]));
        }

        [Fact]
        public void SampleWithoutOutputsGivesDevicesWithoutOutputs()
        {
            var doc = Drawing.NewActiveDocument();
            var sample = Drawing.AddDevice(doc, 100, 100, "Acme", "DSP100", "DSP-1", false);
            Drawing.AddDevice(doc, 200, 100, "Acme", "DSP200", "DSP-2", false);
            // The two empty answers leave the output description and connector unpicked, so each
            // block should have only its two input stubs.
            Drawing.Answer(sample["Manufacturer"], sample["Model"], sample["Sysname"],
                sample["InDescription1"] + " " + sample["InDescription2"],
                sample["InConnector1"] + " " + sample["InConnector2"], "", "");

            new Translator(1, 1, 1, 1);

            // Only the first field of each row, IN or OUT, is compared.
            Assert.Equal(new[] { "IN|IN", "IN|IN" },
                Drawing.References(doc).Select(r => string.Join("|", Drawing.Rows(r).Select(row => row.Split('|')[0]))));
        }

        private static void PickSample(Dictionary<string, string> sample, string model)
        {
            Drawing.Answer(sample["Manufacturer"], model, sample["Sysname"],
                sample["InDescription1"] + " " + sample["InDescription2"],
                sample["InConnector1"] + " " + sample["InConnector2"],
                sample["OutDescription1"], sample["OutConnector1"]);
        }
    }
}
