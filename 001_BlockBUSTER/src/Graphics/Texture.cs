using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Graphics
{
    /// <summary>
    /// A 2D texture loaded through BaseGame.Content. ContentManager caches by name, so building
    /// the same texture every frame is cheap.
    /// </summary>
    public class Texture
    {
        Texture2D xnaTexture;

        public Texture(string assetName)
        {
            xnaTexture = BaseGame.Content.Load<Texture2D>(assetName);
        }

        public Texture2D XnaTexture
        {
            get { return xnaTexture; }
        }

        /// <summary>
        /// Queues the texture to be drawn over the given screen rectangle by
        /// SpriteHelper.DrawSprites.
        /// </summary>
        public void RenderOnScreen(Rectangle rect)
        {
            SpriteHelper.AddSprite(xnaTexture, rect, Color.White);
        }
    }
}
