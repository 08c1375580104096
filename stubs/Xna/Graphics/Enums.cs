// Stand-in for XNA 3.1: the Microsoft.Xna.Framework.Graphics enumerations the project uses.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum PrimitiveType { PointList = 1, LineList = 2, LineStrip = 3, TriangleList = 4, TriangleStrip = 5, TriangleFan = 6 }
    public enum SpriteBlendMode { None = 0, AlphaBlend = 1, Additive = 2 }
    public enum SpriteSortMode { Deferred = 0, Immediate = 1, Texture = 2, BackToFront = 3, FrontToBack = 4 }
    public enum SaveStateMode { None = 0, SaveState = 1 }
    [Flags] public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 256 }
    public enum Blend
    {
        Zero = 1, One = 2, SourceColor = 3, InverseSourceColor = 4, SourceAlpha = 5, InverseSourceAlpha = 6,
        DestinationAlpha = 7, InverseDestinationAlpha = 8, DestinationColor = 9, InverseDestinationColor = 10,
        SourceAlphaSaturation = 11, BothSourceAlpha = 12, BothInverseSourceAlpha = 13, BlendFactor = 14, InverseBlendFactor = 15
    }
    public enum BlendFunction { Add = 1, Subtract = 2, ReverseSubtract = 3, Min = 4, Max = 5 }
    public enum CompareFunction { Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
    public enum CullMode { None = 1, CullClockwiseFace = 2, CullCounterClockwiseFace = 3 }
    public enum FillMode { Point = 1, WireFrame = 2, Solid = 3 }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }
    [Flags] public enum BufferUsage { None = 0, Points = 64, WriteOnly = 8 }
    public enum VertexElementFormat { Single = 0, Vector2 = 1, Vector3 = 2, Vector4 = 3, Color = 4 }
    public enum VertexElementMethod { Default = 0 }
    public enum VertexElementUsage { Position = 0, BlendWeight = 1, BlendIndices = 2, Normal = 3, PointSize = 4, TextureCoordinate = 5, Tangent = 6, Binormal = 7, Color = 10 }
}
