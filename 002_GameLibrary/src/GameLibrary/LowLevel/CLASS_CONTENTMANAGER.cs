using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace GameLibrary.LowLevel
{
    /// <summary>
    /// Content manager that knows sprite archives: loading a BIG_FILE registers each of its
    /// sprites under its cleaned name, so a later Load&lt;CLASS_SPR_LOAD&gt;(name) on this same
    /// manager returns it without touching the disk. Every other name loads from its own XNB.
    /// Loads may nest (a reader may load through its own manager) and may come from several
    /// threads, so no lock is held while an asset is read.
    /// </summary>
    public class CLASS_CONTENTMANAGER : ContentManager
    {
        private static readonly string[] m_cleanExtensions = { ".xnb", ".png", ".tga", ".dds", ".sprinfo" };

        private readonly object m_lock = new object();
        private List<IDisposable> m_disposables = new List<IDisposable>();

        public CLASS_CONTENTMANAGER(IServiceProvider _serviceProvider, string _rootDirectory)
            : base(_serviceProvider, _rootDirectory)
        {
        }

        /// <summary>
        /// One spelling for every asset name: '/' separators, no leading "./" or "Content/", no
        /// image or content extension. Case and a trailing '/' are kept.
        /// </summary>
        public static string GetCleanPath(string _path)
        {
            string path = _path.Replace('\\', '/');
            if (path.StartsWith("./"))
                path = path.Substring(2);
            if (path.StartsWith("Content/", StringComparison.OrdinalIgnoreCase))
                path = path.Substring(8);
            foreach (string ext in m_cleanExtensions)
            {
                if (path.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                    return path.Substring(0, path.Length - ext.Length);
            }
            return path;
        }

        /// <summary>
        /// Returns the asset already loaded or registered under the cleaned name, or reads it. For
        /// a BIG_FILE, the selection list of BigFileContentReader (if any) is applied to this read
        /// only, then reset, and the archive's sprites are registered in this manager.
        /// </summary>
        public override T Load<T>(string _assetName)
        {
            string key = GetCleanPath(_assetName);
            object asset;
            bool bigfile = typeof(T) == typeof(BIG_FILE);

            lock (m_lock)
            {
                if (LoadedAssets.TryGetValue(key, out asset) && asset is T)
                    return (T)asset;

                if (bigfile && BigFileContentReader.m_bigfileSprites != null && BigFileContentReader.m_bigfileSprites.Count > 0)
                {
                    // Sprites this manager already holds are dropped from the selection.
                    BigFileContentReader.CleanFileToLoad(LoadedAssets);
                    BigFileContentReader.m_bigfileSelect = true;
                }
            }

            T result = ReadAsset<T>(_assetName, RecordLoaded);

            lock (m_lock)
            {
                if (bigfile)
                {
                    BigFileContentReader.m_bigfileSelect = false;
                    if (BigFileContentReader.m_bigfileSprites != null)
                        BigFileContentReader.ResetSelectList();

                    BIG_FILE archive = (BIG_FILE)(object)result;
                    for (int i = 0; i < archive.m_names.Count; i++)
                    {
                        LoadedAssets[archive.m_names[i]] = archive.m_sprites[i];
                    }
                }
                LoadedAssets[key] = result;
            }
            return result;
        }

        private void RecordLoaded(IDisposable _disposable)
        {
            lock (m_lock)
            {
                m_disposables.Add(_disposable);
            }
        }

        /// <summary>
        /// Disposes everything read through this manager and forgets every name. Safe to call
        /// again, also after Dispose: a second call finds nothing left.
        /// </summary>
        public override void Unload()
        {
            lock (m_lock)
            {
                for (int i = 0; i < m_disposables.Count; i++)
                {
                    m_disposables[i].Dispose();
                }
                m_disposables.Clear();
                base.Unload();
            }
        }

        /// <summary>
        /// The asset names come from a case-insensitive file system ("QUADNOIR" and "QuadNoir"
        /// are one file). When the exact path is missing, each part of it is looked up again
        /// ignoring case.
        /// </summary>
        protected override Stream OpenStream(string _assetName)
        {
            try
            {
                return base.OpenStream(_assetName);
            }
            catch (ContentLoadException)
            {
                string path = Path.Combine(AppContext.BaseDirectory, RootDirectory, _assetName) + ".xnb";
                string found = Path.GetPathRoot(path);
                foreach (string part in path.Substring(found.Length).Replace('\\', '/').Split('/'))
                {
                    string next = null;
                    if (Directory.Exists(found))
                    {
                        foreach (string entry in Directory.EnumerateFileSystemEntries(found))
                        {
                            if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase))
                            {
                                next = entry;
                                break;
                            }
                        }
                    }
                    if (next == null)
                        throw;
                    found = next;
                }
                return File.OpenRead(found);
            }
        }
    }
}
