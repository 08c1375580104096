using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BlockBUSTER.Graphics
{
    /// <summary>
    /// An XNA model loaded through BaseGame.Content, drawn with its BasicEffects.
    /// </summary>
    public class Model
    {
        Microsoft.Xna.Framework.Graphics.Model xnaModel;
        Matrix[] boneTransforms;

        public Model(string assetName)
        {
            xnaModel = BaseGame.Content.Load<Microsoft.Xna.Framework.Graphics.Model>(assetName);
            boneTransforms = new Matrix[xnaModel.Bones.Count];
            xnaModel.CopyAbsoluteBoneTransformsTo(boneTransforms);
        }

        public Microsoft.Xna.Framework.Graphics.Model XnaModel
        {
            get { return xnaModel; }
        }

        public void Render(Matrix renderMatrix)
        {
            Render(renderMatrix, 1.0f);
        }

        public void Render(Matrix renderMatrix, float alpha)
        {
            foreach (ModelMesh mesh in xnaModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = boneTransforms[mesh.ParentBone.Index] * renderMatrix;
                    effect.View = BaseGame.ViewMatrix;
                    effect.Projection = BaseGame.ProjectionMatrix;
                    effect.Alpha = alpha;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// Shadow mapping is a stand-in here (see ShaderEffect): casting a shadow draws nothing.
        /// </summary>
        public void GenerateShadow(Matrix renderMatrix)
        {
        }

        /// <summary>
        /// Shadow mapping is a stand-in here (see ShaderEffect): receiving a shadow draws nothing.
        /// </summary>
        public void UseShadow(Matrix renderMatrix)
        {
        }
    }
}
