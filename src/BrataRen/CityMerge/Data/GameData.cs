using System.Collections.Generic;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.Services.Store;

namespace BrataRen.CityMerge.Data
{
    /// <summary>
    /// Unknown comes first, so it is also the default.
    /// </summary>
    public enum PriceCurrency
    {
        Unknown,
        Gem,
        RealMoney
    }

    public class StoreItemVO : StoreItemData
    {
        public PriceCurrency currency;
    }

    public class CrateVO
    {
        public string id;
        public BuildingType buildingType;
        public WorldType worldType;
    }

    /// <summary>
    /// The game's fixed data, from the Resources file "Data/gameData".
    /// </summary>
    public class GameData
    {
        public List<StoreItemVO> storeItems;
        public List<BuildingVO> buildings;
        public List<CrateVO> crates;
        /// <summary>
        /// Experience thresholds; each one reached counts as a level, whatever their order.
        /// </summary>
        public List<long> levels;
        public int[] worldUnlockLevels;
        public int mysteryBoxShopCost;
        public float giftBoxReplenishSeconds;
        public int gridSize;
    }
}
