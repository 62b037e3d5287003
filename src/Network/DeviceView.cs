namespace StreamingAssistant.Network
{
    class DeviceView
    {
    }
}
