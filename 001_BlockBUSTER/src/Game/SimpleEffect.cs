/*
 * Keeps a list of short-lived billboard effects, each an animated texture drawn at a world
 * position, and ages them frame by frame. Add builds an effect with a lifetime, frame interval and
 * scale set by its type, and reuses one of four preloaded textures when the name matches. Draw
 * renders each effect with a fade-out alpha, advances its frame and lifetime, and rebuilds the
 * list from the effects still alive. Update only prunes expired entries, so effects age only while
 * Draw runs and the game is not paused. ReInit clears all effects and reloads the textures.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using BlockBUSTER;
using BlockBUSTER.Graphics;

namespace BlockBUSTER.Game
{
    /// <summary>
    /// Effects like explosions are both played by way of it being an animated texture played as a billboard. 
    /// Here we keep a record of the current object and what state it's in and count down the various frames etc.
    /// </summary>
    public class SimpleEffect : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Shared by all instances; each Add pre-increments it, so the first effect gets id 1.
        /// </summary>
        private static int nextid = 0;

        /// <summary>
        /// Holds value-type entries, so a change to an element only persists if it is written back;
        /// Update and Draw do this by building a new list from the modified copies.
        /// </summary>
        private List<SimpleEffects> Effects;
        internal AnimatedTexture tBigExplosion;
        internal AnimatedTexture tDestroyExplosion;
        internal AnimatedTexture tBallSmudge;
        internal AnimatedTexture tDisable;

        public enum EffectTypes
        {
            ShortBlip,
            AnimatedExplosionWDebris,
            AnimatedMiniExplosion,
            ApproachingFromDistance
        }

        /// <summary>
        /// Per-effect state. TimeToLive counts down in milliseconds, and the entry is dropped once
        /// it is no longer above zero. currFrametime is the game time in milliseconds when
        /// currFrame last changed.
        /// </summary>
        private struct SimpleEffects 
        {
            internal int EffectId;
            internal EffectTypes EffectType;
            internal AnimatedTexture tToRender;

            internal float TimeToLive;
            internal float TimeAlive;

            internal bool IsAnimated;

            internal float TimeToFadeIn;
            internal float TimeToFadeOut;
            internal float fadeValue;

            internal Vector3 Position;
            internal float Scale;
            internal Color color;
            internal int alphamax;
            internal int FrameInterleave;
            internal int currFrame;
            internal int currFrametime;
            internal bool loops;
        }

        public SimpleEffect(BaseGame game): base(game)
        {
            Initialize();
        }
        public override void Initialize()
        {
            base.Initialize();
            ReInit();
        }
        /// <summary>
        /// Replaces the effect list, so any running effects vanish, and creates new instances of
        /// the four named textures that Add reuses.
        /// </summary>
        public void ReInit()
        {
            Effects = new List<SimpleEffects>();
            tBigExplosion = new AnimatedTexture("BigExplosion");
            tDestroyExplosion = new AnimatedTexture("destroy");
            tBallSmudge = new AnimatedTexture("ballsmudge");
            tDisable = new AnimatedTexture("disable");
        }

        public void Add(EffectTypes vEffectType, string vTexturename, Vector3 vPos, float vScale, Color vColor, int vAlphaMax,Color partColor)
        {
            SimpleEffects Effect=new SimpleEffects();
            Effect.EffectId = ++nextid;
            Effect.EffectType = vEffectType;
            // The four known names map to the shared textures made in ReInit; any other name loads
            // a new AnimatedTexture for this effect alone.
            switch(vTexturename)
            {
                case "BigExplosion":Effect.tToRender=tBigExplosion;break;
                case "destroy":Effect.tToRender = tDestroyExplosion; break;
                case "ballsmudge": Effect.tToRender = tBallSmudge; break;
                case "disable": Effect.tToRender = tDisable; break;
                default:Effect.tToRender=new AnimatedTexture(vTexturename);break;
            }

            Effect.TimeAlive = 0;

            Effect.IsAnimated = false;
            Effect.TimeToFadeIn = 0;
            // Fade-out starts once less than 800 ms of life remain; with TimeToFadeIn at 0 there
            // is no fade-in.
            Effect.TimeToFadeOut = 800;
            Effect.fadeValue = 0;

            Effect.Position = vPos;
            Effect.Scale = vScale;
            Effect.color = vColor;
            Effect.alphamax = vAlphaMax;
            Effect.currFrame = 0;
            Effect.currFrametime = (int)BaseGame.TotalTimeMs;
            Effect.loops = false;
            // ShortBlip loops its animation, stepping every millisecond, for one second. The two
            // explosion types step a frame every 144 ms and end when the animation runs out or
            // 2000 ms pass. ApproachingFromDistance steps once a second, so it shows at most three
            // frames. The mini and approaching types use half the given scale.
            switch (Effect.EffectType)
            {
                case EffectTypes.ShortBlip:Effect.TimeToLive = 1000;Effect.FrameInterleave = 1;Effect.loops = true;break;
                case EffectTypes.AnimatedExplosionWDebris:
                    Effect.TimeToLive = 2000;Effect.FrameInterleave = 144;
                    // Only the debris explosion spawns particles, passing partColor as their
                    // colour.
                    Program.myGame.ParticleManager.AddParticle(Particle.ParticleTypes.BlockDebris,
                        "blockparticle",Effect.Position,0.5f,partColor,255);break;
                case EffectTypes.AnimatedMiniExplosion:Effect.TimeToLive = 2000;Effect.FrameInterleave = 144;Effect.Scale = vScale*0.5f;
                    break;
                case EffectTypes.ApproachingFromDistance: Effect.TimeToLive = 2000; Effect.FrameInterleave = 1000; Effect.Scale = vScale * 0.5f;
                    break;
            }
            // Each listed type gets a positive lifetime; an enum value outside the switch leaves
            // TimeToLive at 0, and the effect is never stored.
            if (Effect.TimeToLive > 0)
                Effects.Add(Effect);

        }

        public override void Update(GameTime gameTime)
        {
            List<SimpleEffects> tmpEffect = new List<SimpleEffects>();
            base.Update(gameTime);
            // While the game is hidden, paused, or showing a menu that isn't the demo, even
            // expired effects stay in the list.
            if (Program.myGame.ShowingExitAds == true)
                return;

            if (Program.myGame.IsActive == false)
                return;
            if (Program.myGame.Pause == true)
                return;

            if (Program.myGame.MenuManager.ShowMenu == true && !Program.myGame.MenuManager.RunningDemo)
                return;
            for (int i = 0; i < Effects.Count; i++)
            {
                SimpleEffects SFX = Effects[i];
                if (SFX.TimeToLive > 0)
                    tmpEffect.Add(SFX);
            }
            Effects = tmpEffect;
        }
        public override void Draw(GameTime gameTime)
        {
            float finalAlpha;
            Color fadedColor;
            List<SimpleEffects> tmpEffect = new List<SimpleEffects>();
            if (Program.myGame.MenuManager.ShowMenu == true && !Program.myGame.MenuManager.RunningDemo)
                return;
            if (Program.myGame.ShowingExitAds == true)
                return;

            for (int i = 0; i < Effects.Count; i++)
            {
                SimpleEffects SFX = Effects[i];

                finalAlpha = SFX.alphamax;

                // Fade-out example: with alphamax 255 and 400 ms left of the 800 ms window, alpha
                // is 255 * 0.5 = 127 after truncation; with more than 800 ms left, the full
                // alphamax is used.
                if (SFX.TimeToFadeIn > SFX.TimeAlive)
                    finalAlpha = (int)(SFX.alphamax * (SFX.TimeAlive / SFX.TimeToFadeIn));
                else
                    if (SFX.TimeToLive < SFX.TimeToFadeOut)
                        finalAlpha = (int)(SFX.alphamax * (SFX.TimeToLive / SFX.TimeToFadeOut));
                // The alpha is narrowed to a byte, so alphamax has to fit 0..255.
                fadedColor = Helpers.ColorHelper.FromArgb((byte)finalAlpha, SFX.color);

                BlockBUSTER.Graphics.Billboard.Render(SFX.tToRender.GetAnimatedTexture(SFX.currFrame),
                    BlockBUSTER.Graphics.Billboard.BlendMode.NormalAlphaBlending,
                    SFX.Position, SFX.Scale, 0, fadedColor, BlockBUSTER.Graphics.Billboard.BBType.Normal);

                // While paused, the effect is still drawn on its current frame but neither
                // animates nor ages.
                if (Program.myGame.Pause == false)
                {
                    // Frame timing uses absolute game time: with FrameInterleave 144 and the last
                    // step at 1000 ms, the next frame comes at the first Draw at or after 1144 ms.
                    if ((int)(BaseGame.TotalTimeMs-SFX.currFrametime) >= SFX.FrameInterleave)
                    {
                        SFX.currFrame++;
                        SFX.currFrametime = (int)BaseGame.TotalTimeMs;
                        // A non-looping effect ends when its last frame has passed, even if
                        // lifetime remains; the subtraction below then makes TimeToLive negative,
                        // and the entry is dropped.
                        if (SFX.currFrame >= SFX.tToRender.AnimationLength)
                            if (SFX.loops)
                                SFX.currFrame = 0;
                            else
                                SFX.TimeToLive = 0;

                    }
                    // Lifetime shrinks by the elapsed game time of each Draw call, while frame
                    // steps follow BaseGame.TotalTimeMs.
                    SFX.TimeToLive = SFX.TimeToLive - gameTime.ElapsedGameTime.Milliseconds;
                    SFX.TimeAlive += gameTime.ElapsedGameTime.Milliseconds;
                }
                // SFX is a copy, so its new frame and lifetime survive only through this list,
                // which replaces Effects.
                if (SFX.TimeToLive > 0)
                    tmpEffect.Add(SFX);
            }

            Effects = tmpEffect;
            base.Draw(gameTime);
        }
    }
}
