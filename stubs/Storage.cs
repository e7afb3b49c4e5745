// Stand-in for the Xbox storage device: the containers are folders under SavedGames in the user's
// local application data folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The machine's disk, which is always connected.
    /// </summary>
    public class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        /// <summary>
        /// Opens the container of that name, creating its folder where there is none.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames", titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    /// <summary>
    /// A folder that the game's files are kept in.
    /// </summary>
    public class StorageContainer : IDisposable
    {
        public StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public void Dispose()
        {
        }
    }
}
