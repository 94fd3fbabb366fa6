/*
 * Tests of the grid's cell editors, each on one row added to a fresh panel and edited as a user
 * would: the cell is made current and editing begins. The configfile column edits through a
 * read-only text box and a "..." button whose file dialog fills the cell. The description column
 * is typed into the grid's editing control. The selectfile button opens a picker that lists the
 * SelectionID values of the host's m_Selection table.
 */
namespace LANNOLOR.Amelia.Tools.BatchManager.Tests
{
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using LANNOLOR.Amelia.DataModule.Interface.Services;
    using Xunit;

    public class CellEditorTests
    {
        [Fact]
        public void SettingsFileIsBrowsedAndDescriptionIsTyped()
        {
            string path = Path.GetTempFileName();
            using (var panel = new PanelDriver())
            {
                panel.Grid.Rows.Add();

                Button browse = Edit(panel, "configfile");
                // Exactly one visible, read-only text box is expected while the config file cell
                // is edited, so a path can only come in through the browse button.
                Assert.Single(Descendants(panel.Grid).OfType<TextBox>(), t => t.Visible && t.ReadOnly);
                // PerformClick blocks until the modal file dialog closes; the driver's timer
                // answers it with the temp path.
                PanelDriver.Answering(browse.PerformClick, PanelDriver.FileName(path));
                // The cell's value is read only after the current cell moves on, which ends the
                // edit.
                panel.Grid.CurrentCell = panel.Grid.Rows[0].Cells["description"];
                Assert.Equal(path, panel.Cell(0, "configfile"));

                // The description column shows no visible "..." button, so Edit gives null and the
                // text goes into the grid's own editing control.
                Assert.Null(Edit(panel, "description"));
                panel.Grid.EditingControl.Text = "typed";
                panel.Grid.CurrentCell = panel.Grid.Rows[0].Cells["configfile"];
                Assert.Equal("typed", panel.Cell(0, "description"));
                // Typing the description must leave the config file path that was browsed earlier
                // unchanged.
                Assert.Equal(path, panel.Cell(0, "configfile"));
            }

            File.Delete(path);
        }

        [Fact]
        public void SelectionIdIsPickedFromTheHostsSelections()
        {
            var project = new DataSet();
            DataTable selections = project.Tables.Add("m_Selection");
            selections.Columns.Add("SelectionID");
            selections.Rows.Add("S1");
            selections.Rows.Add("S2");
            using (var panel = new PanelDriver())
            {
                // The table container is registered only after the panel is built; the picker
                // reads m_Selection through it when the button is clicked.
                panel.WorkItem.Services.Add<IDataTableContainer>(new DataTableContainer(project));
                panel.Grid.Rows.Add();

                PanelDriver.Answering(
                    Edit(panel, "selectfile").PerformClick,
                    picker =>
                        {
                            ListBox ids = picker.Controls.OfType<ListBox>().Single();
                            // The picker lists the IDs in row order, S1 then S2.
                            Assert.Equal(new[] { "S1", "S2" }, ids.Items.Cast<string>());
                            ids.SelectedItem = "S2";
                            // The accept button carries DialogResult.OK, so the picker's
                            // SelectedID is "S2", and that value lands in the cell.
                            picker.AcceptButton.PerformClick();
                        });

                Assert.Equal("S2", panel.Cell(0, "selectfile"));
            }
        }

        /// <summary>
        /// Starts editing the cell of row 0 as a user does, and gives the browse button that shows, or null.
        /// </summary>
        private static Button Edit(PanelDriver panel, string column)
        {
            panel.Grid.CurrentCell = panel.Grid.Rows[0].Cells[column];
            panel.Grid.BeginEdit(true);
            // SingleOrDefault gives null when no "..." button is visible and throws if more than
            // one is.
            return Descendants(panel.Grid).OfType<Button>().SingleOrDefault(b => b.Visible && b.Text == "...");
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Depth first: each child comes just before its own descendants, so controls nested in
            // the editing panel are found too.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }
    }
}
