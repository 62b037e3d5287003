namespace StreamingAssistant.Discovery {

    /// <summary>
    /// Raised on the networking worker thread, so UI handlers must marshal back to the UI thread.
    /// </summary>
    delegate void NewDeviceEventHandler(DiscoveredDevice device);

    /// <summary>
    /// Handlers must tolerate the same device arriving more than once, since ssdp:alive messages
    /// re-raise OnNewDevice.
    /// </summary>
    interface IDiscoveryService {

        /// <summary>
        /// Event that occurs when a new device has been discovered.
        /// Called on the WorkerThread. Sometimes the event will be delivered several times for the same device,
        /// when a ssdp:alive message is received.
        /// </summary>
        event NewDeviceEventHandler OnNewDevice;

        /// <summary>
        /// Resume discovery after it has been stopped. Also discards
        /// any old devices that were discovered in the past.
        /// Devices are delivered in the OnNewDevice event on the NEtworking WorkerThread.
        /// </summary>
        void StartNewDiscovery();
       
        /// <summary>
        /// First performs MSearch and then Device Info queries to update information about current devices
        /// results are broadcasted over registered event handlers if new devices were found.
        /// Also clears internal cache of discovered devices in the DiscoveryService.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Closes the UDP sockets that are used for device discovery.
        /// </summary>
        void Close();

        /// <summary>
        /// Searches the current discovery cache, which StartNewDiscovery and Refresh clear.
        /// </summary>
        DiscoveredDevice FindDevice(string serialNumber);
    }
}
