/*
 * Declares linking Windows Forms controls to help topics and showing general or topic-specific
 * help.
 */
using System.Windows.Forms;

namespace StreamingAssistant.Help {

    interface IHelpService {

        void AssignControlHelpId(Control control, HelpId helpId);

        void ShowHelp();

        void ShowHelp(HelpId helpId);
    }
}
