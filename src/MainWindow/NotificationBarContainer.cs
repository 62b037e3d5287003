/*
 * Stacks notification bars docked to the top of a panel whose height is kept at the sum of the
 * bars' heights, recomputed after each add or remove.
 */
using System.Linq;
using System.Windows.Forms;

namespace StreamingAssistant.MainWindow
{
    /// <summary>
    /// Shows notification bars stacked from the top, each bar at most once, and grows to fit them.
    /// </summary>
    class NotificationBarContainer : Panel
    {
        public NotificationBarContainer()
        {
            // Starts collapsed, so the empty container takes no room.
            this.Height = 0;
            this.Margin = Padding.Empty;
        }

        public void ShowNotificationBar(NotificationBar bar)
        {
            if (!this.Controls.Contains(bar))
            {
                bar.Dock = DockStyle.Top;
                this.Controls.Add(bar);
                this.FitToBars();
            }
        }

        public void HideNotificationBar(NotificationBar bar)
        {
            if (this.Controls.Contains(bar))
            {
                this.Controls.Remove(bar);
                this.FitToBars();
            }
        }

        private void FitToBars()
        {
            // Measured only on add or remove, so a bar that resizes later leaves this height
            // unchanged.
            this.Height = this.Controls.Cast<Control>().Sum(control => control.Height);
        }
    }
}
