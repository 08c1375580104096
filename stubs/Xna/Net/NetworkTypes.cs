// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Net session types, states, properties, found sessions
// (AvailableNetworkSession, its collection, QualityOfService), event args and the join exception.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Lacks XNA's Local and Ranked types.
    /// </summary>
    public enum NetworkSessionType
    {
        SystemLink,
        PlayerMatch,
    }

    /// <summary>
    /// Lacks XNA's Creating state.
    /// </summary>
    public enum NetworkSessionState
    {
        Lobby,
        Playing,
        Ended,
    }

    /// <summary>Eight optional integer properties that a Find matches on.</summary>
    public sealed class NetworkSessionProperties
    {
        readonly int?[] values = new int?[8];

        public NetworkSessionProperties()
        {
        }

        internal NetworkSessionProperties(NetworkSessionProperties copy)
        {
            if (copy != null) copy.values.CopyTo(values, 0);
        }

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        internal bool Matches(NetworkSessionProperties search)
        {
            if (search == null) return true;
            for (int i = 0; i < values.Length; i++)
                if (search.values[i].HasValue && search.values[i] != values[i]) return false;
            return true;
        }
    }

    /// <summary>In-process: no round trip time, a nominal 1 MB/s each way.</summary>
    public sealed class QualityOfService
    {
        internal QualityOfService()
        {
        }

        /// <summary>
        /// Fixed values, unlike XNA, which measures them on the link.
        /// </summary>
        public TimeSpan AverageRoundtripTime { get { return TimeSpan.Zero; } }
        public TimeSpan MinimumRoundtripTime { get { return TimeSpan.Zero; } }
        public int BytesPerSecondDownstream { get { return 1024 * 1024; } }
        public int BytesPerSecondUpstream { get { return 1024 * 1024; } }
    }

    /// <summary>A session as Find saw it (counts taken when it was found).</summary>
    public sealed class AvailableNetworkSession
    {
        internal readonly NetworkSession.HostedSession Session;
        readonly string hostGamertag;
        readonly int currentGamerCount;
        readonly int openPrivateGamerSlots;
        readonly int openPublicGamerSlots;
        readonly NetworkSessionProperties sessionProperties;
        readonly QualityOfService qualityOfService = new QualityOfService();

        internal AvailableNetworkSession(NetworkSession.HostedSession session)
        {
            Session = session;
            SessionMember host = session.Members.Find(member => member.IsHost);
            hostGamertag = host != null ? host.Gamertag : "";
            currentGamerCount = session.Members.Count;
            openPrivateGamerSlots = session.PrivateGamerSlots;
            openPublicGamerSlots = session.OpenPublicGamerSlots;
            sessionProperties = new NetworkSessionProperties(session.Properties);
        }

        public string HostGamertag { get { return hostGamertag; } }
        public int CurrentGamerCount { get { return currentGamerCount; } }
        public int OpenPrivateGamerSlots { get { return openPrivateGamerSlots; } }
        public int OpenPublicGamerSlots { get { return openPublicGamerSlots; } }
        public QualityOfService QualityOfService { get { return qualityOfService; } }
        public NetworkSessionProperties SessionProperties { get { return sessionProperties; } }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions) : base(sessions)
        {
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        /// <summary>
        /// The gamer is dropped, so these args have no Gamer property, unlike XNA's.
        /// </summary>
        public GamerJoinedEventArgs(NetworkGamer gamer) { }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        /// <summary>
        /// Ignores the gamer as well, whereas XNA exposes it as Gamer.
        /// </summary>
        public GamerLeftEventArgs(NetworkGamer gamer) { }
    }

    public class GameStartedEventArgs : EventArgs
    {
    }

    public class GameEndedEventArgs : EventArgs
    {
    }

    public class NetworkSessionJoinException : Exception
    {
        public NetworkSessionJoinException(string message) : base(message)
        {
        }
    }
}
