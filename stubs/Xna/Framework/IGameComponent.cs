// Stand-in for XNA 3.1: Microsoft.Xna.Framework.IGameComponent, IUpdateable, IDrawable.
namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        bool Visible { get; }
        int DrawOrder { get; }
        void Draw(GameTime gameTime);
    }
}
