/*
 * Lets the user edit, save, load and run a list of batch jobs. Each grid row holds a settings file
 * path, an optional selection ID and a description. Save and Load write the rows and the
 * result-selection options to a file and read them back through XmlSerializer as a BatchConfig.
 * Editing a path or ID cell replaces the grid's editing control with a read-only text box and a
 * browse button, and a change to that text box writes the value back into the cell. Run walks the
 * rows in order, uses an early node name of each settings file to choose a parameter type, and
 * passes the loaded parameters to the matching engine or workspace service. The presenter must be
 * injected through Presenter before the control loads, because OnLoad, the selection dialog and
 * the jobs all use it.
 */
namespace LANNOLOR.Amelia.Tools.BatchManager
{
	using LANNOLOR.Amelia.DbEditorCommon.Forms;
    using LANNOLOR.Amelia.DataModule.Interface.Services;
    using LANNOLOR.Amelia.Tools.CatchmentUI;
    using LANNOLOR.Amelia.Tools.DelineationEngine;
    using LANNOLOR.Amelia.Tools.InterpolationEngine;
    using LANNOLOR.Amelia.Tools.Interface.Services;
    using LANNOLOR.Amelia.Tools.SimplificationEngine;
    using LANNOLOR.Amelia.Tools.ToolCommon;
    using Microsoft.Practices.CompositeUI.SmartParts;
    using Microsoft.Practices.ObjectBuilder;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Smart part view for the batch manager; the presenter supplies its smart-part info and
    /// workspace services.
    /// </summary>
    [SmartPart]
    public class BatchManagerForm : UserControl, IBatchManagerView, ISmartPartInfoProvider
    {
        #region Private Fields

