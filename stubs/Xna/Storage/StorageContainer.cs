// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Storage.StorageContainer. A container is a real
// folder; the game reads and writes its files there itself. TitleLocation is the game's output folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        public static string TitleLocation
        {
            get { return System.IO.Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory); }
        }

        public string Path
        {
            get { return path; }
        }

        public void Dispose()
        {
        }
    }
}
