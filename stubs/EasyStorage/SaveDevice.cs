// Stand-in for the EasyStorage library's SaveDevice, in the shape this code base uses (written
// from its callers): a game component that owns a StorageDevice chosen through GetStorageDevice,
// with the file operations left to a subclass and SaveAsync running Save on another thread.
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace EasyStorage
{
    public abstract class SaveDevice : GameComponent
    {
        private StorageDevice m_device;
        private int m_busyCount;
        private bool m_promptAgain;

        /// <summary>
        /// Raised when the selector yields no device; Response says what happens next.
        /// </summary>
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        /// <summary>
        /// Declared for the callers' handlers; a folder device is never lost, so never raised.
        /// </summary>
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        /// <summary>
        /// Raised on the saving thread once a SaveAsync is over.
        /// </summary>
        public event SaveCompletedEventHandler SaveCompleted;
        /// <summary>
        /// Declared for the callers' handlers; loads run synchronously, so never raised.
        /// </summary>
        public event LoadCompletedEventHandler LoadCompleted;

        /// <summary>
        /// The device is not tied to a Game: it is added to Game.Components by its owner.
        /// </summary>
        protected SaveDevice() : base(null)
        {
        }

        public bool IsReady { get { return m_device != null; } }

        public bool IsBusy { get { return Volatile.Read(ref m_busyCount) > 0; } }

        /// <summary>
        /// Asks GetStorageDevice for a device; it is ready once the callback has it.
        /// </summary>
        public void PromptForDevice()
        {
            GetStorageDevice(DeviceSelected);
        }

        private void DeviceSelected(IAsyncResult result)
        {
            StorageDevice _device = StorageDevice.EndShowSelector(result);
            if (_device != null)
            {
                m_device = _device;
                return;
            }
            SaveDeviceEventArgs _args = new SaveDeviceEventArgs();
            if (DeviceSelectorCanceled != null)
                DeviceSelectorCanceled(this, _args);
            if (_args.Response == SaveDeviceEventResponse.Prompt)
                m_promptAgain = true;
        }

        /// <summary>
        /// A selector asked again after a cancel is shown on the next update.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (m_promptAgain)
            {
                m_promptAgain = false;
                PromptForDevice();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Runs Save on a foreground thread, so a save started just before the game exits is
        /// still written; IsBusy is true until SaveCompleted has been raised.
        /// </summary>
        public void SaveAsync(string containerName, string fileName, FileAction saveAction)
        {
            VerifyIsReady();
            Interlocked.Increment(ref m_busyCount);
            new Thread(() =>
            {
                Exception _error = null;
                try
                {
                    Save(containerName, fileName, saveAction);
                }
                catch (Exception e)
                {
                    _error = e;
                }
                if (SaveCompleted != null)
                    SaveCompleted(this, new FileActionCompletedEventArgs(_error));
                Interlocked.Decrement(ref m_busyCount);
            }).Start();
        }

        protected abstract void GetStorageDevice(AsyncCallback callback);

        protected abstract StorageContainer OpenContainer(string containerName);

        protected virtual void VerifyIsReady()
        {
            if (!IsReady)
                throw new InvalidOperationException("The save device is not ready.");
        }

        public abstract void Save(string containerName, string fileName, FileAction saveAction);

        public abstract void Load(string containerName, string fileName, FileAction loadAction);

        public abstract void Delete(string containerName, string fileName);

        public abstract bool FileExists(string containerName, string fileName);

        public abstract string[] GetFiles(string containerName);

        public abstract string[] GetFiles(string containerName, string pattern);
    }
}
