// Stand-in for the host application's data module and its ID picker, which are not to be had here.
// The host's tables come from a DataSet that the host (the stand-in shell, or a test) fills.
namespace LANNOLOR.Amelia.DataModule.Interface.Services
{
    using System.Data;

    /// <summary>
    /// One of the host's tables.
    /// </summary>
    public interface IMUTable
    {
        DataTable Table { get; }
    }

    public interface IDataTableContainer
    {
        IMUTable this[string tableName] { get; }
    }

    /// <summary>
    /// Gives the tables of a DataSet as IMUTables.
    /// </summary>
    public class DataTableContainer : IDataTableContainer
    {
        private readonly DataSet _dataSet;

        public DataTableContainer(DataSet dataSet)
        {
            this._dataSet = dataSet;
        }

        public IMUTable this[string tableName]
        {
            get { return new MUTable(this._dataSet.Tables[tableName]); }
        }

        private class MUTable : IMUTable
        {
            public MUTable(DataTable table)
            {
                this.Table = table;
            }

            public DataTable Table { get; private set; }
        }
    }
}

namespace LANNOLOR.Amelia.DbEditorCommon.Forms
{
    using System.Data;
    using System.Windows.Forms;
    using LANNOLOR.Amelia.DataModule.Interface.Services;

    /// <summary>
    /// A dialog that lists the idColumn values of the table's rows; SelectedID is the one picked with
    /// OK, or null.
    /// </summary>
    public class IDSelectionForm : Form
    {
        private readonly ListBox _ids = new ListBox { Dock = DockStyle.Fill };

        public IDSelectionForm(IMUTable table, string idColumn)
        {
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Text = idColumn;
            this.AcceptButton = ok;
            this.Controls.Add(this._ids);
            this.Controls.Add(ok);
            foreach (DataRow row in table.Table.Rows)
            {
                this._ids.Items.Add(row[idColumn].ToString());
            }
        }

        public string SelectedID
        {
            get { return this.DialogResult == DialogResult.OK ? this._ids.SelectedItem as string : null; }
        }
    }
}
