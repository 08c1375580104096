// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Net.NetworkGamer and LocalNetworkGamer (a gamer in a
// network session as one machine sees it; the ready flag is shared by every machine).
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class NetworkGamer : Gamer
    {
        internal readonly SessionMember Member;

        internal NetworkGamer(SessionMember member) : base(member.Gamertag)
        {
            Member = member;
        }

        public bool IsReady { get { return Member.IsReady; } }
        public bool IsHost { get { return Member.IsHost; } }
    }

    public sealed class LocalNetworkGamer : NetworkGamer
    {
        internal LocalNetworkGamer(SessionMember member) : base(member)
        {
        }

        public new bool IsReady
        {
            get { return Member.IsReady; }
            set { Member.IsReady = value; }
        }
    }
}
