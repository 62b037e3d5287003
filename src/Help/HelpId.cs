/*
 * Names the help topics that controls and help requests can refer to.
 */
namespace StreamingAssistant.Help {

    public enum HelpId
    {
        Intro,
        Overview,
        Discovery,
        AddChannel,
        ChannelProperties,
        TroubleshootingDiscovery,
        Troubleshooting
    }
}
