// Stand-in for the host application's infrastructure assemblies (presenter base, database events,
// map view and project loader interfaces), which are not to be had here. The host hands in the
// services; this file holds only the types that the panel uses.
namespace LANNOLOR.Amelia.Infrastructure.Interface
{
    using System;
    using System.Windows.Forms;
    using LANNOLOR.Amelia.Infrastructure.Interface.Enum;
    using Microsoft.Practices.CompositeUI;

    public abstract class Presenter<TView>
    {
        public TView View { get; set; }

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public virtual void OnViewReady()
        {
        }

        public virtual void OnCloseView()
        {
        }

        /// <summary>
        /// Closes the window that holds the view, if any.
        /// </summary>
        protected void CloseView()
        {
            var view = this.View as Control;
            Form window = view == null ? null : view.FindForm();
            if (window != null)
            {
                window.Close();
            }
        }
    }

    public class DbChangeEventArgs : EventArgs
    {
        public DbChangeEventArgs(string dbType, InvokeReason reason)
        {
            this.DbType = dbType;
            this.Reason = reason;
        }

        public string DbType { get; private set; }

        public InvokeReason Reason { get; private set; }
    }
}

namespace LANNOLOR.Amelia.Infrastructure.Interface.Enum
{
    public enum InvokeReason
    {
        ObjectsUpdated
    }
}

namespace LANNOLOR.Amelia.MapView.Interface.Services
{
    public interface IMapViewAccessor
    {
    }
}

namespace LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service
{
    public interface IProjectFileOperations
    {
        ProjectRootNodeData ProjectRootNodeData { get; }
    }

    public class ProjectRootNodeData
    {
        public ModuleData ModuleData { get; set; }
    }

    public class ModuleData
    {
        public string DBType { get; set; }
    }
}

namespace LANNOLOR.Amelia.Infrastructure.Interface.Constants
{
    /// <summary>
    /// The names under which the shell registers its workspaces.
    /// </summary>
    public static class WorkspaceNames
    {
        public const string DockWorkspace = "DockWorkspace";
    }
}
