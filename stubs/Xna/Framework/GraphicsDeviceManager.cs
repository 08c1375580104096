// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GraphicsDeviceManager. Exposes the game's one GraphicsDevice;
// the back-buffer settings are plain values.
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager
    {
        public const int DefaultBackBufferWidth = 800;
        public const int DefaultBackBufferHeight = 600;
        private readonly Game game;

        public GraphicsDeviceManager(Game game)
        {
            this.game = game;
            PreferredBackBufferWidth = DefaultBackBufferWidth;
            PreferredBackBufferHeight = DefaultBackBufferHeight;
            SynchronizeWithVerticalRetrace = true;
            game.Services.AddService(typeof(GraphicsDeviceManager), this);
        }

        public GraphicsDevice GraphicsDevice { get { return game.GraphicsDevice; } }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool PreferMultiSampling { get; set; }
        public bool IsFullScreen { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }

        public void ApplyChanges() { }
        public void ToggleFullScreen() { IsFullScreen = !IsFullScreen; }
    }
}
