// Stand-in for the XNA Framework 3.1, written for this game: storage. The one storage device is
// connected (unless a test pulls it); a container is the folder SavedGames/<name> under the
// working directory.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal static readonly StorageDevice TheDevice = new StorageDevice();

        private StorageDevice() { }

        // Test hook, not XNA: true is the console with its memory unit pulled. The device is then
        // disconnected, and the storage device selector, having nothing to offer, closes as the
        // user cancelling it does (with no device).
        public static bool SimulateMemoryUnitPulled { get; set; }

        public bool IsConnected { get { return !SimulateMemoryUnitPulled; } }

        public StorageContainer OpenContainer(string titleName)
        {
            if (titleName == null) throw new ArgumentNullException("titleName");
            return new StorageContainer(this, titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(StorageDevice device, string titleName)
        {
            StorageDevice = device;
            TitleName = titleName;
            Path = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "SavedGames", titleName);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }
        public string TitleName { get; private set; }
        public StorageDevice StorageDevice { get; private set; }
        public bool IsDisposed { get; private set; }


        public void Dispose() { IsDisposed = true; }
    }
}
