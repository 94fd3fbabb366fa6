/*
 * Tests of the batch manager panel as a whole: how its module shows it, how the row buttons edit
 * the job list, saving and reloading a batch file, and the presenter's refresh and close. Each
 * test opens a fresh panel through PanelDriver and disposes its window at the end. Parallel runs
 * are turned off because PanelDriver answers modal windows by scanning Application.OpenForms,
 * which is shared by the whole process. With parallel runs, one test's dialog could be handed to
 * another test's answers.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LANNOLOR.Amelia.Tools.BatchManager.Tests
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using CABDevExpress.SmartPartInfos;
    using DevExpress.XtraBars.Docking;
    using LANNOLOR.Amelia.Infrastructure.Interface;
    using LANNOLOR.Amelia.Infrastructure.Interface.Enum;
    using LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service;
    using Xunit;

    public class PanelTests
    {
        [Fact]
        public void ModuleShowsThePanelFloatingAsBatchManager()
        {
            using (var panel = new PanelDriver())
            {
                Form window = panel.Form.FindForm();

                Assert.Equal("Batch manager", window.Text);
                Assert.Equal(new Point(100, 100), window.Location);
                Assert.Equal(new Size(600, 400), window.Size);
                Assert.True(window.Visible);
                Assert.Equal(DockingStyle.Float, ((DockManagerSmartPartInfo)panel.Form.GetSmartPartInfo(typeof(DockManagerSmartPartInfo))).Dock);
                // For any info type other than DockManagerSmartPartInfo, the form gives null.
                Assert.Null(panel.Form.GetSmartPartInfo(typeof(object)));
            }
        }

        [Fact]
        public void RowButtonsInsertDeleteAndMoveJobs()
        {
            using (var panel = new PanelDriver())
            {
                DataGridView grid = panel.Grid;
                for (int i = 0; i < 3; i++)
                {
                    panel.Click("btnInsert");
                    grid.Rows[grid.RowCount - 1].Cells["description"].Value = "job" + i;
                    // With no current cell, the next insert appends at the end, so the loop builds
                    // job0, job1, job2 in order.
                    grid.CurrentCell = null;
                }

                grid.CurrentCell = grid.Rows[0].Cells[0];
                // With row 0 current, the new blank row goes just below it: job0, null, job1,
                // job2.
                panel.Click("btnInsert");
                Assert.Equal(new object[] { "job0", null, "job1", "job2" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["description"].Value));

                grid.CurrentCell = grid.Rows[1].Cells[0];
                // Deleting the current row 1 removes the blank row and leaves three jobs.
                panel.Click("btnDelete");
                Assert.Equal(3, grid.RowCount);

                grid.Rows[1].Cells["configfile"].Value = "b.xml";
                grid.Rows[1].Cells["selectfile"].Value = "S2";
                // Row 0 is shaded before the move to show that styles stay with the row position
                // and are not moved along with the values.
                grid.Rows[0].DefaultCellStyle.BackColor = Color.LightGray;
                grid.CurrentCell = grid.Rows[1].Cells[0];
                // Up swaps the values of all three cells between rows 1 and 0. The current row
                // follows the moved job to index 0.
                panel.Click("btnUp");
                Assert.Equal(new object[] { "b.xml", "S2", "job1" }, new[] { panel.Cell(0, "configfile"), panel.Cell(0, "selectfile"), panel.Cell(0, "description") });
                Assert.Equal(new object[] { null, null, "job0" }, new[] { panel.Cell(1, "configfile"), panel.Cell(1, "selectfile"), panel.Cell(1, "description") });
                Assert.Equal(Color.LightGray, grid.Rows[0].DefaultCellStyle.BackColor);
                Assert.Equal(0, grid.CurrentRow.Index);

                // At the top row, Up changes nothing.
                panel.Click("btnUp");
                Assert.Equal("job1", panel.Cell(0, "description"));

                grid.CurrentCell = grid.Rows[1].Cells[0];
                // Row 1 (job0) moves down past job2, giving job1, job2, job0; a second Down on the
                // last row changes nothing.
                panel.Click("btnDown");
                Assert.Equal(new object[] { "job1", "job2", "job0" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["description"].Value));
                panel.Click("btnDown");
                Assert.Equal("job0", panel.Cell(2, "description"));
            }
        }

        [Fact]
        public void SaveThenLoadGivesTheJobsBack()
        {
            // A unique name in the temp folder; no file exists there until the panel saves.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".batch");
            try
            {
                using (var panel = new PanelDriver())
                {
                    panel.Grid.Rows.Add("a.xml", "S1", "first");
                    // A blank row between the two jobs. Three rows are saved but two come back, so
                    // the empty row is dropped.
                    panel.Grid.Rows.Add();
                    panel.Grid.Rows.Add(null, null, "last");
                    panel.Find<CheckBox>("chkCreateResultSelection").Checked = true;
                    // The result selection checkbox and name are saved with the jobs and checked
                    // again after the load.
                    panel.Find<TextBox>("txtBatchResultSelection").Text = "result";

                    panel.Click("btnBatchSave", PanelDriver.FileName(path));
                }

                using (var panel = new PanelDriver())
                {
                    // This row is present before the load and must be replaced, not kept, once the
                    // file is read.
                    panel.Grid.Rows.Add("old.xml", null, null);

                    panel.Click("btnBatchLoad", PanelDriver.FileName(path));

                    Assert.Equal(2, panel.Grid.RowCount);
                    Assert.Equal(new object[] { "a.xml", "S1", "first" }, new[] { panel.Cell(0, "configfile"), panel.Cell(0, "selectfile"), panel.Cell(0, "description") });
                    Assert.Equal(new object[] { null, null, "last" }, new[] { panel.Cell(1, "configfile"), panel.Cell(1, "selectfile"), panel.Cell(1, "description") });
                    Assert.True(panel.Find<CheckBox>("chkCreateResultSelection").Checked);
                    Assert.Equal("result", panel.Find<TextBox>("txtBatchResultSelection").Text);

                    File.WriteAllText(path, "not xml");
                    // A file that is not XML gives a message box mentioning XML. After the first
                    // answer, the driver expects exactly this second modal window.
                    panel.Click("btnBatchLoad", PanelDriver.FileName(path), PanelDriver.MessageBox(text => Assert.Contains("XML", text)));
                    // The failed load leaves the grid as it was, with a.xml still in row 0.
                    Assert.Equal("a.xml", panel.Cell(0, "configfile"));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PresenterRefreshesTheDatabaseAndClosesThePanel()
        {
            using (var panel = new PanelDriver())
            {
                // The presenter is read from the form's private _presenter field, since the form
                // does not expose it.
                var presenter = (BatchManagerPresenter)typeof(BatchManagerForm).GetField("_presenter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel.Form);
                DbChangeEventArgs fired = null;
                panel.WorkItem.EventTopics["DataBaseChanged"].AddSubscription((sender, e) => fired = (DbChangeEventArgs)e);

                presenter.Refresh();
                // With no IProjectFileOperations registered, Refresh fires nothing on the
                // DataBaseChanged topic.
                Assert.Null(fired);

                panel.WorkItem.Services.Add<IProjectFileOperations>(new ProjectFile());
                presenter.Refresh();
                Assert.Equal("Access", fired.DbType);
                // Once the project service is registered, Refresh fires the topic with the
                // project's DB type and ObjectsUpdated.
                Assert.Equal(InvokeReason.ObjectsUpdated, fired.Reason);

                Form window = panel.Form.FindForm();
                // Closing removes the part registered as "BatchManager" and hides the floating
                // window that held it.
                presenter.OnCloseView();
                Assert.Null(panel.WorkItem.SmartParts.Get("BatchManager"));
                Assert.False(window.Visible);
            }
        }

        private class ProjectFile : IProjectFileOperations
        {
            public ProjectRootNodeData ProjectRootNodeData
            {
                // Each read builds new project data with DBType "Access", which Refresh passes on
                // as the event's DbType.
                get { return new ProjectRootNodeData { ModuleData = new ModuleData { DBType = "Access" } }; }
            }
        }
    }
}
