using System.Collections.Generic;
using BrataRen.CityMerge.WorldArea;
using Game.Scripts.Data;

namespace BrataRen.CityMerge.Data
{
    public enum BetterCrateType
    {
        None,
        TierTwo,
        TierThree,
        TierFour,
        TierFive,
        TierSix
    }

    public class WorldData
    {
        public double Currency;
        public long Exp;
        public int PrestigeState;
        public double PrestigeBonus;
    }

    /// <summary>
    /// The player's saved state; a first run starts from the Resources file "Data/defaultPlayerData".
    /// </summary>
    public class PlayerData
    {
        public bool AudioEnabled;
        public bool MusicEnabled;
        public bool LocalNotificationsEnabled;
        public double HardCurrency;
        public bool RemoveAds;
        public bool PurchasedDropIncrease;
        public bool PurchasedMoreMysteryBooster;
        public bool PurchasedStarterpack;
        public bool RewardedVideoFlag;
        /// <summary>
        /// Saved by name, like every enum in the player data.
        /// </summary>
        public BetterCrateType BetterCrateType;
        public StarterPackData StarterPackData;
        public bool IsShowStarterpack;
        public WinterChestData WinterChestData;
        /// <summary>
        /// Indexed by the int value of WorldType.
        /// </summary>
        public WorldData[] NewWorldData;
        public double TotalThirdWorldCurrency;
        public List<string> UnlockedBuildings;
        /// <summary>
        /// Purchases per building id; each one raises that building's price.
        /// </summary>
        public Dictionary<string, int> BuildingPurchaseCounts;

        public long GetExperience(WorldType worldType)
        {
            return this.NewWorldData[(int)worldType].Exp;
        }
    }
}
