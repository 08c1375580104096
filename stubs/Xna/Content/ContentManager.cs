// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Content.ContentManager. Art (Texture, Texture2D, TextureCube, Model,
// Effect, SpriteFont) needs its placeholder `<name>.xnb` and loads as a blank object named after the asset; data
// assets load from `<name>.xml` (see XmlContent.cs).
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager : IDisposable
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();
        string rootDirectory = "";

        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, "") { }

        /// <summary>
        /// The service provider is ignored and may be null here, unlike XNA, which throws on null
        /// and takes the graphics device service from it.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory
        {
            get { return rootDirectory; }
            set { rootDirectory = value ?? ""; }
        }

        public virtual T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName)) throw new ArgumentNullException("assetName");
            string path = Normalise(assetName);
            if (!Path.IsPathRooted(path))
            {
                string root = Normalise(RootDirectory);
                if (!Path.IsPathRooted(root)) root = Path.Combine(AppContext.BaseDirectory, root);
                path = Path.Combine(root, path);
            }
            path = Path.GetFullPath(path);

            object asset;
            if (loaded.TryGetValue(path, out asset) && asset is T) return (T)asset;

            Type type = typeof(T);
            bool art = type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(TextureCube)
                || type == typeof(Model) || type == typeof(Effect) || type == typeof(SpriteFont);
            string file = path + (art ? ".xnb" : ".xml");
            if (!File.Exists(file))
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            if (art)
            {
                if (type == typeof(Model)) asset = Model.Placeholder(assetName);
                else if (type == typeof(Effect)) asset = new Effect(assetName);
                else if (type == typeof(SpriteFont)) asset = new SpriteFont();
                else if (type == typeof(TextureCube)) asset = new TextureCube(assetName);
                else asset = new Texture2D(assetName);
            }
            else
            {
                try { asset = XmlContent.Load(file, assetName, type); }
                catch (ContentLoadException) { throw; }
                catch (Exception e) { throw new ContentLoadException("Error loading \"" + assetName + "\". " + e.Message, e); }
            }
            loaded[path] = asset;
            return (T)asset;
        }

        static string Normalise(string name)
        {
            return name.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Unload only forgets the cache in this stub; XNA also disposes each loaded asset that is
        /// disposable.
        /// </summary>
        public virtual void Unload() { loaded.Clear(); }

        public void Dispose() { Unload(); }
    }
}
