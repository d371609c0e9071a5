// Stand-in for the ddfplus market data client library: only the types the market watch names.
// No ddfplus connection is made by this program; the quotes come from the broker's feed.
using System;

namespace ddfplus
{
    /// <summary>The ddfplus feed client.</summary>
    public class Client
    {
        /// <summary>Raised data for a new feed timestamp.</summary>
        public class NewTimestampEventArgs : EventArgs
        {
        }
    }
}

namespace ddfplus.Net
{
    public enum Status
    {
        Idle,
        Connecting,
        Connected,
        Disconnecting,
        Error,
        Retrying
    }

    /// <summary>Raised data for a change of the feed connection's state.</summary>
    public class StatusChangeEventArgs : EventArgs
    {
        public StatusChangeEventArgs(Status newStatus)
        {
            NewStatus = newStatus;
        }

        public Status NewStatus { get; }
    }
}
