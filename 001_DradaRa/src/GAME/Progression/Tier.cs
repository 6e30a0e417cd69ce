using System;
using System.Collections.Generic;
using System.Linq;
using DradaRa.GAME;

namespace DradaRa.GAME.Progression
{
    /// <summary>
    /// Class representing a tier. Each tier has a fixed amount of items to collect as well as a list of upgrades.
    /// A tier is complete once all its Upgrades are unlocked.
    /// </summary>
    public class Tier : IDisposable
    {
        /// <summary>
        /// Read into the tier but not used by any member shown here.
        /// </summary>
        int m_nbItemsToUnlockNextTier;
        List<Upgrade> m_tierUpgrades;

        public List<Upgrade> TierUpgrades
        {
            get { return m_tierUpgrades; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_data">Data Containing the Configuration of the Tier</param>
        public Tier(TierData _data)
        {
            // Builds one Upgrade per entry in the data, in the same order, so upgrade indices
            // match the configuration indices.
            m_nbItemsToUnlockNextTier = _data.NbItemsToUnlock;
            m_tierUpgrades = new List<Upgrade>(_data.Upgrades.Count);

            for (int i = 0; i < _data.Upgrades.Count; i++)
            {
                m_tierUpgrades.Add(new Upgrade(_data.Upgrades[i]));
            }
        }

        /// <summary>
        /// Is This Tier Complete ?
        /// </summary>
        public bool TierComplete()
        {
            for (int i = 0; i < m_tierUpgrades.Count; i++)
            {
                if (!m_tierUpgrades[i].Unlocked)
                    return false;
            }

            return true;
        }

        // Unlock the specified item
        public UPGRADE_TYPE Unlock(int _itemValue)
        {
            // _itemValue is an index into TierUpgrades; an index outside the list throws.
            return m_tierUpgrades[_itemValue].Unlock(true);
        }


        // Unlock all item at once. Used when loading
        public void Unlock(List<bool> _unlocked)
        {
            // Flags are applied by position; a list longer than the tier's upgrades throws, and a
            // shorter one leaves the remaining upgrades as they are.
            for (int i = 0; i < _unlocked.Count; i++)
            {
                m_tierUpgrades[i].Unlock(_unlocked[i]);
            }
        }

        public void Dispose()
        {
           
        }
    }
}
