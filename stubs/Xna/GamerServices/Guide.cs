// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GamerServices.Guide. No Guide is ever shown:
// sign-in signs the local profile in, the marketplace buys nothing, the storage device selector
// completes at once with the one device. The copy is a trial unless a test sets
// SimulateTrialMode = false; nothing else changes it.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static bool simulateTrialMode = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        /// <summary>Signs the local profile in on PlayerIndex.One if nobody is signed in
        /// (SignedIn is raised on the next GamerServicesComponent update).</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            if (paneCount != 1 && paneCount != 2 && paneCount != 4)
                throw new ArgumentOutOfRangeException("paneCount");
            if (Gamer.SignedInGamers.Count == 0)
                SignedInGamer.SignIn(PlayerIndex.One);
        }

        /// <summary>Buys nothing.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult(state);
            if (callback != null) callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            if (result == null) throw new ArgumentNullException("result");
            return StorageDevice.TheDevice;
        }

        sealed class CompletedResult : IAsyncResult
        {
            readonly object state;
            ManualResetEvent waitHandle;

            public CompletedResult(object state)
            {
                this.state = state;
            }

            public object AsyncState { get { return state; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }

            public WaitHandle AsyncWaitHandle
            {
                get { return waitHandle ?? (waitHandle = new ManualResetEvent(true)); }
            }
        }
    }
}
