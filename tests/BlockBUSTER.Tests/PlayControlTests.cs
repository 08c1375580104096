/*
 * Plays real frames through GameHarness to check controller claiming after pad loss, the Pause
 * key, the in-game menu, the camera keys and the idle demo. Ball movement is the probe for whether
 * play is running. AssertBallHoldsStill expects the first ball unchanged over 30 frames, and
 * AssertBallMoves expects it changed within 5, so both need a served ball. Tests drive the game
 * with key presses, GamePad.SetState, frame steps and a few direct field writes. They read the
 * outcome from game fields and the screen transcript.
 */
using BlockBUSTER.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BlockBUSTER.Tests
{
    /// <summary>
    /// Claiming a controller, pause, the in-game menu, the camera and the attract demo, played
    /// through the real game with keys and pad state set in the stand-in.
    /// </summary>
    public class PlayControlTests
    {
        static Vector3 BallPosition()
        {
            return GameHarness.Game.ActiveBall.lActiveBalls[0].BallPosition;
        }

        static void AssertBallHoldsStill()
        {
            Vector3 before = BallPosition();
            // Thirty frames is half a second at 60 fps, and an exact Vector3 match means the ball
            // did not move at all.
            GameHarness.Frames(30);
            Assert.Equal(before, BallPosition());
        }

        static void AssertBallMoves()
        {
            Vector3 before = BallPosition();
            // Five frames is enough for a served ball to change position. NotEqual fails only if
            // all three coordinates are unchanged.
            GameHarness.Frames(5);
            Assert.NotEqual(before, BallPosition());
        }

        [Fact]
        public void LosingThePadPausesUntilAPadIsClaimed()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 0);
            GameHarness.Serve();
            // A pad state built from neutral sticks and triggers counts as connected.
            // default(GamePadState) is used below as the disconnected pad.
            GamePadState pad = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0);

            // Dropping the pad pauses play within two frames and shows the lost-controller
            // message.
            GamePad.SetState(PlayerIndex.One, default(GamePadState));
            GameHarness.Frames(2);
            Assert.True(game.Pause);
            Assert.Contains("\"Controller input lost!\"", GameHarness.Screen);
            AssertBallHoldsStill();

            GameHarness.Press(Keys.Enter); // no pad to claim yet
            Assert.Contains("\"Controller input lost!\"", GameHarness.Screen);

            GamePad.SetState(PlayerIndex.One, pad);
            GameHarness.Frames(5);
            Assert.Contains("\"Controller input lost!\"", GameHarness.Screen); // back, not claimed
            GameHarness.Press(Keys.Enter);
            // Enter claims the reconnected pad, recorded as 1 in _1stController, and the pause
            // screen remains.
            Assert.Equal(1, game.InputManager._1stController);
            Assert.DoesNotContain("Controller input lost!", GameHarness.Screen);
            Assert.Contains("\"PAUSED\"", GameHarness.Screen); // Enter claims; the game stays paused
            // With a pad claimed, the Pause key now resumes play.
            GameHarness.Press(Keys.Pause);
            Assert.False(game.Pause);
            AssertBallMoves();

            // The pad's Start both claims it and resumes.
            GamePad.SetState(PlayerIndex.One, default(GamePadState));
            GameHarness.Frames(2);
            Assert.True(game.Pause);
            // Start is held for two frames and then released, so the game sees a single press that
            // both claims and resumes.
            GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Start));
            GameHarness.Frames(2);
            GamePad.SetState(PlayerIndex.One, pad);
            GameHarness.Frames(2);
            Assert.Equal(1, game.InputManager._1stController);
            Assert.False(game.Pause);
            AssertBallMoves();
        }

        [Fact]
        public void PauseKeyFreezesPlayOnlyOnceTheBallIsServed()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 0);
            GameHarness.Press(Keys.Pause);
            Assert.False(game.Pause); // ignored while the level waits for its serve

            GameHarness.Serve();
            GameHarness.Press(Keys.Pause);
            Assert.True(game.Pause);
            Assert.Contains("\"PAUSED\"", GameHarness.Screen);
            Assert.Contains("\"Press 'Start' to Resume\"", GameHarness.Screen);
            AssertBallHoldsStill();

            GameHarness.Press(Keys.Pause);
            Assert.False(game.Pause);
            Assert.DoesNotContain("PAUSED", GameHarness.Screen);
            AssertBallMoves();
        }

        [Fact]
        public void EscOpensTheInGameMenuAndPlayHoldsStillBehindIt()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 2);
            GameHarness.Serve();
            LevelManager level = game.ActiveLevel;
            // With the disable timer at 0, the HitBlock call on the corner cell disables that
            // block instead of destroying it.
            level.CurrentLevel.TimeTillNextDisable = 0;
            level.HitBlock(ref level.CurrentLevel.aBlockLevel[0, 2, 0], 10); // a disabled block falls

            GameHarness.Press(Keys.Escape);
            Assert.Equal(Menu.Menus.InGameMenu, game.MenuManager.CurrentMenu);
            Assert.Contains("Red \"Return to Game\"", GameHarness.Screen);
            // The remaining items must be drawn RoyalBlue while Return to Game is drawn Red.
            foreach (string item in new[] { "Options", "About", "Exit to Main Menu" })
            {
                Assert.Contains("RoyalBlue \"" + item + "\"", GameHarness.Screen);
            }
            // The falling block's position is captured to show that the menu freezes it too, not
            // just the ball.
            Vector3 falling = level.CurrentLevel.aBlockLevel[0, 2, 0].BlockPos;
            AssertBallHoldsStill();
            Assert.Equal(falling, level.CurrentLevel.aBlockLevel[0, 2, 0].BlockPos);

            GameHarness.Press(Keys.Enter); // Return to Game
            Assert.False(game.MenuManager.ShowMenu);
            Assert.Contains("\"Live Fire (Easy)\"", GameHarness.Screen);
            AssertBallMoves();
            // After resuming, the block is lower than when the menu opened, so its fall continued.
            Assert.True(level.CurrentLevel.aBlockLevel[0, 2, 0].BlockPos.Y < falling.Y);

            // Each Down moves one item: Options, then About, then Exit. The in-game menu keeps its
            // selection after Back from a sub-menu.
            GameHarness.Press(Keys.Escape);
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Enter);
            Assert.Equal(Menu.Menus.Options, game.MenuManager.CurrentMenu);
            GameHarness.Press(Keys.Back);
            Assert.Equal(Menu.Menus.InGameMenu, game.MenuManager.CurrentMenu);
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Enter);
            Assert.Equal(Menu.Menus.About, game.MenuManager.CurrentMenu);
            GameHarness.Press(Keys.Back);
            Assert.Equal(Menu.Menus.InGameMenu, game.MenuManager.CurrentMenu);

            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Enter); // Exit to Main Menu
            Assert.Equal(Menu.Menus.MainMenu, game.MenuManager.CurrentMenu);
            // Exiting marks the game over and returns to the main menu with Training selected.
            Assert.True(game.GameOver);
            Assert.Contains("Red \"Training\"", GameHarness.Screen);
        }

        [Fact]
        public void CameraKeysTurnAndZoomTheViewDuringPlay()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 0);
            GameHarness.Serve();
            // _3rdPersonMat is static on RotationCamera, so it is read through the type rather
            // than the game instance.
            Matrix start = RotationCamera._3rdPersonMat;

            GameHarness.Hold(10, Keys.D); // yaw
            Assert.NotEqual(start, RotationCamera._3rdPersonMat);
            Assert.NotEqual(0f, game.CameraOrientationZ); // ball and paddle read the new facing
            // Yaw leaves the camera's up vector vertical, with Up.Y equal to 1 to four places,
            // while pitch below tips it under 0.999.
            Assert.Equal(1f, RotationCamera._3rdPersonMat.Up.Y, 4);

            GameHarness.Hold(10, Keys.W); // pitch
            Assert.True(RotationCamera._3rdPersonMat.Up.Y < 0.999f);

            float distance = game.rotCamera.CameraDistance;
            // Holding OemComma raises CameraDistance and holding OemPeriod lowers it. The baseline
            // is re-read between the two holds.
            GameHarness.Hold(8, Keys.OemComma); // nearer
            Assert.True(game.rotCamera.CameraDistance > distance);
            distance = game.rotCamera.CameraDistance;
            GameHarness.Hold(16, Keys.OemPeriod); // farther
            Assert.True(game.rotCamera.CameraDistance < distance);
        }

        [Fact]
        public void DemoStartsAfterThirtyIdleSecondsAndEndsOnEscOrItsTimeLimit()
        {
            BlockBUSTERGame game = GameHarness.StartAtMainMenu();
            // At 60 frames a second, 29 idle seconds do not start the demo but 32 in all do.
            GameHarness.Frames(60 * 29);
            Assert.False(game.MenuManager.RunningDemo);
            GameHarness.Frames(60 * 3);
            Assert.True(game.MenuManager.RunningDemo);
            Assert.Contains("White \"Block BUSTER\"", GameHarness.Screen); // the level's HUD
            Assert.Contains("(Easy)\"", GameHarness.Screen);
            Assert.DoesNotContain("\"Training\"", GameHarness.Screen);
            Assert.False(game.NewLevel); // plays by itself

            GameHarness.Press(Keys.Escape);
            Assert.False(game.MenuManager.RunningDemo);
            Assert.Equal(Menu.Menus.MainMenu, game.MenuManager.CurrentMenu);
            Assert.Contains("Red \"Training\"", GameHarness.Screen);

            // Another 32 idle seconds start the demo again.
            GameHarness.Frames(60 * 32);
            Assert.True(game.MenuManager.RunningDemo);
            // Moving demorunningtime to 100 short of MaxDemoTime lets the time limit end the demo
            // within ten frames instead of waiting it out.
            game.MenuManager.demorunningtime = Menu.MaxDemoTime - 100;
            GameHarness.Frames(10);
            Assert.False(game.MenuManager.RunningDemo);
            Assert.True(game.MenuManager.ShowMenu);
            Assert.Contains("Red \"Training\"", GameHarness.Screen);
        }
    }
}
