// Stand-in for XNA 3.1: Microsoft.Xna.Framework.Storage.StorageDevice. The one device, always
// connected; its containers are real folders under the storage root (see StorageContainer).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal static readonly StorageDevice TheDevice = new StorageDevice();

        StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>Opens (creating it if needed) the folder &lt;root&gt;/&lt;titleName&gt;, root being the
        /// environment variable XNA_STORAGE_ROOT read now, else ~/.blockbuster-storage.</summary>
        public StorageContainer OpenContainer(string titleName)
        {
            if (string.IsNullOrEmpty(titleName)) throw new ArgumentNullException("titleName");
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".blockbuster-storage");
            string path = Path.GetFullPath(Path.Combine(root, titleName)); // XNA container paths are always full paths
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }
}
