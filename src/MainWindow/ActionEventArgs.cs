using System;

namespace StreamingAssistant.MainWindow
{
    /// <summary>
    /// Carries the user state that a notification bar was created with.
    /// </summary>
    class ActionEventArgs : EventArgs
    {
        public ActionEventArgs(object userState)
        {
            UserState = userState;
        }

        public object UserState { get; private set; }
    }
}
