/*
 * Plays the Tactical Warfare training level, releasing power-ups straight onto the paddle or away
 * from it. It checks each effect, effect timers, the cap on falling power-ups, cannon shots,
 * disabled blocks and a block attack. DropOnPaddle releases a power-up at the centre of player 1's
 * paddle box and steps one frame so it is caught at once. FramesUntil steps frames until a
 * condition holds or a limit runs out, returning every transcript seen, so cues shown for a single
 * frame are still found. The attack test turns trial simulation off to reach level 4 through
 * Campaign and restores it in finally.
 */
using System.Text;
using BlockBUSTER.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using PU = BlockBUSTER.Game.PowerUpManager.ePowerTypes;

namespace BlockBUSTER.Tests
{
    /// <summary>
    /// What levels bring: power-ups caught with the paddle, their expiry, bombs, cannon shots,
    /// disabled blocks falling and block attacks, with their effects on screen. The Tactical
    /// Warfare mission (level 3, Live Fire: power-ups, disabled blocks, a block right above the
    /// paddle) is the arena.
    /// </summary>
    public class PowerUpTests
    {
        /// <summary>
        /// Drops a power-up onto the middle of the paddle and steps the frame that catches it.
        /// </summary>
        static void DropOnPaddle(BlockBUSTERGame game, PU type)
        {
            BoundingBox paddle = game.ActivePaddlePlayer1.paddleBB;
            // The catch point is the centre of the paddle's bounding box, (Min + Max) / 2, passed
            // as a translation matrix.
            game.PowerUps.ReleasePU(type, Matrix.CreateTranslation((paddle.Min + paddle.Max) / 2));
            GameHarness.Frames(1);
        }

        /// <summary>
        /// Steps frames until the condition holds (or the limit), collecting every screen shown.
        /// </summary>
        static string FramesUntil(System.Func<bool> done, int limit)
        {
            StringBuilder screens = new StringBuilder();
            // done() is checked before each frame, so a condition that already holds steps nothing
            // and returns an empty string. At most limit frames run.
            for (int i = 0; i < limit && !done(); i++)
            {
                GameHarness.Frames(1);
                screens.AppendLine(GameHarness.Screen);
            }
            return screens.ToString();
        }

        [Fact]
        public void EachCaughtPowerUpTakesEffect()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 2);
            GameHarness.Serve();
            Paddle paddle = game.ActivePaddlePlayer1;
            Ball ball = game.ActiveBall;

            DropOnPaddle(game, PU.ShockWave);
            // A catch plays the CaughtPowerUp cue and shows the power-up's name in yellow on the
            // HUD.
            Assert.Contains("cue CaughtPowerUp", GameHarness.Screen);
            Assert.Contains("Yellow \"Shock Wave\"", GameHarness.Screen);
            Assert.True(paddle.ShockWavePU);

            DropOnPaddle(game, PU.Cannon);
            Assert.False(paddle.ShockWavePU); // one power-up at a time: the new one replaces it
            Assert.True(paddle.CannonPU);
            // Holding LeftControl for three frames fires the cannon, which is drawn with the
            // PulseBlast texture.
            GameHarness.Hold(3, Keys.LeftControl);
            Assert.Contains("texture PulseBlast", GameHarness.Screen);

            DropOnPaddle(game, PU.Spinner);
            Assert.True(game.rotCamera.SpinnerPU);
            Matrix view = RotationCamera._3rdPersonMat;
            GameHarness.Frames(10);
            Assert.NotEqual(view, RotationCamera._3rdPersonMat); // the camera spins by itself

