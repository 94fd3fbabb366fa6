namespace LANNOLOR.Amelia.Tools.BatchManager.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using CABDevExpress.Workspaces;
    using LANNOLOR.Amelia.Infrastructure.Interface.Constants;
    using Microsoft.Practices.CompositeUI;
    using Xunit;

    /// <summary>
    /// Opens the panel through its module in a floating window as the host does, and drives it as a user would:
    /// buttons are clicked, and the modal windows that they open are answered from a timer.
    /// </summary>
    internal sealed class PanelDriver : IDisposable
    {
        public PanelDriver()
        {
            this.WorkItem = new WorkItem();
            this.WorkItem.Workspaces.Add(new DockManagerWorkspace(null), WorkspaceNames.DockWorkspace);
            new BatchManagerModule(this.WorkItem).Load();
            this.Form = (BatchManagerForm)this.WorkItem.SmartParts.Get("BatchManager");
            this.Grid = this.Find<DataGridView>("dataGridView1");
        }

        public WorkItem WorkItem { get; private set; }

        public BatchManagerForm Form { get; private set; }

        public DataGridView Grid { get; private set; }

        public T Find<T>(string name) where T : Control
        {
            return (T)this.Form.Controls.Find(name, true).Single();
        }

        public object Cell(int row, string column)
        {
            return this.Grid.Rows[row].Cells[column].Value;
        }

        /// <summary>
        /// Clicks the button; each modal window that the click opens goes to the next answer.
        /// </summary>
        public void Click(string buttonName, params Action<Form>[] answers)
        {
            Answering(() => this.Find<Button>(buttonName).PerformClick(), answers);
        }

        public static void Answering(Action action, params Action<Form>[] answers)
        {
            var pending = new Queue<Action<Form>>(answers);
            var seen = new HashSet<Form>();
            Exception failure = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && seen.Add(f));
                    if (dialog == null)
                    {
                        return;
                    }

                    try
                    {
                        Assert.True(pending.Count > 0, "unexpected window: " + dialog.Text);
                        pending.Dequeue()(dialog);
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                        dialog.Close();
                    }
                };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }

            if (failure != null)
            {
                throw failure;
            }

            Assert.Empty(pending);
        }

        /// <summary>
        /// Types the path into a file dialog's File name box and presses its Open or Save button.
        /// </summary>
        public static Action<Form> FileName(string path)
        {
            return dialog =>
                {
                    dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Open" || b.Text == "Save").PerformClick();
                };
        }

        /// <summary>
        /// Hands a message box's text to the check, then presses its button.
        /// </summary>
        public static Action<Form> MessageBox(Action<string> check)
        {
            return box =>
                {
                    check((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    box.Controls.OfType<Button>().First().PerformClick();
                };
        }

        public void Dispose()
        {
            Form window = this.Form.FindForm();
            if (window != null)
            {
                window.Dispose();
            }
        }
    }
}
