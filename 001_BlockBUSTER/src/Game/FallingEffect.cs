/*
 * Animates blocks that fall out of the level grid. Add registers a grid position, spawns a mini
 * explosion and starts the entry tipping. Each unpaused Update then moves and rotates that block,
 * emits smoke, and checks it against the paddle and the shield line. Block changes are written
 * back into CurrentLevel.aBlockLevel, the state shared with the level. Entries are mutable structs
 * in a list that Update rebuilds each frame, keeping only those not Crashed.
 */
using System.Collections.Generic;
using BlockBUSTER;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace BlockBUSTER.Game
{
    #region FallingEffects Component Class
    /// <summary>
    /// Game component that moves falling blocks.
    /// </summary>
    public class FallingEffect : DrawableGameComponent
    {
        #region Fields

        #region Enum FallingState

        /// <summary>
        /// Add starts an entry Tipping, and Update switches it to Falling once the block's up axis
        /// is nearly horizontal. Paddle contact, passing below the shield line or Remove sets
        /// Crashed, after which Update drops the entry.
        /// </summary>
        public enum FallingState
        {
            /// <summary>
            /// Falling block is slowly tipping forward.
            /// </summary>
            Tipping,
            /// <summary>
            /// Falling block is just falling straight down.
            /// </summary>
            Falling,
            /// <summary>
            /// Falling block hit the hardfloor and have exploded.
            /// </summary>
            Crashed,
        }

        #endregion

        /// <summary>
        /// Replaced by a new list on every unpaused Update and by ReInit, so a reference taken
        /// earlier stops reflecting the live entries.
        /// </summary>
        public List<FallingEffects> Effects;

        private int time_till_next_smoke = 0;
        private int time_between_smoke = 80;

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Creates the falling blocks component.
        /// </summary>
        /// <param name="game"></param>
        public FallingEffect(BaseGame game)
            : base(game)
        {
            // Called directly so that Effects exists as soon as the component is constructed.
            Initialize();
        }

        #region Initialization

        public override void Initialize()
        {
            base.Initialize();

            ReInit();
        }

        public void ReInit()
        {
            // Discards every entry without any Crashed handling or change to the blocks they were
            // moving.
            Effects = new List<FallingEffects>();
        }
        #endregion
        #endregion

        #region Methods

        #region Add / Remove / Update / Menu

        /// <summary>
        /// Add a new particle to the array.
        /// </summary>
        public void Add(Vector3 arraypos, string vTexturename, float vScale, bool wsmoke)
        {
            // A position at or past the grid size on any axis is ignored, and neither an entry nor
            // an explosion is created.
            if (arraypos.X >= Program.myGame.ActiveLevel.CurrentLevel.NumBlocksWide ||
                arraypos.Y >= Program.myGame.ActiveLevel.CurrentLevel.NumBlocksHigh ||
                arraypos.Z >= Program.myGame.ActiveLevel.CurrentLevel.NumBlocksDeep)
            {
                return;
            }
            LevelManager.sBlockLevel cBlock = Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[
                (int)arraypos.X, (int)arraypos.Y, (int)arraypos.Z];

            FallingEffects aEf;
            aEf.State = FallingState.Tipping;
            aEf.Scale = vScale;
            aEf.ArrayPos = arraypos;
            aEf.TextureName = vTexturename;
            aEf.wSmoke = wsmoke;

            Program.myGame.SimpleEffectsManager.Add(SimpleEffect.EffectTypes.AnimatedMiniExplosion,
                vTexturename, cBlock.BlockPos, vScale, Color.WhiteSmoke, 255, Color.Black);

            // Positions are not checked for duplicates, so adding the same one twice gives two
            // entries that both move that block each frame.
            Effects.Add(aEf);
        }
        /// <summary>
        /// Marks every entry at this grid position as Crashed, copying each struct, changing it and
        /// storing it back. Marked entries still get one more Update pass, with movement and hit
        /// checks, before they are dropped.
        /// </summary>
        public void Remove(Vector3 arraypos)
        {
            FallingEffects vEf;
            for (int i = 0; i < Effects.Count; i++)
            {
                if (Effects[i].ArrayPos == arraypos)
                {
                    vEf = Effects[i];
                    vEf.State = FallingState.Crashed;
                    Effects[i] = vEf;

                }
            }
        }
        public override void Update(GameTime gameTime)
        {
            // Survivors are gathered here and swapped in at the end, so entries are removed
            // without changing Effects while it is being iterated.
            List<FallingEffects> aEffects = new List<FallingEffects>();
            FallingEffects vEf;
            Quaternion qRot;
            float vDot;
            // Starts at 1 each frame, so the shield check runs until some HitBlock call in this
            // frame returns zero or less.
            float remainingStrength = 1.0f;

            base.Update(gameTime);

            // Effects freeze while paused, behind a menu (except the demo), inactive or showing
            // exit ads, as the other play components do.
            if (Program.myGame.ShowingExitAds) return;
            if (Program.myGame.Pause || Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo) return;
            if (!Program.myGame.IsActive) return;

            for (int i = 0; i < Effects.Count; i++)
            {
                vEf = Effects[i];
                if (vEf.ArrayPos.X >= Program.myGame.ActiveLevel.CurrentLevel.NumBlocksWide ||
                    vEf.ArrayPos.Y >= Program.myGame.ActiveLevel.CurrentLevel.NumBlocksHigh ||
                    vEf.ArrayPos.Z >= Program.myGame.ActiveLevel.CurrentLevel.NumBlocksDeep)
                {
                    // Skipping here also leaves the entry out of aEffects, so an out-of-range
                    // entry is removed.
                    continue;
                }
                LevelManager.sBlockLevel cBlock = Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[
                    (int)vEf.ArrayPos.X, (int)vEf.ArrayPos.Y, (int)vEf.ArrayPos.Z];

                BoundingBox blockBB = Program.myGame.ActiveLevel.GetBB(vEf.ArrayPos);

                if (vEf.wSmoke)
                {
                    Vector3 particlepos = cBlock.BlockPos;
                    float blocksize = Program.myGame.ActiveLevel.aBlockMaster[cBlock.BlockId].MaxDimensions.Z *
                                      Program.myGame.ActiveLevel.aBlockMaster[cBlock.BlockId].fBlockScale;
                    // Smoke starts one block size above the block, where block size is the master
                    // model's Z extent times its scale.
                    particlepos.Y += blocksize;

                    // One puff every Fps/10 frames, about ten per second: at 60 fps, every 6th
                    // frame. Below 10 fps, every frame.
                    if (FpsCounter.CurrentFrame % System.Math.Max(1, FpsCounter.Fps / 10) == 0)
                        Program.myGame.ParticleManager.AddParticle(Particle.ParticleTypes.Smoke,
                            "blockparticle", particlepos, 1.0f, Color.WhiteSmoke, 255, blocksize);

                }

                // A per-second speed divided by the frame rate gives a per-frame step: a product
                // of 30 at 60 fps shifts Y by 0.5.
                cBlock.BlockPos.Y += Program.myGame.ActiveLevel.CurrentLevel.SteepSpeedSlow.Y *
                    Program.myGame.ActiveLevel.CurrentLevel.DisableFallAccel / FpsCounter.Fps;
                switch (vEf.State)
                {
                    case FallingState.Tipping:
                        // Adds fixed turns of 0.1 radian about the block's right axis and 0.03
                        // about its up axis, then normalizes them into one rotation. It is applied
                        // once per frame and is not scaled by fps.
                        qRot =
                            Quaternion.CreateFromAxisAngle(cBlock.mBlockRotation.Right, 0.1f) +
                            Quaternion.CreateFromAxisAngle(cBlock.mBlockRotation.Up, 0.03f);
                        qRot.Normalize();
                        cBlock.mBlockRotation *= Matrix.CreateFromQuaternion(qRot);

                        vDot = Vector3.Dot(cBlock.mBlockRotation.Up, new Vector3(0, 1, 0));
                        // A dot of 0.1 or less means the up axis lies within about 6 degrees of
                        // horizontal.
                        if (vDot <= 0.1f)
                            vEf.State = FallingState.Falling;

                        break;
                    case FallingState.Falling:
                        // Spins at 2.4 radians per second about the forward axis, which is 0.04
                        // radian per frame at 60 fps.
                        qRot = Quaternion.CreateFromAxisAngle(cBlock.mBlockRotation.Forward, 2.4f / FpsCounter.Fps);
                        qRot.Normalize();
                        cBlock.mBlockRotation *= Matrix.CreateFromQuaternion(qRot);
                        break;
                }

                // Collusion check with paddle
                if (blockBB.Intersects(Program.myGame.ActivePaddle.paddleBB))
                {
                    vEf.State = FallingState.Crashed;
                    remainingStrength =
                        Program.myGame.ActiveLevel.HitBlock(ref cBlock, cBlock.CurrentStrength,
                                                            LevelManager.BlockHitSourceTypes.paddle);
                }

                // remainingStrength is shared across the loop, so a non-positive HitBlock result
                // skips this shield check for later entries in the same frame.
                if (remainingStrength > 0 && cBlock.BlockPos.Y < Program.myGame.ActiveLevel.getYmin() - LevelManager.arenadelta)
                {
                    vEf.State = FallingState.Crashed;
                    Program.myGame.TimesObjectHitShield += 2;
                    // If ApplyShieldDamage, given four times the ball strength, returns false, the
                    // block also takes a shield hit for its full current strength.
                    if (!Program.myGame.ActiveLevel.ApplyShieldDamage
                             (Program.myGame.ActiveLevel.getBallStrength() * 4))
                        remainingStrength = Program.myGame.ActiveLevel.HitBlock(ref cBlock, cBlock.CurrentStrength,
                                                                    LevelManager.BlockHitSourceTypes.shield);
                }


                // Crashed entries, whether set just above or by Remove, are not carried into the
                // next frame.
                if (vEf.State != FallingState.Crashed)
                    aEffects.Add(vEf);

                // The updated block is stored back only when the game is not over and the grid
                // cell is still marked active. Otherwise this frame's move and rotation are lost.
                if (!Program.myGame.GameOver &&
                    Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[
                    (int)vEf.ArrayPos.X, (int)vEf.ArrayPos.Y, (int)vEf.ArrayPos.Z].active)
                    Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[
                    (int)vEf.ArrayPos.X, (int)vEf.ArrayPos.Y, (int)vEf.ArrayPos.Z] = cBlock;

            }

            Effects = aEffects;



        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            if (Program.myGame.ShowingExitAds) return;
        }




        #endregion

        #endregion

        #region Properties

        #region struct FallingEffect

        /// <summary>
        /// All relevant data about a falling block.
        /// </summary>
        public struct FallingEffects
        {

            public FallingState State;

            public Vector3 ArrayPos;

            public string TextureName;

            public bool wSmoke;

            public float Scale;
        }

        #endregion

        /// <summary>
        /// Number of Effects.
        /// </summary>
        public int GetEffectsCount
        {
            // Includes entries marked Crashed by Remove that Update has not yet dropped.
            get { return Effects.Count; }
        }

        #endregion
    }
    #endregion
}
