/*
 * Loads every level through the game's own ReInit path and checks the level it builds. The first
 * test checks the level id, that there are blocks to break, that every active block lies strictly
 * inside the arena bounds, and that the number of breakable active blocks equals BlockTotalCount.
 * The second test loads the sphere level 22 and then level 4, and checks that a fixed-spacing
 * formation is placed relative to the horizon again. Both tests read LevelManager state directly
 * rather than the screen.
 */
using BlockBUSTER.Game;
using Microsoft.Xna.Framework;
using Xunit;

namespace BlockBUSTER.Tests
{
    public class LevelTests
    {
        [Fact]
        public void EveryLevelFileLoadsAndBuildsBlocksToBreakInsideItsArena()
        {
            BlockBUSTERGame game = GameHarness.Start();
            // Ids run from 1 to MaxLevels inclusive. One game object is reused, so each level is
            // built over whatever state the previous level left.
            for (int id = 1; id <= game.MaxLevels; id++)
            {
                // ReInit(id) is how the game loads a level (BlockBUSTERLevel<id> through LoadLevel).
                game.ActiveLevel.ReInit(id);
                LevelManager.sLevel level = game.ActiveLevel.CurrentLevel;

                Assert.Equal(id, level.LevelId);
                Assert.True(level.BlockTotalCount > 0, "level " + id + " has no block to break");
                int breakable = 0;
                foreach (LevelManager.sBlockLevel block in level.aBlockLevel)
                {
                    // Inactive grid cells hold no block, so they are skipped by both the bounds
                    // check and the count.
                    if (!block.active)
                        continue;
                    // The bounds are strict on all three axes, so a block sitting exactly on
                    // LevelMin or LevelMax fails.
                    Assert.True(block.BlockPos.X > level.LevelMin.X && block.BlockPos.X < level.LevelMax.X &&
                        block.BlockPos.Y > level.LevelMin.Y && block.BlockPos.Y < level.LevelMax.Y &&
                        block.BlockPos.Z > level.LevelMin.Z && block.BlockPos.Z < level.LevelMax.Z,
                        "level " + id + " has a block outside its arena at " + block.BlockPos);
                    LevelManager.sBlockMaster master = game.ActiveLevel.aBlockMaster[block.BlockId];
                    // Breakability is decided per cell from its X and Z grid indices and the
                    // master block's skip increments, using the game's own isBreakable. The number
                    // of active cells it accepts must equal BlockTotalCount.
                    if (game.ActiveLevel.isBreakable(block.rowcollevel.X, block.rowcollevel.Z, master.unbreakableskipincwidth, master.unbreakableskipincdepth))
                        breakable++;
                }
                Assert.Equal(level.BlockTotalCount, breakable);
            }
        }

        [Fact]
        public void ALevelBuiltAfterTheSphereLevelStandsOnTheHorizonAgain()
        {
            BlockBUSTERGame game = GameHarness.Start();
            // Asserting the Sphere type first makes the test fail early if level 22 is no longer
            // the sphere layout.
            game.ActiveLevel.ReInit(22);
            Assert.Equal(LevelManager.eLevelTypes.Sphere, game.ActiveLevel.CurrentLevel.LevelType);

            game.ActiveLevel.ReInit(4);

            // The bottom layer of a fixed-spacing formation sits one gap and half a block above
            // the horizon, which is 1.0 (the ball and paddle play below it).
            LevelManager.sLevel level = game.ActiveLevel.CurrentLevel;
            LevelManager.sBlockMaster master = game.ActiveLevel.aBlockMaster[0];
            // Block height in world units is the master model's Y extent times its scale.
            float height = (master.MaxDimensions.Y - master.MinDimensions.Y) * master.fBlockScale;
            // Works back from the original centre of block [0,0,0] by subtracting half a block and
            // one vertical gap. For example, a centre Y of 1.9 with height 0.6 and gap 0.6 gives
            // 1.9 - 0.3 - 0.6 = 1.0.
            float bottom = level.aBlockLevel[0, 0, 0].OriginalPos.Y - height / 2 - level.BlockSpacing.Y;
            Assert.Equal(1.0f, bottom, 3);
        }
    }
}
