using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Helpers
{
    static class ColorHelper
    {
        /// <summary>
        /// The same colour with its alpha replaced.
        /// </summary>
        public static Color FromArgb(byte alpha, Color color)
        {
            return new Color(color.R, color.G, color.B, alpha);
        }
    }
}
