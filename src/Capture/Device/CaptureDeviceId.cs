namespace StreamingAssistant.Capture.Device
{
/// <summary>
/// A container class representing unique identifiers of a capture device.
/// </summary>
internal class CaptureDeviceId
{
    public CaptureDeviceId(string instanceId)
    {
        // Not validated; the id is only checked against the service when it is used.
        InstanceId = instanceId;
    }

    public string InstanceId { get; private set; }
}
}
