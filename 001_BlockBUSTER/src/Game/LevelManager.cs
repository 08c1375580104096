/*
 * Loads one numbered level description, turns it into a table of block types plus a
 * three-dimensional grid of placed blocks, and then animates, damages and draws that grid every
 * frame. InitLevel fills CurrentLevel and aBlockMaster and then hands off to one layout builder,
 * which sets the block positions, the spacing and the breakable total; all later code reads those
 * two structures. Update counts down the disable and power-up timers and drives ShipAttack. In
 * ShipAttack a block is picked to dive only while no other attack is running; it then roams, drops
 * a bomb and flies home. Draw renders the arena frame, the floor grid, the force-field faces and
 * the blocks, and shakes each block around its home spot. HitBlock and ApplyShieldDamage change
 * block strength, disable or destroy blocks, release power-ups, and drain or repair the shield.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BlockBUSTER.Game;
using BlockBUSTER.Graphics;
using BlockBUSTER.Sounds;
using BlockBUSTER.Shaders;
using BlockBUSTER.Helpers;
using Texture = BlockBUSTER.Graphics.Texture;
using Model = BlockBUSTER.Graphics.Model;

namespace BlockBUSTER.Game
{
    /// <summary>
    /// Loads, updates and renders the blocks and the arena of the current level.
    /// </summary>
    public class LevelManager : DrawableGameComponent
    {
        internal Texture tBlockShadow = new Texture("blockshadow");
        /// <summary>
        /// Number appended to the level resource name in InitLevel. The constructors, ReInit and
        /// GetCampaignBlockCounts set it, and Draw also passes it to RenderArenaFrame.
        /// </summary>
        private int arenaid;
        /// <summary>
        /// Re-rolled on every InitLevel, as is DisableDensity. Every reload draws new values, and
        /// that includes each pass of GetCampaignBlockCounts.
        /// </summary>
        private int PowerUpDensity;
        private int DisableDensity;
        /// <summary>
        /// Static, so every LevelManager and the static render helpers share one margin. The frame,
        /// the floor grid and the force-field faces are all pushed out by it: LevelMin.X of -4 puts
        /// the left wall at -4.5.
        /// </summary>
        public static float arenadelta = 0.5f; //outside the game field X,Y,Z+delta
        /// <summary>
        /// Static and rewritten by layout setup, so its value belongs to the level built last.
        /// Blocks stack upward from it, and the dive floor in ShipAttack is measured from it.
        /// </summary>
        public static float horrizon = 1.0f;
        // where the ship's weapons are rendered Y
        // and dividing line for the hd arena rendering
        public enum eLevelTypes
        {
            /// <summary>
            /// InitLevel casts the file's integer leveltype straight to this enum, so member order
            /// is part of the level format: 0 is Collate, 1 Interleave, 2 PrePlaced, 3 Pyramid and
            /// 4 Sphere. Reordering the members changes which builder a level file reaches.
            /// </summary>
            FixedSpacingCollate, //blocks will be added down one row entirely before moving to one layer back
            FixedSpacingInterleave,
            PrePlaced,
            Pyramid, //pyramid 
            Sphere
        }

        /// <summary>
        /// Level-wide state held in the public field CurrentLevel. Because it is a struct stored in
        /// a field, the code assigns its members in place. If CurrentLevel were turned into a
        /// property, writes such as CurrentLevel.TimeTillNextAttack = ... would no longer compile,
        /// because a property returns a copy of a struct.
        /// </summary>
        public struct sLevel
        {
            public int LevelId;
            public string LevelName;
            public PreScreenSkyCubeMapping skyCube;
            public Texture forcefield;
            /// <summary>
            /// Wall colours are read as 0 to 255 values and scaled to the 0 to 1 range before being
            /// stored here.
            /// </summary>
            public Color forcefieldwallcolor;
            public Color forcefieldwallHitcolor;
            /// <summary>
            /// Six hit counters, one per force-field face: 0 is max Z, 1 min Z, 2 min X, 3 max X, 4
            /// top and 5 floor. RenderForceField lowers each one by the elapsed milliseconds and
            /// clamps it at 0, and ApplyShieldDamage sets the floor entry.
            /// </summary>
            public int[] WallHitIndicator;
            public Color forcefieldshieldcolor;
            /// <summary>
            /// initialstrength is the shield's ceiling. shieldstrength is the live value:
            /// ApplyShieldDamage lowers it, and destroying a disabled block raises it back toward
            /// the ceiling.
            /// </summary>
            public float initialstrength;
            public float shieldstrength;
            public eLevelTypes LevelType;
            public int NumBlocksWide;
            public int NumBlocksDeep;
            public int NumBlocksHigh;
            /// <summary>
            /// Gap between neighbouring blocks on each axis. Every cell a layout builder places
            /// rewrites it, so it keeps the last value written. ShipAttack uses it as the offset
            /// for the dive floor and as the inset for the roaming walls.
            /// </summary>
            public Vector3 BlockSpacing;
            public int NumUniqueBlocks;
            public float fBallScale;
            public float fBallStrength;
            public float fPaddleScale;
            /// <summary>
            /// Arena bounds from the level file. The layout math takes LevelMax + |LevelMin| as the
            /// usable width, which equals the span when Min is at or below 0 and Max is at or above
            /// it.
            /// </summary>
            public Vector3 LevelMin;
            public Vector3 LevelMax;
            /// <summary>
            /// BlockTotalCount is the number of breakable, non-skipped cells the builder placed,
            /// and HitBlock raises BlockDestroyedCount on each destroy. ShipAttack uses their
            /// difference as its random bound.
            /// </summary>
            public int BlockTotalCount;
            public int BlockDestroyedCount;
            public Vector3 SteepSpeedSlow, WideSpeedSlow, SteepSpeedFast, WideSpeedFast;
            /// <summary>
            /// MaxActivePowerUps is the size of one power-up burst. PowerUpcount counts the drops
            /// left in the current burst, and TimeTillNextPowerUp is the delay in milliseconds
            /// before a burst can start.
            /// </summary>
            public int MaxActivePowerUps;
            public int MinTimeBeforePowerUp;
            public float PowerUpFallAccel;
            public Vector2 PowerUpScale;
            /// <summary>
            /// Disable settings. A MinTimeBeforeDisable of 0 turns disabling off in HitBlock.
            /// DisableCount counts disables in the current batch up to MaxActiveDisable, and
            /// TimeTillNextDisable is the millisecond delay before the next batch.
            /// </summary>
            public int MinTimeBeforeDisable;
            public int TimeTillNextDisable;
            public int TimeTillNextPowerUp;
            public int PowerUpcount;
            public int DisableCount;
            public int MaxActiveDisable;
            public float DisableFallAccel;
            /// <summary>
            /// Fraction of Pi by which RenderSky turns the sky about Y. A value of 0 leaves it
            /// unrotated, and 0.5 turns it a quarter turn.
            /// </summary>
            public float SkyRotation;
            /// <summary>
            /// Builders append one box per placed cell only while this list is non-null. InitLevel
            /// sets it to null before calling SetupBlocks.
            /// </summary>
            public List<BoundingBox> lBlockboundingbox; 
            /// <summary>
            /// Block grid indexed [row, layer, col], which is X, Y upward, and Z. Cells a layout
            /// does not fill keep default values, including active false, so the grid loops skip
            /// them.
            /// </summary>
            public sBlockLevel[, , ] aBlockLevel;
            /// <summary>
            /// Set while a block is diving. It blocks any new attack selection, and
            /// TimeTillNextAttack counts down only while it is false.
            /// </summary>
            public bool      isAttacking ;
            public int       TimeTillNextAttack;
            public int       MinTimeBeforeAttack;
        }
        /// <summary>
        /// Data for one block type, indexed by BlockId. After InitLevel, MinDimensions and
        /// MaxDimensions hold the union of every type's box. All types therefore share one spacing
        /// and collision size, while models and scales stay per type.
        /// </summary>
        public struct sBlockMaster
        {
            public int BlockId;
            public Vector3 MinDimensions;
            public Vector3 MaxDimensions;
            public float InitialStrength;
            public Model mBlock;
            public Model mUnbreakableBlock;
            /// <summary>
            /// Extra model rotation applied only to breakable blocks in RenderBlocks. InitLevel
            /// sets it for two specific model names.
            /// </summary>
            public Matrix mRotation;
            public string explosion, bigexplosion, disableexplosion;
            public Color blockPartColor;
            public bool enablefast;
            /// <summary>
            /// Step pairs checked against a cell's row and column. skipinc goes to isSkipable and
            /// unbreakableskipinc to isBreakable, and the sign and zeroness of each step select the
            /// pattern.
            /// </summary>
            public int skipincwidth;
            public int  skipincdepth;
            public int unbreakableskipincwidth;
            public int unbreakableskipincdepth;
            /// <summary>
            /// fBlockScale sizes breakable blocks and enters the layout math. fUnbreakableScale
            /// sizes only the unbreakable model when drawn.
            /// </summary>
            public float fBlockScale ;
            public float fUnbreakableScale ;
        }
        /// <summary>
        /// One grid cell. It is a struct, so ShipAttack, ShakeShip and the builders copy it out,
        /// change the copy and store it back into aBlockLevel; any change that is not written back
        /// is lost.
        /// </summary>
        public struct sBlockLevel
        {
            public int BlockId;
            public bool active;
            public bool disabled;
            /// <summary>
            /// BlockPos is where the block is drawn and measured. OriginalPos is its home from
            /// layout: the anchor for shaking and the target when an attack returns.
            /// </summary>
            public Vector3 BlockPos;
            public Vector3 OriginalPos;
            public Matrix mBlockRotation;
            /// <summary>
            /// Speed in units per second. ShipAttack divides it by the frame rate to get the
            /// per-frame step.
            /// </summary>
            public Vector3 BlockSpeed;
            /// <summary>
            /// The cell's own grid index stored as floats. ClearToFall and HitBlock read it, and
            /// the falling-effects manager is keyed by it.
            /// </summary>
            public Vector3 rowcollevel;
            /// <summary>
            /// Remaining hit strength. It starts at the type's InitialStrength, is 0 for skipped
            /// cells, and reaching 0 or less in HitBlock disables or destroys the block.
            /// </summary>
            public float CurrentStrength;
            /// <summary>
            /// Attack phases. isLowering is the drop, neither of the other two flags set means
            /// roaming, and isReturning is the flight home.
            /// </summary>
            public bool  isAttacking; 
            public bool  isReturning ;
            public bool isLowering;
            /// <summary>
            /// Roaming time left in milliseconds. The return starts once it is at or below 0 and
            /// the drop has ended.
            /// </summary>
            public int   AttackDuration;
            /// <summary>
            /// ShakeDirection is the offset ShakeShip adds on each call. ShakePauseTimer holds, per
            /// axis, the milliseconds during which that axis stays still.
            /// </summary>
            public Vector3 ShakeDirection;
            public Vector3 ShakePauseTimer;
        };
        /// <summary>
        /// The source changes only the feedback. Shield hits play no hit sound, and a disabled
        /// block finished by the shield gets the big explosion.
        /// </summary>
        public enum BlockHitSourceTypes
        {
            ball,
            paddle, 
            shield
        }
        /// <summary>
        /// Other components reach this through Program.myGame.ActiveLevel, and several lines below
        /// read it that way too.
        /// </summary>
        public sLevel CurrentLevel;
        /// <summary>
        /// Rebuilt by every InitLevel with NumUniqueBlocks entries. Every BlockId in the grid
        /// indexes this array.
        /// </summary>
        public sBlockMaster[] aBlockMaster;
        /// <summary>
        /// Per-axis shake amplitude. ShakeShip keeps each block within OriginalPos plus or minus
        /// these values, and the builders draw each block's starting shake step between 0 and these
        /// values.
        /// </summary>
        public Vector3 MaxShake = new Vector3(0.1f, 0.1f, 0.1f);

        /// <summary>
        /// Both constructors call Initialize, so the level is loaded during construction. This form
        /// loads level 0.
        /// </summary>
        public LevelManager(BaseGame game) : base(game)
        {
            arenaid = 0;
            Initialize();
        }
        public LevelManager(BaseGame game, int Level): base(game)
        {
            arenaid = Level;
            Initialize();
        }
        /// <summary>
        /// Calls the base first and then InitLevel, so every call reloads the level resource.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitLevel();
        }
        /// <summary>
        /// Switches to another level. InitLevel runs first so the new level data is in place before
        /// the ball and paddle are reinitialised; the timers are then re-rolled.
        /// </summary>
        public void ReInit(int Level)
        {
            arenaid = Level;
            InitLevel();
            Program.myGame.ActiveBall.ReInit();
            Program.myGame.ActivePaddle.ReInit();
            // Draws the attack and disable delays again over the ones InitLevel drew: the minimum
            // plus a random multiple of 5000 ms. For example, a 10000 ms minimum and a draw of 2
            // gives 20000 ms.
            CurrentLevel.TimeTillNextAttack = CurrentLevel.MinTimeBeforeAttack + RandomHelper.GetRandomInt(5) * 5000;
            CurrentLevel.TimeTillNextDisable = CurrentLevel.MinTimeBeforeDisable + RandomHelper.GetRandomInt(5) * 5000;
            CurrentLevel.TimeTillNextPowerUp = CurrentLevel.MinTimeBeforePowerUp;
            CurrentLevel.PowerUpcount = CurrentLevel.MaxActivePowerUps;
            Program.myGame.ActiveLevel.CurrentLevel.DisableCount = 0;
            // MaxShake starts at the same 0.1 per axis, so the formation InitLevel has just built
            // shakes on the first level too.
            MaxShake.X = 0.1f;
            MaxShake.Y = 0.1f;
            MaxShake.Z = 0.1f;
        }
        /// <summary>
        /// Only counts down timers and runs ShipAttack. Shaking and drawing happen in Draw.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (Program.myGame.ShowingExitAds)
                return;
            // Timers count down only while positive, so one can finish slightly below zero;
            // HitBlock tests them with <= 0. For example, 30 ms left and a 33 ms frame leaves -3.
            if (CurrentLevel.TimeTillNextDisable > 0)
                CurrentLevel.TimeTillNextDisable -= gameTime.ElapsedRealTime.Milliseconds;
            if (CurrentLevel.TimeTillNextPowerUp > 0)
                CurrentLevel.TimeTillNextPowerUp -= gameTime.ElapsedRealTime.Milliseconds;

            // ShipAttack applies its own game-state guards, so the two timers above keep running
            // when it does nothing.
            ShipAttack(gameTime);
        }
        /// <summary>
        /// Moves attacking blocks through their phases and picks at most one new attacker per
        /// frame. The phases are: drop below the block layers, roam in X and Z while bouncing off
        /// inset walls, then drop a bomb and fly home, X and Z first and Y last.
        /// </summary>
        public void ShipAttack(GameTime gameTime)
        {
            // For example, horrizon 1.0 and BlockSpacing.Y 0.2 give 0.8. The drop phase ends on
            // the first frame the block is below this value.
            float ymintmp = horrizon - CurrentLevel.BlockSpacing.Y; // the drop can go no lower than this value)
            Vector3 step;
            List<sBlockLevel> AttackingBlocks = new List<sBlockLevel>();
            sBlockLevel thisblock;

            // Nothing moves while the game is inactive, paused, over, starting a new level,
            // waiting on a network level or network setup, or showing a menu other than the demo.
            if (!Program.myGame.IsActive || Program.myGame.NewLevel || Program.myGame.GameStatus == BlockBUSTERGame.Status.WaitingOnNetLevelInit ||
                Program.myGame.GameOver || (Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo) || Program.myGame.WaitingForNetworkInit ||
                (CurrentLevel.MinTimeBeforeAttack == 0) || Program.myGame.Pause)
                return;
            // The delay runs only while no block is attacking, so the next countdown begins once
            // the attacker is home or stopped by a hit.
            if (CurrentLevel.TimeTillNextAttack > 0 && !CurrentLevel.isAttacking)
                CurrentLevel.TimeTillNextAttack -= gameTime.ElapsedRealTime.Milliseconds;

            // Walks the whole grid. row is X, layer is Y and col is Z, as in aBlockLevel.
            for (int row = 0; row < CurrentLevel.NumBlocksWide; row++)
            {
                for (int layer = 0; layer < CurrentLevel.NumBlocksHigh; layer++)
                {
                    for (int col = 0; col < CurrentLevel.NumBlocksDeep; col++)
                    {
                        // A copy. Only attacking blocks are stored back at the end of the loop
                        // body.
                        thisblock = CurrentLevel.aBlockLevel[row, layer, col];
                        if (thisblock.active)
                        {
                            // Converts a per-second speed into a per-frame step: BlockSpeed.X of 6
                            // at 60 fps gives 0.1 per frame. The step is taken before the
                            // selection below, so a block chosen this frame moves by its previous
                            // speed for that one frame.
                            step.X = thisblock.BlockSpeed.X  / FpsCounter.Fps;
                            step.Y = thisblock.BlockSpeed.Y / FpsCounter.Fps;
                            step.Z = thisblock.BlockSpeed.Z / FpsCounter.Fps;
                            
                            // A block starts an attack only when all of these hold: no attack is
                            // running, nothing active sits below it in its column, the delay has
                            // run out, the block is breakable, and a random draw comes out 0. The
                            // draw's bound is the number of blocks still standing; for example, 50
                            // total and 10 destroyed give 40. Setting the level flag below stops
                            // later cells from being chosen in the same frame.
                            if (!CurrentLevel.isAttacking && ClearToFall(thisblock.rowcollevel) && CurrentLevel.TimeTillNextAttack <= 0 && isBreakable(row, col, aBlockMaster[thisblock.BlockId].unbreakableskipincwidth, aBlockMaster[thisblock.BlockId].unbreakableskipincdepth) && 
                                (RandomHelper.GetRandomInt((Program.myGame.ActiveLevel.CurrentLevel.BlockTotalCount - Program.myGame.ActiveLevel.CurrentLevel.BlockDestroyedCount))) == 0)
                            {
                                CurrentLevel.isAttacking = true;
                                thisblock.isAttacking = true;
                                thisblock.isLowering = true;
                                thisblock.isReturning = false;
                                // X and Z start at 3 plus a random draw, and Y at the negative of
                                // such a value, so the block first falls.
                                thisblock.BlockSpeed.X = RandomHelper.GetRandomInt(5) + 3;
                                thisblock.BlockSpeed.Y = -(RandomHelper.GetRandomInt(5) + 3);
                                thisblock.BlockSpeed.Z = RandomHelper.GetRandomInt(5) + 3;
                                // Roaming time in milliseconds: 3000 plus a draw with bound 5000.
                                thisblock.AttackDuration = RandomHelper.GetRandomInt(5000) + 3000;
                            }

                            // attack pattern - determine vector on x y or z - non diagonal movement

                            if (thisblock.isAttacking)
                            {
                                // Return phase: X and Z move home first, then the block climbs.
                                if (thisblock.isReturning)
                                {
                                    // Climbing starts only once X and Z equal their home values
                                    // exactly. The snaps in the else branch are what make that
                                    // equality reachable with float steps.
                                    if ( thisblock.BlockPos.X == thisblock.OriginalPos.X && thisblock.BlockPos.Z == thisblock.OriginalPos.Z) // same as block movement above and below this else
                                    {
                                        // step.Y is positive here because BlockSpeed.Y was negated
                                        // when the return began.
                                        thisblock.BlockPos.Y += step.Y;
                                        if (thisblock.BlockPos.Y >= thisblock.OriginalPos.Y)
                                        {
                                            // done returning
                                            CurrentLevel.isAttacking = false;
                                            // Arrival clears every phase flag and the level flag,
                                            // so a new attacker can be chosen.
                                            thisblock.isAttacking = false;
                                            thisblock.isLowering = false;
                                            thisblock.isReturning = false;
                                            // Snaps Y home so OriginalPos stays the exact shake
                                            // anchor, then starts a fresh attack delay.
                                            thisblock.BlockPos.Y = thisblock.OriginalPos.Y;
                                            CurrentLevel.TimeTillNextAttack = CurrentLevel.MinTimeBeforeAttack + RandomHelper.GetRandomInt(5) * 5000;
                                        }
                                    }
                                    else
                                    {
                                        // move hori and across first to center
                                        if (thisblock.BlockPos.X != thisblock.OriginalPos.X)
                                        {
                                            // Moves toward home and snaps to it once the step has
                                            // carried it past. For example, with home X at 1.0,
                                            // position 1.3 and a step of -0.1, X passes 1.2 and
                                            // 1.1, then reaches or just passes 1.0 and is set to
                                            // 1.0.
                                            thisblock.BlockPos.X += step.X;
                                            if ((thisblock.BlockPos.X < thisblock.OriginalPos.X && thisblock.BlockSpeed.X < 0) ||
                                                (thisblock.BlockPos.X > thisblock.OriginalPos.X && thisblock.BlockSpeed.X > 0))
                                            {
                                                thisblock.BlockPos.X = thisblock.OriginalPos.X;
                                            }
                                        }
                                        // Z is handled the same way and independently, so
                                        // whichever axis is closer arrives first and stops.
                                        if (thisblock.BlockPos.Z != thisblock.OriginalPos.Z)
                                        {
                                            thisblock.BlockPos.Z += step.Z;
                                            if ((thisblock.BlockPos.Z < thisblock.OriginalPos.Z && thisblock.BlockSpeed.Z < 0) ||
                                                (thisblock.BlockPos.Z > thisblock.OriginalPos.Z && thisblock.BlockSpeed.Z > 0))
                                            {
                                                thisblock.BlockPos.Z = thisblock.OriginalPos.Z;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // just drop to c_ymin
                                    if (thisblock.isLowering )
                                    {
                                        // Drop phase. BlockSpeed.Y is negative, so Y falls each
                                        // frame until it is below ymintmp, while X and Z stay put.
                                        thisblock.BlockPos.Y += step.Y;
                                        if (thisblock.BlockPos.Y < ymintmp) 
                                        {
                                            // beyond min
                                            thisblock.isLowering = false;
                                        }
                                    }
                                    else 
                                    {
                                        // Roaming phase. X and Z move freely while Y stays at the
                                        // depth where the drop ended.
                                        thisblock.BlockPos.X += step.X;
                                        thisblock.BlockPos.Z += step.Z;
                                        // bounce off walls
                                        if (step.X < 0 && thisblock.BlockPos.X < (CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X))
                                        {
                                            // The min-side walls sit one block gap inside
                                            // LevelMin. On contact the position is clamped and a
                                            // fresh speed of 3 plus a draw is chosen. step.X was
                                            // negative, so BlockSpeed.X was negative and the new
                                            // speed is positive.
                                            thisblock.BlockPos.X = CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X;
                                            if(thisblock.BlockSpeed.X > 0) 
                                                thisblock.BlockSpeed.X = -(RandomHelper.GetRandomInt(5)+3);
                                            else 
                                                thisblock.BlockSpeed.X = RandomHelper.GetRandomInt(5)+3;
                                        }
                                        if (step.Z < 0 && thisblock.BlockPos.Z < (CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z))
                                        {
                                            thisblock.BlockPos.Z = CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z;
                                            if (thisblock.BlockSpeed.Z > 0)
                                                thisblock.BlockSpeed.Z = -(RandomHelper.GetRandomInt(5) + 3);
                                            else
                                                thisblock.BlockSpeed.Z = RandomHelper.GetRandomInt(5) + 3;
                                        }
                                        // The max-side walls also sit one gap inside LevelMax. On
                                        // contact the position is clamped and the speed is
                                        // mirrored, keeping its size.
                                        if (step.X > 0 && thisblock.BlockPos.X > (CurrentLevel.LevelMax.X - CurrentLevel.BlockSpacing.X))
                                        {
                                            thisblock.BlockPos.X = CurrentLevel.LevelMax.X - CurrentLevel.BlockSpacing.X;
                                            thisblock.BlockSpeed.X *= -1;
                                        }
                                        if (step.Z > 0 && thisblock.BlockPos.Z > (CurrentLevel.LevelMax.Z - CurrentLevel.BlockSpacing.Z))
                                        {
                                            thisblock.BlockPos.Z = CurrentLevel.LevelMax.Z - CurrentLevel.BlockSpacing.Z;
                                            thisblock.BlockSpeed.Z *= -1;
                                        }
                                    }
                                    // Duration counts down during both the drop and the roam. If
                                    // time runs out during the drop, the return waits until the
                                    // drop has ended.
                                    thisblock.AttackDuration -= gameTime.ElapsedRealTime.Milliseconds;
                                    if (thisblock.AttackDuration <= 0 && !thisblock.isLowering && !thisblock.isReturning)
                                    {
                                        // Start of the return. The Y speed flips so the later
                                        // climb goes up, a bomb power-up is released at the
                                        // block's current position, and the drop sound plays.
                                        thisblock.isReturning = true;
                                        thisblock.BlockSpeed.Y *= -1;
                                        Program.myGame.PowerUps.ReleasePU(PowerUpManager.ePowerTypes.Bomb, Matrix.CreateTranslation(thisblock.BlockPos));
                                        Sounds.Sound.Play(Sounds.Sound.Sounds.BombDrop);
                                        // Turns the X speed toward home. If home lies to the left
                                        // while the block moves right, or to the right while it
                                        // moves left, the sign flips. The size is kept, so the
                                        // block goes home at its last roaming speed. Z below works
                                        // the same way.
                                        if ((thisblock.OriginalPos.X < thisblock.BlockPos.X && thisblock.BlockSpeed.X > 0) ||
                                            (thisblock.OriginalPos.X > thisblock.BlockPos.X && thisblock.BlockSpeed.X < 0))
                                        {
                                            thisblock.BlockSpeed.X *= -1;
                                        }
                                        if ((thisblock.OriginalPos.Z < thisblock.BlockPos.Z && thisblock.BlockSpeed.Z > 0) ||
                                            (thisblock.OriginalPos.Z > thisblock.BlockPos.Z && thisblock.BlockSpeed.Z < 0))
                                        {
                                            thisblock.BlockSpeed.Z *= -1;
                                        }
                                    }
                                }
                                // Stores the changed copy back. Resting blocks are never modified
                                // in this loop, so only attackers need the write.
                                CurrentLevel.aBlockLevel[row, layer, col] = thisblock;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws nothing during exit ads. Shows a sync message while waiting on a network level.
        /// Skips drawing during menus (except the demo), during network setup and during the intro.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (Program.myGame.ShowingExitAds)
                return;
            if (Program.myGame.GameStatus == BlockBUSTERGame.Status.WaitingOnNetLevelInit)
            {
                TextureFont.WriteText(BaseGame.XToRes800(340), BaseGame.YToRes600(300), "Waiting for Network Sync...", Color.White, BaseGame.Width / 1300.0f);
                return;
            }
            if (Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo)
                return;
            if (Program.myGame.WaitingForNetworkInit)
                return;

            if (Program.myGame.bShowIntro == false)
            {
                // Order is the frame, then the floor grid, then the six force-field faces, then
                // the blocks. The grid and the force field are drawn with style 1.
                RenderArenaFrame(arenaid);
                RenderShieldGrid(1);
                RenderForceField(gameTime, 1);
                RenderBlocks(gameTime);
            }
           
        }

        /// <summary>
        /// Rebuilds everything for arenaid. It reads the level file, copies its settings into
        /// CurrentLevel, builds aBlockMaster from the file's block list, merges the block boxes and
        /// then calls SetupBlocks. The layout needs aBlockMaster complete first, because strengths,
        /// scales and spacing come from it.
        /// </summary>
        private void InitLevel()
        {
            // Clears the box list and the destroy count before the new layout is built.
            CurrentLevel.lBlockboundingbox = null;
            CurrentLevel.BlockDestroyedCount = 0;
            XMLLevel.Level mylevel;
            // The resource name is the prefix followed by the number; arenaid 3 reads
            // /BlockBUSTERLevel3.
            mylevel = Program.myGame.LoadLevel("/BlockBUSTERLevel" + arenaid);
            CurrentLevel.LevelId = mylevel.levelid;
            // Density values are drawn fresh here and are not taken from the level file.
            PowerUpDensity = RandomHelper.GetRandomInt(5) + 6;
            DisableDensity = RandomHelper.GetRandomInt(10) + 11;
            CurrentLevel.LevelName = mylevel.levelname;
            CurrentLevel.skyCube = new PreScreenSkyCubeMapping(mylevel.skycube);
            CurrentLevel.forcefield = new Texture(mylevel.forcefield);
            // Colours in the file use a 0 to 255 scale and are divided down to the 0 to 1 range
            // Color takes; 255 becomes 1.0 and 51 becomes 0.2.
            CurrentLevel.forcefieldshieldcolor = new Color(mylevel.forcefieldshieldcolor / 255.0f);
            CurrentLevel.forcefieldwallcolor = new Color(mylevel.forcefieldwallcolor / 255.0f);
            CurrentLevel.forcefieldwallHitcolor = new Color(mylevel.forcefieldwallhitcolor / 255.0f);
            // Fresh zeroed counters for the six force-field faces.
            CurrentLevel.WallHitIndicator = new int[6];
            // The shield starts full, at the file's strength, which is also its ceiling.
            CurrentLevel.initialstrength = CurrentLevel.shieldstrength = mylevel.initialstrength;
            CurrentLevel.LevelMin = mylevel.arenaminsize;
            CurrentLevel.LevelMax = mylevel.arenamaxsize;
            // Direct cast: a file value outside 0 to 4 yields an unnamed enum value that
            // SetupBlocks matches with no case.
            CurrentLevel.LevelType =    (eLevelTypes)(mylevel.leveltype);
            CurrentLevel.NumUniqueBlocks = mylevel.numuniqueblocks;
            CurrentLevel.NumBlocksWide = mylevel.numblockswide;
            CurrentLevel.NumBlocksHigh = mylevel.numblockshigh;
            CurrentLevel.NumBlocksDeep = mylevel.numblocksdeep;
            CurrentLevel.fPaddleScale = mylevel.paddlescale;
            CurrentLevel.fBallScale = mylevel.ballscale;
            CurrentLevel.fBallStrength = mylevel.ballstrength;
            CurrentLevel.SteepSpeedSlow = mylevel.steepspeedslow;
            CurrentLevel.WideSpeedSlow = mylevel.widespeedslow;
            CurrentLevel.SteepSpeedFast = mylevel.steepspeedfast;
            CurrentLevel.WideSpeedFast = mylevel.widespeedfast;
            CurrentLevel.MaxActivePowerUps = mylevel.maxactivepowerups;
            CurrentLevel.MinTimeBeforePowerUp = mylevel.mintimebeforepowerup;
            CurrentLevel.PowerUpFallAccel = mylevel.powerupfallaccel;
            CurrentLevel.PowerUpScale = mylevel.powerupscale;
            CurrentLevel.MinTimeBeforeDisable = mylevel.mintimebeforedisable;
            CurrentLevel.MaxActiveDisable = mylevel.maxactivedisable;
            CurrentLevel.DisableFallAccel = mylevel.disablefallaccel;
            CurrentLevel.SkyRotation = mylevel.skyrotation;
            CurrentLevel.isAttacking = false;
            // The attack timer starts from this level's minimum from the file. A zero minimum
            // disables attacks in ShipAttack.
            CurrentLevel.TimeTillNextAttack     = mylevel.mintimebeforeattack + RandomHelper.GetRandomInt(5) * 5000;
            // The disable delay uses the same rule of minimum plus a multiple of 5000 ms. The
            // power-up delay is the plain minimum, and the burst counter starts full.
            CurrentLevel.TimeTillNextDisable = CurrentLevel.MinTimeBeforeDisable + RandomHelper.GetRandomInt(5) * 5000;
            CurrentLevel.TimeTillNextPowerUp = CurrentLevel.MinTimeBeforePowerUp;
            CurrentLevel.PowerUpcount = CurrentLevel.MaxActivePowerUps;
            CurrentLevel.DisableCount = 0;
            // Stored after the attack timer above was computed, which is why that line reads the
            // file value directly.
            CurrentLevel.MinTimeBeforeAttack = mylevel.mintimebeforeattack;
            // Sized from numuniqueblocks. The loop below writes one entry per listed block, so the
            // file's block list must not be longer than this count. The merge after it reads entry
            // 0, so the list must hold at least one block.
            aBlockMaster = new sBlockMaster[CurrentLevel.NumUniqueBlocks];
            int i = 0;

            // i tracks the slot. Entries are filled in file order, not by blockid.
            foreach (XMLLevel.BlockLoadMaster thisblock in mylevel.blocks)
            {
                aBlockMaster[i].BlockId = thisblock.blockid;
                aBlockMaster[i].InitialStrength = thisblock.strength;
                aBlockMaster[i].mRotation = Matrix.Identity;
                aBlockMaster[i].mBlock = new Model(thisblock.modelname);
                aBlockMaster[i].mUnbreakableBlock = new Model(thisblock.unbreakablemodelname);
                aBlockMaster[i].blockPartColor = new Color(thisblock.particleexplosioncolor / 255.0f);
                aBlockMaster[i].explosion = thisblock.particleexplosiontexture;
                aBlockMaster[i].bigexplosion = thisblock.particlebigexplosiontexture;
                aBlockMaster[i].disableexplosion = thisblock.disableexplosiontexture;
                aBlockMaster[i].enablefast = thisblock.enablefast;
                aBlockMaster[i].skipincwidth = thisblock.skipincwidth;
                aBlockMaster[i].skipincdepth = thisblock.skipincdepth;
                aBlockMaster[i].unbreakableskipincwidth = thisblock.unbreakableskipincwidth;
                aBlockMaster[i].unbreakableskipincdepth = thisblock.unbreakableskipincdepth;
                aBlockMaster[i].fBlockScale = thisblock.blockscale;
                aBlockMaster[i].fUnbreakableScale = thisblock.unbreakablescale;
                // Casts the model's Tag to a BoundingBox; the model loader must have stored one
                // there, or the unboxing cast throws. The box is then shrunk to 80 percent on
                // every axis, so Max.X 1.0 becomes 0.8.
                BoundingBox tempbb = (BoundingBox)aBlockMaster[i].mBlock.XnaModel.Tag;
                tempbb.Min.X *= 0.8f; tempbb.Min.Y *= 0.8f; tempbb.Min.Z *= 0.8f;
                tempbb.Max.X *= 0.8f; tempbb.Max.Y *= 0.8f; tempbb.Max.Z *= 0.8f;
                aBlockMaster[i].MinDimensions = tempbb.Min;
                aBlockMaster[i].MaxDimensions = tempbb.Max;
                // Swaps the Y and Z extents for every model except the two named ones. For
                // example, Min (-1, -0.5, -2) becomes (-1, -2, -0.5).
                if (thisblock.modelname != "shuttle01" && thisblock.modelname != "spacefighter03")
                {
                    float tmp = aBlockMaster[i].MinDimensions.Y;
                    aBlockMaster[i].MinDimensions.Y = aBlockMaster[i].MinDimensions.Z;
                    aBlockMaster[i].MinDimensions.Z = tmp;
                    tmp = aBlockMaster[i].MaxDimensions.Y;
                    aBlockMaster[i].MaxDimensions.Y = aBlockMaster[i].MaxDimensions.Z;
                    aBlockMaster[i].MaxDimensions.Z = tmp;
                }
                // Two model names get a fixed extra rotation. The first turns half a turn about Y.
                // The second turns a quarter turn back about X and then half a turn about Y. Every
                // other model keeps the identity set above.
                switch (thisblock.modelname)
                {
                    case "spacefighter02":
                        aBlockMaster[i].mRotation *= Matrix.CreateRotationY(MathHelper.Pi);
                        break;
                    case "spacefighter03":
                        aBlockMaster[i].mRotation = Matrix.CreateRotationX(-MathHelper.PiOver2);
                        aBlockMaster[i].mRotation *= Matrix.CreateRotationY(MathHelper.Pi);
                        break;
                    default:
                        break;
                }
                i++;
            }
            // now find max and min for all blocks - we won't worry about average right now
            // initialize
            Vector3 tempmindim = aBlockMaster[0].MinDimensions;
            Vector3 tempmaxdim = aBlockMaster[0].MaxDimensions;
            // Keeps the smallest Min and the largest Max on each axis. For example, X extents of
            // -0.4..0.4 and -0.6..0.3 merge to -0.6..0.4.
            for (int j = 1; j < CurrentLevel.NumUniqueBlocks; j++)
            {
                if (aBlockMaster[j].MinDimensions.X < tempmindim.X)
                    tempmindim.X = aBlockMaster[j].MinDimensions.X;
                if (aBlockMaster[j].MinDimensions.Y < tempmindim.Y)
                    tempmindim.Y = aBlockMaster[j].MinDimensions.Y;
                if (aBlockMaster[j].MinDimensions.Z < tempmindim.Z)
                    tempmindim.Z = aBlockMaster[j].MinDimensions.Z;
                if (aBlockMaster[j].MaxDimensions.X > tempmaxdim.X)
                    tempmaxdim.X = aBlockMaster[j].MaxDimensions.X;
                if (aBlockMaster[j].MaxDimensions.Y > tempmaxdim.Y)
                    tempmaxdim.Y = aBlockMaster[j].MaxDimensions.Y;
                if (aBlockMaster[j].MaxDimensions.Z > tempmaxdim.Z)
                    tempmaxdim.Z = aBlockMaster[j].MaxDimensions.Z;
            }
            // Writes the merged box into every type, so layout spacing, GetBB and the builders'
            // box list all use one shared size.
            for (int j = 0; j < CurrentLevel.NumUniqueBlocks; j++)
            {
                aBlockMaster[j].MinDimensions = tempmindim;
                aBlockMaster[j].MaxDimensions = tempmaxdim;
            }
            // Must follow the merge, because the builders read MinDimensions and MaxDimensions.
            SetupBlocks();
         }
        /// <summary>
        /// Renders the arena.
        /// </summary>
        private void RenderArenaFrame(int id)
        {
            // calculate an arbitrary set of points that form the corners of an arbitrary arena.
            Vector3 arenaMin = new Vector3(getXmin() - arenadelta, getYmin() - arenadelta, getZmin() - arenadelta);
            // The frame is the level bounds pushed out by arenadelta on every side; bounds of
            // -4..4 draw a frame from -4.5 to 4.5.
            Vector3 arenaMax = new Vector3(getXmax() + arenadelta, getYmax() + arenadelta, getZmax() + arenadelta);
            RenderBoundingBox(arenaMin, arenaMax, Color.Red);
        }

        /// <summary>
        /// Draws the twelve edges of an axis-aligned box: four around the bottom face, four around
        /// the top and four uprights. It is static and uses only its arguments.
        /// </summary>
        public static void RenderBoundingBox(Vector3 min, Vector3 max, Color color)
        {
            BaseGame.DrawLine(new Vector3(min.X, min.Y, min.Z), new Vector3(max.X, min.Y, min.Z), color);
            BaseGame.DrawLine(new Vector3(min.X, min.Y, min.Z), new Vector3(min.X, min.Y, max.Z), color);
            BaseGame.DrawLine(new Vector3(max.X, min.Y, min.Z), new Vector3(max.X, min.Y, max.Z), color);
            BaseGame.DrawLine(new Vector3(min.X, min.Y, max.Z), new Vector3(max.X, min.Y, max.Z), color);
            BaseGame.DrawLine(new Vector3(min.X, max.Y, min.Z), new Vector3(max.X, max.Y, min.Z), color);
            BaseGame.DrawLine(new Vector3(min.X, max.Y, min.Z), new Vector3(min.X, max.Y, max.Z), color);
            BaseGame.DrawLine(new Vector3(max.X, max.Y, min.Z), new Vector3(max.X, max.Y, max.Z), color);
            BaseGame.DrawLine(new Vector3(min.X, max.Y, max.Z), new Vector3(max.X, max.Y, max.Z), color);
            // The four uprights join each bottom corner to the top corner above it.
            BaseGame.DrawLine(new Vector3(min.X, min.Y, min.Z), new Vector3(min.X, max.Y, min.Z), color);
            BaseGame.DrawLine(new Vector3(min.X, min.Y, max.Z), new Vector3(min.X, max.Y, max.Z), color);
            BaseGame.DrawLine(new Vector3(max.X, min.Y, min.Z), new Vector3(max.X, max.Y, min.Z), color);
            BaseGame.DrawLine(new Vector3(max.X, min.Y, max.Z), new Vector3(max.X, max.Y, max.Z), color);
        }

        /// <summary>
        /// Draws red lines every 0.5 units on the floor plane, which lies arenadelta below
        /// LevelMin.Y. Style ids 1 to 3 draw the same grid, and any other id draws nothing.
        /// </summary>
        private void RenderShieldGrid(int id)
        {
            switch (id)
            {
                default:
                    break;

                case 1:
                case 2:
                case 3:
                    // Lines run along Z at each X from Xmin to Xmax inclusive; bounds of -4 and 4
                    // give 17 lines. 0.5 is exact in float, so the last line is reached whenever
                    // both bounds are multiples of 0.5.
                    for (float i = getXmin(); i <= getXmax(); i += (1 * .5f))
                    {
                        BaseGame.DrawLine(new Vector3(i, getYmin() - arenadelta, getZmin() - arenadelta),
                            new Vector3(i, getYmin() - arenadelta, getZmax() + arenadelta), Color.Red);
                    }
                    // The second set runs along X at each Z and crosses the first set to form the
                    // grid.
                    for (float j = getZmin(); j <= getZmax(); j += (1 * .5f))
                    {
                        BaseGame.DrawLine(new Vector3(getXmin() - arenadelta, getYmin() - arenadelta, j),
                            new Vector3(getXmax() + arenadelta, getYmin() - arenadelta, j), Color.Red);
                    }
                    break;
            }
        }
        /// <summary>
        /// Draws six additive billboards, one on each face of the arena box, each pushed out by
        /// arenadelta and turned to face its side. After drawing a face, it lowers that face's
        /// WallHitIndicator by the frame's milliseconds and clamps it at 0. While a counter is
        /// positive, the flag argument for its face is false instead of true.
        /// </summary>
        private void RenderForceField(GameTime timer, int id)
        {
            Matrix m;
            switch (id)
            {
                case 1:
                case 2:
                case 3:
                    // Face 0 is on the max Z side, unrotated.
                    m = Matrix.Identity;
                    m.Translation = new Vector3(0, 0, getZmax() + arenadelta);
                    Billboard.Render(CurrentLevel.forcefield.XnaTexture, Billboard.BlendMode.AdditiveEffect, m,
                        getXmax() + arenadelta, getYmax() + arenadelta, CurrentLevel.forcefieldwallcolor, (CurrentLevel.WallHitIndicator[0]>0? false : true) , Billboard.BBType.Arena);
                    CurrentLevel.WallHitIndicator[0] -= timer.ElapsedGameTime.Milliseconds;
                    if (CurrentLevel.WallHitIndicator[0] < 0)
                        CurrentLevel.WallHitIndicator[0] = 0;
                    // Face 1 is on the min Z side, turned half a turn about Y.
                    m = Matrix.Identity * Matrix.CreateRotationY(MathHelper.Pi);
                    m.Translation = new Vector3(0, 0, getZmin() - arenadelta);
                    Billboard.Render(CurrentLevel.forcefield.XnaTexture, Billboard.BlendMode.AdditiveEffect, m,
                        getXmax() + arenadelta, getYmax() + arenadelta, CurrentLevel.forcefieldwallcolor, (CurrentLevel.WallHitIndicator[1] > 0 ? false : true), Billboard.BBType.Arena);
                    CurrentLevel.WallHitIndicator[1] -= timer.ElapsedGameTime.Milliseconds;
                    if (CurrentLevel.WallHitIndicator[1] < 0)
                        CurrentLevel.WallHitIndicator[1] = 0;
                    // Face 2 is on the min X side, turned a quarter turn about Y and sized from
                    // the Z and Y extents.
                    m = Matrix.Identity * Matrix.CreateRotationY(-MathHelper.PiOver2);
                    m.Translation = new Vector3(getXmin() - arenadelta, 0, 0);
                    Billboard.Render(CurrentLevel.forcefield.XnaTexture, Billboard.BlendMode.AdditiveEffect, m,
                        getZmax() + arenadelta, getYmax() + arenadelta, CurrentLevel.forcefieldwallcolor, (CurrentLevel.WallHitIndicator[2] > 0 ? false : true), Billboard.BBType.Arena);
                    CurrentLevel.WallHitIndicator[2] -= timer.ElapsedGameTime.Milliseconds;
                    if (CurrentLevel.WallHitIndicator[2] < 0)
                        CurrentLevel.WallHitIndicator[2] = 0;
                    // Face 3 is on the max X side, turned the opposite quarter turn.
                    m = Matrix.Identity * Matrix.CreateRotationY(MathHelper.PiOver2);
                    m.Translation = new Vector3(getXmax() + arenadelta, 0, 0);
                    Billboard.Render(CurrentLevel.forcefield.XnaTexture, Billboard.BlendMode.AdditiveEffect, m,
                        getZmax() + arenadelta, getYmax() + arenadelta, CurrentLevel.forcefieldwallcolor, (CurrentLevel.WallHitIndicator[3] > 0 ? false : true), Billboard.BBType.Arena);
                    CurrentLevel.WallHitIndicator[3] -= timer.ElapsedGameTime.Milliseconds;
                    if (CurrentLevel.WallHitIndicator[3] < 0)
                        CurrentLevel.WallHitIndicator[3] = 0;
                    // Face 4 is the top, tilted about X and sized from the X and Z extents.
                    m = Matrix.Identity * Matrix.CreateRotationX(-MathHelper.PiOver2);
                    m.Translation = new Vector3(0, getYmax() + arenadelta , 0);
                    Billboard.Render(CurrentLevel.forcefield.XnaTexture, Billboard.BlendMode.AdditiveEffect, m,
                        getXmax() + arenadelta, getZmax() + arenadelta, CurrentLevel.forcefieldwallcolor, (CurrentLevel.WallHitIndicator[4] > 0 ? false : true), Billboard.BBType.Arena);
                    CurrentLevel.WallHitIndicator[4] -= timer.ElapsedGameTime.Milliseconds;
                    if (CurrentLevel.WallHitIndicator[4] < 0)
                        CurrentLevel.WallHitIndicator[4] = 0;
                    // Face 5 is the floor. It is drawn in the shield colour instead of the wall
                    // colour, and it is the face ApplyShieldDamage marks.
                    m = Matrix.Identity * Matrix.CreateRotationX(MathHelper.PiOver2);
                    m.Translation = new Vector3(0, getYmin() - arenadelta, 0);
                    Billboard.Render(CurrentLevel.forcefield.XnaTexture, Billboard.BlendMode.AdditiveEffect, m,
                        getXmax() + arenadelta, getZmax() + arenadelta, CurrentLevel.forcefieldshieldcolor, (CurrentLevel.WallHitIndicator[5] > 0 ? false : true), Billboard.BBType.Arena);
                    CurrentLevel.WallHitIndicator[5] -= timer.ElapsedGameTime.Milliseconds;
                    if (CurrentLevel.WallHitIndicator[5] < 0)
                        CurrentLevel.WallHitIndicator[5] = 0;
                    break;
                // Style 100 draws one billboard with literal position, size and colour instead of
                // the arena faces.
                case 100:
                    m = Matrix.Identity * Matrix.CreateRotationY(MathHelper.Pi);
                    m.Translation = new Vector3(0, -2.75f ,-4.5f);
                    Billboard.Render(CurrentLevel.forcefield.XnaTexture, Billboard.BlendMode.AdditiveEffect, m,
                        4.5f, 1.25f, Color.Aquamarine, true, Billboard.BBType.Arena);
                    break;
            }
        }
        /// <summary>
        /// Static; it reaches the level through Program.myGame. The sky cube is drawn with depth
        /// testing and depth writes off, so it neither hides nor is hidden by anything drawn after
        /// it. The view matrix is restored afterwards, and both depth states are turned back on.
        /// </summary>
        public static void RenderSky()
        {
            Matrix m, m1;
            m1 = m = BaseGame.ViewMatrix;
            // The spin is multiplied in front of the view matrix, so it turns the sky about Y.
            // SkyRotation 0.5 gives a quarter turn.
            if (Program.myGame.ActiveLevel.CurrentLevel.SkyRotation != 0)
                m1 = Matrix.CreateRotationY(MathHelper.Pi * Program.myGame.ActiveLevel.CurrentLevel.SkyRotation) * m1;
            if (Program.myGame.ActiveLevel.CurrentLevel.skyCube != null)
            {
                BaseGame.ViewMatrix = m1;
                // render sky box - for some reason the sky is inverted and looking at the underside unless we flip the camera & viewscene
                BaseGame.Device.RenderState.DepthBufferEnable = false;
                // Both depth states must be set again after the sky is drawn, or later geometry
                // would draw without depth sorting.
                BaseGame.Device.RenderState.DepthBufferWriteEnable = false;
                Program.myGame.ActiveLevel.CurrentLevel.skyCube.RenderSky();
                BaseGame.Device.RenderState.DepthBufferEnable = true;
                BaseGame.Device.RenderState.DepthBufferWriteEnable = true;
                // Restores the unrotated view so later drawing is unaffected by the sky spin.
                BaseGame.ViewMatrix = m; 
            }

        }
        /// <summary>
        /// Accessors for the level bounds and per-level scales. The render helpers read the bounds
        /// through these, while the layout math reads LevelMin and LevelMax directly.
        /// </summary>
        public float getXmin()
        {
            return (CurrentLevel.LevelMin.X);
        }
        public float getXmax()
        {
            return (CurrentLevel.LevelMax.X);
        }
        public float getZmin()
        {
            return (CurrentLevel.LevelMin.Z);
        }
        public float getZmax()
        {
            return (CurrentLevel.LevelMax.Z);
        }
        public float getYmin()
        {
            return CurrentLevel.LevelMin.Y;
        }
        public float getYmax()
        {
            return CurrentLevel.LevelMax.Y;
        }
        public float getBallScale()
        {
            return CurrentLevel.fBallScale;
        }
        public float getBallStrength()
        {
            return CurrentLevel.fBallStrength;
        }
        public float getPaddleScale()
        {
            return CurrentLevel.fPaddleScale;
        }
        /// <summary>
        /// Looks up a per-type scale by BlockId. An id outside aBlockMaster throws an index
        /// exception.
        /// </summary>
        public float getBlockScale(int blockid)
        {
            return aBlockMaster[blockid].fBlockScale;
        }
        public float getUnbreakableScale(int blockid)
        {
            return aBlockMaster[blockid].fUnbreakableScale;
        }

        /// <summary>
        /// Dispatches on the level type. An integer value outside the five enum members matches no
        /// case, so no grid is built.
        /// </summary>
        private void SetupBlocks()
        {
            horrizon = 1.0f;
            switch ((int)(CurrentLevel.LevelType))
            {
                case (int)(eLevelTypes.FixedSpacingCollate): // usefull for little layers - not for tall layers
                    SetupFixedSpacingCollate();
                    break;
                case (int)(eLevelTypes.FixedSpacingInterleave):
                    SetupFixedSpacingInterleave();
                    break;
                case (int)(eLevelTypes.PrePlaced):
                    SetupPrePlaced();
                    break;
                case (int)(eLevelTypes.Pyramid):
                    SetupPyramid();
                    break;
                case (int)(eLevelTypes.Sphere):
                    SetupSphere();
                    break;
            }
        }
        /// <summary>
        /// Fills every cell of the Wide by High by Deep grid and cycles the block type by layer. On
        /// each axis, N blocks and N + 1 equal gaps fill the arena width.
        /// </summary>
        public void SetupFixedSpacingInterleave()
        {
            CurrentLevel.aBlockLevel = new sBlockLevel[CurrentLevel.NumBlocksWide, CurrentLevel.NumBlocksHigh, CurrentLevel.NumBlocksDeep];
            CurrentLevel.BlockTotalCount = 0;
            for (int row = 0; row < CurrentLevel.NumBlocksWide; row++) // x
            {
                for (int layer = 0; layer < CurrentLevel.NumBlocksHigh; layer++) //y
                {
                    for (int col = 0; col < CurrentLevel.NumBlocksDeep; col++) //z
                    {
                        sBlockLevel tempblock;
                        Vector3 temppos;
                        tempblock = new sBlockLevel();
                        // The type cycles with the layer; with 3 types, layers 0 to 4 get ids 0,
                        // 1, 2, 0 and 1.
                        tempblock.BlockId = layer % CurrentLevel.NumUniqueBlocks;
                        tempblock.active = true;
                        tempblock.disabled = false;
                        tempblock.mBlockRotation = Matrix.Identity;
                        tempblock.rowcollevel = new Vector3(row, layer, col);
                        tempblock.CurrentStrength = aBlockMaster[tempblock.BlockId].InitialStrength;
                        tempblock.isAttacking = false;
                        tempblock.isReturning = false;
                        tempblock.isLowering = false;
                        // Only breakable cells can be skipped or counted. An unbreakable cell
                        // stays active but is left out of BlockTotalCount. A skipped cell stays in
                        // the grid as inactive, with strength 0.
                        if (isBreakable(row, col, aBlockMaster[tempblock.BlockId].unbreakableskipincwidth, aBlockMaster[tempblock.BlockId].unbreakableskipincdepth))
                        {
                            if (isSkipable(row, col, aBlockMaster[tempblock.BlockId].skipincwidth, aBlockMaster[tempblock.BlockId].skipincdepth))
                            {
                                tempblock.active = false;
                                tempblock.CurrentStrength = 0;
                            }
                            else
                                CurrentLevel.BlockTotalCount++;
                        }
                        // we space it evenly across the range of these minus and max locations
                        float Xavailablespace = CurrentLevel.LevelMax.X + System.Math.Abs(CurrentLevel.LevelMin.X);
                        // The usable width on X and Z is LevelMax + |LevelMin|. On Y the blocks
                        // fill the space from horrizon up to LevelMax.Y.
                        float Yavailablespace = CurrentLevel.LevelMax.Y - horrizon;
                        float ZavailableSpace = CurrentLevel.LevelMax.Z + System.Math.Abs(CurrentLevel.LevelMin.Z);

                        // containly elements if needed
                        float fctX = (aBlockMaster[tempblock.BlockId].MaxDimensions.X + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.X)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                        // fctX above is one block's scaled extent; cXSize and the other totals are
                        // the extent of a full line of N blocks.
                        float cXSize = fctX * CurrentLevel.NumBlocksWide;
                        float fctY = (aBlockMaster[tempblock.BlockId].MaxDimensions.Y + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Y)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                        float cYSize = fctY * CurrentLevel.NumBlocksHigh;
                        float fctZ = (aBlockMaster[tempblock.BlockId].MaxDimensions.Z + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Z)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                        float cZSize = fctZ * CurrentLevel.NumBlocksDeep;
                        float tempavailablespace = Xavailablespace - cXSize;
                        // The gap is the leftover space divided by N + 1. With width 8, block 1
                        // and four blocks, it is (8 - 4) / 5 = 0.8. The field is level-wide and
                        // rewritten for every cell.
                        CurrentLevel.BlockSpacing.X = tempavailablespace / (CurrentLevel.NumBlocksWide + 1);
                        tempavailablespace = Yavailablespace - cYSize;
                        CurrentLevel.BlockSpacing.Y = tempavailablespace / (CurrentLevel.NumBlocksHigh + 1);
                        tempavailablespace = ZavailableSpace - cZSize;
                        CurrentLevel.BlockSpacing.Z = tempavailablespace / (CurrentLevel.NumBlocksDeep + 1);
                        // A block's centre is the start plus half a block, plus (i + 1) gaps, plus
                        // i blocks. With the numbers above, row 0 lands at -4 + 0.5 + 0.8 = -2.7
                        // and row 3 at -4 + 0.5 + 3.2 + 3 = 2.7, symmetric about 0.
                        temppos = new Vector3(CurrentLevel.LevelMin.X + fctX * 0.5f + (CurrentLevel.BlockSpacing.X * (row + 1)) + (fctX * row),
                            horrizon + fctY * 0.5f + (CurrentLevel.BlockSpacing.Y * (layer + 1)) + (fctY * layer),
                            CurrentLevel.LevelMin.Z + fctZ * 0.5f + (CurrentLevel.BlockSpacing.Z * (col + 1)) + (fctZ * col));
                        tempblock.BlockPos = temppos;
                        tempblock.OriginalPos = tempblock.BlockPos;
                        // Rarely, a cell starts with one shared pause on all three axes: 3000 ms
                        // plus a draw with bound 10000. Such a cell keeps a zero shake step. Every
                        // other cell gets a random step per axis between 0 and MaxShake.
                        if (RandomHelper.GetRandomInt(1000) == 0)
                        {
                            tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                            tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                            tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                        }
                        else
                        {
                            tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                            tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                            tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                        }
                        CurrentLevel.aBlockLevel[row, layer, col] = tempblock;
                        // Adds the cell's box, the shared box scaled and moved to the block
                        // centre, only while a list exists.
                        if (CurrentLevel.lBlockboundingbox != null)
                        {
                            CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                            aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Treats the hit as coming from the ball.
        /// </summary>
        public float  HitBlock(ref sBlockLevel thisblock, float hitstrength)
        {
            return HitBlock(ref thisblock, hitstrength, BlockHitSourceTypes.ball);
        }
        /// <summary>
        /// Applies one hit to the caller's block through the reference and reports what is left. A
        /// normal block returns its strength, which is 0 or less once destroyed; a block left
        /// disabled returns 1.0. An unbreakable block only plays its sound and keeps its strength.
        /// </summary>
        public float HitBlock(ref sBlockLevel thisblock, float hitstrength, BlockHitSourceTypes source)
        {
            // Shield hits make no sound. For other sources, the else binds to the inner
            // isBreakable test: breakable cells play the explosion sound and all others play the
            // unbreakable sound.
            if (source != BlockHitSourceTypes.shield)
                if (isBreakable(thisblock.rowcollevel.X, thisblock.rowcollevel.Z, aBlockMaster[thisblock.BlockId].unbreakableskipincwidth, aBlockMaster[thisblock.BlockId].unbreakableskipincdepth))
                    Sounds.Sound.Play(Sounds.Sound.Sounds.Explosion);
                else
                    Sounds.Sound.Play(Sounds.Sound.Sounds.Unbreakable);
            if (isBreakable(thisblock.rowcollevel.X, thisblock.rowcollevel.Z, aBlockMaster[thisblock.BlockId].unbreakableskipincwidth, aBlockMaster[thisblock.BlockId].unbreakableskipincdepth))
            {
                // A hit that leaves strength above 0 ends in the mini explosion at the bottom.
                thisblock.CurrentStrength -= hitstrength;
                if (thisblock.CurrentStrength <= 0)
                {
                    // The first lethal hit can disable the block instead of destroying it. All of
                    // these must hold: the block is not already disabled, disabling is on, its
                    // timer has run out, the falling-effects manager is empty and under
                    // MaxActiveDisable, the column below is clear, and no attack is running.
                    if (thisblock.disabled == false && Program.myGame.ActiveLevel.CurrentLevel.MinTimeBeforeDisable > 0 && Program.myGame.ActiveLevel.CurrentLevel.TimeTillNextDisable <= 0 &&
                        Program.myGame.FallingEffectsManager.GetEffectsCount == 0 && ClearToFall(thisblock.rowcollevel) &&
                        Program.myGame.FallingEffectsManager.Effects.Count < Program.myGame.ActiveLevel.CurrentLevel.MaxActiveDisable && !CurrentLevel.isAttacking)
                    {
                        // Counts disables in the current batch. When the count reaches
                        // MaxActiveDisable it restarts at 0 and the disable delay is re-rolled.
                        // With MaxActiveDisable 2, the first disable makes the count 1 and the
                        // second makes it 2, which resets the count and draws a new delay.
                        Program.myGame.ActiveLevel.CurrentLevel.DisableCount++;
                        if (Program.myGame.ActiveLevel.CurrentLevel.DisableCount >= Program.myGame.ActiveLevel.CurrentLevel.MaxActiveDisable)
                        {
                            Program.myGame.ActiveLevel.CurrentLevel.DisableCount = 0;
                            CurrentLevel.TimeTillNextDisable = CurrentLevel.MinTimeBeforeDisable + RandomHelper.GetRandomInt(5) * 5000;
                        }
                        // The block stays active with strength at or below 0, so the next lethal
                        // check on it takes the destroy path. A falling effect keyed by its
                        // rowcollevel starts here, and any attack it was part of is ended.
                        thisblock.disabled = true;
                        Program.myGame.InputManager.GamepadVibrate(Program.myGame.ActivePlayer, "BlockDestroyed");
                        Program.myGame.FallingEffectsManager.Add(thisblock.rowcollevel, aBlockMaster[thisblock.BlockId].disableexplosion, 2.0f, true);
                        StopAttacking(thisblock);
                    }
                    else
                    {
                        // Destroying a disabled block removes its falling effect and repairs the
                        // shield. The repair is fBallStrength times a random factor drawn between
                        // 0 and 4, capped at initialstrength. For example, a shield at 50 of 100,
                        // ball strength 5 and factor 2.5 gives 62.5.
                        if (thisblock.disabled)
                        {
                            Program.myGame.FallingEffectsManager.Remove(thisblock.rowcollevel);
                            Program.myGame.ActiveLevel.CurrentLevel.shieldstrength += Program.myGame.ActiveLevel.CurrentLevel.fBallStrength * RandomHelper.GetRandomFloat(0, 4);
                            if (Program.myGame.ActiveLevel.CurrentLevel.shieldstrength > Program.myGame.ActiveLevel.CurrentLevel.initialstrength)                            
                                Program.myGame.ActiveLevel.CurrentLevel.shieldstrength = Program.myGame.ActiveLevel.CurrentLevel.initialstrength;
                        }
                        else if (Program.myGame.ActiveLevel.CurrentLevel.MinTimeBeforeDisable > 0 && Program.myGame.ActiveLevel.CurrentLevel.TimeTillNextDisable <= 0 &&
                        Program.myGame.FallingEffectsManager.GetEffectsCount == 0 && Program.myGame.FallingEffectsManager.Effects.Count < Program.myGame.ActiveLevel.CurrentLevel.MaxActiveDisable)
                        {
                            // Reached when the timer and effect limits allowed a disable but the
                            // column below was not clear or an attack was running. The batch count
                            // still rises.
                            Program.myGame.ActiveLevel.CurrentLevel.DisableCount++;
                        }
                        // Destroy path: vibrates the pad, adds score, counts the block and takes
                        // it out of play.
                        Program.myGame.InputManager.GamepadVibrate(Program.myGame.ActivePlayer, "BlockDestroyed");
                        Program.myGame.AddScore();
                        Program.myGame.ActiveLevel.CurrentLevel.BlockDestroyedCount++;
                        thisblock.active = false;
                        // Ends any attack the block was part of and restarts the level's attack
                        // delay.
                        StopAttacking(thisblock);
                        // A disabled block finished by the shield gets the big explosion at size
                        // 5.0. Every other destroy uses the normal explosion at 2.0.
                        if (thisblock.disabled && source == BlockHitSourceTypes.shield)
                        {
                            Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.AnimatedExplosionWDebris, aBlockMaster[thisblock.BlockId].bigexplosion, thisblock.BlockPos, 5.0f, Color.White, 255, aBlockMaster[thisblock.BlockId].blockPartColor);
                        }
                        else
                        {
                            Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.AnimatedExplosionWDebris, aBlockMaster[thisblock.BlockId].explosion, thisblock.BlockPos, 2.0f, Color.White, 255, aBlockMaster[thisblock.BlockId].blockPartColor);
                        }
                        // Power-ups drop only after their delay has run out, and only on levels
                        // that allow any.
                        if (CurrentLevel.TimeTillNextPowerUp <= 0 && CurrentLevel.MaxActivePowerUps > 0)
                        {
                            // The post-decrement compares the count before lowering it. With
                            // MaxActivePowerUps 2: a count of 2 gives a drop and leaves 1, a count
                            // of 1 gives a drop and leaves 0, and a count of 0 gives no drop and
                            // resets both the count and the delay. Each burst therefore releases
                            // Max drops, and the next destroy after the burst restarts the delay.
                            if (0 >= CurrentLevel.PowerUpcount--)
                            {
                                CurrentLevel.TimeTillNextPowerUp = CurrentLevel.MinTimeBeforePowerUp; // reset
                                CurrentLevel.PowerUpcount = CurrentLevel.MaxActivePowerUps;
                            }
                            else
                            {
                                // Adds 1 to the random draw, so the value 0 is never chosen as a
                                // power-up type.
                                PowerUpManager.ePowerTypes pu = (PowerUpManager.ePowerTypes)(RandomHelper.GetRandomInt(PowerUpManager.NumPowerUps) + 1);
                                Program.myGame.PowerUps.ReleasePU(pu, Matrix.CreateTranslation(thisblock.BlockPos));
                            }
                        }
                        // Clears the flag so the return below reports the final strength.
                        thisblock.disabled = false;
                    }
                } 
                else
                    Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.AnimatedMiniExplosion, aBlockMaster[thisblock.BlockId].explosion, thisblock.BlockPos, 2.0f, Color.White, 255, aBlockMaster[thisblock.BlockId].blockPartColor);
            }
            // A disabled block returns 1.0, so the result stays positive while the block is still
            // in play.
            if (!thisblock.disabled)
            {
                return thisblock.CurrentStrength;
            }

            return 1.0f;
         }
        /// <summary>
        /// Does nothing unless the given block was attacking. Otherwise it clears the level's
        /// attack flag and re-rolls the attack delay as the minimum plus a multiple of 5000 ms.
        /// </summary>
        private void StopAttacking(sBlockLevel thisblock)
        {
            if (thisblock.isAttacking)
            {
                CurrentLevel.isAttacking = false;
                thisblock.isAttacking = false;
                thisblock.isReturning = false;
                thisblock.isLowering = false;
                CurrentLevel.TimeTillNextAttack = CurrentLevel.MinTimeBeforeAttack + RandomHelper.GetRandomInt(5) * 5000;
            }
        }

        /// <summary>
        /// Fills every cell. Each column is walked from bottom to top, and layers are grouped into
        /// runs of one block type, so each type fills a band of consecutive layers.
        /// </summary>
        public void SetupFixedSpacingCollate()
        {
            int row, col, layer;
            int tempidentifier = 0;
            sBlockLevel tempblock;
            Vector3 temppos;

            // release pu for one crystal in a row - this is the row
            int c_PURow = CurrentLevel.NumBlocksHigh % CurrentLevel.NumUniqueBlocks;
            // The run length is layers per type, High / Unique; c_PURow is the remainder. For
            // example, 6 layers and 3 types give runs of 2 with no remainder.
            int c_PURowFrequency = CurrentLevel.NumBlocksHigh / CurrentLevel.NumUniqueBlocks;
            CurrentLevel.aBlockLevel = new sBlockLevel[CurrentLevel.NumBlocksWide, CurrentLevel.NumBlocksHigh, CurrentLevel.NumBlocksDeep];
            CurrentLevel.BlockTotalCount = 0;

            //now we setup the block positions evenly spaced
            for (row = 0; row < CurrentLevel.NumBlocksWide; row++)
            {
                for (col = 0; col < CurrentLevel.NumBlocksDeep; col++)
                {
                    // The type restarts at 0 for every column.
                    tempidentifier = 0;
                    if (c_PURow > 0)
                        c_PURowFrequency++;
                    for (layer = 0; layer < CurrentLevel.NumBlocksHigh; layer++)
                    {
                        // Exactly one layer per type, so the type equals the layer.
                        if (c_PURow == 0 && c_PURowFrequency == 1)
                        {
                            tempidentifier = layer;
                        }
                        else
                        {
                            // Otherwise the type steps up at each multiple of the run length. With
                            // runs of 2, layers 0 and 1 get type 0, layers 2 and 3 type 1, and
                            // layers 4 and 5 type 2. With a remainder, the run is lengthened by 1
                            // per column and shortened once at layer c_PURow times the run. 7
                            // layers and 3 types give types 0, 0, 0, 0, 1, 1, 2.
                            if (c_PURow > 0 && layer == c_PURow * c_PURowFrequency)
                                c_PURowFrequency--;
                            if (layer > 0 && layer % c_PURowFrequency == 0)
                                tempidentifier++;
                        }
                        tempblock = new sBlockLevel();
                        tempblock.BlockId = tempidentifier; // this will be replce with block id for one crystal in the columns of crystals
                        tempblock.active = true;
                        tempblock.disabled = false;
                        tempblock.mBlockRotation = Matrix.Identity;
                        tempblock.rowcollevel = new Vector3(row, layer, col);
                        tempblock.CurrentStrength = aBlockMaster[tempblock.BlockId].InitialStrength;
                        tempblock.isAttacking = false;
                        tempblock.isReturning = false;
                        tempblock.isLowering = false;                        
                        // Uses the same skip and counting rules as the interleaved builder.
                        if (isBreakable(row,col, aBlockMaster[tempblock.BlockId].unbreakableskipincwidth, aBlockMaster[tempblock.BlockId].unbreakableskipincdepth) )
                        {
                            if (isSkipable(row, col, aBlockMaster[tempblock.BlockId].skipincwidth, aBlockMaster[tempblock.BlockId].skipincdepth))
                            {
                                tempblock.active = false;
                                tempblock.CurrentStrength = 0;
                            }
                            else
                                CurrentLevel.BlockTotalCount++;
                        }
                        // we space it evenly across the range of these minus and max locations
                        float Xavailablespace = CurrentLevel.LevelMax.X + System.Math.Abs(CurrentLevel.LevelMin.X);
                        float Yavailablespace = CurrentLevel.LevelMax.Y - horrizon;
                        float ZavailableSpace = CurrentLevel.LevelMax.Z + System.Math.Abs(CurrentLevel.LevelMin.Z);

                        // containly elements if needed
                        float fctX = (aBlockMaster[tempblock.BlockId].MaxDimensions.X + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.X)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                        float cXSize = fctX * CurrentLevel.NumBlocksWide;
                        float fctY = (aBlockMaster[tempblock.BlockId].MaxDimensions.Y + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Y)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                        float cYSize = fctY * CurrentLevel.NumBlocksHigh;
                        float fctZ = (aBlockMaster[tempblock.BlockId].MaxDimensions.Z + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Z)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                        float cZSize = fctZ * CurrentLevel.NumBlocksDeep;
                        float tempavailablespace = Xavailablespace - cXSize;
                        CurrentLevel.BlockSpacing.X = tempavailablespace / (CurrentLevel.NumBlocksWide + 1);
                        tempavailablespace = Yavailablespace - cYSize;
                        CurrentLevel.BlockSpacing.Y = tempavailablespace / (CurrentLevel.NumBlocksHigh + 1);
                        tempavailablespace = ZavailableSpace - cZSize;
                        CurrentLevel.BlockSpacing.Z = tempavailablespace / (CurrentLevel.NumBlocksDeep + 1);
                        // Uses the same centre formula as the interleaved builder, with the gap
                        // written just above.
                        temppos = new Vector3(CurrentLevel.LevelMin.X + fctX * 0.5f + (CurrentLevel.BlockSpacing.X * (row+1)) + (fctX * row),
                            horrizon + fctY * 0.5f + (CurrentLevel.BlockSpacing.Y * (layer+1)) + (fctY * layer),
                            CurrentLevel.LevelMin.Z + fctZ * 0.5f + (CurrentLevel.BlockSpacing.Z * (col+1)) + (fctZ * col));
                        tempblock.BlockPos = temppos;
                        tempblock.OriginalPos = tempblock.BlockPos;
                        if (RandomHelper.GetRandomInt(1000) == 0)
                        {
                            tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                            tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                            tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                        }
                        else
                        {
                            tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                            tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                            tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                        }
                        CurrentLevel.aBlockLevel[row, layer, col] = tempblock;
                        if (CurrentLevel.lBlockboundingbox != null)
                        {
                            CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                            aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                        }
                    }
                }
            }
        }
        public void SetupPrePlaced()
        {
        }
        /// <summary>
        /// Builds a stepped pyramid whose point is the bottom layer. Layer L fills the square of
        /// rows and columns within L of the centre, so the footprint grows upward until the grid
        /// clips it. Every cell uses block type 0.
        /// </summary>
        public void SetupPyramid()
        {
            int row, col, layer;
            int tempidentifier = 0;
            sBlockLevel tempblock;
            Vector3 temppos;
            int c_PURow = CurrentLevel.NumBlocksHigh % CurrentLevel.NumUniqueBlocks;
            int c_PURowFrequency = CurrentLevel.NumBlocksHigh / CurrentLevel.NumUniqueBlocks;
            // There is no Pyramid that doesn't hit the base - so why have a height for the layer
            if (CurrentLevel.NumBlocksHigh <= 1 || CurrentLevel.NumBlocksWide != CurrentLevel.NumBlocksDeep || CurrentLevel.NumBlocksDeep <= 1)
            {
                return;
            }
            // we need an odd number of rows and columns along the base to produce a pointed pyramid
            if (CurrentLevel.NumBlocksWide % 2 == 0f)
                return;
            // Reached only with at least two layers, a square base wider than 1 and an odd width.
            // Otherwise the method returned above before allocating, so the grid and block count
            // were not rebuilt.
            CurrentLevel.aBlockLevel = new sBlockLevel[CurrentLevel.NumBlocksWide, CurrentLevel.NumBlocksHigh, CurrentLevel.NumBlocksDeep];
            CurrentLevel.BlockTotalCount = 0;
            // produces a pyramid onto the grid - humps are present if all sides contain an odd number of blocks

            // start in the center of the base
            int c_Pyramidcenter = CurrentLevel.NumBlocksWide / 2;
            // The centre index is Wide / 2. With width 5 it is 2: layer 0 fills only cell (2,2),
            // layer 1 the 3 by 3 square over rows and columns 1 to 3, and layer 2 and above the
            // full 5 by 5.
            for (layer = 0; layer < CurrentLevel.NumBlocksHigh; layer++)
            {
                for (row = 0; row < CurrentLevel.NumBlocksWide; row++)
                {
                    // Cells outside the square are never written, so they keep default values and
                    // stay inactive.
                    if (row >= c_Pyramidcenter - layer && row <= c_Pyramidcenter + layer)
                    {
                        for (col = 0; col < CurrentLevel.NumBlocksDeep; col++)
                        {
                            if (col >= c_Pyramidcenter - layer && col <= c_Pyramidcenter + layer)
                            {
                                tempblock = new sBlockLevel();
                                tempblock.BlockId = tempidentifier; // this will be replce with block id for one crystal in the columns of crystals
                                tempblock.active = true;
                                tempblock.disabled = false;
                                tempblock.mBlockRotation = Matrix.Identity;
                                tempblock.rowcollevel = new Vector3(row, layer, col);
                                tempblock.CurrentStrength = aBlockMaster[tempblock.BlockId].InitialStrength;
                                tempblock.isAttacking = false;
                                tempblock.isReturning = false;
                                tempblock.isLowering = false;
                                if (isBreakable(row, col, aBlockMaster[tempblock.BlockId].unbreakableskipincwidth, aBlockMaster[tempblock.BlockId].unbreakableskipincdepth))
                                {
                                    if (isSkipable(row, col, aBlockMaster[tempblock.BlockId].skipincwidth, aBlockMaster[tempblock.BlockId].skipincdepth))
                                    {
                                        tempblock.active = false;
                                        tempblock.CurrentStrength = 0;
                                    }
                                    else
                                        CurrentLevel.BlockTotalCount++;
                                }
                                // we space it evenly across the range of these minus and max locations
                                float Xavailablespace = CurrentLevel.LevelMax.X + System.Math.Abs(CurrentLevel.LevelMin.X);
                                float Yavailablespace = CurrentLevel.LevelMax.Y - horrizon;
                                float ZavailableSpace = CurrentLevel.LevelMax.Z + System.Math.Abs(CurrentLevel.LevelMin.Z);
                                float fctX = (aBlockMaster[tempblock.BlockId].MaxDimensions.X + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.X)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                                float fctY = (aBlockMaster[tempblock.BlockId].MaxDimensions.Y + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Y)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                                float fctZ = (aBlockMaster[tempblock.BlockId].MaxDimensions.Z + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Z)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                                // Same gap rule as the other builders, but clamped to 0 when the
                                // blocks do not fit, so a crowded axis packs blocks edge to edge.
                                CurrentLevel.BlockSpacing.X = (Xavailablespace - (fctX * CurrentLevel.NumBlocksWide)) / (CurrentLevel.NumBlocksWide + 1);
                                if (CurrentLevel.BlockSpacing.X < 0)
                                    CurrentLevel.BlockSpacing.X = 0;
                                CurrentLevel.BlockSpacing.Y = (Yavailablespace - (fctY * CurrentLevel.NumBlocksHigh)) / (CurrentLevel.NumBlocksHigh + 1);
                                if (CurrentLevel.BlockSpacing.Y < 0)
                                    CurrentLevel.BlockSpacing.Y = 0;
                                CurrentLevel.BlockSpacing.Z = (ZavailableSpace - (fctZ * CurrentLevel.NumBlocksDeep)) / (CurrentLevel.NumBlocksDeep + 1);
                                if (CurrentLevel.BlockSpacing.Z < 0)
                                    CurrentLevel.BlockSpacing.Z = 0;

                                // Offsets by the shared MaxDimensions times scale instead of half
                                // a block; for a box symmetric about 0 the two are equal.
                                temppos = new Vector3(CurrentLevel.LevelMin.X + (CurrentLevel.BlockSpacing.X * (row + 1)) + (fctX * row) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                    horrizon + (CurrentLevel.BlockSpacing.Y * (layer + 1)) + (fctY * layer) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                    CurrentLevel.LevelMin.Z + (CurrentLevel.BlockSpacing.Z * (col + 1)) + (fctZ * col) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                                tempblock.BlockPos = temppos;
                                tempblock.OriginalPos = tempblock.BlockPos;
                                if (RandomHelper.GetRandomInt(1000) == 0)
                                {
                                    tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                    tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                    tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                                }
                                else
                                {
                                    tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                    tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                    tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                                }

                                CurrentLevel.aBlockLevel[row, layer, col] = tempblock;
                                if (CurrentLevel.lBlockboundingbox != null)
                                {
                                    CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                    aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                                }

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds a ball of type-0 blocks in a grid grown from N to 2N + 1 on each axis. Cells in
        /// one octant, from the centre outward, are tested against a distance limit. Each accepted
        /// cell is copied into all eight octants by mirroring, and a final scan counts the active
        /// breakable cells.
        /// </summary>
        public void SetupSphere()
        {
            int row = 0, layer = 0, col = 0;
            int temppointvalue = 0, tempdistance = 0, tempidentifier = 0;
            sBlockLevel tempblock;

            // center of the sphere is the height of the center row or col
            int c_Spherecenter = CurrentLevel.NumBlocksWide / 2;
            int c_PURow = CurrentLevel.NumBlocksHigh % CurrentLevel.NumUniqueBlocks;
            int c_PURowFrequency = CurrentLevel.NumBlocksHigh / CurrentLevel.NumUniqueBlocks;
            // The sphere lowers the static horizon to -0.5 for its own level; SetupBlocks puts it
            // back to 1.0 for the next level built.
            horrizon = -0.5f;
            // To produce a match with quadrants x, y and z need to be the same for the single layer in center
            // Production a sphere in 2d width and depth are the same with a given layer
            // to produce a sphere in 3d ht, wd, and dp are all the same - and maybe odd so there is a center
            if (CurrentLevel.NumBlocksHigh != CurrentLevel.NumBlocksWide || CurrentLevel.NumBlocksWide != CurrentLevel.NumBlocksDeep)
            {
                return;
            }
            // all have equal quandrants so use doubling to generate a full sphere which goes symmetrically in all directions

            CurrentLevel.NumBlocksWide = CurrentLevel.NumBlocksWide * 2 +1;
            CurrentLevel.NumBlocksHigh = CurrentLevel.NumBlocksHigh * 2 +1;
            CurrentLevel.NumBlocksDeep = CurrentLevel.NumBlocksDeep * 2 +1;
            c_Spherecenter = CurrentLevel.NumBlocksWide / 2;
            CurrentLevel.aBlockLevel = new sBlockLevel[CurrentLevel.NumBlocksWide +1, CurrentLevel.NumBlocksHigh +1, CurrentLevel.NumBlocksDeep +1];
            CurrentLevel.BlockTotalCount = 0;

            // The distance limit is half the sum of the squared sizes, truncated. For size 7 that
            // is 24.5 times 3, or 73.5, which becomes 73.
            temppointvalue = (int)(((CurrentLevel.NumBlocksWide * CurrentLevel.NumBlocksWide) * 0.5f) + ((CurrentLevel.NumBlocksHigh * CurrentLevel.NumBlocksHigh) * 0.5f) + ((CurrentLevel.NumBlocksDeep * CurrentLevel.NumBlocksDeep) * 0.5f));
            for (row = c_Spherecenter; row < CurrentLevel.NumBlocksWide; row++)
            {
                for (layer = c_Spherecenter; layer < CurrentLevel.NumBlocksHigh; layer++)
                {
                    for (col = c_Spherecenter; col < CurrentLevel.NumBlocksDeep; col++)
                    {
                        // The squared distance is computed from the raw grid indices. With size 7,
                        // (3,3,3) gives 27 and (4,4,4) gives 48, so both are kept; (5,5,5) gives
                        // 75 and (6,6,6) gives 108, so both are dropped.
                        tempdistance = row * row + layer * layer + col * col;
                        if (tempdistance <= temppointvalue)
                        {

                            tempblock = new sBlockLevel();
                            tempblock.BlockId = tempidentifier; // this will be replce with block id for one crystal in the columns of crystals
                            // Skipping is tested with the first-octant row and column, and all
                            // eight mirrored copies share the result. Breakability is not checked
                            // while placing; only the count at the end checks it.
                            tempblock.active = (isSkipable(row, col, aBlockMaster[tempblock.BlockId].skipincwidth, aBlockMaster[tempblock.BlockId].skipincdepth)?false : true) ;
                            tempblock.disabled = false;
                            tempblock.mBlockRotation = Matrix.Identity;
                            // An inactive cell gets strength 0.
                            tempblock.CurrentStrength = (tempblock.active ? aBlockMaster[tempblock.BlockId].InitialStrength : 0);
                            tempblock.isAttacking = false;
                            tempblock.isReturning = false;
                            tempblock.isLowering = false;
                            // we space it evenly across the range of these minus and max locations
                            float Xavailablespace = CurrentLevel.LevelMax.X + System.Math.Abs(CurrentLevel.LevelMin.X);
                            // Spacing is computed as in the other builders, with Y measured from
                            // the lowered horizon.
                            float Yavailablespace = CurrentLevel.LevelMax.Y - horrizon;
                            float ZavailableSpace = CurrentLevel.LevelMax.Z + System.Math.Abs(CurrentLevel.LevelMin.Z);
                            float fctX = (aBlockMaster[tempblock.BlockId].MaxDimensions.X + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.X)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                            float cXsize = fctX * CurrentLevel.NumBlocksWide;
                            float fctY = (aBlockMaster[tempblock.BlockId].MaxDimensions.Y + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Y)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                            float cYsize = fctY * CurrentLevel.NumBlocksHigh;
                            float fctZ = (aBlockMaster[tempblock.BlockId].MaxDimensions.Z + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Z)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                            float cZsize = fctZ * CurrentLevel.NumBlocksDeep;
                            float tempavailable = Xavailablespace - cXsize;
                            CurrentLevel.BlockSpacing.X = tempavailable / (CurrentLevel.NumBlocksWide + 1);
                            tempavailable = Yavailablespace - cYsize;
                            CurrentLevel.BlockSpacing.Y = tempavailable / (CurrentLevel.NumBlocksHigh + 1);
                            tempavailable = ZavailableSpace - cZsize;
                            CurrentLevel.BlockSpacing.Z = tempavailable / (CurrentLevel.NumBlocksDeep + 1);

                            //Calculate position of the points in relation to c_Spherecenter
                            Vector3 quandrant = CalcSphereQuadrant(c_Spherecenter, 0, row, layer, col);
                            // Octant 0 returns the cell unchanged, so this first copy sits at the
                            // tested cell itself.
                            Vector3 temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ( (int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z  + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            // Each copy records its own mirrored grid index, which ClearToFall and
                            // HitBlock read.
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            // A cell on a centre plane mirrors onto itself, so several of the
                            // eight writes can land on the same slot; the centre cell (3,3,3) is
                            // written eight times. The total is therefore counted after placement,
                            // not during it.
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            // Octant 1 mirrors Y only.
                            quandrant = CalcSphereQuadrant(c_Spherecenter, 1, row, layer, col);
                             temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            // Octant 2 mirrors Z only.
                            quandrant = CalcSphereQuadrant(c_Spherecenter, 2, row, layer, col);
                             temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            // Octant 3 mirrors Y and Z.
                            quandrant = CalcSphereQuadrant(c_Spherecenter, 3, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            // Octant 4 mirrors X only.
                            quandrant = CalcSphereQuadrant(c_Spherecenter, 4, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            // Octant 5 mirrors X and Y.
                            quandrant = CalcSphereQuadrant(c_Spherecenter, 5, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            // Octant 6 mirrors X and Z.
                            quandrant = CalcSphereQuadrant(c_Spherecenter, 6, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            // Octant 7 mirrors all three axes, giving the cell diagonally opposite
                            // through the centre.
                            quandrant = CalcSphereQuadrant(c_Spherecenter, 7, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                        }
                    }
                }
            }
            // now get total count
            for (row = 0; row < CurrentLevel.NumBlocksWide; row++)
            {
                // Counts active breakable cells over the doubled sizes. The extra array slot on
                // each axis lies outside this loop.
                for (layer = 0; layer < CurrentLevel.NumBlocksHigh; layer++)
                {
                    for (col = 0; col < CurrentLevel.NumBlocksDeep; col++)
                    {
                        if (CurrentLevel.aBlockLevel[row, layer, col].active && isBreakable(row, col, aBlockMaster[CurrentLevel.aBlockLevel[row, layer, col].BlockId].unbreakableskipincwidth, aBlockMaster[CurrentLevel.aBlockLevel[row, layer, col].BlockId].unbreakableskipincdepth))
                        {
                            CurrentLevel.BlockTotalCount++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A sphere build that keeps the given size instead of doubling it. The size must match on
        /// all axes and be odd, and the centre is size / 2. Unlike SetupSphere, it gives inactive
        /// cells their full strength and excludes skipped cells again in the final count.
        /// </summary>
        public void SetupSphere2()
        {
            int row, layer, col;
            int tempidentifier = 0;
            int temppointvalue = 0;
            int tempdistance = 0;
            sBlockLevel tempblock;
 
            // center of the sphere is the height of the center row or col
            int c_Spherecenter = CurrentLevel.NumBlocksWide / 2;
            int c_PURow = CurrentLevel.NumBlocksHigh % CurrentLevel.NumUniqueBlocks;
            int c_PURowFrequency = CurrentLevel.NumBlocksHigh / CurrentLevel.NumUniqueBlocks;
            // Lowers the shared horizon before the size checks, so it stays lowered even when the
            // build returns early.
            horrizon = -0.5f;
            // To produce a match with quadrants x, y and z need to be the same for the single layer in center
            // Production a sphere in 2d width and depth are the same with a given layer
            // to produce a sphere in 3d ht, wd, and dp are all the same - and maybe odd so there is a center
            if (CurrentLevel.NumBlocksHigh != CurrentLevel.NumBlocksWide || CurrentLevel.NumBlocksWide != CurrentLevel.NumBlocksDeep)
            {
                return;
            }
            // we need an odd number of rows and columns along the base to produce a center
            if (CurrentLevel.NumBlocksWide % 2 == 0f)
                return;
            // all have equal quandrants so use doubling to generate a full sphere which goes symmetrically in all directions
            CurrentLevel.aBlockLevel = new sBlockLevel[CurrentLevel.NumBlocksWide+1, CurrentLevel.NumBlocksHigh+1, CurrentLevel.NumBlocksDeep+1];
            // The grid has one extra slot per axis, as in SetupSphere.
            CurrentLevel.BlockTotalCount = 0;
            c_Spherecenter = CurrentLevel.NumBlocksWide / 2;

            // For size 5, the centre is 2 and the limit is (int)(25 times 0.5 times 3) = 37. Cell
            // (4,4,2) gives 36 and is kept; (4,4,3) gives 41 and is dropped. Row 4 mirrors to 2 -
            // (4 - 2) = 0.
            temppointvalue = (int)((CurrentLevel.NumBlocksWide * CurrentLevel.NumBlocksWide * 0.5f) + (CurrentLevel.NumBlocksHigh * CurrentLevel.NumBlocksHigh * 0.5f) + (CurrentLevel.NumBlocksDeep * CurrentLevel.NumBlocksDeep * 0.5f));
            for (row = c_Spherecenter; row < CurrentLevel.NumBlocksWide; row++)
            {
                for (layer = c_Spherecenter; layer < CurrentLevel.NumBlocksHigh; layer++)
                {
                    for (col = c_Spherecenter; col < CurrentLevel.NumBlocksDeep; col++)
                    {
                        tempdistance = row * row + layer * layer + col * col;
                        if (tempdistance <= temppointvalue)
                        {
                            //calcualte identifiers -
                            tempblock = new sBlockLevel();
                            tempblock.BlockId = tempidentifier; // this will be replce with block id for one crystal in the columns of crystals
                            // As in SetupSphere, all eight copies share the skip result from the
                            // first-octant row and column.
                            tempblock.active = (isSkipable(row, col, aBlockMaster[tempblock.BlockId].skipincwidth, aBlockMaster[tempblock.BlockId].skipincdepth)? false : true);
                            tempblock.disabled = false;
                            tempblock.mBlockRotation = Matrix.Identity;
                            // Every placed cell gets the type's full strength here, whether active
                            // or not.
                            tempblock.CurrentStrength = aBlockMaster[tempblock.BlockId].InitialStrength;
                            tempblock.isAttacking = false;
                            tempblock.isReturning = false;
                            tempblock.isLowering = false;
                            // we space it evenly across the range of these minus and max locations
                            float Xavailablespace = CurrentLevel.LevelMax.X + System.Math.Abs(CurrentLevel.LevelMin.X);
                            float Yavailablespace = CurrentLevel.LevelMax.Y - horrizon;
                            float ZavailableSpace = CurrentLevel.LevelMax.Z + System.Math.Abs(CurrentLevel.LevelMin.Z);
                            float fctX = (aBlockMaster[tempblock.BlockId].MaxDimensions.X + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.X)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                            float cXsize = fctX * CurrentLevel.NumBlocksWide;
                            float fctY = (aBlockMaster[tempblock.BlockId].MaxDimensions.Y + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Y)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                            float cYsize = fctY * CurrentLevel.NumBlocksHigh;
                            float fctZ = (aBlockMaster[tempblock.BlockId].MaxDimensions.Z + System.Math.Abs(aBlockMaster[tempblock.BlockId].MinDimensions.Z)) * aBlockMaster[tempblock.BlockId].fBlockScale;
                            float cZsize = fctZ * CurrentLevel.NumBlocksDeep;
                            float tempavailable = Xavailablespace - cXsize;
                            CurrentLevel.BlockSpacing.X = tempavailable / (CurrentLevel.NumBlocksWide + 1);
                            tempavailable = Yavailablespace - cYsize;
                            CurrentLevel.BlockSpacing.Y = tempavailable / (CurrentLevel.NumBlocksHigh + 1);
                            tempavailable = ZavailableSpace - cZsize;
                            CurrentLevel.BlockSpacing.Z = tempavailable / (CurrentLevel.NumBlocksDeep + 1);

                            //Calculate position of the points in relation to c_Spherecenter
                            Vector3 quandrant = CalcSphereQuadrant(c_Spherecenter, 0, row, layer, col);
                            Vector3 temppos = new Vector3(
                              CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                              horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                              CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            quandrant = CalcSphereQuadrant(c_Spherecenter, 1, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            quandrant = CalcSphereQuadrant(c_Spherecenter, 2, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            quandrant = CalcSphereQuadrant(c_Spherecenter, 3, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            quandrant = CalcSphereQuadrant(c_Spherecenter, 4, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            quandrant = CalcSphereQuadrant(c_Spherecenter, 5, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            quandrant = CalcSphereQuadrant(c_Spherecenter, 6, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                            quandrant = CalcSphereQuadrant(c_Spherecenter, 7, row, layer, col);
                            temppos = new Vector3(
                                CurrentLevel.LevelMin.X + CurrentLevel.BlockSpacing.X * ((int)(quandrant.X) + 1) + fctX * (int)(quandrant.X) + aBlockMaster[tempblock.BlockId].MaxDimensions.X * aBlockMaster[tempblock.BlockId].fBlockScale,
                                horrizon + CurrentLevel.BlockSpacing.Y * ((int)(quandrant.Y) + 1) + fctY * (int)(quandrant.Y) + aBlockMaster[tempblock.BlockId].MaxDimensions.Y * aBlockMaster[tempblock.BlockId].fBlockScale,
                                CurrentLevel.LevelMin.Z + CurrentLevel.BlockSpacing.Z * ((int)(quandrant.Z) + 1) + fctZ * (int)(quandrant.Z) + aBlockMaster[tempblock.BlockId].MaxDimensions.Z * aBlockMaster[tempblock.BlockId].fBlockScale);
                            tempblock.BlockPos = temppos;
                            tempblock.OriginalPos = tempblock.BlockPos;
                            if (RandomHelper.GetRandomInt(1000) == 0)
                            {
                                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                                tempblock.ShakePauseTimer.Y = tempblock.ShakePauseTimer.X;
                                tempblock.ShakePauseTimer.Z = tempblock.ShakePauseTimer.X;
                            }
                            else
                            {
                                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(0.0f, MaxShake.X);
                                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(0.0f, MaxShake.Y);
                                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(0.0f, MaxShake.Z);
                            }
                            tempblock.rowcollevel = new Vector3(quandrant.X, quandrant.Y, quandrant.Z);
                            CurrentLevel.aBlockLevel[(int)(quandrant.X), (int)(quandrant.Y), (int)(quandrant.Z)] = tempblock;
                            if (CurrentLevel.lBlockboundingbox != null)
                            {
                                CurrentLevel.lBlockboundingbox.Add(new BoundingBox(aBlockMaster[tempblock.BlockId].MinDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos,
                                                                                aBlockMaster[tempblock.BlockId].MaxDimensions * aBlockMaster[tempblock.BlockId].fBlockScale + temppos));
                            }

                        }
                    }
                }
            }
            // now get total count
            for (row = 0; row < CurrentLevel.NumBlocksWide; row++)
            {
                for (layer = 0; layer < CurrentLevel.NumBlocksHigh; layer++)
                {
                    for (col = 0; col < CurrentLevel.NumBlocksDeep; col++)
                    {
                        // A cell counts only if it is active, breakable and not skipped by its own
                        // mirrored row and column.
                        if (CurrentLevel.aBlockLevel[row, layer, col].active && isBreakable(row, col, aBlockMaster[CurrentLevel.aBlockLevel[row, layer, col].BlockId].unbreakableskipincwidth, aBlockMaster[CurrentLevel.aBlockLevel[row, layer, col].BlockId].unbreakableskipincdepth) && !isSkipable(row, col, aBlockMaster[CurrentLevel.aBlockLevel[row, layer, col].BlockId].skipincwidth, aBlockMaster[CurrentLevel.aBlockLevel[row, layer, col].BlockId].skipincdepth) )
                        {
                            CurrentLevel.BlockTotalCount++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors a cell from the first octant of the sphere about center into one of the eight
        /// octants. Quadrant 0, and any value outside 1 to 7, returns the cell unchanged. For
        /// example, with center 3, layer = 5 mirrored on Y gives 3 - (5 - 3) = 1.
        /// </summary>
        private Vector3 CalcSphereQuadrant(int center, int quadrant, //0 upper
            int row, int layer, int col) // loc of block being analyzed
        {
            int tempx = row;
            int tempy = layer;
            int tempz = col;

            // The quadrant's bits choose the mirrored axes: 1 mirrors Y, 2 mirrors Z and 4 mirrors
            // X, and sums combine them, so 0 to 7 cover all eight octants.
            switch (quadrant)
            {
                case 1: 
                    tempx = row;
                    tempy = center - (layer - center);
                    tempz = col;
                    break;
                case 2: 
                    tempx = row;
                    tempy = layer;
                    tempz = center - (col - center);
                    break;
               case 3: 
                    tempx = row;
                    tempy = center - (layer - center);
                    tempz = center - (col - center);
                    break;
               case 4: 
                    tempx = center - (row - center);
                    tempy = layer;
                    tempz = col;
                    break;
               case 5: 
                    tempx = center - (row - center);
                    tempy = center - (layer - center);
                    tempz = col;
                    break;
               case 6: 
                    tempx = center - (row - center);
                    tempy = layer;
                    tempz = center - (col - center);
                    break;
               case 7: 
                    tempx = center - (row - center);
                    tempy = center - (layer - center);
                    tempz = center - (col - center);
                    break;
                default:
                    break;
            }
            return new Vector3(tempx, tempy, tempz);
        }

        /// <summary>
        /// True when no active cell lies under the given one in its column, that is, at the same
        /// row and col on any lower layer. For example, an active block at layer 0 stops a block at
        /// layer 2 from falling.
        /// </summary>
        private bool ClearToFall(Vector3 rowcollevel)
        {
            // For a cell on layer 0 the loop never runs, so the cell counts as clear.
            for (int y = (int)rowcollevel.Y-1; y >= 0; y--)
            {
                if (CurrentLevel.aBlockLevel[(int)rowcollevel.X, y, (int)rowcollevel.Z].active)
                    return (false);

            }
            return true;
        }
        /// <summary>
        /// Shakes every cell, then queues each active block's model with its world matrix for
        /// drawing.
        /// </summary>
        private void RenderBlocks(GameTime gameTime)
        {
            base.Draw(gameTime);
            sBlockLevel tempblock;
            Matrix mtemp;
            Matrix m = Matrix.Identity;
            for (int row = 0; row < CurrentLevel.NumBlocksWide; row++)
            {
                for (int layer = 0; layer < CurrentLevel.NumBlocksHigh; layer++)
                {
                    for (int col = 0; col < CurrentLevel.NumBlocksDeep; col++)
                    {
                        // Shaking runs before the copy is read, so the drawn position includes
                        // this frame's shake. It runs for inactive cells too.
                        ShakeShip(gameTime.ElapsedRealTime.Milliseconds, row, layer, col);
                        tempblock = CurrentLevel.aBlockLevel[row, layer, col];
                        if (tempblock.active)
                        {
                            Model blockModel;
                            m = Matrix.Identity;
                            // build world transform
                            m.Translation = tempblock.BlockPos;
                            // The world matrix applies scale, then the type's model rotation, then
                            // the cell's rotation, then the move to BlockPos. In XNA's row-vector
                            // order, the leftmost factor applies first.
                            mtemp = (tempblock.mBlockRotation * m);
                            if (isBreakable(row, col, aBlockMaster[tempblock.BlockId].unbreakableskipincwidth, aBlockMaster[tempblock.BlockId].unbreakableskipincdepth))
                            {
                                blockModel = aBlockMaster[tempblock.BlockId].mBlock;
                                mtemp = (Matrix.Identity) * Matrix.CreateScale(aBlockMaster[tempblock.BlockId].fBlockScale) * 
                                    aBlockMaster[tempblock.BlockId].mRotation * mtemp;
                            }
                            else 
                            {
                                // Unbreakable cells use their own model and scale and leave out
                                // the type's extra rotation.
                                blockModel = aBlockMaster[tempblock.BlockId].mUnbreakableBlock;
                                mtemp = (Matrix.Identity) * Matrix.CreateScale(aBlockMaster[tempblock.BlockId].fUnbreakableScale) * 
                                    (Matrix.Identity) * mtemp;
                            }
                            Program.myGame.AddModelToRender(blockModel, mtemp, false, false, 1.0f, true, tempblock.disabled);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Nudges one cell around its home position and stores it back. Attacking, disabled and
        /// unbreakable cells are left alone.
        /// </summary>
        public void ShakeShip(int timer, int row, int layer, int col)
        {
            sBlockLevel tempblock = CurrentLevel.aBlockLevel[row, layer, col];
            if (tempblock.isAttacking || tempblock.disabled || !isBreakable(row, col, aBlockMaster[tempblock.BlockId].unbreakableskipincwidth, aBlockMaster[tempblock.BlockId].unbreakableskipincdepth))
                return;
            // Levels numbered up to MaxTrainingLevels do not shake at all.
            if(CurrentLevel.LevelId <= Program.myGame.MaxTrainingLevels)
                return;
            Vector3 tmppos = tempblock.BlockPos;
            // Rarely, all three axes get a new pause of 3000 ms plus a draw with bound 10000, each
            // drawn separately.
            if (RandomHelper.GetRandomInt(1000) == 0)
            {
                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(10000) + 3000;
                tempblock.ShakePauseTimer.Y = RandomHelper.GetRandomInt(10000) + 3000;
                tempblock.ShakePauseTimer.Z = RandomHelper.GetRandomInt(10000) + 3000;
            }
            // On each axis, a running pause only counts down by the elapsed milliseconds. Once the
            // pause ends, the shake step is added on every call, so the shake speed follows the
            // frame rate.
            if (tempblock.ShakePauseTimer.X > 0)
                tempblock.ShakePauseTimer.X -= timer;
            else
                tmppos.X += tempblock.ShakeDirection.X;
            if (tempblock.ShakePauseTimer.Y > 0)
                tempblock.ShakePauseTimer.Y -= timer;
            else
                tmppos.Y += tempblock.ShakeDirection.Y;
            if (tempblock.ShakePauseTimer.Z > 0)
                tempblock.ShakePauseTimer.Z -= timer;
            else
                tmppos.Z += tempblock.ShakeDirection.Z;

            // Crossing OriginalPos - MaxShake while moving down the axis clamps the block to that
            // bound and reverses it with a new step between 1 and 10 percent of MaxShake. With
            // MaxShake 0.1, the new step is 0.001 to 0.01 per frame, smaller than the starting
            // step of up to 0.1. The upper bound and the other axes work the same way.
            if (tmppos.X < tempblock.OriginalPos.X - MaxShake.X && tempblock.ShakeDirection.X < 0)
            {
                tempblock.ShakeDirection.X = RandomHelper.GetRandomFloat(MaxShake.X * 0.01f, MaxShake.X * 0.1f);
                tmppos.X = tempblock.OriginalPos.X - MaxShake.X;
            }
            else if (tmppos.X > tempblock.OriginalPos.X + MaxShake.X && tempblock.ShakeDirection.X > 0)
            {
                tempblock.ShakeDirection.X = -RandomHelper.GetRandomFloat(MaxShake.X * 0.01f, MaxShake.X * 0.1f);
                tmppos.X = tempblock.OriginalPos.X + MaxShake.X;
            }
            if (tmppos.Y < tempblock.OriginalPos.Y - MaxShake.Y && tempblock.ShakeDirection.Y < 0)
            {
                tempblock.ShakeDirection.Y = RandomHelper.GetRandomFloat(MaxShake.Y * 0.01f, MaxShake.Y * 0.1f);
                // Reaching the bottom of the Y range also pauses the X axis for 500 ms plus a draw
                // with bound 500.
                tempblock.ShakePauseTimer.X = RandomHelper.GetRandomInt(500) + 500;
                tmppos.Y = tempblock.OriginalPos.Y - MaxShake.Y;
            }
            else if (tmppos.Y > tempblock.OriginalPos.Y + MaxShake.Y && tempblock.ShakeDirection.Y > 0)
            {
                tempblock.ShakeDirection.Y = -RandomHelper.GetRandomFloat(MaxShake.Y * 0.01f, MaxShake.Y * 0.1f);
                tmppos.Y = tempblock.OriginalPos.Y + MaxShake.Y;
            }
            if (tmppos.Z < tempblock.OriginalPos.Z - MaxShake.Z && tempblock.ShakeDirection.Z < 0)
            {
                tempblock.ShakeDirection.Z = RandomHelper.GetRandomFloat(MaxShake.Z * 0.01f, MaxShake.Z * 0.1f);
                tmppos.Z = tempblock.OriginalPos.Z - MaxShake.Z;
            }
            else if (tmppos.Z > tempblock.OriginalPos.Z + MaxShake.Z && tempblock.ShakeDirection.Z > 0)
            {
                tempblock.ShakeDirection.Z = -RandomHelper.GetRandomFloat(MaxShake.Z * 0.01f, MaxShake.Z * 0.1f);
                tmppos.Z = tempblock.OriginalPos.Z + MaxShake.Z;
            }
            // Only BlockPos moves, and OriginalPos stays the anchor. The copy is written back so
            // the shake persists.
            tempblock.BlockPos = tmppos;
            CurrentLevel.aBlockLevel[row, layer, col] = tempblock;
        }
        //******************************* Utility Functions ********************
        public BoundingBox GetBB(Vector3 ArrayPos)
        {
            // Box for one cell: the shared MinDimensions and MaxDimensions scaled by the type's
            // fBlockScale, then moved by the cell's current position. The array index comes from
            // the float vector truncated to ints.
            sBlockLevel tempblock = CurrentLevel.aBlockLevel[(int)ArrayPos.X, (int)ArrayPos.Y, (int)ArrayPos.Z];
			Vector3 min;
            Vector3 max;
            Matrix mtemp = Matrix.Identity;
            mtemp.Translation = tempblock.BlockPos;
            mtemp = (tempblock.mBlockRotation * mtemp);
            // Only the translation of m is used. It equals BlockPos, because the scale and
            // rotation factors carry no translation, so rotations do not turn the box.
            Matrix m = (Matrix.Identity) * Matrix.CreateScale(aBlockMaster[tempblock.BlockId].fBlockScale) *
                (mtemp);
			min = aBlockMaster[tempblock.BlockId].MinDimensions;
            min.X = (min.X * aBlockMaster[tempblock.BlockId].fBlockScale)  + m.Translation.X;
            min.Y = (min.Y * aBlockMaster[tempblock.BlockId].fBlockScale)  + m.Translation.Y;
            min.Z = (min.Z * aBlockMaster[tempblock.BlockId].fBlockScale)  + m.Translation.Z ;
            max = aBlockMaster[tempblock.BlockId].MaxDimensions;
			max.X = (max.X * aBlockMaster[tempblock.BlockId].fBlockScale)  + m.Translation.X;
			max.Y = (max.Y * aBlockMaster[tempblock.BlockId].fBlockScale)  + m.Translation.Y;
			max.Z = (max.Z * aBlockMaster[tempblock.BlockId].fBlockScale)  + m.Translation.Z;
            return new BoundingBox(min, max);
        }

        /// <summary>
        /// Adds up the breakable block totals of levels startlevel to endlevel by loading each
        /// one in turn, then reloads the current level. This resets the current level's progress
        /// and shield.
        /// </summary>
        public int GetCampaignBlockCounts(int startlevel, int endlevel)
        {
            int total = 0, tmp = arenaid;
            for (int i = startlevel; i <= endlevel; i++)
            {
                // Each pass is a full InitLevel, which loads that level's textures, models and
                // sky, and then reads BlockTotalCount after its layout.
                arenaid = i;
                InitLevel();
                total += CurrentLevel.BlockTotalCount;
            }
            // Reloads the level that was current, so its counters, shield and timers start over.
            arenaid = tmp;
            InitLevel();

            return total;
        }

        /// <summary>
        /// Subtracts the damage from the shield and returns true once the shield is at 0 or less,
        /// which ends the game as a loss. Otherwise it plays the hit feedback and marks the floor
        /// face. For example, a shield of 10 and damage 3 leave 7 and return false, while damage 10
        /// returns true.
        /// </summary>
        public bool ApplyShieldDamage(float damage)
        {
            CurrentLevel.shieldstrength -= damage;
            if (CurrentLevel.shieldstrength <= 0)
            {
                Program.myGame.InputManager.GamepadVibrate(Program.myGame.ActivePlayer, "FoceFieldDestroyed");
                Sound.Play(Sound.Sounds.Defeat);
                Program.myGame.GameOver = true;
                Program.myGame.Won = false;
                return true;
            }
            Program.myGame.InputManager.GamepadVibrate(Program.myGame.ActivePlayer, "BallHitForceField");
            Sound.Play(Sound.Sounds.EMP);
            // RenderForceField subtracts elapsed milliseconds from this counter, so with a frame
            // time of 5 ms or more the mark shows for one drawn frame.
            CurrentLevel.WallHitIndicator[5] = 5;
            return false;
        }

        /// <summary>
        /// Decides from a cell's row x and column z whether a layout leaves the cell empty. Both
        /// steps 0 skip nothing. A negative step keeps indices that are not multiples of its size,
        /// and a positive step keeps multiples. With two positive steps either match keeps the
        /// cell; in the mixed and negative cases both tests must hold, and a zero step leaves its
        /// axis out of the test.
        /// </summary>
        private bool isSkipable(float x, float z, int skipw, int skipd)
        {
            bool ret = true;
            if (skipw == 0 && skipd == 0)
                return false;

            // For example, with steps -2 and -2, cell (1,1) is kept, while (2,1) and (1,4) are
            // skipped.
            if (skipw < 0 && skipd < 0)
            {
                if ((int)x % Math.Abs(skipw) != 0 && (int)z % Math.Abs(skipd) != 0)
                    ret = false;
            }
            else if (skipw < 0 && skipd >= 0)
            {
                if ((int)x % Math.Abs(skipw) != 0 && (skipd == 0 || (int)z % skipd == 0))
                    ret = false;
            }
            else if (skipw >= 0 && skipd < 0)
            {
                if ((int)z % Math.Abs(skipd) != 0 && (skipw == 0 || (int)x % skipw == 0))
                    ret = false;
            }
            else
            {
                // For example, with steps 2 and 3, cell (2,1) is kept by its row, (1,3) by its
                // column, and (1,1) is skipped.
                if ((skipw > 0 && (int)x % skipw == 0) || (skipd > 0 && (int)z % skipd == 0))
                    ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Runs the same tests as isSkipable with the opposite answer. Given the same steps, a cell
        /// is breakable exactly where isSkipable would keep it, and with both steps 0 every cell is
        /// breakable. Callers pass the unbreakable step pair, so this pattern decides where
        /// unbreakable blocks go.
        /// </summary>
        public bool isBreakable(float x, float z, int skipw, int skipd)
        {
            bool ret = false;
            if (skipw == 0 && skipd == 0)
                return true;
            if (skipw < 0 && skipd < 0)
            {
                if ((int)x % Math.Abs(skipw) != 0 && (int)z % Math.Abs(skipd) != 0)
                    ret = true;
            }
            else if (skipw < 0 && skipd >= 0)
            {
                if ((int)x % Math.Abs(skipw) != 0 && (skipd == 0 || (int)z % skipd == 0))
                    ret = true;
            }
            else if (skipw >= 0 && skipd < 0)
            {
                if ((int)z % Math.Abs(skipd) != 0 && (skipw == 0 || (int)x % skipw == 0))
                    ret = true;
            }
            else
            {
                // For example, with steps 2 and 0, rows 0, 2 and 4 are breakable and odd rows are
                // unbreakable.
                if ((skipw > 0 && (int)x % skipw == 0) || (skipd > 0 && (int)z % skipd == 0))
                    ret = true;
            }
            return ret;
        }
    }
}
