// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage.StorageContainer, which MonoGame lacks:
// one folder of a StorageDevice, read and written with System.IO. Only the members the code calls.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        private readonly string m_path;

        internal StorageContainer(string _path)
        {
            m_path = _path;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(m_path, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(m_path, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(m_path, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(m_path, file));
        }

        /// <summary>
        /// Files are closed by their streams; the folder holds nothing open.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
