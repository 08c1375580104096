// Stand-in for XNA 3.1: Microsoft.Xna.Framework.DrawableGameComponent. Initialize calls LoadContent once.
namespace Microsoft.Xna.Framework
{
    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool contentLoaded;

        public DrawableGameComponent(Game game) : base(game)
        {
            Visible = true;
        }

        public bool Visible { get; set; }
        public int DrawOrder { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            // LoadContent runs only on the first Initialize here; XNA also runs it when a graphics
            // device is created.
            if (!contentLoaded)
            {
                contentLoaded = true;
                LoadContent();
            }
        }

        public virtual void Draw(GameTime gameTime) { }
        protected virtual void LoadContent() { }
    }
}
