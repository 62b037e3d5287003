/*
 * Shows a modal wait dialog with a progress bar until a task finishes or the user cancels. Cancel
 * only closes the dialog, because nothing here cancels the task.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace StreamingAssistant.MainWindow
{
    /// <summary>
    /// Waits for a task: closes with OK when the task ends, or with Cancel when the user aborts.
    /// </summary>
    class PendingOperationDialog : Form
    {
        private readonly Task task;

        public PendingOperationDialog(Task task)
        {
            this.task = task;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            // Without a control box, Cancel or Esc is the only way to close the dialog before the
            // task ends.
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new System.Drawing.Size(320, 100);
            this.Controls.Add(new Label { Text = "Please wait while the operations finish.", Left = 12, Top = 12, Width = 296 });
            this.Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Left = 12, Top = 36, Width = 296, Height = 18 });
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 233, Top = 66, Width = 75 };
            this.CancelButton = cancelButton;
            this.Controls.Add(cancelButton);
            // Registered on Shown and run on the UI context, so DialogResult is set on the UI
            // thread once the form is visible. A task that is already done closes the dialog at
            // once. The continuation also runs on failure or cancellation, so these outcomes also
            // return OK.
            this.Shown += (sender, e) => this.task.ContinueWith(antecedent => this.DialogResult = DialogResult.OK,
                CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
