// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Input.GamePad. One pad is connected on PlayerIndex.One with
// nothing pressed; the others are disconnected. Vibration is accepted and does nothing.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public static class GamePad
    {
        private static readonly Dictionary<PlayerIndex, GamePadState> setStates = new Dictionary<PlayerIndex, GamePadState>();

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            lock (setStates)
            {
                GamePadState state;
                if (setStates.TryGetValue(playerIndex, out state)) return state;
            }
            if (playerIndex == PlayerIndex.One)
                return new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
            return new GamePadState();
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return GetState(playerIndex).IsConnected;
        }

        /// <summary>Stand-in only (tests): from now on GetState(index) returns exactly this state.</summary>
        public static void SetState(PlayerIndex index, GamePadState state)
        {
            lock (setStates) setStates[index] = state;
        }
    }
}
