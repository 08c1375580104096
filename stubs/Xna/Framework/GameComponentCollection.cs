// Stand-in for XNA 3.1: Microsoft.Xna.Framework.GameComponentCollection and GameComponentCollectionEventArgs.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public class GameComponentCollectionEventArgs : EventArgs
    {
        public GameComponentCollectionEventArgs(IGameComponent gameComponent) { GameComponent = gameComponent; }
        public IGameComponent GameComponent { get; private set; }
    }

    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        public event EventHandler<GameComponentCollectionEventArgs> ComponentAdded;
        public event EventHandler<GameComponentCollectionEventArgs> ComponentRemoved;

        protected override void InsertItem(int index, IGameComponent item)
        {
            if (IndexOf(item) != -1) throw new ArgumentException("Cannot add the same game component multiple times.");
            base.InsertItem(index, item);
            if (item != null && ComponentAdded != null) ComponentAdded(this, new GameComponentCollectionEventArgs(item));
        }

        protected override void RemoveItem(int index)
        {
            IGameComponent item = this[index];
            base.RemoveItem(index);
            if (item != null && ComponentRemoved != null) ComponentRemoved(this, new GameComponentCollectionEventArgs(item));
        }

        protected override void ClearItems()
        {
            while (Count > 0) RemoveItem(Count - 1);
        }

        protected override void SetItem(int index, IGameComponent item)
        {
            throw new NotSupportedException();
        }
    }
}
