using System.Windows.Forms;
using StreamingAssistant.Network;

namespace StreamingAssistant.AddChannel
{
    class AddChannelDialog : Form
    {
        public MediaSource MediaSource { get; private set; }
    }
}
