// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GamerServices.SignedInGamer, GamerPrivileges and
// SignedInEventArgs. One local profile (gamertag = the OS user name), not on Xbox LIVE, without the
// purchase privilege, signed in on PlayerIndex.One at start. SignedIn is raised from
// GamerServicesComponent.Update, as XNA raises gamer events while the component updates.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public sealed class SignedInGamer : Gamer
    {
        static readonly List<SignedInGamer> signedIn = new List<SignedInGamer>();
        static readonly List<SignedInGamer> pendingSignedIn = new List<SignedInGamer>();
        internal static readonly SignedInGamerCollection Collection = new SignedInGamerCollection(signedIn);
        static readonly SignedInGamer profile = new SignedInGamer(
            string.IsNullOrEmpty(Environment.UserName) ? "Player" : Environment.UserName);

        readonly GamerPrivileges privileges = new GamerPrivileges();
        PlayerIndex playerIndex = PlayerIndex.One;

        static SignedInGamer()
        {
            signedIn.Add(profile);
        }

        SignedInGamer(string gamertag) : base(gamertag)
        {
        }

        public static event EventHandler<SignedInEventArgs> SignedIn;

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        public bool IsSignedInToLive
        {
            get { return false; }
        }

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }

        /// <summary>Stand-in only (tests): signs the local profile in on that controller if it is
        /// signed out; SignedIn is raised on the next GamerServicesComponent update.</summary>
        public static void SignIn(PlayerIndex index)
        {
            if (signedIn.Contains(profile)) return;
            profile.playerIndex = index;
            signedIn.Add(profile);
            pendingSignedIn.Add(profile);
        }

        /// <summary>Stand-in only (tests): signs out whoever is signed in on that controller.</summary>
        public static void SignOut(PlayerIndex index)
        {
            signedIn.RemoveAll(gamer => gamer.playerIndex == index);
        }

        internal static void RaisePendingEvents()
        {
            while (pendingSignedIn.Count > 0)
            {
                SignedInGamer gamer = pendingSignedIn[0];
                pendingSignedIn.RemoveAt(0);
                EventHandler<SignedInEventArgs> handler = SignedIn;
                if (handler != null) handler(null, new SignedInEventArgs(gamer));
            }
        }
    }

    public sealed class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        /// <summary>A local profile may not buy anything.</summary>
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
        }
    }
}
