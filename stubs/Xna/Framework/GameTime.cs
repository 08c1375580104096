// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GameTime (game time and real time, as in 3.1).
using System;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            ElapsedRealTime = elapsedRealTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }
}
