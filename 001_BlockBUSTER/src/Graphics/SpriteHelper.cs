using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Graphics
{
    /// <summary>
    /// Collects screen sprites during a frame and draws them together.
    /// </summary>
    public static class SpriteHelper
    {
        struct SpriteToRender
        {
            public Texture2D texture;
            public Rectangle rect;
            public Color color;
        }

        static List<SpriteToRender> sprites = new List<SpriteToRender>();
        static SpriteBatch spriteBatch;

        public static void AddSprite(Texture2D texture, Rectangle rect, Color color)
        {
            SpriteToRender sprite;
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.color = color;
            sprites.Add(sprite);
        }

        /// <summary>
        /// Draws every queued sprite, in the order queued, and empties the queue. The rectangles
        /// are already in pixels of a width x height screen.
        /// </summary>
        public static void DrawSprites(int width, int height)
        {
            if (sprites.Count == 0)
                return;
            if (spriteBatch == null)
                spriteBatch = new SpriteBatch(BaseGame.Device);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            foreach (SpriteToRender sprite in sprites)
                spriteBatch.Draw(sprite.texture, sprite.rect, sprite.color);
            spriteBatch.End();
            sprites.Clear();
        }
    }
}
