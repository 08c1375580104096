using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Graphics
{
    /// <summary>
    /// Textured quads in the 3D scene. Render queues a billboard; RenderBillboards draws the
    /// queued billboards of one type, each once, and ResetBillboards drops what is left at the
    /// end of the frame. Colours are accepted but not applied: no effect tints the quads here.
    /// </summary>
    public static class Billboard
    {
        public enum BlendMode
        {
            NormalAlphaBlending,
            AdditiveEffect
        }

        /// <summary>
        /// Arena billboards (walls, shadows) are drawn before the models, Normal ones after.
        /// </summary>
        public enum BBType
        {
            Arena,
            Normal
        }

        struct BillboardToRender
        {
            public Texture2D texture;
            public BlendMode blendMode;
            public VertexPositionTexture[] vertices;
            public BBType type;
        }

        static List<BillboardToRender> billboards = new List<BillboardToRender>();

        /// <summary>
        /// A width x height quad in the XY plane of the given matrix, centred on its translation.
        /// The flag is kept by the callers' convention; the quad is drawn the same either way.
        /// </summary>
        public static void Render(Texture2D texture, BlendMode blendMode, Matrix matrix,
            float width, float height, Color color, bool flag, BBType type)
        {
            Add(texture, blendMode, matrix, width / 2, height / 2, 0, color, type);
        }

        /// <summary>
        /// A size x size quad at position facing the camera, turned by rotation (radians).
        /// </summary>
        public static void Render(Texture2D texture, BlendMode blendMode, Vector3 position,
            float size, float rotation, Color color, BBType type)
        {
            Render(texture, blendMode, position, size, rotation, color, type, 1, 1);
        }

        /// <summary>
        /// As above, with the width scaled by scaleX and the height by scaleY.
        /// </summary>
        public static void Render(Texture2D texture, BlendMode blendMode, Vector3 position,
            float size, float rotation, Color color, BBType type, float scaleX, float scaleY)
        {
            Matrix matrix = BaseGame.InverseViewMatrix;
            matrix.Translation = position;
            Add(texture, blendMode, matrix, size * scaleX / 2, size * scaleY / 2, rotation, color, type);
        }

        static void Add(Texture2D texture, BlendMode blendMode, Matrix matrix,
            float halfWidth, float halfHeight, float rotation, Color color, BBType type)
        {
            float c = (float)Math.Cos(rotation), s = (float)Math.Sin(rotation);
            Vector3[] corners = new Vector3[4];
            float[] xs = { -halfWidth, halfWidth, -halfWidth, halfWidth };
            float[] ys = { halfHeight, halfHeight, -halfHeight, -halfHeight };
            for (int i = 0; i < 4; i++)
                corners[i] = Vector3.Transform(new Vector3(xs[i] * c - ys[i] * s, xs[i] * s + ys[i] * c, 0), matrix);

            BillboardToRender bb;
            bb.texture = texture;
            bb.blendMode = blendMode;
            bb.type = type;
            bb.vertices = new VertexPositionTexture[]
            {
                new VertexPositionTexture(corners[0], new Vector2(0, 0)),
                new VertexPositionTexture(corners[1], new Vector2(1, 0)),
                new VertexPositionTexture(corners[2], new Vector2(0, 1)),
                new VertexPositionTexture(corners[1], new Vector2(1, 0)),
                new VertexPositionTexture(corners[3], new Vector2(1, 1)),
                new VertexPositionTexture(corners[2], new Vector2(0, 1)),
            };
            billboards.Add(bb);
        }

        /// <summary>
        /// Draws the queued billboards of the given type and takes them off the queue. The flag
        /// is accepted; the stand-in draws alike either way.
        /// </summary>
        public static void RenderBillboards(BBType type, bool flag)
        {
            GraphicsDevice device = BaseGame.Device;
            foreach (BillboardToRender bb in billboards)
            {
                if (bb.type != type)
                    continue;
                device.RenderState.AlphaBlendEnable = true;
                device.RenderState.SourceBlend = Blend.SourceAlpha;
                device.RenderState.DestinationBlend = bb.blendMode == BlendMode.AdditiveEffect
                    ? Blend.One : Blend.InverseSourceAlpha;
                device.Textures[0] = bb.texture;
                device.DrawUserPrimitives(PrimitiveType.TriangleList, bb.vertices, 0, 2);
            }
            device.RenderState.AlphaBlendEnable = false;
            billboards.RemoveAll(delegate(BillboardToRender bb) { return bb.type == type; });
        }

        /// <summary>
        /// Shadow mapping is a stand-in here (see ShaderEffect): billboards receive no shadows.
        /// </summary>
        public static void UseShadow(bool useShadow)
        {
        }

        /// <summary>
        /// Drops every billboard still queued.
        /// </summary>
        public static void ResetBillboards()
        {
            billboards.Clear();
        }
    }
}
