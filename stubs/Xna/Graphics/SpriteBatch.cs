// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Graphics.SpriteBatch. Draws nothing; notes each sprite
// (`sprite <name> [x,y,w,h]`) and each string (`text (x,y) <colour> "<text>"`) on the device's current frame.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Draw and DrawString note their line on the device's frame at once and work without Begin,
    /// while XNA throws when Begin was not called first.
    /// </summary>
    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin(SpriteBlendMode blendMode) { }
        public void End() { }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { NoteSprite(texture, destinationRectangle); }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            NoteText(text, position, color);
        }

        static void NoteSprite(Texture2D texture, Rectangle r)
        {
            GraphicsDevice.NoteLine("sprite " + texture.Name + " [" + r.X + "," + r.Y + "," + r.Width + "," + r.Height + "]");
        }

        static void NoteText(string text, Vector2 position, Color color)
        {
            GraphicsDevice.NoteLine("text (" + (int)Math.Round(position.X) + "," + (int)Math.Round(position.Y) + ") " + Color.NameOf(color) + " \"" + text + "\"");
        }
    }
}
