using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Graphics
{
    /// <summary>
    /// A sequence of textures named name0000, name0001, ... loaded as far as they exist.
    /// </summary>
    public class AnimatedTexture
    {
        List<Texture2D> frames = new List<Texture2D>();

        public AnimatedTexture(string assetName)
        {
            // The first frame must exist; the rest are loaded until one is missing.
            frames.Add(BaseGame.Content.Load<Texture2D>(assetName + "0000"));
            try
            {
                for (int i = 1; ; i++)
                    frames.Add(BaseGame.Content.Load<Texture2D>(assetName + i.ToString("0000")));
            }
            catch (ContentLoadException)
            {
            }
        }

        /// <summary>
        /// Number of frames.
        /// </summary>
        public int AnimationLength
        {
            get { return frames.Count; }
        }

        /// <summary>
        /// Returns the frame, wrapping the index around the frame count.
        /// </summary>
        public Texture2D GetAnimatedTexture(int frame)
        {
            int n = frames.Count;
            return frames[((frame % n) + n) % n];
        }
    }
}
