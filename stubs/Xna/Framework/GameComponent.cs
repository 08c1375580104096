// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GameComponent.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        /// <summary>
        /// The game argument is ignored and kept nowhere; XNA stores it in the Game property.
        /// </summary>
        public GameComponent(Game game)
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }
        public int UpdateOrder { get; set; }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }
}
