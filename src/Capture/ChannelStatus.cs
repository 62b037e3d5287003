/*
 * Immutable pair of synchronization state and result. The parameterless and SyncResult
 * constructors set the state to Complete, and the SyncState constructor keeps the result OK.
 */
namespace StreamingAssistant.Capture
{
    class ChannelStatus
    {
        public ChannelStatus( )
        {
            State = SyncState.Complete;
            Result = SyncResult.OK;
        }

        public ChannelStatus (SyncState status )
        {
            State = status;
            Result = SyncResult.OK;
        }

        public ChannelStatus( SyncResult result )
        {
            State = SyncState.Complete;
            Result = result;
        }

        public SyncState State { get; private set; }
        public SyncResult Result { get; private set; }
    }
}
