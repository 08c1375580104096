// Stand-in for XNA 3.1: GraphicsResource, Texture, Texture2D, TextureCube. Blank: no pixels, only the asset name.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        public string Name { get; set; }
        public virtual void Dispose() { }
    }

    public abstract class Texture : GraphicsResource
    {
    }

    // A placeholder texture has no pixels.
    public class Texture2D : Texture
    {
        internal Texture2D(string name) { Name = name; }
    }

    public class TextureCube : Texture
    {
        internal TextureCube(string name) { Name = name; }
    }
}
