using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace BrataRen.CityMerge.Data
{
    public delegate void PlayerLevelChange(int oldLevel, int level, WorldType worldType);

    /// <summary>
    /// The game's data: the player's saved data, kept through persistency, and the fixed game data.
    /// </summary>
    public class DataProvider : IService, IProvider
    {
        public const string GIFT_BOX_SHOP_ID = "gift_box_shop";
        public const string MOVIE_BOX_SPAWN_ID = "movie_box";
        private const string PlayerDataPath = "Data/defaultPlayerData";
        /// <summary>
        /// Enums are written and read by name in both the player data and the game data.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { Converters = { new StringEnumConverter() } };

        /// <summary>
        /// Cached by type, not path: a later path for an already-loaded type returns the cached
        /// object.
        /// </summary>
        private readonly Dictionary<Type, object> singleData = new Dictionary<Type, object>();
        private IPersistencyService persistency;
        private GameData gameData;

        public event PlayerLevelChange PlayerLevelChangeHandler;

        public void RegisterProvider(IService provider)
        {
            // Throws InvalidCastException unless the provider is an IPersistencyService.
            this.persistency = (IPersistencyService)provider;
        }

        /// <summary>
        /// Loaded on first use only, then kept.
        /// </summary>
        public GameData GameData => this.gameData ?? (this.gameData = JsonConvert.DeserializeObject<GameData>(Resources.Load<TextAsset>("Data/gameData").text, Settings));

        private PlayerData PlayerData => this.GetSingleData<PlayerData>();

        public T GetSingleData<T>()
        {
            // For PlayerData this is "Data/defaultPlayerData", the same path the player data is
            // saved under.
            return this.GetSingleData<T>("Data/default" + typeof(T).Name);
        }

        public T GetSingleData<T>(string path)
        {
            if (!this.singleData.TryGetValue(typeof(T), out var data))
            {
                // The saved string wins; when persistency returns null, the Resources default is
                // used.
                var json = this.persistency.GetString(path) ?? Resources.Load<TextAsset>(path).text;
                this.singleData[typeof(T)] = data = JsonConvert.DeserializeObject<T>(json, Settings);
            }
            return (T)data;
        }

        public void PersistSingleData<T>(string path)
        {
            // Saves the cached object, so changes must be made in place on it.
            this.PersistData(path, this.GetSingleData<T>(path));
        }

        public void PersistData(string path, object data)
        {
            this.persistency.SetString(path, JsonConvert.SerializeObject(data, Settings), true);
        }

        public void PersistPlayerData()
        {
            this.PersistSingleData<PlayerData>(PlayerDataPath);
        }

        public double GetPlayerHardCurrency()
        {
            return this.PlayerData.HardCurrency;
        }

        public void SetPlayerHardCurrency(double value)
        {
            this.PlayerData.HardCurrency = value;
            this.PersistPlayerData();
        }

        public double GetPlayerSoftCurrency(WorldType worldType)
        {
            // Indexed by the world's enum value, so NewWorldData needs an entry for every world.
            return this.PlayerData.NewWorldData[(int)worldType].Currency;
        }

        public void SetPlayerSoftCurrency(double value, WorldType worldType)
        {
            this.PlayerData.NewWorldData[(int)worldType].Currency = value;
            this.PersistPlayerData();
        }

        public void AddSoftCurrency(double value, WorldType worldType)
        {
            this.SetPlayerSoftCurrency(this.GetPlayerSoftCurrency(worldType) + value, worldType);
        }

        /// <summary>
        /// Spends nothing when short; an exact amount passes and leaves 0.
        /// </summary>
        public bool SpendGold(float cost, WorldType worldType)
        {
            if (this.GetPlayerSoftCurrency(worldType) < cost)
            {
                return false;
            }
            this.AddSoftCurrency(-cost, worldType);
            return true;
        }

        public void SetLocalNotificationsEnabled(bool enabled)
        {
            this.PlayerData.LocalNotificationsEnabled = enabled;
            this.PersistPlayerData();
        }

        public PriceCurrency GetItemCurrencyType(string itemId)
        {
            // An unknown id gives Unknown.
            return this.GameData.storeItems.Find(i => i.id == itemId)?.currency ?? PriceCurrency.Unknown;
        }

        public void SetPurchasedDropIncrease(bool purchased)
        {
            this.PlayerData.PurchasedDropIncrease = purchased;
            this.PersistPlayerData();
        }

        public void EnableRemoveAds()
        {
            this.PlayerData.RemoveAds = true;
            this.PersistPlayerData();
        }

        public bool IsRemoveAds()
        {
            return this.PlayerData.RemoveAds;
        }

        public void SetPurchasedStarterpack(bool purchased)
        {
            this.PlayerData.PurchasedStarterpack = purchased;
            this.PersistPlayerData();
        }

        public BuildingVO GetBuildingDataById(string id)
        {
            // Null when no building has this id.
            return this.GameData.buildings.Find(b => b.id == id);
        }

        public BuildingVO GetBuildingById(string id)
        {
            return this.GetBuildingDataById(id);
        }

        /// <summary>
        /// The first level of each building is always unlocked; higher ones once the player has unlocked them.
        /// </summary>
        public bool IsBuildingUnlocked(string id)
        {
            // Level 0 needs no unlock.
            return this.GetBuildingDataById(id).level == 0 || this.PlayerData.UnlockedBuildings.Contains(id);
        }

        /// <summary>
        /// Each purchase of a building raises its next price by 15%.
        /// </summary>
        public float GetPurchaseCostOfBuildingId(string id)
        {
            this.PlayerData.BuildingPurchaseCounts.TryGetValue(id, out var count);
            // A missing count stays 0 and gives the base cost; cost 100 after 2 purchases is 100 ×
            // 1.15² = 132.25.
            return (float)(this.GetBuildingDataById(id).cost * Math.Pow(1.15, count));
        }

        public void AddBuildingIdPurchaseCount(string id, int count)
        {
            this.PlayerData.BuildingPurchaseCounts.TryGetValue(id, out var purchased);
            // Counts start from 0 for a building never bought.
            this.PlayerData.BuildingPurchaseCounts[id] = purchased + count;
            this.PersistPlayerData();
        }

        public CrateVO GetCrateDataForBuildingType(BuildingVO building)
        {
            return this.GameData.crates.Find(c => c.buildingType == building.buildingType && c.worldType == building.worldType);
        }

        public int GetMysteryBoxShopCost()
        {
            return this.GameData.mysteryBoxShopCost;
        }

        public void SetPlayerRewardedVideoFlag()
        {
            this.PlayerData.RewardedVideoFlag = true;
            this.PersistPlayerData();
        }

        public int GetRealPlayerLevel(WorldType worldType)
        {
            // The level counts thresholds at or below the experience: with [0, 100, 300] and 150
            // exp it is 2.
            return this.GameData.levels.Count(exp => exp <= this.PlayerData.GetExperience(worldType));
        }

        public void AddExperience(long exp, WorldType worldType)
        {
            // Taken before the gain, so one event covers a jump of several levels.
            var oldLevel = this.GetRealPlayerLevel(worldType);
            this.PlayerData.NewWorldData[(int)worldType].Exp += exp;
            this.PersistPlayerData();
            var level = this.GetRealPlayerLevel(worldType);
            if (level != oldLevel)
            {
                this.PlayerLevelChangeHandler?.Invoke(oldLevel, level, worldType);
            }
        }

        public void RemoveAllPurchasedBuildings()
        {
            // These clear only the cached data; it is saved on the next PersistPlayerData.
            this.PlayerData.BuildingPurchaseCounts.Clear();
        }

        public void RemoveAllUnlockedBuildings()
        {
            this.PlayerData.UnlockedBuildings.Clear();
        }
    }
}
