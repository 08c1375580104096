/*
 * Drives the Exit entry of the main menu. Two adverts are each shown for about ten seconds at 60
 * frames a second, and Space only moves on once an advert has swapped to its "_with_exit" sprite.
 * Space on the second advert's exit sprite raises Exiting.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BlockBUSTER.Tests
{
    public class ExitTests
    {
        /// <summary>Frames stepped (at 1/60 s) until the screen shows the sprite.</summary>
        static int FramesUntil(string sprite)
        {
            int frames = 0;
            // The trailing " [" matches only the named sprite, so "advertising/bbuster_add ["
            // never matches "advertising/bbuster_add_with_exit ["; the cap of 2000 frames ends the
            // loop if the sprite never appears, and the range check then fails.
            while (!GameHarness.Screen.Contains("sprite " + sprite + " [") && frames < 2000)
            {
                GameHarness.Frames(1);
                frames++;
            }
            return frames;
        }

        [Fact]
        public void ExitGameShowsTwoAdvertsForTenSecondsEachThenSpaceExits()
        {
            BlockBUSTERGame game = GameHarness.StartAtMainMenu();
            bool exiting = false;
            game.Exiting += delegate { exiting = true; };

            GameHarness.Press(Keys.Up);
            GameHarness.Press(Keys.Enter);
            Assert.True(game.ShowingExitAds);
            Assert.Contains("sprite advertising/bbuster_add [0,0,", GameHarness.Screen);

            // Space before the ten seconds are up does not move on.
            GameHarness.Frames(300);
            GameHarness.Press(Keys.Space);
            Assert.Contains("sprite advertising/bbuster_add [", GameHarness.Screen);
            // 304 is the 300 waited frames plus the 4 frames of the press; 595 to 640 brackets 600
            // frames, ten seconds at 60 Hz.
            Assert.InRange(304 + FramesUntil("advertising/bbuster_add_with_exit"), 595, 640);

            GameHarness.Press(Keys.Space);
            Assert.Contains("sprite advertising/pulsar_add [", GameHarness.Screen);
            Assert.InRange(2 + FramesUntil("advertising/pulsar_add_with_exit"), 595, 640);
            Assert.False(exiting);

            GameHarness.Press(Keys.Space);
            Assert.True(exiting);
            Assert.True(game.timeToExit);
        }
    }
}
