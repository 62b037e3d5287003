using System;
using System.Collections.Generic;
using System.Windows.Forms;
using StreamingAssistant.Network;

namespace StreamingAssistant.SearchChannel
{
    class MediaSourceSearchDialog : Form
    {
        public event EventHandler OnNewChannels;
        public event EventHandler OnRefreshRequested;

        public bool IsEmpty => true;

        public IEnumerable<MediaSource> SelectedMediaSources => new MediaSource[0];

        public void AddDevice(Device device) { }

        public void AddToIgnoreList(VideoPort videoPort, string userName, string password) { }

        public void RemoveFromIgnoreList(VideoPort videoPort) { }
    }
}