            DropOnPaddle(game, PU.Jammer);
            // Each new catch ends the previous effect, so Jammer clears Spinner.
            Assert.False(game.rotCamera.SpinnerPU);
            Assert.True(paddle.JammerPU);
            Ball.sActiveBall jammed = ball.lActiveBalls[0];
            jammed.bBalljammed = 1; // as the ball landing on a jammer paddle leaves it
            ball.lActiveBalls[0] = jammed;
            GameHarness.Frames(10);
            // While jammed, the ball sits at the paddle's render position until Space releases it.
            Assert.Equal(paddle.RenderLocation.Translation, ball.lActiveBalls[0].BallPosition);
            GameHarness.Press(Keys.Space);
            Assert.Equal(0, ball.lActiveBalls[0].bBalljammed);
            Assert.NotEqual(paddle.RenderLocation.Translation, ball.lActiveBalls[0].BallPosition);

            DropOnPaddle(game, PU.Disrupter);
            Assert.True(paddle.DisrupterPU);
            float x = paddle.RenderLocation.Translation.X;
            // With Disrupter active, LeftControl pins the paddle even while Left is held, and Left
            // alone moves it toward lower X.
            GameHarness.Hold(10, Keys.Left, Keys.LeftControl);
            Assert.Equal(x, paddle.RenderLocation.Translation.X); // Ctrl holds the paddle still
            GameHarness.Hold(10, Keys.Left);
            Assert.True(paddle.RenderLocation.Translation.X < x);

            DropOnPaddle(game, PU.Adrenalin);
            // Adrenalin sets both boosts to 1 + 3/22, about 1.1364. Inhibitors then sets them to
            // 0.5, and Magnification resets boost to 1.0 while doubling both zooms.
            Assert.Equal(1.0f + 3.0f / 22.0f, ball.ballboost, 4);
            Assert.Equal(1.0f + 3.0f / 22.0f, paddle.paddleboost, 4);
            DropOnPaddle(game, PU.Inhibitors);
            Assert.Equal(0.5f, ball.ballboost);
            Assert.Equal(0.5f, paddle.paddleboost);
            DropOnPaddle(game, PU.Magnification);
            Assert.Equal(1.0f, ball.ballboost);
            Assert.Equal(2.0f, ball.ballzoom);
            Assert.Equal(2.0f, paddle.paddlezoom);
            // Hacker shrinks both zooms to 0.7. Energizer resets zoom to 1.0 and sets
            // ballenergizer to 2.0.
            DropOnPaddle(game, PU.Hacker);
            Assert.Equal(0.7f, ball.ballzoom);
            Assert.Equal(0.7f, paddle.paddlezoom);
            DropOnPaddle(game, PU.Energizer);
            Assert.Equal(1.0f, ball.ballzoom);
            Assert.Equal(2.0f, ball.ballenergizer);

            game.ActiveLevel.CurrentLevel.shieldstrength = 100; // of 200; ball strength 10
            // Energy clears the energizer and adds to the shield. The 110 to 120 range leaves room
            // for the exact amount added.
            DropOnPaddle(game, PU.Energy);
            Assert.Equal(1.0f, ball.ballenergizer);
            Assert.InRange(game.ActiveLevel.CurrentLevel.shieldstrength, 110, 120);
            Assert.DoesNotContain("Yellow \"", GameHarness.Screen); // Energy is instant: no HUD timer

            float shield = game.ActiveLevel.CurrentLevel.shieldstrength;
            // A bomb caught on the paddle plays CaughtBomb and leaves the shield unchanged.
            DropOnPaddle(game, PU.Bomb);
            Assert.Contains("cue CaughtBomb", GameHarness.Screen);
            Assert.Equal(shield, game.ActiveLevel.CurrentLevel.shieldstrength);

