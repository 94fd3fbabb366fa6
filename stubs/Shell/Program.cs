// Stand-in shell: it does the host application's part and no more. It creates the root work item,
// registers the host services that the panel uses, registers the floating dock workspace over its
// main window, loads the batch manager module and runs the Windows Forms message loop. Its one
// optional argument is the path of a project data file: a DataSet XML file whose m_Selection table
// holds the SelectionID values that the selection picker lists.
namespace Shell
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using CABDevExpress.Workspaces;
    using LANNOLOR.Amelia.DataModule.Interface.Services;
    using LANNOLOR.Amelia.Infrastructure.Interface.Constants;
    using LANNOLOR.Amelia.Tools.BatchManager;
    using LANNOLOR.Amelia.Tools.Interface.Services;
    using Microsoft.Practices.CompositeUI;

    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var project = new DataSet();
            if (args.Length > 0)
            {
                project.ReadXml(args[0]);
            }

            if (!project.Tables.Contains("m_Selection"))
            {
                project.Tables.Add("m_Selection").Columns.Add("SelectionID");
            }

            var mainWindow = new Form { Text = "Shell", Size = new System.Drawing.Size(800, 600) };
            var rootWorkItem = new WorkItem();
            rootWorkItem.Services.Add<IDataTableContainer>(new DataTableContainer(project));
            rootWorkItem.Services.Add<IGeocoding>(new GeocodingStandIn());
            rootWorkItem.Services.Add<ICatchmentProcessing>(new CatchmentProcessingStandIn());
            rootWorkItem.Workspaces.Add(new DockManagerWorkspace(mainWindow), WorkspaceNames.DockWorkspace);
            mainWindow.Load += (sender, e) => new BatchManagerModule(rootWorkItem).Load();
            Application.Run(mainWindow);
        }
    }
}
