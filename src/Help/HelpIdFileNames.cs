using System.Collections.Generic;

namespace StreamingAssistant.Help
{
    /// <summary>
    /// The topic file in the help file's html folder for each help id.
    /// </summary>
    static class HelpIdFileNames
    {
        public static readonly Dictionary<HelpId, string> HelpListFiles = new Dictionary<HelpId, string>
        {
            { HelpId.Intro, "intro.htm" },
            { HelpId.Overview, "overview.htm" },
            { HelpId.Discovery, "discovery.htm" },
            { HelpId.AddChannel, "add_channel.htm" },
            { HelpId.ChannelProperties, "channel_properties.htm" },
            { HelpId.TroubleshootingDiscovery, "troubleshooting_discovery.htm" },
            { HelpId.Troubleshooting, "troubleshooting.htm" },
        };
    }
}
