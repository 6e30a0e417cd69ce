/*
 * Save device that stores files through SteamWrapper cloud calls instead of storage containers.
 * Save and Load share one buffer allocated at construction: Save lets the caller write into it,
 * then sends SFMAGame.s_singleton.lastCloudSaveSize bytes, and Load reads a file into it and gives
 * the caller a read-only stream. FileExists reads the whole file into a fresh array, while
 * GetFiles lists the local root directory. Exceptions in Save, Load and FileExists are caught and
 * dropped, so a failure shows only as no write, no load callback or false.
 */
using System;
using System.IO;


using EasyStorage;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using DradaRa.PCONLY;

namespace DradaRa
{
    public class SteamSaveDevice : PlayerSaveDevice
    {
        /// <summary>
        /// Scratch buffer sized once to the save size; a file larger than this is never loaded.
        /// </summary>
        private byte[] m_buffer;
        private string m_rootDirectory;
        public string RootDirectory { get { return m_rootDirectory; } }

        /// <summary>
        /// _saveSize fixes the buffer length; with 4096, any save or load is limited to 4096 bytes.
        /// </summary>
        public SteamSaveDevice(PlayerIndex player, int _saveSize, string _rootDirectory) : base(player, _saveSize)
        {
            m_rootDirectory = _rootDirectory;
            m_buffer = new byte[_saveSize];
        }

        protected override void GetStorageDevice(AsyncCallback callback)
        {
            // Shows the storage device selector for this player, with the save size and one
            // directory.
            StorageDevice.BeginShowSelector(Player, m_saveSize, 1, callback, null);
        }

        protected override StorageContainer OpenContainer(string containerName)
        {
            // No container is used; files are reached through the cloud calls by path.
            return null;
        }

        protected override void VerifyIsReady()
        {
        }

        public override void Save(string containerName, string fileName, FileAction saveAction)
        {
            VerifyIsReady();

            // containerName is ignored; the path is RootDirectory joined with fileName.
            string _path = Path.Combine(RootDirectory, fileName);
            try
            {
                // The stream is writable and exposes m_buffer directly, so saveAction writes
                // straight into the shared buffer and cannot grow past its length.
                using (MemoryStream _mem = new MemoryStream(m_buffer, 0, m_buffer.Length, true, true))
                {
                    // Reset before saveAction runs; the byte count written comes from this field,
                    // not from the stream position.
                    SFMAGame.s_singleton.lastCloudSaveSize = 0;

                    if (saveAction != null)
                        saveAction(_mem);

                    unsafe
                    {
                        // Pins m_buffer so its address stays fixed while the native write reads
                        // it.
                        fixed (byte* cbSteam = m_buffer)
                        {
                            IntPtr _pBuffer = (IntPtr)cbSteam;
                            // A negative size skips the write; zero requests a zero-length write.
                            if(SFMAGame.s_singleton.lastCloudSaveSize >= 0)
                                SteamWrapper.ArkCloudFileWrite(_path, _pBuffer, SFMAGame.s_singleton.lastCloudSaveSize);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        public override void Load(string containerName, string fileName, FileAction loadAction)
        {
            VerifyIsReady();

            string _path = Path.Combine(RootDirectory, fileName);
            try
            {
                int _fileSize = SteamWrapper.ArkCloudGetFileSize(_path);
                // Only sizes from 1 up to the buffer length are read; with a 4096-byte buffer, an
                // empty or 5000-byte file is skipped and loadAction never runs.
                if(_fileSize > 0 && _fileSize <= m_buffer.Length)
                {
                    unsafe
                    {
                        fixed (byte* cbSteam = m_buffer)
                        {
                            IntPtr _pBuffer = (IntPtr)cbSteam;
                            // A failed read returns before loadAction is called.
                            if (!SteamWrapper.ArkCloudFileRead(_path, _pBuffer, _fileSize))
                                return;
                        }
                    }

                    // Read-only stream over just the bytes read, so loadAction never sees leftover
                    // bytes from an earlier, longer file.
                    using (MemoryStream _mem = new MemoryStream(m_buffer, 0, _fileSize, false))
                    {
                        loadAction(_mem);
                    }
                }
            }
            catch
            {
        
            }
            
        }

        public override void Delete(string containerName, string fileName)
        {
        }

        public override bool FileExists(string containerName, string fileName)
        {
            // A file exists only if it has a positive size and reads in full, so an empty file
            // counts as absent.
            return CheckReadingFile(fileName);
        }

        private bool CheckReadingFile(string fileName)
        {
            string _path = Path.Combine(RootDirectory, fileName);
            try
            {
                
                    int _fileSize = SteamWrapper.ArkCloudGetFileSize(_path);
                    if (_fileSize > 0)
                    {
                        unsafe
                        {
                            // A separate array of the exact size leaves m_buffer untouched and is
                            // not limited by its length.
                            byte[] _arrayData = new byte[_fileSize];
                            fixed (byte* pcserializedTable = _arrayData)
                            {
                                IntPtr _pArray = (IntPtr)pcserializedTable;
                                if (SteamWrapper.ArkCloudFileRead(_path, _pArray, _fileSize))
                                {
                                    return true;
                                }
                            }
                        }

                    }
            }
            catch
            {
            }

            return false;
        }

        public override string[] GetFiles(string containerName)
        {
            return GetFiles(containerName, null);
        }

        public override string[] GetFiles(string containerName, string pattern)
        {
            VerifyIsReady();

            // Lists files on local disk, creating the root directory first if it is missing;
            // containerName is unused.
            if (!string.IsNullOrEmpty(RootDirectory) && !Directory.Exists(RootDirectory))
            {
                Directory.CreateDirectory(RootDirectory);
            }

            string[] _files = string.IsNullOrEmpty(pattern)
                ? Directory.GetFiles(RootDirectory)
                : Directory.GetFiles(RootDirectory, pattern);

            for (int _i = 0; _i < _files.Length; _i++)
            {
                // Strips the root and one separator: with root "saves", "saves/slot1.dat" becomes
                // "slot1.dat".
                _files[_i] = _files[_i].Substring(RootDirectory.Length + 1);
            }

            return _files;
        }
    }
}
