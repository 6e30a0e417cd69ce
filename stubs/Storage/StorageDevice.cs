// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage.StorageDevice, which MonoGame lacks.
// No selector is shown: a device is a per-user folder,
// <LocalApplicationData>/XnaStorage/<program>/<player> ($XDG_DATA_HOME or ~/.local/share on Linux),
// and every Begin call has completed when it returns. Only the members the code calls.
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string m_root;

        private StorageDevice(string _root)
        {
            m_root = _root;
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return BeginShowSelector(player, 0, 0, callback, state);
        }

        /// <summary>
        /// The size and folder count are not checked: the folder takes what is written.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, int sizeInBytes, int directoryCount, AsyncCallback callback, object state)
        {
            string _program = (Assembly.GetEntryAssembly() ?? typeof(StorageDevice).Assembly).GetName().Name;
            string _root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify),
                "XnaStorage", _program, player.ToString());
            return Completed.Run(new StorageDevice(_root), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((Completed)result).m_value;
        }

        /// <summary>
        /// The container is the sub-folder displayName, created here if missing.
        /// </summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string _path = Path.Combine(m_root, displayName);
            Directory.CreateDirectory(_path);
            return Completed.Run(new StorageContainer(_path), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((Completed)result).m_value;
        }

        /// <summary>
        /// An operation already over when it is handed back; its wait handle is set.
        /// </summary>
        private sealed class Completed : IAsyncResult
        {
            public object m_value;
            private readonly object m_state;
            private readonly ManualResetEvent m_done = new ManualResetEvent(true);

            private Completed(object _value, object _state)
            {
                m_value = _value;
                m_state = _state;
            }

            public static IAsyncResult Run(object _value, AsyncCallback callback, object state)
            {
                Completed _result = new Completed(_value, state);
                if (callback != null)
                    callback(_result);
                return _result;
            }

            public object AsyncState { get { return m_state; } }
            public WaitHandle AsyncWaitHandle { get { return m_done; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
