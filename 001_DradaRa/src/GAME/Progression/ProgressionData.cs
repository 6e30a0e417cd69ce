/*
 * Serializable data shapes for a progression tree and for missions, whose constructors fill them
 * with default contents. A tree holds tiers; each tier has an unlock count and five upgrades. A
 * mission manager holds sets; each set has a minimum tier and three missions, and each mission
 * holds two params. The constructors nest: ProgressionTreeData builds TierData, which builds
 * UpgradeData, and MissionManagerData builds MissionSetData, which builds MissionData and its
 * Params.
 */
using System.Collections.Generic;

namespace DradaRa.GAME.Progression
{
    #region Tree Related
    [System.Serializable]
    public struct ProgressionTreeData
    {
        public List<TierData> Tiers;
        
        /// <summary>
        /// Example: _nbTiers 3 gives three tiers, each needing 4 items and holding 5 upgrades. A
        /// negative count is rejected by the List capacity constructor with
        /// ArgumentOutOfRangeException; zero gives an empty tier list.
        /// </summary>
        public ProgressionTreeData(int _nbTiers)
        {
            Tiers = new List<TierData>(_nbTiers);

            for (int i = 0; i < _nbTiers; i++)
            {
                Tiers.Add(new TierData(4));
            }
        }

    }

    /// <summary>
    /// As a struct, default(TierData) or an array element skips this constructor and leaves
    /// Upgrades null.
    /// </summary>
    public struct TierData
    {
        public int NbItemsToUnlock;
        public List<UpgradeData> Upgrades;

        public TierData (int _nbItemsToUnlock)
        {
            NbItemsToUnlock = _nbItemsToUnlock;
            Upgrades = new List<UpgradeData>();

            // Five upgrades, all UPGRADE_25_PERCENT, priced by the loop index, so the prices run
            // 0, 1, 2, 3, 4.
            for (int i = 0; i < 5; i++)
            {
                Upgrades.Add(new UpgradeData(UPGRADE_TYPE.UPGRADE_25_PERCENT, i));
            }
        }
    }

    public struct UpgradeData
    {
        public UPGRADE_TYPE Type;
        public int Price;

        public string DescriptionText;
        public string DescriptionTitle;

        /// <summary>
        /// The description fields get fixed placeholder text whatever type and price are passed.
        /// </summary>
        public UpgradeData(UPGRADE_TYPE _type, int _price)
        {
            Type = _type;
            Price = _price;

            DescriptionText = "Upgrade description";
            DescriptionTitle = "UPGRADE";
        }
    }
    #endregion

    #region Mission Related
    [System.Serializable]
    public struct MissionManagerData
    {
        public List<MissionSetData> MissionSets;

        /// <summary>
        /// Set i gets MinimumTier i, so with _nbSets 3 the sets carry minimum tiers 0, 1 and 2.
        /// </summary>
        public MissionManagerData(int _nbSets)
        {
            MissionSets = new List<MissionSetData>();

            for (int i = 0; i < _nbSets; i++)
            {
                MissionSets.Add(new MissionSetData(i));
            }
        }

    }

    public struct MissionSetData
    {
        public int MinimumTier;
        public List<MissionData> Missions;

        public MissionSetData(int _minTier)
        {
            MinimumTier = _minTier;
            Missions = new List<MissionData>();

            // Each set starts with three SCORE missions.
            for (int i = 0; i < 3; i++)
            {
                Missions.Add(new MissionData(MISSION_TYPE.SCORE));
            }
        }
    }

    public struct MissionData
    {
        public MISSION_TYPE Type;
        public List<Param> Params;
        public bool IsGlobal;
        public string MissionText;

        public bool ShowMissionText;
        public int ShowMissionTextPriority;

        /// <summary>
        /// The params, text and display flags get the same defaults whatever _type is passed.
        /// </summary>
        public MissionData(MISSION_TYPE _type)
        {
            Type = _type;
            Params = new List<Param>(2);

            // Two TIME params whose values are the loop index, 0 and 1.
            for (int i = 0; i < 2; i++)
            {
                Params.Add(new Param(PARAM_TYPE.TIME, i));
            }

            IsGlobal = false;

            MissionText = "Survive 10 seconds";
            ShowMissionText = false;
            ShowMissionTextPriority = 1;
        }
    }

    /// <summary>
    /// One typed integer argument of a mission.
    /// </summary>
    public struct Param
    {
        public PARAM_TYPE ParamType;
        public int ParamValue;

        public Param(PARAM_TYPE _type, int _value)
        {
            ParamType = _type;
            ParamValue = _value;
        }
    }
    #endregion
}
