// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GraphicsDeviceManager. The game makes its one GraphicsDevice
// itself; the back-buffer settings are plain values.
namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager
    {
        public const int DefaultBackBufferWidth = 800;
        public const int DefaultBackBufferHeight = 600;

        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = DefaultBackBufferWidth;
            PreferredBackBufferHeight = DefaultBackBufferHeight;
            game.Services.AddService(typeof(GraphicsDeviceManager), this);
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
    }
}
