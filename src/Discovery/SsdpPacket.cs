namespace StreamingAssistant.Discovery
{
    class SsdpPacket
    {
    }
}
