// Stand-in for Microsoft.Xna.Framework.Storage (XNA 4 on the Xbox 360): the console's storage
// device. MonoGame 3.8.3 has no such namespace and no registry serves one. Only the members the
// game calls are here. The selector picks the one device at once; each container is a real
// folder under the user's local application data (XDG_DATA_HOME on Linux, which a test may point
// at a folder of its own), in AstroSmash/<container name>.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        public static event EventHandler<EventArgs> DeviceChanged;

        public bool IsConnected
        {
            get { return true; }
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            Task<StorageDevice> result = Task.FromResult(new StorageDevice());
            callback?.Invoke(result);
            return result;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.Create), "AstroSmash", displayName);
            Task<StorageContainer> result = Task.FromResult(new StorageContainer(Directory.CreateDirectory(folder).FullName));
            callback?.Invoke(result);
            return result;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool IsDisposed { get; private set; }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
