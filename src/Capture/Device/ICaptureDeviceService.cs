namespace StreamingAssistant.Capture.Device
{
using System;
using System.Collections.Generic;

/// <summary>
/// Defines operations for managing a set of capture devices.
/// </summary>
internal interface ICaptureDeviceService : IDisposable
{
    /// <summary>
    /// Synchronizes with the registry and retrieves all available audio and video capture devices.
    /// </summary>
    /// <remarks>
    /// This method must be called before any other methods in the <c>CaptureDeviceService</c>.
    /// </remarks>
    /// <returns>The identifiers of all available capture devices</returns>
    IEnumerable<CaptureDeviceId> GetDevices();

    /// <summary>Determine if a device exists.</summary>
    /// <param name="id">The CaptureDeviceId for the device to check</param>
    /// <returns>True if the capture device exists in the registry; otherwise returns false.</returns>
    bool Exists(CaptureDeviceId id);

    /// <summary>
    /// Registers a capture device in the DirectShow registry.
    /// </summary>
    /// <param name="instanceId">
    /// The instance id identifies the capture device instance. This parameter must
    /// be set to the instance guid of the parent device. Typically this is the last
    /// segment of the devicepath for the capture device. E.g. e1047cf6-f00c-3b1a-ee18-37700afb76c3
    /// from "@device:pnp:\\?\vid_1054&pid_2438&mi_42#7&3f2ac1ab&1&0042#{fb6c4282-0243-11d1-babd-080036b11a03}\%_audio"
    /// </param>
    /// <param name="name">Friendly name of the device</param>
    /// <returns>CaptureDeviceId</returns>
    CaptureDeviceId Register(string instanceId, string name);

    /// <summary>Remove a capture device registration.</summary>
    /// <param name="id">The CaptureDeviceId for the device to unregister</param>
    void Unregister(CaptureDeviceId id);

    /// <summary>Gets a property value from a capture device.</summary>
    /// <param name="id">The CaptureDeviceId for the device that has the property</param>
    /// <param name="propertyName">Name of the property</param>
    /// <returns>The value as an object. Needs to be cast to proper type</returns>
    object GetPropertyValue(CaptureDeviceId id, string propertyName, object defaultValue);

    /// <summary>Tries to get a property value from a capture device.</summary>
    /// <param name="id">The CaptureDeviceId for the device that has the property</param>
    /// <param name="propertyName">Name of the property</param>
    /// <param name="propertyValue">Value of the property</param>
    /// <returns>True if the property exists; otherwise false</returns>
    bool TryGetPropertyValue(CaptureDeviceId id, string propertyName, out object propertyValue);

    /// <summary>Sets a property value on a capture device.</summary>
    /// <param name="id">The CaptureDeviceId for the device on which to set the property</param>
    /// <param name="propertyName">Name of the property</param>
    /// <param name="propertyValue">Value to set in the property bag</param>
    void SetPropertyValue(CaptureDeviceId id, string propertyName, object propertyValue);

    /// <summary>
    /// Releases and creates a new IBaseFilter instance from the matching moniker.
    /// </summary>
    /// <remarks>
    /// Reloading the <see cref="DirectShowLib.IBaseFilter"/> of a capture device will also free the capture device
    /// from any sessions it might have been bound to.
    /// </remarks>
    /// <param name="id">The CaptureDeviceId for the device</param>
    void ReloadFilter(CaptureDeviceId id);

    /// <summary>
    /// Triggers re-negotiation of RTP session when called.
    /// </summary>
    /// <remarks>
    /// This is an asychronuous operation and may take a while to complete.
    /// </remarks>
    /// <param name="id">The CaptureDeviceId to synchronize</param>
    /// <returns>A <see cref="SyncResult"/> from the synchronize operation</returns>
    SyncResult Synchronize(CaptureDeviceId id);

    /// <summary>Abort any synchronization operation for a capture device.</summary>
    /// <param name="id">The CaptureDeviceId of the device for which to abort the synchronization operation</param>
    void Abort(CaptureDeviceId id);

    /// <summary>
    /// Displays a modal property sheet which is used to specify capture device properties.
    /// </summary>
    /// <param name="id">The CaptureDeviceId for the device for which to show the property sheet</param>
    /// <param name="parentWindow">The parent window of the dialog</param>
    void ShowPropertySheet(CaptureDeviceId id, IntPtr parentWindow);

    /// <summary>
    /// Open a window that displays video from the video source.
    /// </summary>
    /// <remarks>
    /// This method uses <see cref="Capture.Device.Private.IAxPropertySet"/> to set the control properties rtp_delay and rtp_delay_audio. This
    /// is required to not get too many buffer underruns in the video preview window.
    /// Using this method replaces the need for ICaptureGraphBuilder2::RenderStream (which will render both the video
    /// and audio unnecessarily.
    /// </remarks>
    /// <param name="id">The CaptureDeviceId of the device for which to show the preview</param>
    void ShowVideoPreview(CaptureDeviceId id, int streamBufferSizeMs);
}
}