        /// <summary>
        /// The grid's own editing control, captured on the first edit so it can be put back into
        /// the editing panel when the description column is edited after a file column.
        /// </summary>
        private Control _originalEditControl;
        /// <summary>
        /// Read-only text box shown while a file or selection cell is edited; the browse handlers
        /// set its text, and its TextChanged handler copies that text into the current cell.
        /// </summary>
        private TextBox _txtCellEdit;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Runs InitializeComponent first, so the resource strings below replace the designer's
        /// fixed English texts on buttons, label and column headers.
        /// </summary>
        public BatchManagerForm()
        {
            this.InitializeComponent();
            this.btnBatchSave.Text = Properties.Resources.BatchManagerForm_Save;
            this.chkCreateResultSelection.Text = Properties.Resources.BatchManagerForm_Create_result_selection;
            this.lblBatchRun.Text = Properties.Resources.BatchManagerForm_Batch_Run;
            this.btnBatchLoad.Text = Properties.Resources.BatchManagerForm_Load;
            this.btnBatchRun.Text = Properties.Resources.BatchManagerForm_Run;
            this.configfile.HeaderText = Properties.Resources.BatchManagerForm_Configuration_File;
            this.selectfile.HeaderText = Properties.Resources.BatchManagerForm_Selection_File;
            this.description.HeaderText = Properties.Resources.BatchManagerForm_Description;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Setter-only injection point; it also hands this view to the presenter, so both sides are
        /// linked before OnLoad runs.
        /// </summary>
        [CreateNew]
        public BatchManagerPresenter Presenter
        {
            set
            {
                this._presenter = value;
                this._presenter.View = this;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Delegates entirely to the presenter, so the presenter must be injected before the
        /// workspace asks for the info.
        /// </summary>
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            return this._presenter.GetSmartPartInfo(smartPartInfoType);
        }

        #endregion

        #region Methods

        /// <summary>
        /// The presenter is told the view is ready and then started, both before base.OnLoad, so
        /// Load event handlers see a started presenter.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this._presenter.OnViewReady();
            this._presenter.Startup();
            base.OnLoad(e);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces the grid rows and the result-selection options with the content of a saved
        /// batch file chosen by the user.
        /// </summary>
        private void btnBatchLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog openfile = new OpenFileDialog();
            // The filter is only set when the resource string exists; otherwise the dialog shows
            // no filter.
            if (Properties.Resources.BatchManagerForm_btnBatchLoad_Click_Batch_files____batch____batch != null)
            {
                openfile.Filter = Properties.Resources.BatchManagerForm_btnBatchLoad_Click_Batch_files____batch____batch;
            }

            openfile.FilterIndex = 1;
            openfile.RestoreDirectory = false;
            if (openfile.ShowDialog() == DialogResult.OK)
            {
                string currentpath = openfile.FileName;

                // The reader is opened before the try, so a failure to open the file leaves the
                // cursor unchanged. Deserialize errors are shown in an error box and keep the
                // current rows; the finally block still closes the reader and restores the cursor.
                TextReader textReader = new StreamReader(currentpath, Encoding.UTF8);

                try
                {
                    this.Cursor = Cursors.WaitCursor;

                    XmlSerializer deSerializer = new XmlSerializer(typeof(BatchConfig));

                    // The "as" cast yields null for a document of another type, which leaves the
                    // grid and options untouched.
                    BatchConfig config = deSerializer.Deserialize(textReader) as BatchConfig;

                    if (config != null)
                    {
                        // Rows are cleared only after a successful read, so a broken file keeps
                        // the current list.
                        this.dataGridView1.Rows.Clear();

                        // Each stored row becomes a new grid row with its three cells filled in
                        // file order, so run order matches the saved order.
                        foreach (BatchRow row in config.BatchRows)
                        {
                            int rowIndex = this.dataGridView1.Rows.Add();
                            DataGridViewRow dataRow = this.dataGridView1.Rows[rowIndex];
                            dataRow.Cells["configfile"].Value = row.ConfigFile;
                            dataRow.Cells["selectfile"].Value = row.SelectionFile;
                            dataRow.Cells["description"].Value = row.Description;
                        }

                        // Setting Checked also raises CheckedChanged, which enables or disables
                        // the result-selection text box.
                        this.chkCreateResultSelection.Checked = config.ResultSelection;
                        this.txtBatchResultSelection.Text = config.ResultSelectionText;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        ex.Message, Properties.Resources.BatchManagerForm_btnBatchSave_Click_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // A failure while closing is only traced, so the cursor is still reset below.
                    try
                    {
                        textReader.Close();
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.Message);    
                    }

                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Writes the grid rows and result-selection options to a file chosen by the user,
        /// overwriting any file already there.
        /// </summary>
        private void btnBatchSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog savefile = new SaveFileDialog
                   {
                       Filter = Properties.Resources.BatchManagerForm_btnBatchLoad_Click_Batch_files____batch____batch,
                       FilterIndex = 1, 
                       RestoreDirectory = true
                   };

            if (savefile.ShowDialog() == DialogResult.OK)
            {
                string currentpath = savefile.FileName;
                // The writer is created before the try with append set to false, so an existing
                // file is truncated even if serialization later fails.
                TextWriter textWriter = new StreamWriter(currentpath, false, Encoding.UTF8);

                try
                {
                    // Write the serialized XML to the file.
                    XmlSerializer serializer = new XmlSerializer(typeof(BatchConfig));

                    BatchConfig config = new BatchConfig();

                    foreach (DataGridViewRow row in this.dataGridView1.Rows)
                    {
                        // A row is skipped only when all three cells are null; a row with just a
                        // description is still saved.
                        if ((row.Cells["configfile"].Value != null) || (row.Cells["selectfile"].Value != null)

                            ||

                            (row.Cells["description"].Value != null))
                        {
                            // The "as string" casts turn any non-string cell value into null in
                            // the saved row.
                            BatchRow batchrow = new BatchRow
                                                    {
                                                        ConfigFile = row.Cells["configfile"].Value as string, 
                                                        SelectionFile = row.Cells["selectfile"].Value as string, 
                                                        Description = row.Cells["description"].Value as string
                                                    };

                            config.BatchRows.Add(batchrow);
                        }
                    }

                    config.ResultSelection = this.chkCreateResultSelection.Checked;
                    config.ResultSelectionText = this.txtBatchResultSelection.Text;

                    // The wait cursor is shown only for the serialize step itself.
                    this.Cursor = Cursors.WaitCursor;

                    serializer.Serialize(textWriter, config);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(

                        ex.Message, Properties.Resources.BatchManagerForm_btnBatchSave_Click_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // The nested finally restores the cursor even if closing the writer throws;
                    // that exception is not caught here.
                    try
                    {
                        textWriter.Close();
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one empty row just below the current row, or at the end when there is no current
        /// row or it is the new-row placeholder.
        /// </summary>
        private void btnInsert_Click(object sender, EventArgs e)
        {
            int index;
            if (this.dataGridView1.CurrentRow != null && !this.dataGridView1.CurrentRow.IsNewRow)
            {
                // Example: with rows 0 to 4 and row 2 current, the new row goes in at index 3.
                index = this.dataGridView1.CurrentRow.Index + 1;
            }
            else
            {
                index = this.dataGridView1.RowCount;
            }

            // With an empty grid the insert goes at index 0; otherwise it only happens when the
            // row just above the insert point is not the placeholder row.
            if ((this.dataGridView1.RowCount == 0)

                || (index > 0 && !this.dataGridView1.Rows[index - 1].IsNewRow))
            {
                this.dataGridView1.Rows.Insert(index, 1);
            }
        }

        /// <summary>
        /// Removes only the current row, and never the new-row placeholder.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (this.dataGridView1.CurrentRow != null && !this.dataGridView1.CurrentRow.IsNewRow)
            {
                this.dataGridView1.Rows.Remove(this.dataGridView1.CurrentRow);
            }
        }

        /// <summary>
        /// Moves the current row's values up by one and keeps the selection on them by moving the
        /// current cell to the first cell of the row above.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            if (this.dataGridView1.CurrentRow != null)
            {
                int index = this.dataGridView1.CurrentRow.Index;
                if (index > 0)
                {
                    this.SwitchRows(index, index - 1);
                    this.dataGridView1.CurrentCell = this.dataGridView1.Rows[index - 1].Cells[0];
                }
            }
        }

        /// <summary>
        /// Moves the current row's values down by one; the last row, index RowCount - 1, cannot
        /// move.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            if (this.dataGridView1.CurrentRow != null)
            {
                int index = this.dataGridView1.CurrentRow.Index;
                // Example: with 4 rows, rows 0 to 2 can move down and row 3 cannot.
                if (index < this.dataGridView1.RowCount - 1)
                {
                    this.SwitchRows(index, index + 1);
                    this.dataGridView1.CurrentCell = this.dataGridView1.Rows[index + 1].Cells[0];
                }
            }
        }

        /// <summary>
        /// Swaps the three cell values of two rows instead of moving row objects, so row styles
        /// such as the grey run marker stay with their grid position.
        /// </summary>
        private void SwitchRows(int row1, int row2)
        {
            // The values of the first row are saved before they are overwritten, then written into
            // the second row.
            object config = this.dataGridView1.Rows[row1].Cells["configfile"].Value;
            object select = this.dataGridView1.Rows[row1].Cells["selectfile"].Value;
            object desc = this.dataGridView1.Rows[row1].Cells["description"].Value;

            this.dataGridView1.Rows[row1].Cells["configfile"].Value =

                this.dataGridView1.Rows[row2].Cells["configfile"].Value;

            this.dataGridView1.Rows[row1].Cells["selectfile"].Value =

                this.dataGridView1.Rows[row2].Cells["selectfile"].Value;

            this.dataGridView1.Rows[row1].Cells["description"].Value =

                this.dataGridView1.Rows[row2].Cells["description"].Value;

            this.dataGridView1.Rows[row2].Cells["configfile"].Value = config;
            this.dataGridView1.Rows[row2].Cells["selectfile"].Value = select;
            this.dataGridView1.Rows[row2].Cells["description"].Value = desc;
        }

        /// <summary>
        /// Each time a cell goes into edit mode, shows a path or ID editor with a browse button for
        /// the file columns, or the normal text editor for the description column.
        /// </summary>
        private void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Only the first editing control is kept, so later edits always restore that same
            // instance.
            if (this._originalEditControl == null)
            {
                this._originalEditControl = this.dataGridView1.EditingControl;
            }

            if (this.dataGridView1.CurrentCell.OwningColumn.Name != "description")
            {
                // Mono's grid has no editing panel; its editing control then holds the new controls.
                Control parentControl = e.Control.Parent == this.dataGridView1 ? e.Control : e.Control.Parent as Panel;
                // If the editing control's parent is neither the grid nor a Panel, nothing is
                // replaced and the normal editor stays.
                if (parentControl != null)
                {
                    // The host is emptied before the text box and button are added, so repeated
                    // edits do not pile up controls.
                    parentControl.Controls.Clear();
                    Button browseButton = new Button();
                    this._txtCellEdit = new TextBox { ReadOnly = true };
                    // A null cell leaves the text box empty; any other value is shown through
                    // ToString.
                    if (this.dataGridView1.CurrentCell.Value != null)
                    {
                        this._txtCellEdit.Text = this.dataGridView1.CurrentCell.Value.ToString();
                    }

                    // The handler is attached after the initial text is set, so showing the editor
                    // does not write back into the cell.
                    this._txtCellEdit.TextChanged += this.txtbox_TextChanged;
                    this._txtCellEdit.Dock = DockStyle.Fill;
                    browseButton.Dock = DockStyle.Right;
                    browseButton.TextAlign = ContentAlignment.MiddleCenter;
                    browseButton.Text = Properties.Resources.BatchManagerForm_dataGridView1_EditingControlShowing____;
                    browseButton.Width = 25;
                    // The text box is one pixel narrower than the column minus the 25-pixel
                    // button, leaving room for the button on the right.
                    this._txtCellEdit.Width = this.dataGridView1.Columns[this.dataGridView1.CurrentCell.ColumnIndex].Width - 26;
                    // Only the configuration and selection columns get a browse action; any other
                    // column gets a button with no handler.
                    if (this.dataGridView1.CurrentCell.OwningColumn.Name == "configfile")
                    {
                        browseButton.Click += this.configfileBtn_Click;
                    }
                    else if (this.dataGridView1.CurrentCell.OwningColumn.Name == "selectfile")
                    {
                        browseButton.Click += this.selectfileBtn_Click;
                    }

                    parentControl.Controls.Add(browseButton);
                    parentControl.Controls.Add(this._txtCellEdit);
                }
            }
            else if (e.Control.Parent == this.dataGridView1)
            {
                // Without an editing panel only the text box and button of a file column are removed.
                e.Control.Controls.Clear();
            }
            else
            {
                // For the description column the original editor is restored into the editing
                // panel, filling it again in place of the file controls.
                this.dataGridView1.EditingPanel.Controls.Clear();
                this._originalEditControl.Dock = DockStyle.Fill;
                this.dataGridView1.EditingPanel.Controls.Add(this._originalEditControl);
            }
        }

        /// <summary>
        /// Writes the text of the browse text box into the current cell even though that text box
        /// is not the grid's real editing control.
        /// </summary>
        private void txtbox_TextChanged(object sender, EventArgs e)
        {
            DataGridViewEditMode mode = this.dataGridView1.EditMode;
            // Edit mode is switched to programmatic so BeginEdit works whatever mode the grid has;
            // the saved mode is restored at the end.
            this.dataGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dataGridView1.BeginEdit(true);

            this.dataGridView1.CurrentCell.Value = ((TextBox)sender).Text;
            // Mono's EndEdit writes the editing control's text into the cell, so it gets the value too.
            this.dataGridView1.EditingControl.Text = ((TextBox)sender).Text;

            // EndEdit followed by CommitEdit stores the value in the cell and leaves edit mode, so
            // the next edit starts afresh.
            this.dataGridView1.EndEdit();
            this.dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);

            this.dataGridView1.EditMode = mode;
        }

        /// <summary>
        /// Lets the user pick a settings file; setting the text box text writes the path into the
        /// cell through txtbox_TextChanged.
        /// </summary>
        private void configfileBtn_Click(object sender, EventArgs e)
        {
            // Create the openfile dialog object
            OpenFileDialog openfile = new OpenFileDialog();

            // Set a name filter to do so
            openfile.Filter = Properties.Resources.BatchManagerForm_configfileBtn_Click_XML_files____xml____xml;

            // Set to first filterindex
            openfile.FilterIndex = 1;

            // Do not restore Dir
            openfile.RestoreDirectory = false;

            // Activate the dialog return value for new file name
            if (openfile.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // A cancelled dialog leaves the cell unchanged; exceptions raised while
                    // writing into the cell are only traced.
                    this._txtCellEdit.Text = openfile.FileName;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Lets the user pick a selection from the "m_Selection" table of the data-table service,
        /// listed by its "SelectionID" column.
        /// </summary>
        private void selectfileBtn_Click(object sender, EventArgs e)
        {
            IMUTable selectionTable = this._presenter.WorkItem.Services.Get<IDataTableContainer>()["m_Selection"];
            using (var selectionSelect = new IDSelectionForm(selectionTable, "SelectionID"))
            {
                selectionSelect.ShowDialog(this);
                // The text is set from SelectedID after the dialog closes, whichever way it was
                // closed, and the change handler writes it into the cell.
                this._txtCellEdit.Text = selectionSelect.SelectedID;
            }
        }

        /// <summary>
        /// Runs every row in grid order; an exception in one row is collected and the next row
        /// still runs.
        /// </summary>
        private void btnBatchRun_Click(object sender, EventArgs e)
        {
            string errorText = "";

            // Run Batch:
            foreach (DataGridViewRow row in this.dataGridView1.Rows)
            {
                // Moving the current cell to the row being run shows the user which job is in
                // progress.
                this.dataGridView1.CurrentCell = row.Cells[0];

                string configFile = row.Cells["configfile"].Value as string;
                // Rows without a settings path are skipped silently, neither marked nor reported.
                if (!string.IsNullOrEmpty(configFile))
                {
                    try
                    {
                        // read job:

                        if (File.Exists(configFile))
                        {
                            // A leading ".\" is removed to make the path relative to the working
                            // directory; later segments such as "..\" stay as they are.
                            if (configFile.StartsWith(@".\"))
                            {
                                configFile = configFile.Substring(2);
                            }

                            string batchType = "";
                            // The job type comes from the name of the third node read. With
                            // default reader settings a declaration, then a line break, then the
                            // root element give that root element's name.
                            using (XmlReader reader = XmlReader.Create(configFile))
                            {
                                reader.Read();
                                reader.Read();
                                reader.Read();
                                batchType = reader.Name;
                            }

                            // The row's selection ID, if any, becomes the area of a simplification job.
                            string selectionID = row.Cells["selectfile"].Value as string;
                            SimplificationParameter newSimplificationParam = null;
                            // Without a selection ID, a simplification job keeps the area stored
                            // in its settings file; the parameter is built for every row but only
                            // that job reads it.
                            if (!string.IsNullOrEmpty(selectionID))
                            {
                                newSimplificationParam = new SimplificationParameter();
                                newSimplificationParam.SelectionID = selectionID;
                                // Area type 5 goes with the selection ID set just above.
                                newSimplificationParam.areatype = 5;
                            }

                            switch (batchType)
                            {
                                case "SimplificationParameters":
                                    {
                                        var param =

                                            (SimplificationParameters)

                                            ParameterUtil.loadUserConfig(new SimplificationParameters(), configFile);

                                        // A selection ID given in the row replaces the stored
                                        // area; otherwise the loaded area is kept.
                                        param.Area = newSimplificationParam ?? param.Area;

                                        new LANNOLOR.Amelia.Tools.SimplificationEngine.SimplificationEngine(this._presenter.WorkItem, param, false);
                                        break;
                                    }

                                case "ConnectionParameters":
                                    {
                                        var param =

                                            (ConnectionParameters)

                                            ParameterUtil.loadUserConfig(new ConnectionParameters(), configFile);

                                        IGeocoding geo = this._presenter.WorkItem.Services.Get<IGeocoding>();
                                        // The network type, distances, connection type and item
                                        // string all come straight from the loaded settings; the
                                        // row's selection ID is not used.
                                        geo.geocode(

                                            this._presenter.WorkItem, param.netWorkType, param.maxDistance, param.ConnectionType, param.maxDiameter, param.itemString);

                                        break;
                                    }

                                case "ProcessingParameters":
                                    {
                                        var param =

                                            (ProcessingParameters)

                                            ParameterUtil.loadUserConfig(new ProcessingParameters(), configFile);

                                        ICatchmentProcessing proc = this._presenter.WorkItem.Services.Get<ICatchmentProcessing>();

                                        // hydrology
                                        if (param.indcludeHydro && param.modelType == 0)
                                        {
                                            // Hydrology runs only when it is included and the
                                            // model type is 0; imperviousness is handled below
                                            // either way.
                                            proc.CalculateMOUSEHydrology(

                                                this._presenter.WorkItem, param.meanVelocity, param.iniLoss, param.reducFactor, param.fixedCurve, param.timeCurve);
                                        }

                                        // imperviousness
                                        // check that imperviousness processing is requested
                                        if (!param.includeImpervious)
                                        {
                                            // Leaving the switch here still marks the row as run.
                                            break;
                                        }

                                        // check that fixed value is requested
                                        if (param.fixedImpervious)
                                        {
                                            // A fixed value skips all the zone and component
                                            // tables below.
                                            proc.UpdateImpTable(this._presenter.WorkItem, param.FixedValue, 0);
                                            break;
                                        }

                                        // read zone resolution
                                        Dictionary<string, double> zoneDict = new Dictionary<string, double>();
                                        Dictionary<string, List<double>> componentDict = null;
                                        // Zone i takes its value from column 1 of row i of the
                                        // layer values table; a duplicate layer name makes
                                        // Dictionary.Add throw, which fails the row.
                                        for (int i = 0; i < param.selectedLayers.Count; i++)
                                        {
                                            zoneDict.Add(param.selectedLayers[i], Convert.ToDouble(param.layerValues.Rows[i][1]));
                                        }

                                        // read imperviousness function
                                        if (param.selectedComponents.Count > 0)
                                        {
                                            // With no components the dictionary stays null and is
                                            // passed as null to the service.
                                            componentDict = new Dictionary<string, List<double>>();
                                        }

                                        for (int j = 0; j < param.selectedComponents.Count; j++)
                                        {
                                            List<double> curvedValues = new List<double>();
                                            for (int i = 0; i < param.selectedLayers.Count; i++)
                                            {
                                                // Component j takes column j + 1 of the table, one
                                                // value per layer. Example: layers A, B and one
                                                // component C give C = [ADValues[0][1],
                                                // ADValues[1][1]].
                                                curvedValues.Add(Convert.ToDouble(param.ADValues.Rows[i][j + 1]));
                                            }

                                            componentDict.Add(param.selectedComponents[j], curvedValues);
                                        }

                                        // imperviousness
                                        if (zoneDict.Count == 0)
                                        {
                                            proc.UpdateImpTable(this._presenter.WorkItem, 0, 0);
                                        }
                                        else
                                        {
                                            proc.Imperviousnes(this._presenter.WorkItem, zoneDict, componentDict);
                                        }

                                        break;
                                    }

                                case "InterpolationToolParameters":
                                    {
                                        var param =

                                            (InterpolationToolParameters)

                                            ParameterUtil.loadUserConfig(new InterpolationToolParameters(), configFile);

                                        // Interpolation ignores the row's selection ID; only the
                                        // settings file is used.
                                        new LANNOLOR.Amelia.Tools.InterpolationEngine.InterpolationEngine(this._presenter.WorkItem, param, false);
                                        break;
                                    }

                                case "DelineationParameters":
                                    {
                                        var param =

                                            (DelineationParameters)

                                            ParameterUtil.loadUserConfig(new DelineationParameters(), configFile);

                                        new LANNOLOR.Amelia.Tools.DelineationEngine.DelineationEngine(this._presenter.WorkItem, param, false);
                                        break;
                                    }

                                default:
                                    {
                                        // An unknown job type gives a warning but no exception, so
                                        // the row is still marked grey as run.
                                        MessageBox.Show(

                                            "This job is not supported by this batch executer",

                                            Application.ProductName, 
                                            MessageBoxButtons.OK, 
                                            MessageBoxIcon.Warning);

                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // A missing settings file is an error of this row; it stays unmarked.
                            throw new FileNotFoundException(string.Format("Could not find file '{0}'.", configFile), configFile);
                        }

                        // Grey marks a row reached without an exception.
                        row.DefaultCellStyle.BackColor = Color.LightGray;
                    }
                    catch (Exception ex)
                    {
                        // Messages are joined with a single backslash after each one, shown
                        // together once all rows have run.
                        errorText += ex.Message;
                        errorText += "\\";
                    }
                }
            }

            // Pending paint messages are handled so the grey rows appear before the error box
            // blocks the UI.
            Application.DoEvents();
            if (errorText.Length > 0)
            {
                MessageBox.Show(errorText, Properties.Resources.BatchManagerForm_btnBatchRun_Click_error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The result-selection text box is enabled only while the box is checked; both start
        /// hidden in the designer.
        /// </summary>
        private void chkCreateResultSelection_CheckedChanged(object sender, EventArgs e)
        {
            this.txtBatchResultSelection.Enabled = this.chkCreateResultSelection.Checked;         
        }

        #endregion

        /// <summary>
        ///   Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"> true if managed resources should be disposed; otherwise, false. </param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is disposed here; the grid and other
            // controls are released by the base class.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///   Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnInsert = new System.Windows.Forms.Button();
            this.btnBatchSave = new System.Windows.Forms.Button();
            this.grpBatchRows = new System.Windows.Forms.GroupBox();
            this.btnDelete = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.configfile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.selectfile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.txtBatchResultSelection = new System.Windows.Forms.TextBox();
            this.chkCreateResultSelection = new System.Windows.Forms.CheckBox();
            this.lblBatchRun = new System.Windows.Forms.Label();
            this.btnBatchLoad = new System.Windows.Forms.Button();
            this.btnBatchRun = new System.Windows.Forms.Button();
            this.grpBatchRows.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnDown
            // 
            this.btnDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnDown.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonFace;
            this.btnDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDown.Image = global::LANNOLOR.Amelia.Tools.BatchManager.Properties.Resources.dn_10x10;
            this.btnDown.Location = new System.Drawing.Point(462, 110);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(27, 22);
            this.btnDown.TabIndex = 8;
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnUp.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonFace;
            this.btnUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUp.Image = global::LANNOLOR.Amelia.Tools.BatchManager.Properties.Resources.up_10x10;
            this.btnUp.Location = new System.Drawing.Point(462, 81);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(27, 22);
            this.btnUp.TabIndex = 7;
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnInsert
            // 
            this.btnInsert.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnInsert.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonFace;
            this.btnInsert.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnInsert.Image = global::LANNOLOR.Amelia.Tools.BatchManager.Properties.Resources.page_white;
            this.btnInsert.Location = new System.Drawing.Point(462, 23);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new System.Drawing.Size(27, 22);
            this.btnInsert.TabIndex = 6;
            this.btnInsert.UseVisualStyleBackColor = true;
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // btnBatchSave
            // 
            this.btnBatchSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBatchSave.Location = new System.Drawing.Point(99, 287);
            this.btnBatchSave.Name = "btnBatchSave";
            this.btnBatchSave.Size = new System.Drawing.Size(66, 24);
            this.btnBatchSave.TabIndex = 20;
            this.btnBatchSave.Text = "Save";
            this.btnBatchSave.UseVisualStyleBackColor = true;
            this.btnBatchSave.Click += new System.EventHandler(this.btnBatchSave_Click);
            // 
            // grpBatchRows
            // 
            this.grpBatchRows.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpBatchRows.Controls.Add(this.btnDown);
            this.grpBatchRows.Controls.Add(this.btnUp);
            this.grpBatchRows.Controls.Add(this.btnInsert);
            this.grpBatchRows.Controls.Add(this.btnDelete);
            this.grpBatchRows.Controls.Add(this.dataGridView1);
            this.grpBatchRows.Controls.Add(this.txtBatchResultSelection);
            this.grpBatchRows.Controls.Add(this.chkCreateResultSelection);
            this.grpBatchRows.Location = new System.Drawing.Point(31, 60);
            this.grpBatchRows.Name = "grpBatchRows";
            this.grpBatchRows.Size = new System.Drawing.Size(494, 221);
            this.grpBatchRows.TabIndex = 22;
            this.grpBatchRows.TabStop = false;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnDelete.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonFace;
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Image = global::LANNOLOR.Amelia.Tools.BatchManager.Properties.Resources.cross;
            this.btnDelete.Location = new System.Drawing.Point(462, 52);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(27, 22);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.configfile,
            this.selectfile,
            this.description});
            this.dataGridView1.Cursor = System.Windows.Forms.Cursors.Default;
            this.dataGridView1.Location = new System.Drawing.Point(6, 19);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(440, 151);
            this.dataGridView1.TabIndex = 4;
            this.dataGridView1.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView1_EditingControlShowing);
            // 
            // configfile
            // 
            this.configfile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.configfile.FillWeight = 20F;
            this.configfile.HeaderText = "Configuration File";
            this.configfile.MinimumWidth = 150;
            this.configfile.Name = "configfile";
            this.configfile.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.configfile.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // selectfile
            // 
            this.selectfile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.selectfile.FillWeight = 40F;
            this.selectfile.HeaderText = "Selection ID";
            this.selectfile.MinimumWidth = 120;
            this.selectfile.Name = "selectfile";
            this.selectfile.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // description
            // 
            this.description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.description.FillWeight = 40F;
            this.description.HeaderText = "Description";
            this.description.MinimumWidth = 120;
            this.description.Name = "description";
            this.description.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // txtBatchResultSelection
            // 
            this.txtBatchResultSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBatchResultSelection.Enabled = false;
            this.txtBatchResultSelection.Location = new System.Drawing.Point(228, 184);
            this.txtBatchResultSelection.Name = "txtBatchResultSelection";
            this.txtBatchResultSelection.Size = new System.Drawing.Size(218, 20);
            this.txtBatchResultSelection.TabIndex = 1;
            this.txtBatchResultSelection.Visible = false;
            // 
            // chkCreateResultSelection
            // 
            this.chkCreateResultSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkCreateResultSelection.AutoSize = true;
            this.chkCreateResultSelection.Location = new System.Drawing.Point(12, 184);
            this.chkCreateResultSelection.Name = "chkCreateResultSelection";
            this.chkCreateResultSelection.Size = new System.Drawing.Size(130, 17);
            this.chkCreateResultSelection.TabIndex = 0;
            this.chkCreateResultSelection.Text = "Create result selection";
            this.chkCreateResultSelection.UseVisualStyleBackColor = true;
            this.chkCreateResultSelection.Visible = false;
            this.chkCreateResultSelection.CheckedChanged += new System.EventHandler(this.chkCreateResultSelection_CheckedChanged);
            // 
            // lblBatchRun
            // 
            this.lblBatchRun.BackColor = System.Drawing.SystemColors.Control;
            this.lblBatchRun.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBatchRun.Location = new System.Drawing.Point(29, 12);
            this.lblBatchRun.Name = "lblBatchRun";
            this.lblBatchRun.Size = new System.Drawing.Size(469, 38);
            this.lblBatchRun.TabIndex = 21;
            this.lblBatchRun.Text = "Batch Run";
            this.lblBatchRun.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnBatchLoad
            // 
            this.btnBatchLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBatchLoad.Location = new System.Drawing.Point(31, 287);
            this.btnBatchLoad.Name = "btnBatchLoad";
            this.btnBatchLoad.Size = new System.Drawing.Size(62, 24);
            this.btnBatchLoad.TabIndex = 19;
            this.btnBatchLoad.Text = "Load";
            this.btnBatchLoad.UseVisualStyleBackColor = true;
            this.btnBatchLoad.Click += new System.EventHandler(this.btnBatchLoad_Click);
            // 
            // btnBatchRun
            // 
            this.btnBatchRun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBatchRun.Location = new System.Drawing.Point(171, 287);
            this.btnBatchRun.Name = "btnBatchRun";
            this.btnBatchRun.Size = new System.Drawing.Size(66, 24);
            this.btnBatchRun.TabIndex = 23;
            this.btnBatchRun.Text = "Run";
            this.btnBatchRun.UseVisualStyleBackColor = true;
            this.btnBatchRun.Click += new System.EventHandler(this.btnBatchRun_Click);
            // 
            // BatchManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnBatchRun);
            this.Controls.Add(this.btnBatchSave);
            this.Controls.Add(this.grpBatchRows);
            this.Controls.Add(this.lblBatchRun);
            this.Controls.Add(this.btnBatchLoad);
            this.Name = "BatchManagerForm";
            this.Size = new System.Drawing.Size(556, 360);
            this.grpBatchRows.ResumeLayout(false);
            this.grpBatchRows.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #region Fields

        /// <summary>
        /// Set only through the Presenter property; null until injection, so any handler that runs
        /// earlier would fail.
        /// </summary>
        private BatchManagerPresenter _presenter;
        private IContainer components;
        private Button btnDown;
        private Button btnUp;
        private Button btnInsert;
        private Button btnBatchSave;
        private GroupBox grpBatchRows;
        private Button btnDelete;
        /// <summary>
        /// Holds the batch rows; user row adding is off, so rows come only from Insert and Load.
        /// </summary>
        private DataGridView dataGridView1;
        private TextBox txtBatchResultSelection;
        private CheckBox chkCreateResultSelection;
        private Label lblBatchRun;
        private Button btnBatchLoad;
        private Button btnBatchRun;
        /// <summary>
        /// Column names "configfile", "selectfile" and "description" are the keys used by every
        /// cell lookup in this class.
        /// </summary>
        private DataGridViewTextBoxColumn configfile;
        private DataGridViewTextBoxColumn selectfile;
        private DataGridViewTextBoxColumn description;

        #endregion
    }
}
