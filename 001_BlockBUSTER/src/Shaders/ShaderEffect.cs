// Stand-in for the game's shader effects: shadow mapping draws nothing here. The models and
// billboards are drawn by the game's own render loops, not by these passes.

namespace BlockBUSTER.Shaders
{
    /// <summary>
    /// Holds the shared shader effects.
    /// </summary>
    public class ShaderEffect
    {
        public static ShadowMapShader shadowMapping = new ShadowMapShader();
    }

    /// <summary>
    /// Shadow mapping passes; each draws nothing here.
    /// </summary>
    public class ShadowMapShader
    {
        public void GenerateShadows(BaseGame.RenderHandler renderObjects)
        {
        }

        public void RenderShadows(BaseGame.RenderHandler renderObjects)
        {
        }

        public void ShowShadows()
        {
        }
    }
}
