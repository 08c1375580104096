using Microsoft.Xna.Framework;

namespace BlockBUSTER
{
    /// <summary>
    /// Counts frames per second of real time. Fps starts at 60 and is never 0, because ball,
    /// paddle and camera speeds are divided by it.
    /// </summary>
    public class FpsCounter : GameComponent
    {
        static int fps = 60;
        static int currentFrame = 0;
        int framesThisSecond = 0;
        double elapsedMs = 0;

        public FpsCounter(BaseGame game)
            : base(game)
        {
        }

        public static int Fps
        {
            get { return fps; }
        }

        /// <summary>
        /// Number of updates since the start.
        /// </summary>
        public static int CurrentFrame
        {
            get { return currentFrame; }
        }

        public override void Update(GameTime gameTime)
        {
            currentFrame++;
            framesThisSecond++;
            elapsedMs += gameTime.ElapsedRealTime.TotalMilliseconds;
            if (elapsedMs >= 1000)
            {
                fps = framesThisSecond > 0 ? framesThisSecond : 1;
                framesThisSecond = 0;
                elapsedMs -= 1000;
            }
            base.Update(gameTime);
        }
    }
}
