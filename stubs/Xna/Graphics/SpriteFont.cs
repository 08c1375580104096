// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Graphics.SpriteFont. A blank placeholder font; the screen
// recorder notes the text drawn with it.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        internal SpriteFont() { }
    }
}
