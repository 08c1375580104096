/*
 * Keeps a list of projectile records that rise along world Y, collide with the current level's
 * blocks, and fade out as billboards. AddProjectile fills a record and appends it; Update moves
 * each record and tests its cube against every active block, sends the first hit to the level's
 * HitBlock, and keeps only records that neither hit nor reached Y 100. Draw renders each record
 * with a fading alpha and counts down its lifetime in milliseconds, dropping expired ones. Each
 * pass builds a new list, so Draw sees Update's positions and the next Update sees Draw's timers.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BlockBUSTER.Game
{
    /// <summary>
    /// Constructing the component calls Initialize, so the list and the shared PulseBlast texture
    /// exist before the first AddProjectile.
    /// </summary>
    public class Projectile : DrawableGameComponent
    {
        /// <summary>
        /// A value type: any record read from the list is a copy, and changes persist only because
        /// the copy is added to the rebuilt list.
        /// </summary>
        struct sProjectile
        {
            public int ProjectileId;
            public ProjectileTypes ProjectileType;
            public Graphics.Texture tToRender;
            /// <summary>
            /// Milliseconds; Draw subtracts elapsed time and drops the record once this reaches
            /// zero.
            /// </summary>
            public float TimeToLive;
            public float TimeAlive;
            public bool IsAnimated;
            public float TimeToFadeIn;
            public float TimeToFadeOut;
            public float fadeValue;
            public Matrix Position;
            public float Scale;
            public Microsoft.Xna.Framework.Graphics.Color color;
            public int alphamax;
            public float speed;
            public float strength;
            /// <summary>
            /// Recomputed from Position on every Update, so it never lags behind the movement.
            /// </summary>
            public BoundingBox pbb;
            /// <summary>
            /// Fraction of Scale used as the cube's half-width.
            /// </summary>
            public float bbscale;
        }
        List<sProjectile> Projectiles = new List<sProjectile>();
        public enum ProjectileTypes { PulseBlast, Laser }
        public Projectile(BaseGame game)
            : base(game)
        {
            Initialize();
        }
        public override void Initialize()
        {
            base.Initialize();
            ReInit();
            tPulseBlast = new BlockBUSTER.Graphics.Texture("PulseBlast");
        }
        public void ReInit()
        {
            // Replacing the list discards every live projectile at once.
            Projectiles = new List<sProjectile>();
        }
        internal Graphics.Texture tPulseBlast;
        public void AddProjectile(ProjectileTypes vProjectileType, Matrix vPos, float vspeed, float vScale, Microsoft.Xna.Framework.Graphics.Color vColor, int vAlphaMax, float vstrength)
        {
            sProjectile Proj = new sProjectile();
            // nextid is static, so ids are unique across all instances; the pre-increment makes
            // the first id 1.
            Proj.ProjectileId = ++nextid;
            Proj.ProjectileType = vProjectileType;
            Proj.speed = vspeed;
            // With TimeToFadeOut at 800, a projectile draws at full alpha for its first 2200 ms,
            // then fades over the last 800 ms.
            Proj.TimeToLive = 3000.0f;
            Proj.TimeAlive = 0.0f;
            Proj.IsAnimated = false;
            // Zero disables the fade-in, because Draw's test TimeToFadeIn > TimeAlive cannot pass
            // once TimeAlive starts at 0.
            Proj.TimeToFadeIn = 0.0f;
            Proj.TimeToFadeOut = 800.0f;
            Proj.fadeValue = 0.0f;
            Proj.Position = vPos;
            Proj.Scale = vScale;
            Proj.color = vColor;
            Proj.alphamax = vAlphaMax;
            Proj.strength = vstrength;
            switch (vProjectileType)
            {
                case ProjectileTypes.PulseBlast:
                    // PulseBlast shares the one texture loaded in Initialize, while Laser
                    // constructs a texture for each projectile.
                    Proj.tToRender = tPulseBlast;
                    Proj.bbscale = 0.35f;
                    break;
                case ProjectileTypes.Laser:
                    Proj.tToRender = new Graphics.Texture("Laser");
                    Proj.bbscale = 0.35f;
                    break;
                default:
                    // Any other type returns before the Add, so the record is discarded.
                    return;
            }
            Projectiles.Add(Proj);
        }
        public override void Update(GameTime gameTime)
        {
            Vector3 vector3Min;
            Vector3 vector3Max;
            List<sProjectile> newProjectiles = new List<sProjectile>();
            base.Update(gameTime);
            // Movement and collision stop during exit ads, while the game is inactive, when
            // paused, or while a menu is shown outside the demo.
            if (Program.myGame.ShowingExitAds)
                return;
            if (!Program.myGame.IsActive)
                return;
            if (Program.myGame.Pause || (Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo))
                return;
            for (int i = 0; i < Projectiles.Count; i++)
            {
                bool didhit = false;
                sProjectile Proj = Projectiles[i];
                // Speed is divided by FpsCounter.Fps to get a per-frame step; for example, speed
                // 60 at 30 fps moves the projectile 2 units up Y per update.
                Proj.Position.M42 += Proj.speed / FpsCounter.Fps;
                // An axis-aligned cube centred on the projectile; Scale 2 with bbscale 0.35 gives
                // a half-width of 0.7, so the box spans 1.4 on each axis.
                vector3Min = new Vector3(Proj.Position.Translation.X - Proj.Scale * Proj.bbscale,            // the lowest 'corner'
                                                       Proj.Position.Translation.Y - Proj.Scale * Proj.bbscale,
                                                       Proj.Position.Translation.Z - Proj.Scale * Proj.bbscale);
                vector3Max = new Vector3(Proj.Position.Translation.X + Proj.Scale * Proj.bbscale,     // the highest 'corner'
                                                      Proj.Position.Translation.Y + Proj.Scale * Proj.bbscale,
                                                      Proj.Position.Translation.Z + Proj.Scale * Proj.bbscale);

                Proj.pbb = new BoundingBox(vector3Min, vector3Max);
                // Every cell of the level is scanned for each projectile, indexed [z, y, x] in the
                // same order as the three loops.
                for (int z = 0; z < Program.myGame.ActiveLevel.CurrentLevel.NumBlocksWide; z++)
                    for (int y = 0; y < Program.myGame.ActiveLevel.CurrentLevel.NumBlocksHigh; y++)
                        for (int x = 0; x < Program.myGame.ActiveLevel.CurrentLevel.NumBlocksDeep; x++)
                        {
                            LevelManager.sBlockLevel block = Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[z, y, x];
                            if (block.active)
                            {
                                // Scale then translation leaves the matrix translation equal to
                                // BlockPos, so the box below is the block's model bounds scaled
                                // and shifted to its position.
                                Matrix WorldMatrix = Matrix.Identity * Matrix.CreateScale(Program.myGame.ActiveLevel.aBlockMaster[block.BlockId].fBlockScale) * Matrix.CreateTranslation(block.BlockPos);
                                vector3Min = Program.myGame.ActiveLevel.aBlockMaster[block.BlockId].MinDimensions;        // the lowest 'corner'
                                // For example, MinDimensions X of -1 with fBlockScale 0.5 and
                                // BlockPos X of 10 gives a corner X of 9.5.
                                vector3Min.X = vector3Min.X * Program.myGame.ActiveLevel.aBlockMaster[block.BlockId].fBlockScale + WorldMatrix.Translation.X;
                                vector3Min.Y = vector3Min.Y * Program.myGame.ActiveLevel.aBlockMaster[block.BlockId].fBlockScale + WorldMatrix.Translation.Y;
                                vector3Min.Z = vector3Min.Z * Program.myGame.ActiveLevel.aBlockMaster[block.BlockId].fBlockScale + WorldMatrix.Translation.Z;
                                vector3Max = Program.myGame.ActiveLevel.aBlockMaster[block.BlockId].MaxDimensions;       // the highest 'corner'
                                vector3Max.X = vector3Max.X * Program.myGame.ActiveLevel.aBlockMaster[block.BlockId].fBlockScale + WorldMatrix.Translation.X;
                                vector3Max.Y = vector3Max.Y * Program.myGame.ActiveLevel.aBlockMaster[block.BlockId].fBlockScale + WorldMatrix.Translation.Y;
                                vector3Max.Z = vector3Max.Z * Program.myGame.ActiveLevel.aBlockMaster[block.BlockId].fBlockScale + WorldMatrix.Translation.Z;

                                BoundingBox boxBlockBB = new BoundingBox(vector3Min, vector3Max);
                                // didhit limits each projectile to one block per update; later
                                // overlapping blocks fall through to the else branch untouched.
                                if (Proj.pbb.Intersects(boxBlockBB) && !didhit)
                                {
                                    didhit = true;
                                    // block is a copy. HitBlock changes it by ref, and storing
                                    // it back in the array keeps those changes.
                                    if ((Program.myGame.ActiveLevel.HitBlock(ref block, Proj.strength) > 0.0f))
                                    {
                                        Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[z, y, x] = block;
                                    }
                                }
                                else
                                {
                                    Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[z, y, x] = block;
                                }
                                // Writing the copy back in every case keeps anything HitBlock
                                // changed by ref even when it returns 0 or less.
                                Program.myGame.ActiveLevel.CurrentLevel.aBlockLevel[z, y, x] = block;
                            }
                        }

                // A projectile that hit anything is removed whatever HitBlock returned, and one
                // reaching Y 100 is removed as well.
                if (Proj.Position.M42 < 100.0f && !didhit)
                {
                    newProjectiles.Add(Proj);
                }
            }
            Projectiles = newProjectiles;
        }
        static int nextid;
        public override void Draw(GameTime gameTime)
        {
            float alpha;
            Microsoft.Xna.Framework.Graphics.Color modifiedcol;
            List<sProjectile> newProjectiles = new List<sProjectile>();
            // Unlike Update, Draw does not check IsActive, so when it still runs in an inactive
            // game, projectiles keep aging without moving.
            if (Program.myGame.Pause)
                return;
            if (Program.myGame.ShowingExitAds)
                return;
            if (Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo)
                return; //Don't draw, game is paused
            for (int i = 0; i < Projectiles.Count; i++)
            {
                sProjectile Proj = Projectiles[i];
                alpha = Proj.alphamax;
                if (Proj.TimeToFadeIn > Proj.TimeAlive)
                {
                    // Linear ramp from 0 to alphamax over TimeToFadeIn milliseconds.
                    alpha = (int)(Proj.alphamax * (Proj.TimeAlive / Proj.TimeToFadeIn));
                }
                else if (Proj.TimeToLive < Proj.TimeToFadeOut)
                {
                    // For example, alphamax 255 with 400 ms left of the 800 ms fade gives alpha
                    // 127.
                    alpha = (int)(Proj.alphamax * (Proj.TimeToLive / Proj.TimeToFadeOut));
                }
                modifiedcol = BlockBUSTER.Helpers.ColorHelper.FromArgb((byte)alpha, Proj.color);
                Graphics.Billboard.Render(Proj.tToRender.XnaTexture, Graphics.Billboard.BlendMode.NormalAlphaBlending, Proj.Position.Translation, Proj.Scale, 0, modifiedcol, Graphics.Billboard.BBType.Normal);
                // Aging happens after rendering, so a record is drawn once more on the frame its
                // time runs out, then dropped.
                Proj.TimeToLive -= gameTime.ElapsedGameTime.Milliseconds;
                Proj.TimeAlive += gameTime.ElapsedGameTime.Milliseconds;
                if (Proj.TimeToLive > 0.0f)
                    newProjectiles.Add(Proj);
            }
            Projectiles = newProjectiles;
            base.Draw(gameTime);
        }
    }
}
