/*
 * Tests press the batch panel's Run button over grid rows that each name an XML settings file
 * written into a fresh temporary folder, then compare what was written to standard output with the
 * expected tool calls. The constructor creates the folder and registers two services on the
 * panel's work item before any test adds rows. AddJob and AddFile write files and append rows, Run
 * redirects Console.Out around the click, and Greyed reads which rows ended with a light gray
 * background. Dispose releases the panel and deletes the folder.
 */
namespace LANNOLOR.Amelia.Tools.BatchManager.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Xml.Serialization;
    using LANNOLOR.Amelia.Tools.CatchmentUI;
    using LANNOLOR.Amelia.Tools.DelineationEngine;
    using LANNOLOR.Amelia.Tools.InterpolationEngine;
    using LANNOLOR.Amelia.Tools.Interface.Services;
    using LANNOLOR.Amelia.Tools.SimplificationEngine;
    using Xunit;

    /// <summary>
    /// Runs batches from the Run button on settings files written here, and reads what the host's
    /// tools wrote to standard output.
    /// </summary>
    public sealed class RunTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and file
        /// names never clash between tests.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly PanelDriver _panel = new PanelDriver();

        public RunTests()
        {
            Directory.CreateDirectory(this._folder);
            // The services are added here so that they are in place before any Run click.
            this._panel.WorkItem.Services.Add<IGeocoding>(new GeocodingStandIn());
            this._panel.WorkItem.Services.Add<ICatchmentProcessing>(new CatchmentProcessingStandIn());
        }

        [Fact]
        public void EachKindOfJobReachesItsTool()
        {
            this.AddJob(new SimplificationParameters(), "S1");
            // The expected geocode line lists these values in this order: network type, distance,
            // connection type, diameter, then the item string.
            this.AddJob(new ConnectionParameters { netWorkType = 1, maxDistance = 2.5, ConnectionType = 3, maxDiameter = 0.4, itemString = "pipes" });
            this.AddJob(new ProcessingParameters { indcludeHydro = true, meanVelocity = 1.5, iniLoss = 0.2, reducFactor = 0.9, fixedCurve = true, timeCurve = "A" });
            this.AddJob(new InterpolationToolParameters());
            this.AddJob(new DelineationParameters());

            string output = this.Run();

            // The expected lines follow the row order, and only the simplification line carries
            // the selection ID "S1" given in the second column.
            Assert.Equal(
                "SimplificationEngine(area: 5 S1, False)\n" + "geocode(1, 2.5, 3, 0.4, pipes)\n"
                + "CalculateMOUSEHydrology(1.5, 0.2, 0.9, True, A)\n" + "InterpolationEngine(InterpolationToolParameters, False)\n" + "DelineationEngine(DelineationParameters, False)\n",
                output);
            // After a run with no bad rows, every row is expected to be light gray.
            Assert.All(this.Greyed(), Assert.True);
        }

        [Fact]
        public void ProcessingJobsFollowTheirSettings()
        {
            // No output line is expected for this job, so the four expected lines come from the
            // other four jobs, in row order.
            this.AddJob(new ProcessingParameters { indcludeHydro = true, modelType = 1, includeImpervious = false });
            // The fixed value 42 is expected to appear as the first argument of UpdateImpTable.
            this.AddJob(new ProcessingParameters { includeImpervious = true, fixedImpervious = true, FixedValue = 42 });
            var zones = new ProcessingParameters { includeImpervious = true, selectedLayers = { "a", "b" }, selectedComponents = { "roof", "road" } };
            zones.layerValues = Table("layerValues", new object[] { "a", 0.5 }, new object[] { "b", 0.7 });
            // Component values come from the value columns: roof takes value1 of rows a and b (1
            // and 3), and road takes value2 (2 and 4).
            zones.ADValues = Table("ADValues", new object[] { "a", 1.0, 2.0 }, new object[] { "b", 3.0, 4.0 });
            this.AddJob(zones);
            var layersOnly = new ProcessingParameters { includeImpervious = true, selectedLayers = { "a" } };
            layersOnly.layerValues = Table("layerValues", new object[] { "a", 0.25 });
            this.AddJob(layersOnly);
            // With impervious on but no layers and no fixed value, UpdateImpTable(0, 0) is
            // expected.
            this.AddJob(new ProcessingParameters { includeImpervious = true });

            string output = this.Run();

            Assert.Equal(
                "UpdateImpTable(42, 0)\n" + "Imperviousnes(zones: a=0.5 b=0.7; components: roof=[1 3] road=[2 4])\n"
                + "Imperviousnes(zones: a=0.25; components: none)\n" + "UpdateImpTable(0, 0)\n",
                output);
        }

        [Fact]
        public void BadJobsAreReportedOnceAndTheRestRuns()
        {
            var twice = new ProcessingParameters { includeImpervious = true, selectedLayers = { "a", "a" } };
            twice.layerValues = Table("layerValues", new object[] { "a", 0.5 }, new object[] { "a", 0.7 });
            this.AddJob(twice);
            this.AddFile("broken.xml", "not xml");
            // This row has a null path, the selection ID "S1" and a third cell, but no settings
            // file.
            this._panel.Grid.Rows.Add(null, "S1", "no settings");
            this._panel.Grid.Rows.Add(Path.Combine(this._folder, "missing.xml"));
            this.AddFile("other.xml", "<?xml version=\"1.0\"?>\n<OtherParameters />");
            this.AddJob(new DelineationParameters());

            // The two answers handle the two expected dialogs in order. The second takes the third
            // backslash-separated segment of the message and checks that it contains the file
            // name.
            string output = this.Run(
                PanelDriver.MessageBox(text => Assert.Equal("This job is not supported by this batch executer", text)),
                PanelDriver.MessageBox(text => Assert.Contains("missing.xml", text.Split('\\')[2])));

            Assert.Equal("DelineationEngine(DelineationParameters, False)\n", output);
            // The first four rows are expected to stay uncoloured, and the last two to end light
            // gray.
            Assert.Equal(new[] { false, false, false, false, true, true }, this.Greyed());
        }

        public void Dispose()
        {
            this._panel.Dispose();
            // The recursive delete also removes the files written by AddJob and AddFile.
            Directory.Delete(this._folder, true);
        }

        /// <summary>
        /// Builds a "layer" column plus double columns value1 to valueN-1, where N is the length of
        /// the first row. For example, rows of three items give value1 and value2. An empty rows
        /// array throws on rows[0].
        /// </summary>
        private static DataTable Table(string name, params object[][] rows)
        {
            var table = new DataTable(name);
            table.Columns.Add("layer", typeof(string));
            for (int i = 1; i < rows[0].Length; i++)
            {
                table.Columns.Add("value" + i, typeof(double));
            }

            foreach (object[] row in rows)
            {
                table.Rows.Add(row);
            }

            return table;
        }

        private void AddJob(object parameters, string selectionID = null)
        {
            // The file is named after the current row count, which AddFile and direct row adds
            // also raise. In the third test, the delineation job is written as 5.xml.
            string path = Path.Combine(this._folder, this._panel.Grid.RowCount + ".xml");
            using (var writer = new StreamWriter(path))
            {
                new XmlSerializer(parameters.GetType()).Serialize(writer, parameters);
            }

            this._panel.Grid.Rows.Add(path, selectionID);
        }

        private void AddFile(string name, string text)
        {
            File.WriteAllText(Path.Combine(this._folder, name), text);
            this._panel.Grid.Rows.Add(Path.Combine(this._folder, name));
        }

        private string Run(params Action<System.Windows.Forms.Form>[] answers)
        {
            TextWriter console = Console.Out;
            // With NewLine set to "\n", lines written by WriteLine end the same way as the
            // expected strings.
            var output = new StringWriter { NewLine = "\n" };
            Console.SetOut(output);
            try
            {
                this._panel.Click("btnBatchRun", answers);
            }
            finally
            {
                // Console.Out is restored in finally, so a failing click does not leave later
                // tests writing into this writer.
                Console.SetOut(console);
            }

            return output.ToString();
        }

        private List<bool> Greyed()
        {
            var greyed = new List<bool>();
            for (int i = 0; i < this._panel.Grid.RowCount; i++)
            {
                // A row counts as greyed only when its default back colour is exactly
                // Color.LightGray.
                greyed.Add(this._panel.Grid.Rows[i].DefaultCellStyle.BackColor == Color.LightGray);
            }

            return greyed;
        }
    }
}
