using System.Windows.Forms;

namespace StreamingAssistant.DecoderInstallation
{
    class DecoderInstallationDialog : Form
    {
        public bool IsAllAvailableDecodersInstalled => true;

        public void EnableAddH264DecoderInstallation() { }

        public void EnableMpeg4DecoderInstallation() { }

        public void EnableAacDecoderCabInstallation() { }
    }
}
