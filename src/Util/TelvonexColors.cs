using System.Drawing;

namespace StreamingAssistant.Util
{
    /// <summary>
    /// The palette of the main window: greys from light (2) to dark (8) and two blues.
    /// </summary>
    static class TelvonexColors
    {
        public static readonly Color Grey2 = Color.FromArgb(242, 242, 242);
        public static readonly Color Grey5 = Color.FromArgb(204, 204, 204);
        public static readonly Color Grey8 = Color.FromArgb(51, 51, 51);
        public static readonly Color Blue4 = Color.FromArgb(0, 114, 198);
        public static readonly Color Blue5 = Color.FromArgb(0, 84, 147);
    }
}
