// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GamerServices.Gamer, GamerCollection<T> and
// SignedInGamerCollection (the gamer base class and the read-only gamer lists).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        readonly string gamertag;

        internal Gamer(string gamertag)
        {
            this.gamertag = gamertag;
        }

        public string Gamertag
        {
            get { return gamertag; }
        }

        /// <summary>The profiles signed in on this machine (one local profile here).</summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return SignedInGamer.Collection; }
        }

        public override string ToString()
        {
            return gamertag;
        }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> list) : base(list)
        {
        }
    }

    public sealed class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list) : base(list)
        {
        }

        /// <summary>The gamer signed in on that controller, or null when nobody is.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                    if (gamer.PlayerIndex == index) return gamer;
                return null;
            }
        }
    }
}
