// Stand-in for XNA 3.1: VertexBuffer, IndexBuffer, VertexDeclaration, VertexElement and the vertex types.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexBuffer : GraphicsResource
    {
        readonly byte[] data;
        internal VertexBuffer(byte[] data) { this.data = data; }

        public void GetData<T>(T[] data) where T : struct
        {
            Span<byte> target = MemoryMarshal.AsBytes(data.AsSpan());
            this.data.AsSpan(0, Math.Min(this.data.Length, target.Length)).CopyTo(target);
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        internal IndexBuffer() { }
    }

    public class VertexDeclaration : GraphicsResource
    {
        /// <summary>
        /// Ignores both arguments and builds nothing, unlike XNA, which creates a declaration on
        /// the device from the elements.
        /// </summary>
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }
    }

    [Serializable]
    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
        }
    }

    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VertexPositionNormalTexture
    {
        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
    }

    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VertexPositionTexture
    {
        /// <summary>
        /// Drops both arguments, unlike XNA, where they set Position and TextureCoordinate.
        /// </summary>
        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate) { }
    }
}
