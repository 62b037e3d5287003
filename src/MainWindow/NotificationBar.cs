/*
 * Builds a yellow bar that shows a text and, optionally, a link. Clicking the link raises OnAction
 * with the user state given to the constructor, so one handler can tell bars apart.
 */
using System.Drawing;
using System.Windows.Forms;

namespace StreamingAssistant.MainWindow
{
    /// <summary>
    /// A bar with a description and, unless the action text is empty, a link that raises OnAction.
    /// </summary>
    class NotificationBar : UserControl
    {
        private readonly object userState;

        public NotificationBar(string description, string actionText)
            : this(description, actionText, null)
        {
        }

        /// <summary>
        /// The user state is stored here and passed back through ActionEventArgs on each link
        /// click.
        /// </summary>
        public NotificationBar(string description, string actionText, object userState)
        {
            this.userState = userState;
            this.BackColor = Color.FromArgb(255, 244, 206);
            this.Height = 28;
            this.Padding = new Padding(6, 0, 6, 0);
            this.Controls.Add(new Label { Text = description, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft });
            // Without action text no link is added, so OnAction is never raised.
            if (!string.IsNullOrEmpty(actionText))
            {
                var link = new LinkLabel { Text = actionText, Dock = DockStyle.Right, AutoSize = true, Padding = new Padding(0, 4, 0, 0) };
                link.LinkClicked += (sender, e) => OnAction?.Invoke(this, new ActionEventArgs(this.userState));
                this.Controls.Add(link);
            }
        }

        public event ActionEventHandler OnAction;
    }
}
