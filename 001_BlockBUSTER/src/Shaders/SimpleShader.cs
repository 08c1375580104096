/*
 * Draws a model with the "SimpleShader" effect's SpecularPerPixel technique using a fixed 0.05
 * scale and fixed ambient, diffuse and specular colours. The constructor loads the effect through
 * BaseGame.Content and builds a position-normal-texture vertex declaration, so BaseGame's content
 * manager and device must exist first. RenderModel sets every effect parameter before
 * effect.Begin, then for each pass binds each mesh part's vertex and index buffers and issues an
 * indexed triangle-list draw.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BlockBUSTER.Helpers;
using BlockBUSTER.Graphics;
using BlockBUSTER.Game;

namespace BlockBUSTER.Shaders
{
    class SimpleShader
    {
        Effect effect;
        VertexDeclaration vertexDeclaration;
        public SimpleShader()
        {
            effect = BaseGame.Content.Load<Effect>(Path.Combine(Directories.ContentDirectory, "SimpleShader"));
            vertexDeclaration = new VertexDeclaration(BaseGame.Device, VertexPositionNormalTexture.VertexElements);
        }

        public void RenderModel(Microsoft.Xna.Framework.Graphics.Model someModel, Graphics.Texture texture)
        {
            // Overwrites the shared BaseGame.WorldMatrix, so later code reading it also sees this
            // 0.05 scale; a vertex at 20 units ends up at 1.
            BaseGame.WorldMatrix = Matrix.CreateScale(0.05f, 0.05f, 0.05f);
            effect.Parameters["worldViewProj"].SetValue(BaseGame.WorldMatrix * BaseGame.ViewMatrix * BaseGame.ProjectionMatrix);
            effect.Parameters["world"].SetValue(BaseGame.WorldMatrix);
            effect.Parameters["viewInverse"].SetValue(BaseGame.InverseViewMatrix);
            effect.Parameters["lightDir"].SetValue(BaseGame.LightDirection);
            effect.Parameters["diffuseTexture"].SetValue(texture.XnaTexture);
            effect.Parameters["ambientColor"].SetValue(Microsoft.Xna.Framework.Graphics.Color.Blue.ToVector4());
            effect.Parameters["diffuseColor"].SetValue(Microsoft.Xna.Framework.Graphics.Color.Orange.ToVector4());
            effect.Parameters["specularColor"].SetValue(Microsoft.Xna.Framework.Graphics.Color.Orchid.ToVector4());
            // The model's vertices must match the position, normal, texture layout, or the stream
            // is read with the wrong stride.
            BaseGame.Device.VertexDeclaration = vertexDeclaration;
            effect.CurrentTechnique = effect.Techniques["SpecularPerPixel"];
            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                foreach (ModelMesh mesh in someModel.Meshes)
                {
                    foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    {
                        BaseGame.Device.Vertices[0].SetSource(mesh.VertexBuffer, meshPart.StreamOffset, meshPart.VertexStride);
                        BaseGame.Device.Indices = mesh.IndexBuffer;
                        // Base vertex, minimum index 0, vertex count, start index and triangle
                        // count all come from the mesh part, so each part draws only its own slice
                        // of the shared buffers.
                        BaseGame.Device.DrawIndexedPrimitives(PrimitiveType.TriangleList,meshPart.BaseVertex, 0, meshPart.NumVertices,meshPart.StartIndex, meshPart.PrimitiveCount);
                    }
                }
                pass.End();
            }
            effect.End();
        }
    }
}
