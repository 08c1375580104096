// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GamerServices.GamerServicesComponent. Its update
// raises the pending gamer events (SignedIn), as XNA's gamer services dispatcher does.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            SignedInGamer.RaisePendingEvents();
            base.Update(gameTime);
        }
    }
}
