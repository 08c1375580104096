// Stand-in for XNA 3.1: GraphicsResource, Texture, Texture2D, TextureCube. Blank: no pixels, only the asset name.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public GraphicsDevice GraphicsDevice { get; internal set; }
        public bool IsDisposed { get; private set; }
        public virtual void Dispose() { IsDisposed = true; }
    }

    public abstract class Texture : GraphicsResource
    {
    }

    // A placeholder texture has no pixels; it reports 256x256.
    public class Texture2D : Texture
    {
        internal Texture2D(string name) { Name = name; Width = 256; Height = 256; }
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height) { GraphicsDevice = graphicsDevice; Width = width; Height = height; }
        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class TextureCube : Texture
    {
        internal TextureCube(string name) { Name = name; Size = 256; }
        public int Size { get; private set; }
    }
}
