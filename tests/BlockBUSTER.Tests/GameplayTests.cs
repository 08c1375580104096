/*
 * Plays the real game through GameHarness by pressing keys, stepping frames and reading the
 * printed screen. Some checks set game state directly, such as ball position, elapsed times or the
 * destroyed-block count, so a single frame reaches a hit, a cleared level or a win. Time values
 * are set in milliseconds: in the bonus checks 1000 costs one point. The bonus checks rely on a
 * rule: 5 points per breakable block, less a point per second and per shield hit, never below 0.
 */
using System.Text.RegularExpressions;
using BlockBUSTER.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BlockBUSTER.Tests
{
    /// <summary>
    /// Training, campaign and play through the real game: menus with keys, serve, paddle, ball,
    /// blocks, shield, game over, level progression, the win and the bonuses.
    /// </summary>
    public class GameplayTests
    {
        /// <summary>
        /// Puts the first ball at a place, heading somewhere, free to hit a block.
        /// </summary>
        static void PlaceBall(BlockBUSTERGame game, Vector3 position, Vector3 direction)
        {
            // The ball is read out of the list, changed, and written back at the end, so the
            // change sticks whether the list holds copies or references.
            Ball.sActiveBall ball = game.ActiveBall.lActiveBalls[0];
            ball.BallPosition = position;
            ball.BallDirection = direction;
            ball.OK2HitBlock = true;
            game.ActiveBall.lActiveBalls[0] = ball;
        }

        static int EnergyBarHeight()
        {
            // Takes the fourth number of the energy bar's sprite rectangle, its height; when the
            // sprite is missing the group is empty and int.Parse throws a FormatException.
            return int.Parse(Regex.Match(GameHarness.Screen, @"sprite energybarvertical \[\d+,\d+,\d+,(\d+)\]").Groups[1].Value);
        }

        [Fact]
        public void TrainingMissionsStartLevelsOneToThreeAndTheDifficultySizesBallAndPaddle()
        {
            string[] difficulty = { "Easy", "Normal", "Hard" };
            // Index i holds the Easy, Normal or Hard values, for example Hard gives ball scale 0.8
            // and ball acceleration 1.75.
            float[] ballscale = { 1.0f, 0.9f, 0.8f }, ballaccel = { 1.25f, 1.5f, 1.75f };
            for (int i = 0; i < 3; i++)
            {
                // Difficulty i is paired with mission i, so three runs cover every difficulty and
                // training levels 1 to 3.
                BlockBUSTERGame game = GameHarness.StartTraining(i, i);

                Assert.False(game.MenuManager.ShowMenu);
                Assert.False(game.GameOver);
                Assert.True(game.NewLevel);
                Assert.Equal(Menu.GameTypes.Training, game.GameType);
                Assert.Equal(i + 1, game.LevelId);
                Assert.Equal(i + 1, game.ActiveLevel.CurrentLevel.LevelId);
                Assert.Contains("\"" + game.ActiveLevel.CurrentLevel.LevelName + " (" + difficulty[i] + ")\"", GameHarness.Screen);
                Assert.Contains("sprite energybarvertical", GameHarness.Screen);
                Assert.Equal(ballscale[i], game.ActiveBall.ballscale);
                Assert.Equal(ballaccel[i], game.ActiveBall.ballaccel);
                // The paddle shrinks with the ball: level paddle scale times ball scale, so 1.7 on
                // Hard gives 1.36; compared to 4 decimal places to allow float rounding.
                Assert.Equal(game.ActiveLevel.getPaddleScale() * ballscale[i], game.ActivePaddle.PaddleScale, 4);
            }
        }

        [Fact]
        public void CampaignIsStoppedByTheTrialAndOtherwiseRunsFromLevelFourToTheWinWithTheCampaignBonus()
        {
            BlockBUSTERGame game = GameHarness.StartAtMainMenu();
            // Down then Enter picks Campaign; with the simulated trial on, the trial menu comes up
            // within 30 frames and the game stays over.
            GameHarness.Press(Keys.Down);
            GameHarness.Press(Keys.Enter);
            GameHarness.Frames(30);
            Assert.Equal(Menu.Menus.TrialMode, game.MenuManager.CurrentMenu);
            Assert.True(game.MenuManager.ShowMenu);
            Assert.True(game.GameOver);
            Assert.NotEqual(Menu.GameTypes.Campaign, game.GameType);

            GameHarness.Press(Keys.Back);
            Assert.Equal(Menu.Menus.MainMenu, game.MenuManager.CurrentMenu);
            try
            {
                // SimulateTrialMode is static and shared by every test, so the finally block
                // always puts it back to true, the state the other tests start from.
                Guide.SimulateTrialMode = false;
                GameHarness.Press(Keys.Enter);
                // The cursor is still on Campaign, so Enter now opens Difficulty, and the second
                // Enter takes its first entry, Easy.
                Assert.Equal(Menu.Menus.Difficulty, game.MenuManager.CurrentMenu);
                GameHarness.Press(Keys.Enter);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
            Assert.False(game.GameOver);
            Assert.Equal(Menu.GameTypes.Campaign, game.GameType);
            Assert.Equal(4, game.LevelId);
            Assert.Contains("\"" + game.ActiveLevel.CurrentLevel.LevelName + " (Easy)\"", GameHarness.Screen);

            // The campaign bonus counts every breakable block of levels 4 to 22.
            int campaignblocks = 0;
            // ReInit replaces the current level, which is why level 22 is reloaded after the sum
            // and LevelId is set to match it.
            for (int id = 4; id <= 22; id++)
            {
                game.ActiveLevel.ReInit(id);
                campaignblocks += game.ActiveLevel.CurrentLevel.BlockTotalCount;
            }
            game.ActiveLevel.ReInit(game.LevelId = 22);
            GameHarness.Serve();
            int score = game.Player1Score;
            // A huge level time pushes the level bonus to 0, and 5000 ms of campaign time costs 5
            // points of the campaign bonus.
            game.TimePlayingLevel = 100000000;
            game.TimePlayingCampaign = 5000;
            // Marking every block destroyed clears level 22, the last campaign level, so one frame
            // is enough to reach the win.
            game.ActiveLevel.CurrentLevel.BlockDestroyedCount = game.ActiveLevel.CurrentLevel.BlockTotalCount;
            GameHarness.Frames(1);

            Assert.True(game.GameOver);
            Assert.True(game.Won);
            Assert.Equal(0, game.bonusscore);
            // With 400 campaign blocks, for example, the campaign bonus would be 400 * 5 - 5 =
            // 1995.
            Assert.Equal(campaignblocks * 5 - 5, game.bonuscampaignscore);
            Assert.Equal(score + game.bonuscampaignscore, game.Player1Score);
            Assert.Contains("cue Victory", GameHarness.Screen);
            // The victory text is asserted only after one more frame.
            GameHarness.Frames(1);
            Assert.Contains("\"YOU WON!\"", GameHarness.Screen);
            Assert.Contains("\"      Campaign Bonus: " + game.bonuscampaignscore + "\"", GameHarness.Screen);
        }

        [Fact]
        public void ServeWaitsForTheServeDelayAndTheArrowsMoveThePaddle()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 0);

            // A serve pressed before the delay has run out is ignored: the level stays new and no
            // ball model is drawn.
            GameHarness.Press(Keys.Space);
            Assert.True(game.NewLevel);
            Assert.DoesNotContain("Release the Projectile", GameHarness.Screen);
            Assert.DoesNotContain("model max9_marbleball", GameHarness.Screen);

            // These 95 frames plus the 4 frames of each press reach the serve delay; Serve waits
            // 100 frames for the same reason.
            GameHarness.Frames(95);
            Assert.Contains("\"Press 'A' to Release the Projectile\"", GameHarness.Screen);
            Vector3 ballbefore = game.ActiveBall.FirstBall.BallPosition;
            GameHarness.Press(Keys.Space);
            Assert.False(game.NewLevel);
            Assert.NotEqual(ballbefore, game.ActiveBall.FirstBall.BallPosition);
            Assert.Contains("model max9_marbleball", GameHarness.Screen);

            // Left should lower X and Up should lower Z, while Y stays the same, so the paddle
            // only moves in the horizontal plane; a margin of 1 unit keeps small drift from
            // counting as movement.
            Vector3 start = game.ActivePaddle.RenderLocation.Translation;
            Keyboard.SetState(new KeyboardState(Keys.Left));
            GameHarness.Frames(20);
            Keyboard.SetState(new KeyboardState(Keys.Up));
            GameHarness.Frames(20);
            Keyboard.SetState(new KeyboardState());
            Vector3 moved = game.ActivePaddle.RenderLocation.Translation;
            Assert.True(moved.X < start.X - 1, "Left did not move the paddle: " + moved);
            Assert.True(moved.Z < start.Z - 1, "Up did not move the paddle: " + moved);
            Assert.Equal(start.Y, moved.Y);
        }

        [Fact]
        public void TheBallBouncesOffWallsPaddleAndBlocksAndBreaksOnlyBreakableBlocks()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 0);
            GameHarness.Serve();
            LevelManager level = game.ActiveLevel;

            // Wall: the ball turns back from the X max wall.
            PlaceBall(game, new Vector3(level.getXmax() - 0.1f, 0, 0), new Vector3(1, 3, 1));
            GameHarness.Frames(6);
            Assert.True(game.ActiveBall.FirstBall.BallDirection.X < 0);

            // Paddle: a falling ball over the paddle goes up again and the shield is untouched.
            Vector3 paddle = game.ActivePaddle.RenderLocation.Translation;
            // The ball starts 1.2 above the paddle and falls; after the bounce the shield still
            // holds initialstrength.
            PlaceBall(game, paddle + new Vector3(0, 1.2f, 0), new Vector3(1, -3, 1));
            GameHarness.Frames(4);
            Assert.True(game.ActiveBall.FirstBall.BallDirection.Y > 0);
            Assert.Equal(level.CurrentLevel.initialstrength, level.CurrentLevel.shieldstrength);

            // Block: a hit weaker than the block damages it; the next one destroys it and scores.
            LevelManager.sBlockLevel block = level.CurrentLevel.aBlockLevel[0, 0, 0];
            // A block strength of 1.5 times the ball strength survives one hit with 0.5 times left
            // and breaks on the second, for example 15, then 5, then destroyed with a ball
            // strength of 10.
            level.CurrentLevel.aBlockLevel[0, 0, 0].CurrentStrength = level.getBallStrength() * 1.5f;
            Vector3 under = new Vector3(block.OriginalPos.X, block.OriginalPos.Y - 1.5f, block.OriginalPos.Z);
            PlaceBall(game, under, new Vector3(0, 3, 0));
            GameHarness.Frames(15);
            Assert.True(game.ActiveBall.FirstBall.BallDirection.Y < 0);
            Assert.True(level.CurrentLevel.aBlockLevel[0, 0, 0].active);
            Assert.Equal(level.getBallStrength() * 0.5f, level.CurrentLevel.aBlockLevel[0, 0, 0].CurrentStrength);
            // Damage alone scores nothing; only the destroyed block adds the 1 point.
            Assert.Equal(0, game.Player1Score);
            PlaceBall(game, under, new Vector3(0, 3, 0));
            GameHarness.Frames(15);
            Assert.False(level.CurrentLevel.aBlockLevel[0, 0, 0].active);
            Assert.Equal(1, level.CurrentLevel.BlockDestroyedCount);
            Assert.Equal(1, game.Player1Score);
            Assert.Contains(" Score: 1\"", GameHarness.Screen);

            // Unbreakable: Iron Curtain's upper layers hold steel at odd row and odd column.
            level.ReInit(7);
            LevelManager.sBlockMaster steel = level.aBlockMaster[level.CurrentLevel.aBlockLevel[1, 2, 1].BlockId];
            Assert.False(level.isBreakable(1, 1, steel.unbreakableskipincwidth, steel.unbreakableskipincdepth));
            Vector3 steelpos = level.CurrentLevel.aBlockLevel[1, 2, 1].OriginalPos;
            level.CurrentLevel.aBlockLevel[1, 0, 1].active = level.CurrentLevel.aBlockLevel[1, 1, 1].active = false;
            PlaceBall(game, new Vector3(steelpos.X, steelpos.Y - 1.5f, steelpos.Z), new Vector3(0, 3, 0));
            GameHarness.Frames(15);
            Assert.True(game.ActiveBall.FirstBall.BallDirection.Y < 0);
            Assert.True(level.CurrentLevel.aBlockLevel[1, 2, 1].active);
            // The destroyed count is 0 for the newly loaded level, and the score keeps the 1 point
            // from before because ReInit does not reset it.
            Assert.Equal(0, level.CurrentLevel.BlockDestroyedCount);
            Assert.Equal(1, game.Player1Score);
        }

        [Fact]
        public void TheFloorDrainsTheShieldBarUntilGameOverAndAResetsTheGameAfterTheServeDelay()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 0);
            GameHarness.Serve();
            LevelManager.sLevel level = game.ActiveLevel.CurrentLevel;
            int fullbar = EnergyBarHeight();

            // Away from the paddle, the ball reaches the floor: the shield loses the ball's strength.
            PlaceBall(game, new Vector3(level.LevelMax.X - 1, level.LevelMin.Y + 1, level.LevelMax.Z - 1), new Vector3(1, -3, 1));
            GameHarness.Frames(30);
            Assert.Equal(level.initialstrength - game.ActiveLevel.getBallStrength(), game.ActiveLevel.CurrentLevel.shieldstrength);
            Assert.Equal(1, game.TimesObjectHitShield);
            Assert.False(game.GameOver);
            Assert.True(game.ActiveBall.FirstBall.BallDirection.Y > 0);
            Assert.True(EnergyBarHeight() < fullbar);

            // A hit that takes the shield to exactly 0 ends the game.
            game.ActiveLevel.CurrentLevel.shieldstrength = game.ActiveLevel.getBallStrength();
            PlaceBall(game, new Vector3(level.LevelMax.X - 1, level.LevelMin.Y + 1, level.LevelMax.Z - 1), new Vector3(1, -3, 1));
            GameHarness.Frames(30);
            Assert.True(game.GameOver);
            Assert.False(game.Won);
            Assert.Equal(0f, game.ActiveBall.FirstBall.BallPosition.Y); // a fresh ball, not the one that hit
            Assert.Contains("\"GAME OVER\"", GameHarness.Screen);
            Assert.DoesNotContain("Press 'A' to reset game", GameHarness.Screen);

            // 'A' does nothing until the serve delay has run out, then it starts the mission again.
            GameHarness.Press(Keys.A);
            Assert.True(game.GameOver);
            GameHarness.Frames(90);
            Assert.Contains("\"Press 'A' to reset game\"", GameHarness.Screen);
            GameHarness.Press(Keys.A);
            Assert.False(game.GameOver);
            Assert.True(game.NewLevel);
            // A reset restarts the same mission from level 1, with the score at 0 and a full
            // shield.
            Assert.Equal(1, game.LevelId);
            Assert.Equal(0, game.Player1Score);
            Assert.Equal(game.ActiveLevel.CurrentLevel.initialstrength, game.ActiveLevel.CurrentLevel.shieldstrength);
            Assert.DoesNotContain("GAME OVER", GameHarness.Screen);
        }

        [Fact]
        public void ClearedTrainingLevelsGoOnWithTheirLevelBonusUntilTheLastIsWon()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 0);
            // The array is indexed by level id, so slot 0 is unused; level 1 is reloaded
            // afterwards because ReInit left level 3 loaded.
            int[] blocks = new int[4];
            for (int id = 1; id <= 3; id++)
            {
                game.ActiveLevel.ReInit(id);
                blocks[id] = game.ActiveLevel.CurrentLevel.BlockTotalCount;
            }
            game.ActiveLevel.ReInit(1);

            // Level 1: 5 points a block, less a point a second and a point per shield hit on level 1.
            GameHarness.Serve();
            int score = game.Player1Score;
            // The bonus is blocks * 5 - 2 - 1, with 2 s costing 2 points and one shield hit
            // costing 1; 40 blocks would give 197.
            game.TimePlayingLevel = 2000;
            game.TimesObjectHitShield = 1;
            game.ActiveLevel.CurrentLevel.BlockDestroyedCount = blocks[1];
            GameHarness.Frames(2);
            Assert.False(game.GameOver);
            Assert.Equal(2, game.LevelId);
            Assert.True(game.NewLevel);
            Assert.Equal(blocks[1] * 5 - 3, game.bonusscore);
            Assert.Equal(score + game.bonusscore, game.Player1Score);
            Assert.Contains("\"      Level Bonus: " + game.bonusscore + "\"", GameHarness.Screen);
            Assert.Contains("\"" + game.ActiveLevel.CurrentLevel.LevelName + " (Easy)\"", GameHarness.Screen);

            // Level 2 took too long: no level bonus, never a negative one.
            GameHarness.Serve();
            score = game.Player1Score;
            // Spending 1 s more than 5 s per block gives blocks * 5 - (blocks * 5 + 1) = -1, which
            // becomes 0.
            game.TimePlayingLevel = blocks[2] * 5000 + 1000;
            game.ActiveLevel.CurrentLevel.BlockDestroyedCount = blocks[2];
            GameHarness.Frames(1);
            Assert.Equal(3, game.LevelId);
            Assert.Equal(0, game.bonusscore);
            Assert.Equal(score, game.Player1Score);

            // Level 3 is training's last: won, with its level bonus and a training bonus of 0
            // once the whole run took longer than 5 s a block.
            GameHarness.Serve();
            score = game.Player1Score;
            // 1 s and no shield hits gives blocks * 5 - 1; the shield counter is reset here
            // because it was set to 1 on level 1.
            game.TimePlayingLevel = 1000;
            game.TimesObjectHitShield = 0;
            // A whole run longer than 5 s per block over all three levels would make the training
            // bonus -1, so it shows as 0.
            game.TimePlayingCampaign = (blocks[1] + blocks[2] + blocks[3]) * 5000 + 1000;
            game.ActiveLevel.CurrentLevel.BlockDestroyedCount = blocks[3];
            GameHarness.Frames(1);
            Assert.True(game.GameOver);
            Assert.True(game.Won);
            Assert.Equal(3, game.LevelId);
            Assert.Equal(blocks[3] * 5 - 1, game.bonusscore);
            Assert.Equal(0, game.bonuscampaignscore);
            Assert.Equal(score + game.bonusscore, game.Player1Score);
            GameHarness.Frames(1);
            Assert.Contains("Red \"YOU WON!\"", GameHarness.Screen);
            Assert.Contains("\"      Level Bonus: " + game.bonusscore + "\"", GameHarness.Screen);
            Assert.Contains("\"      Campaign Bonus: 0\"", GameHarness.Screen);
            // The reset prompt waits for the serve delay after the win, as it does after a loss.
            GameHarness.Frames(95);
            Assert.Contains("Press 'A' to reset game\"", GameHarness.Screen);
        }

        [Fact]
        public void AddScoreCreditsTheActivePlayerOrInVersusThePotThatApplyScoreHandsOver()
        {
            // No menu is used here: GameType and ActivePlayer are set directly to test the scoring
            // calls on their own.
            BlockBUSTERGame game = GameHarness.Start();
            game.GameType = Menu.GameTypes.Training;
            // Each AddScore adds 1: one to player 1 and two to player 2, while the pot stays 0
            // outside versus play.
            game.AddScore();
            game.ActivePlayer = 2;
            game.AddScore();
            game.AddScore();
            Assert.Equal(new[] { 1, 2, 0 }, new[] { game.Player1Score, game.Player2Score, game.Pot });

            // In TwoPlayerVs the same calls fill the pot, and ApplyScore(1) moves the pot's 2
            // points to player 1 and empties it.
            game.GameType = Menu.GameTypes.TwoPlayerVs;
            game.AddScore();
            game.AddScore();
            Assert.Equal(new[] { 1, 2, 2 }, new[] { game.Player1Score, game.Player2Score, game.Pot });
            game.ApplyScore(1);
            Assert.Equal(new[] { 3, 2, 0 }, new[] { game.Player1Score, game.Player2Score, game.Pot });
        }
    }
}
