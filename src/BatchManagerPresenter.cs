/*
 * Presenter for the batch manager view, running inside a CAB WorkItem. It builds the docking
 * settings for the view's floating window, and it removes the view from the WorkItem's smart parts
 * when the view closes. Startup caches the map view accessor service. Refresh tells database
 * listeners that objects were updated by firing a global DataBaseChanged event. ProcessFilePath
 * turns a path under the project folder into a path relative to it.
 */
using System;
using System.Windows.Forms;
using CABDevExpress.SmartPartInfos;
using LANNOLOR.Amelia.Infrastructure.Interface;
using LANNOLOR.Amelia.Infrastructure.Interface.Enum;
using LANNOLOR.Amelia.MapView.Interface.Services;
using LANNOLOR.Amelia.ProjectLoaderPFS.Interface.Service;

namespace LANNOLOR.Amelia.Tools.BatchManager
{
    // presenter class has input from user interface through view
    // and also communications with back-end
    // for MVP architecture reference http://msdn.microsoft.com/en-us/magazine/cc188690.aspx
    public class BatchManagerPresenter : Presenter<IBatchManagerView>
    {
        private Microsoft.Practices.CompositeUI.WorkItem _workItem;
        /// <summary>
        /// Set by Startup and null until Startup has run.
        /// </summary>
        private IMapViewAccessor _selectionLayerService;

        public BatchManagerPresenter(Microsoft.Practices.CompositeUI.WorkItem workItem)
        {
            _workItem = workItem;
        }

        public override void OnViewReady()
        {
            base.OnViewReady();
        }

        internal DockManagerSmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            // The as cast gives null when the type does not derive from DockManagerSmartPartInfo;
            // then no settings are applied and null is returned.
            var smartPartInfo = Activator.CreateInstance(smartPartInfoType) as DockManagerSmartPartInfo;
            if (smartPartInfo != null)
            {
                smartPartInfo.Title = "Batch manager";
                // Opens as a floating 600 by 400 panel at point 100,100 instead of docked.
                smartPartInfo.Dock = DevExpress.XtraBars.Docking.DockingStyle.Float;
                smartPartInfo.FloatSize = new System.Drawing.Size(600, 400);
                smartPartInfo.FloatLocation = new System.Drawing.Point(100, 100);
            }
            return smartPartInfo;
        }

        public override void OnCloseView()
        {
            // The lookup key has to match the name the smart part was registered under, or nothing
            // is removed.
            WorkItem.SmartParts.Remove(WorkItem.SmartParts.Get("BatchManager"));
            base.CloseView();
        }

        public bool Startup()
        {
            // Always reports success, even when the service lookup gives null.
            _selectionLayerService = WorkItem.Services.Get<IMapViewAccessor>();
            return true;
        }

        public bool Shutdown()
        {
            // Suspend
            // return false to suspend
            return false;
        }

        /// <summary>
        /// Refresh all results
        /// </summary>
        public void Refresh()
        {
            // refresh db table
            var projectFileService = WorkItem.Services.Get<IProjectFileOperations>();
            // Without the project file service no event fires. Otherwise the event carries the
            // database type read from the project's root node module data.
            if (projectFileService == null) { return; }
            // Global scope sends the event to subscribers beyond this WorkItem.
            WorkItem.EventTopics["DataBaseChanged"].Fire(this,
                new DbChangeEventArgs(projectFileService.ProjectRootNodeData.ModuleData.DBType, InvokeReason.ObjectsUpdated),
                WorkItem,
                Microsoft.Practices.CompositeUI.EventBroker.PublicationScope.Global);
        }

        private string ProcessFilePath(string filePath)
        {
            string projectFolder = GetProjectFolder();

            string outFile = filePath;
            if (null != projectFolder)
            {
                // The match ignores case because both sides are upper-cased. With the empty folder
                // that GetProjectFolder returns, every path matches and Substring(0) keeps it
                // whole, so C:\a.txt becomes .\C:\a.txt.
                if (filePath.ToUpper().Contains(projectFolder.ToUpper()))
                {
                    outFile = filePath.Substring(projectFolder.Length);
                    outFile = @".\" + outFile;
                }
                else
                {
                    outFile = filePath;
                }
            }

            return outFile;
        }

        private string GetProjectFolder()
        {
            return "";
        }
    }   

}
