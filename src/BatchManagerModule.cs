namespace LANNOLOR.Amelia.Tools.BatchManager
{
    using LANNOLOR.Amelia.Infrastructure.Interface.Constants;
    using Microsoft.Practices.CompositeUI;

    /// <summary>
    /// The module's start: the shell creates it with its root work item and calls Load.
    /// </summary>
    public class BatchManagerModule : ModuleInit
    {
        private readonly WorkItem _rootWorkItem;

        public BatchManagerModule(WorkItem rootWorkItem)
        {
            this._rootWorkItem = rootWorkItem;
        }

        /// <summary>
        /// Creates the panel under the id that the presenter's OnCloseView removes, and shows it in
        /// the shell's dock workspace.
        /// </summary>
        public override void Load()
        {
            base.Load();
            BatchManagerForm batchManager = this._rootWorkItem.SmartParts.AddNew<BatchManagerForm>("BatchManager");
            this._rootWorkItem.Workspaces[WorkspaceNames.DockWorkspace].Show(batchManager);
        }
    }
}
