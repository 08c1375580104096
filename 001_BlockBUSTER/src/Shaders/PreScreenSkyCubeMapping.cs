// Stand-in for the game's sky cube renderer: the cube map is loaded, RenderSky draws nothing.
using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Shaders
{
    /// <summary>
    /// The sky cube drawn behind a level.
    /// </summary>
    public class PreScreenSkyCubeMapping
    {
        TextureCube skyCubeTexture;

        public PreScreenSkyCubeMapping(string skyCubeAssetName)
        {
            skyCubeTexture = BaseGame.Content.Load<TextureCube>(skyCubeAssetName);
        }

        public void RenderSky()
        {
        }
    }
}
