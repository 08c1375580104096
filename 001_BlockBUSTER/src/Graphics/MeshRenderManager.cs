// Stand-in for the game's mesh render manager: nothing is queued to it here, so Render draws
// nothing. Models draw themselves through Model.Render.

namespace BlockBUSTER.Graphics
{
    /// <summary>
    /// Renders meshes collected for the frame; draws nothing here.
    /// </summary>
    public class MeshRenderManager
    {
        public void Render()
        {
        }
    }
}
