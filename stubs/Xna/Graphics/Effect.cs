// Stand-in for XNA 3.1: Effect, EffectParameter, EffectTechnique, EffectPass, their collections and BasicEffect.
// Nothing is compiled or rendered: parameters and techniques exist for any name asked, and values are kept.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : GraphicsResource
    {
        internal Effect(string name)
        {
            Name = name;
            Parameters = new EffectParameterCollection();
            Techniques = new EffectTechniqueCollection();
            CurrentTechnique = Techniques["Default"];
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }
        public void Begin(SaveStateMode saveStateMode) { }
        public void End() { }
        public void CommitChanges() { }
    }

    public sealed class EffectParameter
    {
        internal EffectParameter(string name) { Name = name; }
        public string Name { get; private set; }
        internal object Value { get; private set; }

        public void SetValue(bool value) { Value = value; }
        public void SetValue(int value) { Value = value; }
        public void SetValue(float value) { Value = value; }
        public void SetValue(Vector2 value) { Value = value; }
        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }
        public void SetValue(Vector4[] value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Matrix[] value) { Value = value; }
        public void SetValue(Texture value) { Value = value; }
    }

    public sealed class EffectParameterCollection : IEnumerable<EffectParameter>
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();
        internal EffectParameterCollection() { }
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter p;
                if (!parameters.TryGetValue(name, out p)) parameters[name] = p = new EffectParameter(name);
                return p;
            }
        }
        public int Count { get { return parameters.Count; } }
        public IEnumerator<EffectParameter> GetEnumerator() { return parameters.Values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class EffectTechnique
    {
        internal EffectTechnique(string name)
        {
            Name = name;
            Passes = new EffectPassCollection(new EffectPass("P0"));
        }
        public string Name { get; private set; }
        public EffectPassCollection Passes { get; private set; }
    }

    public sealed class EffectTechniqueCollection : IEnumerable<EffectTechnique>
    {
        readonly Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();
        internal EffectTechniqueCollection() { }
        public EffectTechnique this[string name]
        {
            get
            {
                EffectTechnique t;
                if (!techniques.TryGetValue(name, out t)) techniques[name] = t = new EffectTechnique(name);
                return t;
            }
        }
        public int Count { get { return techniques.Count; } }
        public IEnumerator<EffectTechnique> GetEnumerator() { return techniques.Values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class EffectPass
    {
        internal EffectPass(string name) { Name = name; }
        public string Name { get; private set; }
        public void Begin() { }
        public void End() { }
    }

    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        readonly List<EffectPass> passes;
        internal EffectPassCollection(params EffectPass[] passes) { this.passes = new List<EffectPass>(passes); }
        public EffectPass this[int index] { get { return passes[index]; } }
        public int Count { get { return passes.Count; } }
        public IEnumerator<EffectPass> GetEnumerator() { return passes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device, EffectPool effectPool) : base("BasicEffect")
        {
            GraphicsDevice = device;
            World = View = Projection = Matrix.Identity;
            Alpha = 1f;
            DiffuseColor = Vector3.One;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Texture2D Texture { get; set; }
        public bool TextureEnabled { get; set; }
        public float Alpha { get; set; }
        public Vector3 DiffuseColor { get; set; }
        public Vector3 EmissiveColor { get; set; }
        public Vector3 SpecularColor { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public bool LightingEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }
        public bool PreferPerPixelLighting { get; set; }
        public void EnableDefaultLighting() { LightingEnabled = true; }
    }

    public sealed class EffectPool : IDisposable
    {
        public void Dispose() { }
    }
}
