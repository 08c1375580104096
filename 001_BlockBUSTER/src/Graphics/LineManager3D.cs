// Stand-in for the game's 3D line renderer: lines are accepted and dropped, Render draws nothing.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Graphics
{
    /// <summary>
    /// Draws the 3D lines of a frame (BaseGame.DrawLine); draws nothing here.
    /// </summary>
    public class LineManager3D
    {
        public void AddLine(Vector3 startPoint, Vector3 endPoint, Color color)
        {
        }

        public void Render()
        {
        }
    }
}
