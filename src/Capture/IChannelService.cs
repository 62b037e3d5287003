namespace StreamingAssistant.Capture
{
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using StreamingAssistant.Network;

/// <summary>
/// Of these only OK and Updated are successes; the order sets the numeric values.
/// </summary>
internal enum SyncResult
{
    OK,
    Updated,
    Aborted,
    AccessDenied,
    Inaccessible,
    AuthenticationFailure,
    Error,
}

/// <summary>
/// NotStarted is the default value (0).
/// </summary>
internal enum SyncState
{
    NotStarted,
    InProgress,
    Complete,
}

/// <summary>Defines operations for managing a set of channels</summary>
internal interface IChannelService
{
    /// <summary>
    /// Creates a new channel using mediaSource
    /// </summary>
    /// <param name="mediaSource"><see cref="MediaSource"/> defining hostname and ports of the device</param>
    /// <param name="channelName">The name of the channel to create</param>
    /// <returns>The new channel</returns>
    Channel CreateChannel(MediaSource mediaSource, string channelName);

    /// <summary>
    /// Gets all channels.
    /// </summary>
    /// <returns>A list of all available channels</returns>
    IEnumerable<Channel> GetChannels();

    /// <summary>Gets the credentials with which to synchronize.</summary>
    /// <returns><c>NetworkCredential</c> instance containing the merged credentials</returns>
    ICredentials GetCredentialsToUse(Channel channel);

    /// <summary>
    /// Unregisters channel.
    /// </summary>
    /// <param name="channel"> The channel to unregister</param>
    void RemoveChannel(Channel channel);

    /// <summary>Displays a modal property sheet which is used to specify channel settings.</summary>
    /// <param name="channel">The channel for which to display the property sheet</param>
    /// <param name="parentWindow">The parent window of the dialog</param>
    void ShowPropertySheet(Channel channel, nint parentWindow);

    /// <summary>
    /// Open a window that displays video from the video source.
    /// </summary>
    void ShowVideoPreview(Channel channel);

    /// <summary>
    /// Triggers re-negotiation of RTP session when called.
    /// </summary>
    /// <param name="channel">The channel to Synchronize</param>
    /// <returns>A <see cref="SyncResult"/> from the synchronize operation</returns>
    Task<SyncResult> SynchronizeAsync(Channel channel);

    /// <summary>Abort any sync operation for a capture device.</summary>
    /// <param name="channel">The channel for which to abort the sync operation</param>
    void AbortSynchronizeOperation(Channel channel);

    /// <summary>Reloads properties of a channel from the registry.</summary>
    /// <param name="channel">The channel of the device to unregister</param>
    void RefreshProperties(Channel channel);

    /// <summary>
    /// Renames a channel.
    /// </summary>
    /// <param name="channel">The channel to be renamed</param>
    /// <param name="newName">New name of the channel</param>
    void SetName(Channel channel, string newName);

    /// <summary>Set audio mode of the device.</summary>
    /// <param name="channel">The channel to set audio enabled or disabled</param>
    /// <param name="enable">If true enable Audio; if false disable Audio.</param>
    void SetAudio(Channel channel, bool enable);

    /// <summary>Set PTZ of the device.</summary>
    void SetPtz(Channel channel, bool enable);

    /// <summary>Enables the driver in receive mode.</summary>
    /// <param name="channel">The channel to enable the driver for</param>
    void SetDriverSupport(Channel channel, bool enable);

    /// <summary>
    /// Sets the host name together with the HTTP and HTTPS port numbers.
    /// </summary>
    void SetHostAndPorts(Channel channel, string host, int httpPort, int httpsPort);
}
}
