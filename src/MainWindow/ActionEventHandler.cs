/*
 * Declares the sender-and-arguments delegate for events that carry an ActionEventArgs.
 */
namespace StreamingAssistant.MainWindow {

    delegate void ActionEventHandler(object sender, ActionEventArgs e);
}
