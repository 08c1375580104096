// Stand-in for XNA 3.1: Model, ModelMesh, ModelMeshPart, ModelBone and their collections. A placeholder model is one
// mesh named after the asset: a unit cube (-1..1, 24 VertexPositionNormalTexture vertices, stride 32, 12 triangles)
// whose Tag is its BoundingBox. ModelMesh.Draw notes `model <name>` on the screen (counted per frame).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        internal Model() { }

        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }
        public object Tag { get; set; }

        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
            {
                ModelBone bone = Bones[i];
                destinationBoneTransforms[i] = bone.Parent == null ? bone.Transform : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }

        internal static Model Placeholder(string name)
        {
            MemoryStream vertices = new MemoryStream();
            BinaryWriter w = new BinaryWriter(vertices);
            Vector3[] normals = { Vector3.UnitX, -Vector3.UnitX, Vector3.UnitY, -Vector3.UnitY, Vector3.UnitZ, -Vector3.UnitZ };
            foreach (Vector3 n in normals)
            {
                // For n = UnitX, u = (0,0,1) and v = n × u = (0,-1,0), so the first corner n - u -
                // v is (1,1,-1), and every corner lies on the -1..1 cube.
                Vector3 u = new Vector3(n.Y, n.Z, n.X), v = Vector3.Cross(n, u);
                Vector3[] corners = { n - u - v, n + u - v, n + u + v, n - u + v };
                Vector2[] uv = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };
                // Each vertex is 8 floats, 32 bytes, matching VertexStride; 6 faces of 4 vertices
                // give the 24 vertices and 768 bytes.
                for (int i = 0; i < 4; i++)
                {
                    w.Write(corners[i].X); w.Write(corners[i].Y); w.Write(corners[i].Z);
                    w.Write(n.X); w.Write(n.Y); w.Write(n.Z);
                    w.Write(uv[i].X); w.Write(uv[i].Y);
                }
            }
            w.Flush();

            BasicEffect effect = new BasicEffect(null, null);
            ModelMeshPart part = new ModelMeshPart
            {
                NumVertices = 24, PrimitiveCount = 12, VertexStride = 32,
                VertexDeclaration = new VertexDeclaration(null, VertexPositionNormalTexture.VertexElements),
            };
            ModelBone root = new ModelBone { Index = 0, Transform = Matrix.Identity };
            ModelMesh mesh = new ModelMesh
            {
                Name = name, ParentBone = root,
                MeshParts = new ModelMeshPartCollection(new[] { part }),
                Effects = new ModelEffectCollection(new Effect[] { effect }),
                VertexBuffer = new VertexBuffer(vertices.ToArray()),
                IndexBuffer = new IndexBuffer(),
            };
            root.Children = new ModelBoneCollection(new ModelBone[0]);
            return new Model
            {
                Bones = new ModelBoneCollection(new[] { root }),
                Meshes = new ModelMeshCollection(new[] { mesh }),
                Tag = new BoundingBox(new Vector3(-1, -1, -1), new Vector3(1, 1, 1)),
            };
        }
    }

    public sealed class ModelMesh
    {
        internal ModelMesh() { }
        public string Name { get; internal set; }
        public ModelBone ParentBone { get; internal set; }
        public ModelMeshPartCollection MeshParts { get; internal set; }
        public ModelEffectCollection Effects { get; internal set; }
        public VertexBuffer VertexBuffer { get; internal set; }
        public IndexBuffer IndexBuffer { get; internal set; }

        /// <summary>
        /// Nothing is rendered here, unlike XNA, which draws every part with its effects; only a
        /// counted model line is noted for the frame.
        /// </summary>
        public void Draw() { GraphicsDevice.NoteCounted("model " + Name); }
    }

    public sealed class ModelMeshPart
    {
        internal ModelMeshPart() { }
        public int BaseVertex { get; internal set; }
        public int NumVertices { get; internal set; }
        public int PrimitiveCount { get; internal set; }
        public int StartIndex { get; internal set; }
        public int StreamOffset { get; internal set; }
        public int VertexStride { get; internal set; }
        public VertexDeclaration VertexDeclaration { get; internal set; }
    }

    public sealed class ModelBone
    {
        internal ModelBone() { }
        public int Index { get; internal set; }
        public ModelBone Parent { get; internal set; }
        public ModelBoneCollection Children { get; internal set; }
        public Matrix Transform { get; set; }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> list) : base(list) { }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> list) : base(list) { }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> list) : base(list) { }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> list) : base(list) { }
    }
}
