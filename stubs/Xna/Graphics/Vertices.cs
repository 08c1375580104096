// Stand-in for XNA 3.1: VertexBuffer, IndexBuffer, VertexDeclaration, VertexElement and the vertex types.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public class VertexBuffer : GraphicsResource
    {
        readonly byte[] data;
        internal VertexBuffer(byte[] data) { this.data = data; }
        public int SizeInBytes { get { return data.Length; } }

        public void GetData<T>(T[] data) where T : struct
        {
            Span<byte> target = MemoryMarshal.AsBytes(data.AsSpan());
            this.data.AsSpan(0, Math.Min(this.data.Length, target.Length)).CopyTo(target);
        }
    }

    public class IndexBuffer : GraphicsResource
    {
        readonly short[] indices;
        internal IndexBuffer(short[] indices) { this.indices = indices; }
        public int SizeInBytes { get { return indices.Length * 2; } }
    }

    public class VertexDeclaration : GraphicsResource
    {
        readonly VertexElement[] elements;
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { GraphicsDevice = graphicsDevice; this.elements = elements; }
        public VertexElement[] GetVertexElements() { return (VertexElement[])elements.Clone(); }
    }

    [Serializable]
    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
            Stream = stream; Offset = offset; VertexElementFormat = elementFormat; VertexElementMethod = elementMethod; VertexElementUsage = elementUsage; UsageIndex = usageIndex;
        }
        public short Stream { get; set; }
        public short Offset { get; set; }
        public VertexElementFormat VertexElementFormat { get; set; }
        public VertexElementMethod VertexElementMethod { get; set; }
        public VertexElementUsage VertexElementUsage { get; set; }
        public byte UsageIndex { get; set; }
    }

    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;
        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate) { Position = position; Normal = normal; TextureCoordinate = textureCoordinate; }
        public static int SizeInBytes { get { return 32; } }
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
        public Vector3 Position;
        public Vector2 TextureCoordinate;
        public VertexPositionTexture(Vector3 position, Vector2 textureCoordinate) { Position = position; TextureCoordinate = textureCoordinate; }
        public static int SizeInBytes { get { return 20; } }
        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
        };
    }

    [Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;
        public VertexPositionColor(Vector3 position, Color color) { Position = position; Color = color; }
        public static int SizeInBytes { get { return 16; } }
        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
        };
    }
}