            // A shared effect caught by player 2 takes the first slot, ending player 1's own effect.
            DropOnPaddle(game, PU.Cannon);
            // Add is called directly with player 2's paddle by ref, with no drop and no frame
            // step.
            game.PowerUps.Add(PU.Hacker, Matrix.Identity, ref game.ActivePaddlePlayer2);
            Assert.False(paddle.CannonPU);
            Assert.Equal(0.7f, paddle.paddlezoom);
        }

        [Fact]
        public void AShockWaveBallSplitsOffThePaddleIntoTwoBallsOfTheSizeTheDifficultyGives()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(2, 2); // Hard: balls drawn at 0.8
            GameHarness.Serve();
            Ball ball = game.ActiveBall;
            // The first ball's scale at Hard difficulty, taken before any split, is the reference
            // size.
            float size = ball.GetBallScale(ball.FirstBall);
            DropOnPaddle(game, PU.ShockWave);

            Ball.sActiveBall first = ball.lActiveBalls[0];
            // The ball is placed 1.2 above the paddle and moving down and sideways, so it lands on
            // the shock-wave paddle within the 60-frame limit.
            first.BallPosition = game.ActivePaddle.RenderLocation.Translation + new Vector3(0, 1.2f, 0);
            first.BallDirection = new Vector3(1, -3, 1);
            ball.lActiveBalls[0] = first;
            FramesUntil(() => ball.lActiveBalls.Count == 2, 60);

            Assert.Equal(2, ball.lActiveBalls.Count);
            // Each half is 0.85 of the pre-split size. For example, 0.8 gives 0.68 for both balls.
            Assert.Equal(size * 0.85f, ball.GetBallScale(ball.lActiveBalls[0]), 4);
            Assert.Equal(size * 0.85f, ball.GetBallScale(ball.lActiveBalls[1]), 4);
        }

        [Fact]
        public void PowerUpsRunOutAfterTheirTimeAndACatchOfTheSameKindRenewsIt()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 2);
            Paddle paddle = game.ActivePaddlePlayer1;

            // Timers count game time: 20 s is 1200 frames of 1/60 s.
            DropOnPaddle(game, PU.Cannon);
            // One frame plus 1150 frames is about 19.18 s, so Cannon is still on with 01 shown.
            // Sixty more frames pass the 1200-frame mark and end it.
            GameHarness.Frames(1150);
            Assert.True(paddle.CannonPU);
            Assert.Contains("Yellow \"01\"", GameHarness.Screen);
            Assert.Contains("Yellow \"Cannon\"", GameHarness.Screen);
            GameHarness.Frames(60);
            Assert.False(paddle.CannonPU);
            Assert.DoesNotContain("Cannon", GameHarness.Screen);

            DropOnPaddle(game, PU.Magnification); // shared by ball and paddles
            // After 600 frames (10 s), a second Magnification restarts the timer rather than
            // adding to it. So the effect still holds 1150 frames later and ends 60 frames after
            // that.
            GameHarness.Frames(600);
            DropOnPaddle(game, PU.Magnification);
            Assert.Contains("Yellow \"21\"", GameHarness.Screen); // 20000 ms again, shown rounded up
            GameHarness.Frames(1150);
            Assert.Equal(2.0f, game.ActiveBall.ballzoom);
            GameHarness.Frames(60);
            Assert.Equal(1.0f, game.ActiveBall.ballzoom);
            Assert.Equal(1.0f, paddle.paddlezoom);
            Assert.DoesNotContain("Magnification", GameHarness.Screen);
        }

        [Fact]
        public void FallingPowerUpsAreCappedAndOnlyAMissedBombHurtsTheShield()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 2);
            Matrix corner = Matrix.CreateTranslation(new Vector3(-5, 0, -5)); // far from the paddle
            for (int i = 0; i < 3; i++)
            {
                game.PowerUps.ReleasePU(PU.Cannon, corner);
            }
            game.PowerUps.ReleasePU(PU.Bomb, corner); // bombs are let through past the cap of 2
            GameHarness.Frames(1);
            // Three shadows are drawn: two Cannons kept under the cap plus the bomb.
            Assert.Contains("texture pushadow x3", GameHarness.Screen);

            // Frames run until no pushadow texture is drawn, up to 600, collecting every screen on
            // the way.
            string screens = FramesUntil(() => !GameHarness.Screen.Contains("pushadow"), 600);
            // The shield ends 20 below its 200 start, 200 - 2 * 10 = 180, and TimesObjectHitShield
            // counts 2. The Cannons that fell past the paddle give no effect.
            Assert.Equal(200 - 2 * 10, game.ActiveLevel.CurrentLevel.shieldstrength);
            Assert.Equal(2, game.TimesObjectHitShield);
            Assert.Contains("cue EMP", screens);
            Assert.Contains("texture BigExplosion", screens);
            Assert.False(game.ActivePaddlePlayer1.CannonPU);
        }

        [Fact]
        public void CannonShotBreaksTheBlockAbove()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 2);
            DropOnPaddle(game, PU.Cannon);
            Assert.True(game.ActiveLevel.CurrentLevel.aBlockLevel[2, 0, 2].active); // right above the paddle

            GameHarness.Frames(30); // the cannon reloads for half a second after a level starts
            GameHarness.Hold(2, Keys.LeftControl);
            // Waits up to 120 frames for the shot to destroy one block, which adds 1 to
            // Player1Score.
            string screens = FramesUntil(() => game.ActiveLevel.CurrentLevel.BlockDestroyedCount == 1, 120);

            Assert.False(game.ActiveLevel.CurrentLevel.aBlockLevel[2, 0, 2].active);
            Assert.Equal(1, game.Player1Score);
            Assert.Contains("cue Explosion", screens);
            // A condition that never holds makes FramesUntil step exactly ten more frames,
            // collecting the destroy, particle and pulse textures drawn after the count changes.
            screens += FramesUntil(() => false, 10);
            Assert.Contains("texture destroy", screens);
            Assert.Contains("texture blockparticle", screens);
            Assert.Contains("texture PulseBlast", screens);
        }

        [Fact]
        public void DisabledBlocksFallAndCrashOnThePaddleOrTheShield()
        {
            BlockBUSTERGame game = GameHarness.StartTraining(0, 2);
            LevelManager level = game.ActiveLevel;

            // The block above the paddle, shot when the disable timer has run out, is disabled
            // instead of destroyed, falls and breaks on the paddle.
            level.CurrentLevel.TimeTillNextDisable = 0;
            DropOnPaddle(game, PU.Cannon);
            GameHarness.Frames(30);
            GameHarness.Hold(2, Keys.LeftControl);
            // A disabled block stays active while it falls, and exactly one falling effect tracks
            // it.
            string screens = FramesUntil(() => level.CurrentLevel.aBlockLevel[2, 0, 2].disabled, 120);
            Assert.True(level.CurrentLevel.aBlockLevel[2, 0, 2].active);
            Assert.Single(game.FallingEffectsManager.Effects);
            // Breaking on the paddle counts as a destroyed block but leaves the shield hit count
            // at 0 and plays no EMP cue.
            screens += FramesUntil(() => !level.CurrentLevel.aBlockLevel[2, 0, 2].active, 600);
            Assert.Contains("texture disable", screens);
            Assert.Contains("texture blockparticle", screens); // smoke
            Assert.Equal(1, level.CurrentLevel.BlockDestroyedCount);
            Assert.Equal(0, game.TimesObjectHitShield);
            Assert.DoesNotContain("cue EMP", screens);

            // A corner block falls past the paddle onto the shield.
            level.CurrentLevel.TimeTillNextDisable = 0;
            // HitBlock, called with 10 while the disable timer is 0, disables the corner block
            // directly without a shot.
            level.HitBlock(ref level.CurrentLevel.aBlockLevel[0, 2, 0], 10);
            Assert.True(level.CurrentLevel.aBlockLevel[0, 2, 0].disabled);
            screens = FramesUntil(() => !level.CurrentLevel.aBlockLevel[0, 2, 0].active, 600);
            Assert.Equal(2, level.CurrentLevel.BlockDestroyedCount);
            // Landing on the shield raises TimesObjectHitShield from 0 to 2 and empties the
            // falling effects.
            Assert.Equal(2, game.TimesObjectHitShield);
            Assert.Contains("cue EMP", screens);
            Assert.Contains("texture BigExplosion", screens);
            Assert.Empty(game.FallingEffectsManager.Effects);

            // Below 10 frames a second a falling block still smokes, every frame.
            level.CurrentLevel.TimeTillNextDisable = 0;
            level.HitBlock(ref level.CurrentLevel.aBlockLevel[0, 2, 4], 10);
            // A 200 ms frame is 5 fps, below the 10 fps point this smoke check depends on.
            game.TargetElapsedTime = System.TimeSpan.FromMilliseconds(200);
            try
            {
                GameHarness.Frames(10);
                Assert.True(FpsCounter.Fps < 10);
                Assert.Contains("texture blockparticle", GameHarness.Screen);
            }
            finally
            {
                // 166667 ticks of 100 ns is 1/60 s. The following 70 frames let FpsCounter climb
                // back.
                game.TargetElapsedTime = System.TimeSpan.FromTicks(166667);
                GameHarness.Frames(70); // the next test's game starts at 60 fps again
            }
        }

        [Fact]
        public void AttackingBlockDivesDropsABombAndGoesBack()
        {
            // Turning trial simulation off lets Campaign start a level instead of the trial
            // screens. The finally block turns it back on for other tests.
            Guide.SimulateTrialMode = false;
            try
            {
                BlockBUSTERGame game = GameHarness.StartAtMainMenu();
                GameHarness.Press(Keys.Down);
                GameHarness.Press(Keys.Enter); // Campaign
                GameHarness.Press(Keys.Enter); // Easy: level 4, which has attacks
                Assert.Equal(4, game.LevelId);
                GameHarness.Serve();
                Ball.sActiveBall held = game.ActiveBall.lActiveBalls[0];
                held.bBalljammed = 1; // keep the ball on the paddle so it cannot hit the attacker
                game.ActiveBall.lActiveBalls[0] = held;
                LevelManager level = game.ActiveLevel;
                // With the attack timer at 0, an attack begins within the 600-frame wait.
                level.CurrentLevel.TimeTillNextAttack = 0;

                FramesUntil(() => level.CurrentLevel.isAttacking, 600);
                Assert.True(level.CurrentLevel.isAttacking);
                // The attacker's grid index is kept so its block can be read again from
                // aBlockLevel after the attack ends.
                Point3 at = FindAttacker(level);
                string screens = FramesUntil(() => GameHarness.Screen.Contains("cue BombDrop"), 900);
                Assert.Contains("cue BombDrop", screens);
                LevelManager.sBlockLevel attacker = level.CurrentLevel.aBlockLevel[at.X, at.Y, at.Z];
                // When the bomb drops, the attacker is below its place in the formation.
                Assert.True(attacker.BlockPos.Y < attacker.OriginalPos.Y);
                GameHarness.Frames(1);
                Assert.Contains("texture Bomb", GameHarness.Screen);

                FramesUntil(() => !level.CurrentLevel.isAttacking, 900);
                attacker = level.CurrentLevel.aBlockLevel[at.X, at.Y, at.Z];
                Assert.False(attacker.isAttacking);
                Assert.True(Vector3.Distance(attacker.OriginalPos, attacker.BlockPos) < 0.2f); // back in line, shaking
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        /// <summary>
        /// Grid index of one cell in aBlockLevel.
        /// </summary>
        struct Point3 { public int X, Y, Z; }

        static Point3 FindAttacker(LevelManager level)
        {
            // Scans x, then y, then z and returns the first attacking cell. If none is attacking
            // it throws, failing the test with a message.
            for (int x = 0; x < level.CurrentLevel.NumBlocksWide; x++)
                for (int y = 0; y < level.CurrentLevel.NumBlocksHigh; y++)
                    for (int z = 0; z < level.CurrentLevel.NumBlocksDeep; z++)
                        if (level.CurrentLevel.aBlockLevel[x, y, z].isAttacking)
                            return new Point3 { X = x, Y = y, Z = z };
            throw new Xunit.Sdk.XunitException("no attacking block");
        }
    }
}
