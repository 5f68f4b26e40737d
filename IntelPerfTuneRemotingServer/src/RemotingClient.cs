using System;

namespace Intel.PerfTune.RemotingServer
{
    /// <summary>
    /// Represents a remote client that uses the PerfTune server
    /// </summary>
    public class RemotingClient
    {
        /// <summary>
        /// Shared by all instances, so numbering continues across every client created in the
        /// process.
        /// </summary>
        private static int TheClientNumber = 0;

        /// <summary>
        /// Unique client number
        /// </summary>
        public readonly int ClientNumber;

        /// <summary>
        /// The remoted client object
        /// </summary>
        public readonly MarshalByRefObject ClientObject;

        /// <summary>
        /// Once set, the flag is never cleared; only code in this assembly can set it.
        /// </summary>
        private bool m_Disconnected;
        /// <summary>
        /// Indicates whether the client has been disconnected
        /// </summary>
        public bool Disconnected { get { return m_Disconnected; } }

        /// <summary>
        /// Indicates the client has been disconnected
        /// </summary>
        internal void SetAsDisconnected() { m_Disconnected = true; }

        /// <summary>
        /// A constructor
        /// </summary>
        /// <param name="client_object">The remoted client object</param>
        /// <param name="write_enabled">Whether the client has write access</param>
        public RemotingClient(MarshalByRefObject client_object, bool write_enabled)
        {
            // Interlocked.Increment keeps numbers unique across threads; its result is used
            // directly, so the first client gets 1, the next 2.
            ClientNumber = System.Threading.Interlocked.Increment(ref TheClientNumber);
            ClientObject = client_object;
            m_Disconnected = false;
            WriteEnabled = write_enabled;
        }
        
        /// <summary>
        /// Indicates whether the client has write access to the system
        /// </summary>
        public readonly bool WriteEnabled;

        /// <summary>
        /// Optional object able to be attached to this client
        /// </summary>
        public object UserObject;

        /// <summary>
        /// Returns the ClientNumber
        /// </summary>
        public override int GetHashCode()
        {
            return ClientNumber;
        }

        /// <summary>
        /// Two instances count as equal when their ClientNumber matches, consistent with
        /// GetHashCode, so a client can act as a dictionary key or be looked up in a set.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool is_equal = false;
            RemotingClient w = obj as RemotingClient;
            if (w != null)
            {
                is_equal = w.ClientNumber == ClientNumber;
            }
            return is_equal;
        }

    }
}
