/*
 * Runs a pool of short-lived billboard particles as an XNA drawable component. AddParticle turns
 * one request into a burst of records with randomized direction, scale and spin. Update moves the
 * particles, bends their direction by a per-particle gravity and drops those that sink below the
 * arena floor. Draw fades, renders and ages them, and drops those whose lifetime has run out.
 * Update and Draw both replace the shared Particles list with a filtered copy, so the list must
 * exist, through Initialize or ReInit, before either runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BlockBUSTER.Graphics;
using BlockBUSTER.Helpers;

namespace BlockBUSTER.Game
{
    public class Particle : Microsoft.Xna.Framework.DrawableGameComponent
    {
        private static int nextid = 0;
        

        public enum ParticleTypes
        {
            
            BlockDebris,
            Smoke

        };

        /// <summary>
        /// One particle's state. Because this is a struct, each list entry is a copy, so changes
        /// made in Update and Draw last only because the modified copy is added to the rebuilt
        /// list.
        /// </summary>
        private struct Particless
        {
            internal ParticleTypes ParticleType;
            
            internal BlockBUSTER.Graphics.Texture tToRender;

            /// <summary>
            /// TimeToLive counts down and TimeAlive counts up in milliseconds, both only in Draw
            /// and only while the game is not paused.
            /// </summary>
            internal float TimeToLive;
            internal float TimeAlive;

            internal bool IsAnimated;
            internal float TimeToFadeIn;
            internal float TimeToFadeOut;
            internal float fadeValue;

            internal Vector3 Position;
            internal Vector3 Direction;
            internal float Scale;
            internal Color color;

            internal int alphamax;
            internal int FrameInterleave;
            internal int currFrame;
            internal int currFrametime;
            internal float gravity;
            internal float rotation;
            internal float rotationSpeed;

        }
        
        private List<Particle.Particless> Particles;
        private BlockBUSTER.Graphics.Texture tBlockParticle;

        /// <summary>
        /// Initialize runs here so the particle list exists before the first AddParticle call, and
        /// the block texture is loaded once to be shared by every block-particle burst.
        /// </summary>
        public Particle(BaseGame game)
            : base(game)
        {
            this.Initialize();
            tBlockParticle = new BlockBUSTER.Graphics.Texture("blockparticle");
        }

        public override void Initialize()
        {
            base.Initialize();
            ReInit();

        }

        /// <summary>
        /// Discards every live particle by swapping in an empty list.
        /// </summary>
        public void ReInit()
        {
            Particles = new List<Particless>();
        }
        
        public void AddParticle(ParticleTypes vParticleType, string vTexturename, Vector3 vPos, float vScale, Color vColor, int vAlphaMax)
        {
            // Same as the overload below, with size 0.
            AddParticle(vParticleType, vTexturename,  vPos, vScale, vColor, vAlphaMax, 0);
        }

        public void AddParticle(ParticleTypes vParticleType, string vTexturename, Vector3 vPos, float vScale, Color vColor, int vAlphaMax, float size)
        {
            int amount = 0;
            // One template record is filled in, then re-randomized and added once per loop pass;
            // each Add stores a copy, so the passes share no state.
            Particless particle = new Particless();
            particle.ParticleType = vParticleType;
            // Only the name "blockparticle" reuses the cached texture; any other name loads a new
            // texture on every call.
            particle.tToRender = vTexturename == "blockparticle" ? tBlockParticle : new BlockBUSTER.Graphics.Texture(vTexturename);
            particle.TimeAlive = 0;
            particle.IsAnimated = false;
            particle.TimeToFadeIn = 0;
            // With fade-in 0 and fade-out 300 ms, a particle draws at full alpha until its
            // remaining life drops under 300 ms, then fades linearly.
            particle.TimeToFadeOut = 300;
            particle.fadeValue = 0;
            particle.Position = vPos;
            particle.color = vColor;
            particle.alphamax = vAlphaMax;
            particle.currFrame = 0;
            particle.currFrametime = (int)BaseGame.TotalTimeMs;
            particle.rotation = RandomHelper.GetRandomFloat(0, (float)(Math.PI));


            // Smoke scale multiplier: 1 for aspect ratios below 1.4, 0.1 for wider screens that
            // are 640 pixels wide or less, otherwise 1.
            float faktor = 1f;
            if (BaseGame.aspectRatio < 1.4f)
            {
                faktor = 1.0f;
            }
            else if (BaseGame.Width <= 640)
            {
                faktor = 0.10f;
            }

            switch (particle.ParticleType)
            {
                case ParticleTypes.BlockDebris:
                    // Ten debris pieces, each living 1.5 s. Each axis speed is 0.01 to 0.08 with a
                    // random sign, and gravity is 0.5% of the X speed, e.g. an X speed of 0.05
                    // gives a gravity of 0.00025 per update.
                    particle.TimeToLive = 1500;
                    particle.FrameInterleave = 1;
                    amount = 10;
                    for (int count = 0; count < amount; count++)
                    {
                        particle.Direction.X = RandomHelper.GetRandomFloat(0.01f, 0.08f) * ((RandomHelper.GetRandomInt(10) > 5) ? 1 : -1);
                        particle.Direction.Y = RandomHelper.GetRandomFloat(0.01f, 0.08f) * ((RandomHelper.GetRandomInt(10) > 5) ? 1 : -1);
                        particle.Direction.Z = RandomHelper.GetRandomFloat(0.01f, 0.08f) * ((RandomHelper.GetRandomInt(10) > 5) ? 1 : -1);
                        particle.gravity = Math.Abs(particle.Direction.X) * 0.005f;
                        particle.Scale = vScale * RandomHelper.GetRandomFloat(0.1f, 0.5f);
                        particle.rotationSpeed = (RandomHelper.GetRandomInt(10) > 5) ? -0.05f : 0.05f;
                        Particles.Add(particle);

                    }
                    break;

                case ParticleTypes.Smoke:
                    // Twenty smoke puffs rise straight up at 0.01 to 0.05 with no gravity or spin.
                    // Their life equals the 300 ms fade-out, so they draw at full alpha once and
                    // fade from the next frame on.
                    particle.TimeToLive = 300;
                    particle.FrameInterleave = 1;
                    amount = 20;
                    for (int count = 0; count < amount; count++)
                    {
                        
                        particle.Direction.X = 0;
                        particle.Direction.Y = RandomHelper.GetRandomFloat(0.01f, 0.05f);
                        particle.Direction.Z = 0;
                        particle.gravity = 0f;
                        particle.Scale = vScale * faktor * RandomHelper.GetRandomFloat(0.1f, 0.5f);
                        particle.rotationSpeed = 0;
                        Particles.Add(particle);

                    }
                    break;

                default:
                    break;
            }

        }
        

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            List<Particless> NewList = new List<Particless>();
            
            base.Update(gameTime);
            // Particles freeze, with no motion and no culling, while the window is inactive, exit
            // ads are showing, the game is paused, or a menu is open outside the demo.
            if (!Program.myGame.IsActive)
            {
                return;
            }
            if (Program.myGame.ShowingExitAds)
            {
                return;
            }
            if (Program.myGame.Pause || (Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo))
            {
                return;
            }


            Particle.Particless particle;

            for (int count = 0; count < Particles.Count; count++)
            {
                particle = Particles[count];
                // On X and Z gravity acts as drag: each update moves the speed toward zero by
                // gravity and clamps it at zero instead of letting it change sign.
                if (particle.Direction.X < 0)
                {
                    particle.Direction.X += particle.gravity;
                    if (particle.Direction.X > 0)
                    {
                        particle.Direction.X = 0;
                    }
                }
                else if (particle.Direction.X > 0)
                {
                    particle.Direction.X -= particle.gravity;
                    if (particle.Direction.X < 0)
                    {
                        particle.Direction.X = 0;
                    }
                }
                // On Y gravity always pulls downward, five times harder once the particle is
                // already falling.
                if (particle.Direction.Y >= 0)
                {
                    particle.Direction.Y -= particle.gravity;
                }
                else
                {
                    particle.Direction.Y -= particle.gravity * 5f;
                }

                if (particle.Direction.Z < 0)
                {
                    particle.Direction.Z += particle.gravity;
                    if (particle.Direction.Z > 0)
                    {
                        particle.Direction.Z = 0;
                    }
                }
                else if (particle.Direction.Z > 0)
                {
                    particle.Direction.Z -= particle.gravity;
                    if (particle.Direction.Z < 0)
                    {
                        particle.Direction.Z = 0;
                    }
                }

                // Dividing by the frame rate keeps speed per second constant: Direction is the
                // distance per frame at 80 fps, so at 40 fps each frame moves twice as far.
                particle.Position.X += particle.Direction.X * 80f / FpsCounter.Fps;
                particle.Position.Y += particle.Direction.Y * 80f / FpsCounter.Fps;
                particle.Position.Z += particle.Direction.Z * 80f / FpsCounter.Fps;
                // Smoke grows 4% about ten times a second, once every Fps/10 frames (every frame
                // below 10 fps).
                if (particle.ParticleType == ParticleTypes.Smoke && FpsCounter.CurrentFrame % Math.Max(1, FpsCounter.Fps / 10) == 0)
                {
                    particle.Scale *= 1.04f;
                }
                // A particle that falls to the arena floor (the level's minimum Y plus arenadelta)
                // or below it is dropped.
                if (particle.Position.Y > Program.myGame.ActiveLevel.getYmin() + LevelManager.arenadelta)
                {
                    NewList.Add(particle);
                }
            }

            Particles = NewList;
        }

        public override void Draw(GameTime gameTime)
        {
            float alpha;
            Color col;
            List<Particless> NewList = new List<Particless>();

            // Draw skips menus and exit ads like Update does, but it still renders while paused,
            // so frozen particles stay visible.
            if (Program.myGame.MenuManager.ShowMenu && !Program.myGame.MenuManager.RunningDemo)
            {
                return;
            }
            if (Program.myGame.ShowingExitAds)
            {
                return;
            }
            
            Particle.Particless particle;

            for (int count = 0; count < Particles.Count; count++)
            {
                particle = Particles[count];
                alpha = (float)particle.alphamax;

                // Fade-in applies while TimeAlive is under TimeToFadeIn. Otherwise, remaining life
                // under TimeToFadeOut scales alpha, e.g. alphamax 200 with 150 ms left of a 300 ms
                // fade gives 100.
                if (particle.TimeToFadeIn > particle.TimeAlive)
                {
                    alpha = (int)(((float)particle.alphamax) * (particle.TimeAlive / particle.TimeToFadeIn));
                }
                else if (particle.TimeToLive < particle.TimeToFadeOut)
                {
                    alpha = (int)(((float)particle.alphamax) * (particle.TimeToLive / particle.TimeToFadeOut));
                }

                col = ColorHelper.FromArgb((byte)alpha, particle.color);

                // Frame and lifetime counters advance only when the game is not paused, so paused
                // particles never expire.
                if (!Program.myGame.Pause)
                {
                    if ((int)(BaseGame.TotalTimeMs - particle.currFrametime) >= particle.FrameInterleave)
                    {
                        particle.currFrame++;
                        particle.currFrametime = (int)BaseGame.TotalTimeMs;
                    }

                    particle.TimeToLive -= gameTime.ElapsedGameTime.Milliseconds;
                    particle.TimeAlive += gameTime.ElapsedGameTime.Milliseconds;
                }
                Billboard.Render(particle.tToRender.XnaTexture, Billboard.BlendMode.NormalAlphaBlending, 
                    particle.Position, particle.Scale, particle.rotation, col, Billboard.BBType.Normal);
                // Spin advances on every draw, including while paused.
                particle.rotation += particle.rotationSpeed;

                // Alpha above came from the life before this frame's decrement, so a particle
                // whose life has just reached zero or below is drawn one last time and then
                // dropped.
                if (particle.TimeToLive > 0)
                {
                    NewList.Add(particle);
                }
            }

            Particles = NewList;
            base.Draw(gameTime);
        }

    }
}
