// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Net.NetworkSession. Sessions live in this process and
// carry no packets. A hosted session is shared by one NetworkSession object per machine in it; each
// object queues its events and raises them in its Update(), as XNA does. A host leaving ends the
// session (unless AllowHostMigration), the others getting GamerLeft. HostAsRemote (stand-in only) lets
// a test host a session as another machine would.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public sealed class NetworkSession : IDisposable
    {
        static readonly List<HostedSession> hostedSessions = new List<HostedSession>();

        readonly HostedSession session;
        readonly bool remote;
        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly GamerCollection<NetworkGamer> allGamerCollection;
        readonly GamerCollection<LocalNetworkGamer> localGamerCollection;
        readonly List<Action> pendingEvents = new List<Action>();
        bool isDisposed;

        NetworkSession(HostedSession session, bool remote)
        {
            this.session = session;
            this.remote = remote;
            allGamerCollection = new GamerCollection<NetworkGamer>(allGamers);
            localGamerCollection = new GamerCollection<LocalNetworkGamer>(localGamers);
            session.Machines.Add(this);
        }

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<GameStartedEventArgs> GameStarted;
        public event EventHandler<GameEndedEventArgs> GameEnded;

        public GamerCollection<NetworkGamer> AllGamers { get { return allGamerCollection; } }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get { return localGamerCollection; } }
        public NetworkSessionState SessionState { get { return session.State; } }
        public bool IsHost { get { return localGamers.Exists(gamer => gamer.IsHost); } }

        public bool IsEveryoneReady
        {
            get { return session.Members.Count > 0 && session.Members.TrueForAll(member => member.IsReady); }
        }

        public bool AllowHostMigration
        {
            get { return session.AllowHostMigration; }
            set { session.AllowHostMigration = value; }
        }

        public bool AllowJoinInProgress
        {
            get { return session.AllowJoinInProgress; }
            set { session.AllowJoinInProgress = value; }
        }

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            return Host(sessionType, maxGamers, privateGamerSlots, sessionProperties, LocalGamertag(), false);
        }

        /// <summary>Stand-in only (tests): hosts a two-gamer session as another machine would. The
        /// returned object is that machine's view: its one gamer (the host) is ready and remote from
        /// the local side; call StartGame(), EndGame() or Dispose() (leave) on it.</summary>
        public static NetworkSession HostAsRemote(NetworkSessionType sessionType, string gamertag,
            NetworkSessionProperties sessionProperties)
        {
            NetworkSession host = Host(sessionType, 2, 0, sessionProperties, gamertag, true);
            host.localGamers[0].IsReady = true;
            return host;
        }

        /// <summary>Lists the joinable sessions of that type hosted by other machines whose properties
        /// equal every property set in searchProperties.</summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties)
        {
            LocalGamertag();
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            foreach (HostedSession hosted in hostedSessions)
                if (hosted.Type == sessionType && hosted.IsJoinableFromHere() && hosted.Properties.Matches(searchProperties))
                    found.Add(new AvailableNetworkSession(hosted));
            return new AvailableNetworkSessionCollection(found);
        }

        /// <summary>Adds the local gamer to that session; throws NetworkSessionJoinException if it has
        /// ended, is full, is playing without join-in-progress, or already holds the local gamer.</summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            if (availableSession == null) throw new ArgumentNullException("availableSession");
            string gamertag = LocalGamertag();
            HostedSession hosted = availableSession.Session;
            if (!hostedSessions.Contains(hosted) || !hosted.IsJoinableFromHere())
                throw new NetworkSessionJoinException("The session is no longer available to join.");
            NetworkSession joiner = new NetworkSession(hosted, false);
            foreach (SessionMember member in hosted.Members) joiner.See(member);
            joiner.AddMember(gamertag, false);
            return joiner;
        }

        /// <summary>Raises the events queued since the last Update, in order.</summary>
        public void Update()
        {
            while (!isDisposed && pendingEvents.Count > 0)
            {
                Action raise = pendingEvents[0];
                pendingEvents.RemoveAt(0);
                raise();
            }
        }

        /// <summary>Host only: Lobby -> Playing; every machine gets GameStarted on its next Update.</summary>
        public void StartGame()
        {
            if (!IsHost) throw new InvalidOperationException("Only the host can start the game.");
            if (session.State != NetworkSessionState.Lobby) return;
            session.State = NetworkSessionState.Playing;
            foreach (NetworkSession machine in session.Machines)
                machine.Queue(() => { if (machine.GameStarted != null) machine.GameStarted(machine, new GameStartedEventArgs()); });
        }

        /// <summary>Host only: Playing -> Lobby, ready flags cleared; every machine gets GameEnded on its
        /// next Update.</summary>
        public void EndGame()
        {
            if (!IsHost) throw new InvalidOperationException("Only the host can end the game.");
            if (session.State != NetworkSessionState.Playing) return;
            session.State = NetworkSessionState.Lobby;
            foreach (SessionMember member in session.Members) member.IsReady = false;
            foreach (NetworkSession machine in session.Machines)
                machine.Queue(() => { if (machine.GameEnded != null) machine.GameEnded(machine, new GameEndedEventArgs()); });
        }

        /// <summary>Leaves the session: the other machines get GamerLeft for this machine's gamers. When
        /// the host leaves without host migration, or nobody is left, the session ends.</summary>
        public void Dispose()
        {
            if (isDisposed) return;
            bool hostLeft = IsHost;
            isDisposed = true;
            pendingEvents.Clear();
            session.Machines.Remove(this);
            foreach (LocalNetworkGamer gamer in localGamers.ToArray()) RemoveMember(gamer.Member);
            if (hostLeft && session.AllowHostMigration && session.Members.Count > 0)
                session.Members[0].IsHost = true;
            else if (hostLeft || session.Members.Count == 0)
            {
                session.State = NetworkSessionState.Ended;
                hostedSessions.Remove(session);
            }
        }

        static NetworkSession Host(NetworkSessionType sessionType, int maxGamers, int privateGamerSlots,
            NetworkSessionProperties sessionProperties, string gamertag, bool remote)
        {
            HostedSession hosted = new HostedSession(sessionType, maxGamers, privateGamerSlots, sessionProperties);
            hostedSessions.Add(hosted);
            NetworkSession host = new NetworkSession(hosted, remote);
            host.AddMember(gamertag, true);
            return host;
        }

        static string LocalGamertag()
        {
            if (Gamer.SignedInGamers.Count == 0)
                throw new InvalidOperationException("A signed-in gamer is required for network sessions.");
            return Gamer.SignedInGamers[0].Gamertag;
        }

        void Queue(Action raise)
        {
            if (!isDisposed) pendingEvents.Add(raise);
        }

        void AddMember(string gamertag, bool isHost)
        {
            SessionMember member = new SessionMember(gamertag, isHost, this);
            session.Members.Add(member);
            foreach (NetworkSession machine in session.Machines) machine.See(member);
        }

        void See(SessionMember member)
        {
            NetworkGamer gamer;
            if (member.Owner == this)
            {
                LocalNetworkGamer local = new LocalNetworkGamer(member);
                localGamers.Add(local);
                gamer = local;
            }
            else
                gamer = new NetworkGamer(member);
            allGamers.Add(gamer);
            Queue(() => { if (GamerJoined != null) GamerJoined(this, new GamerJoinedEventArgs(gamer)); });
        }

        void RemoveMember(SessionMember member)
        {
            session.Members.Remove(member);
            localGamers.RemoveAll(gamer => gamer.Member == member);
            allGamers.RemoveAll(gamer => gamer.Member == member);
            foreach (NetworkSession machine in session.Machines)
            {
                NetworkGamer gamer = machine.allGamers.Find(g => g.Member == member);
                if (gamer == null) continue;
                machine.allGamers.Remove(gamer);
                machine.Queue(() => { if (machine.GamerLeft != null) machine.GamerLeft(machine, new GamerLeftEventArgs(gamer)); });
            }
        }

        /// <summary>One hosted session, shared by the NetworkSession object of every machine in it.</summary>
        internal sealed class HostedSession
        {
            public readonly NetworkSessionType Type;
            public readonly int MaxGamers;
            public readonly int PrivateGamerSlots;
            public readonly NetworkSessionProperties Properties;
            public readonly List<SessionMember> Members = new List<SessionMember>();
            public readonly List<NetworkSession> Machines = new List<NetworkSession>();
            public NetworkSessionState State = NetworkSessionState.Lobby;
            public bool AllowHostMigration;
            public bool AllowJoinInProgress;

            public HostedSession(NetworkSessionType type, int maxGamers, int privateGamerSlots, NetworkSessionProperties properties)
            {
                Type = type;
                MaxGamers = maxGamers;
                PrivateGamerSlots = privateGamerSlots;
                Properties = new NetworkSessionProperties(properties);
            }

            public int OpenPublicGamerSlots
            {
                get { return Math.Max(0, MaxGamers - PrivateGamerSlots - Members.Count); }
            }

            /// <summary>Open, with a free public slot, and not holding a gamer of this (local) machine.</summary>
            public bool IsJoinableFromHere()
            {
                bool open = State == NetworkSessionState.Lobby
                    || (State == NetworkSessionState.Playing && AllowJoinInProgress);
                return open && OpenPublicGamerSlots > 0 && !Members.Exists(member => !member.Owner.remote);
            }
        }
    }

    /// <summary>A gamer in a hosted session, as every machine's NetworkGamer objects share it.</summary>
    internal sealed class SessionMember
    {
        public readonly string Gamertag;
        public readonly NetworkSession Owner;
        public bool IsHost;
        public bool IsReady;

        public SessionMember(string gamertag, bool isHost, NetworkSession owner)
        {
            Gamertag = gamertag;
            IsHost = isHost;
            Owner = owner;
        }
    }
}
