using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Graphics
{
    /// <summary>
    /// Collects text during a frame (WriteText) and draws it with the SpriteFont "GameFont"
    /// (WriteAll).
    /// </summary>
    public class TextureFont
    {
        struct TextToRender
        {
            public int x, y;
            public string text;
            public Color color;
            public float scale;
        }

        static List<TextToRender> texts = new List<TextToRender>();
        SpriteFont spriteFont;
        SpriteBatch spriteBatch;

        public TextureFont()
        {
            spriteFont = BaseGame.Content.Load<SpriteFont>("GameFont");
            spriteBatch = new SpriteBatch(BaseGame.Device);
        }

        /// <summary>
        /// Queues text at pixel position x, y; it is drawn by the next WriteAll.
        /// </summary>
        public static void WriteText(int x, int y, string text, Color color, float scale)
        {
            TextToRender t;
            t.x = x;
            t.y = y;
            t.text = text;
            t.color = color;
            t.scale = scale;
            texts.Add(t);
        }

        /// <summary>
        /// Draws all queued text, in the order written, and empties the queue.
        /// </summary>
        public void WriteAll()
        {
            if (texts.Count == 0)
                return;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            foreach (TextToRender t in texts)
                spriteBatch.DrawString(spriteFont, t.text, new Vector2(t.x, t.y), t.color,
                    0, Vector2.Zero, t.scale, SpriteEffects.None, 0);
            spriteBatch.End();
            texts.Clear();
        }
    }
}
