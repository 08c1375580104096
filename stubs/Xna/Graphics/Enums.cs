// Stand-in for XNA 3.1: the Microsoft.Xna.Framework.Graphics enumerations the project uses.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Each enum keeps only a few members, fewer than XNA's.
    /// </summary>
    public enum PrimitiveType { TriangleList = 4 }
    public enum SpriteBlendMode { AlphaBlend = 1 }
    [Flags] public enum SpriteEffects { None = 0 }
    public enum Blend
    {
        Zero = 1, One = 2, SourceAlpha = 5, InverseSourceAlpha = 6
    }
    public enum VertexElementFormat { Vector2 = 1, Vector3 = 2 }
    public enum VertexElementMethod { Default = 0 }
    public enum VertexElementUsage { Position = 0, Normal = 3, TextureCoordinate = 5 }
}
