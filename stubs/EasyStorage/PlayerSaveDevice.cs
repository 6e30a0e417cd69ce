// Stand-in for the EasyStorage library's PlayerSaveDevice, in the shape this code base uses
// (written from its callers): a SaveDevice for one player, with the save size its selector asks
// room for. Subclasses (SteamSaveDevice) do the file operations.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace EasyStorage
{
    public abstract class PlayerSaveDevice : SaveDevice
    {
        protected int m_saveSize;

        public PlayerIndex Player { get; private set; }

        public PlayerSaveDevice(PlayerIndex player, int saveSize)
        {
            Player = player;
            m_saveSize = saveSize;
        }

        protected override void GetStorageDevice(AsyncCallback callback)
        {
            StorageDevice.BeginShowSelector(Player, m_saveSize, 1, callback, null);
        }
    }
}
