// Stand-in for DevExpress's docking and for the CAB extension for DevExpress, which are not to be had
// here. The dock manager's workspace shows every part floating, in a window of its own, as the
// part's DockManagerSmartPartInfo asks.
namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle
    {
        Float
    }
}

namespace CABDevExpress.SmartPartInfos
{
    using System.Drawing;
    using DevExpress.XtraBars.Docking;
    using Microsoft.Practices.CompositeUI.SmartParts;

    public class DockManagerSmartPartInfo : ISmartPartInfo
    {
        public string Title { get; set; }

        public DockingStyle Dock { get; set; }

        public Size FloatSize { get; set; }

        public Point FloatLocation { get; set; }
    }
}

namespace CABDevExpress.Workspaces
{
    using System.Windows.Forms;
    using CABDevExpress.SmartPartInfos;
    using Microsoft.Practices.CompositeUI.SmartParts;

    public class DockManagerWorkspace : IWorkspace
    {
        private readonly Form _owner;

        /// <param name="owner">The shell's main window, which the floating windows stay over; may be null.</param>
        public DockManagerWorkspace(Form owner)
        {
            this._owner = owner;
        }

        /// <summary>
        /// Shows the part in a floating window with the title, size and place of its
        /// DockManagerSmartPartInfo.
        /// </summary>
        public void Show(object smartPart)
        {
            var provider = smartPart as ISmartPartInfoProvider;
            var info = (provider == null ? null : provider.GetSmartPartInfo(typeof(DockManagerSmartPartInfo)) as DockManagerSmartPartInfo)
                       ?? new DockManagerSmartPartInfo();
            var part = (Control)smartPart;
            var window = new Form
                             {
                                 Text = info.Title,
                                 StartPosition = FormStartPosition.Manual,
                                 Location = info.FloatLocation,
                                 Size = info.FloatSize,
                                 Owner = this._owner
                             };
            part.Dock = DockStyle.Fill;
            window.Controls.Add(part);
            window.Show();
        }
    }
}
