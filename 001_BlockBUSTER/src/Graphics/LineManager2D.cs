// Stand-in for the game's 2D line renderer: nothing uses 2D lines, and Render draws nothing.

namespace BlockBUSTER.Graphics
{
    /// <summary>
    /// Draws the 2D lines of a frame; draws nothing here.
    /// </summary>
    public class LineManager2D
    {
        public void Render()
        {
        }
    }
}
