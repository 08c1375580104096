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
            // Every effect starts on a technique named Default, which has one pass, whereas XNA
            // starts on the effect's first technique.
            CurrentTechnique = Techniques["Default"];
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        /// <summary>
        /// Begin and End do nothing here; XNA applies the effect's state to the device.
        /// </summary>
        public void Begin() { }
        public void End() { }
    }

    public sealed class EffectParameter
    {
        internal EffectParameter() { }
        internal object Value { get; private set; }

        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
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
                // An unknown name creates and keeps a new parameter, where XNA returns null.
                if (!parameters.TryGetValue(name, out p)) parameters[name] = p = new EffectParameter();
                return p;
            }
        }
        public IEnumerator<EffectParameter> GetEnumerator() { return parameters.Values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class EffectTechnique
    {
        internal EffectTechnique()
        {
            Passes = new EffectPassCollection(new EffectPass());
        }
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
                // An unknown name creates and keeps a new one-pass technique, where XNA returns
                // null.
                if (!techniques.TryGetValue(name, out t)) techniques[name] = t = new EffectTechnique();
                return t;
            }
        }
        public IEnumerator<EffectTechnique> GetEnumerator() { return techniques.Values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class EffectPass
    {
        internal EffectPass() { }
        public void Begin() { }
        public void End() { }
    }

    public sealed class EffectPassCollection : IEnumerable<EffectPass>
    {
        readonly List<EffectPass> passes;
        internal EffectPassCollection(params EffectPass[] passes) { this.passes = new List<EffectPass>(passes); }
        public IEnumerator<EffectPass> GetEnumerator() { return passes.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class BasicEffect : Effect
    {
        /// <summary>
        /// The device and pool arguments are ignored here.
        /// </summary>
        public BasicEffect(GraphicsDevice device, EffectPool effectPool) : base("BasicEffect")
        {
            World = View = Projection = Matrix.Identity;
            Alpha = 1f;
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public float Alpha { get; set; }
    }

    public sealed class EffectPool : IDisposable
    {
        public void Dispose() { }
    }
}
