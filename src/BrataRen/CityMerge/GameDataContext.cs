using System.Collections.Generic;
using System.Linq;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.WorldArea;
using BrataRen.Framework.DataBinding.Core;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Store;

namespace BrataRen.CityMerge
{
    /// <summary>
    /// The "gamedata" context: the values the game's views show. Values of one world sit under its name.
    /// </summary>
    public class GameDataContext : DataContext
    {
        /// <summary>
        /// Field initializers run before the constructor, so DataProvider must be registered before
        /// a context is created.
        /// </summary>
        private readonly DataProvider dataProvider = ServiceLocator.Instance.GetService<DataProvider>();

        public GameDataContext()
        {
            // A later context replaces both Instance and the "gamedata" entry.
            Instance = this;
            ContextManager.Inst["gamedata"] = this;
            var playerData = this.dataProvider.GetSingleData<PlayerData>();
            this.SetSFXEnabled(playerData.AudioEnabled);
            this.SetBGEnabled(playerData.MusicEnabled);
            this.SetLocalNotificationsEnabled(playerData.LocalNotificationsEnabled);
            // False until a crate spawn checks the grid.
            this.SetValue("maxCrates", false);
        }

        public static GameDataContext Instance { get; private set; }

        public World[] Worlds { get; set; }

        /// <summary>
        /// Needs Worlds set, indexed by the active world's enum value.
        /// </summary>
        private World ActiveWorld => this.Worlds[(int)World.ActiveWorld];

        public void SetValue(string path, object value, WorldType worldType)
        {
            // The world name prefixes the path: "player.softCurrency" for Second becomes
            // "Second.player.softCurrency".
            this.SetValue(worldType + "." + path, value);
        }

        public void SetInfoPopup(string title, string text, string image)
        {
            this.SetValue("ui.popup.info.title", title);
            this.SetValue("ui.popup.info.text", text);
            this.SetValue("ui.popup.info.image", image);
        }

        public double GetTotalEarnedCoin()
        {
            return this.GetValue<double>("ui.popup.earned.totalEarnedCoin");
        }

        public void SetTotalEarnedCoin(double coins)
        {
            this.SetValue("ui.popup.earned.totalEarnedCoin", coins);
        }

        public void SetDiamondPopupDescription(string description)
        {
            this.SetValue("ui.popup.diamond.description", description);
        }

        public void SetLocalNotificationsEnabled(bool enabled)
        {
            this.SetValue("settings.localNotifications", enabled);
        }

        public void SetSFXEnabled(bool enabled)
        {
            this.SetValue("settings.sfx", enabled);
        }

        public void SetBGEnabled(bool enabled)
        {
            this.SetValue("settings.bg", enabled);
        }

        public void UpdateSettingsMusicSoundButtons()
        {
            var playerData = this.dataProvider.GetSingleData<PlayerData>();
            this.SetValue("ui.settings.soundButton", playerData.AudioEnabled ? "on" : "off");
            this.SetValue("ui.settings.musicButton", playerData.MusicEnabled ? "on" : "off");
        }

        public double GetCurrentGoldPerSecond(WorldType worldType)
        {
            return this.Worlds[(int)worldType].SoftCurrGenController.GoldPerSecond;
        }

        public void SetCurrPlayerSoftCurrency(double value, WorldType worldType)
        {
            this.SetValue("player.softCurrency", value, worldType);
        }

        public void SetCurrPlayerExperience(long value, WorldType worldType)
        {
            this.SetValue("player.experience", value, worldType);
        }

        public void UpdateCurrencyStoreList()
        {
            var storeItems = ServiceLocator.Instance.GetService<StoreProvider>().StoreItems;
            // Only "permanent_" items; Where and Select are lazy, so the filter runs when the
            // value is enumerated, not here.
            this.SetValue("ui.currencyshop.items", storeItems.Where(i => i.id.StartsWith("permanent_"))
                .Select(i => new { i.id, i.priceText }));
        }

        public void UpdateShopButton()
        {
            this.SetValue("ui.button.shop.notification", this.ActiveWorld.SoftCurrGenController.HasNewItemInShop);
        }

        public void UpdateRemoveAdsButton()
        {
            this.SetValue("ui.button.removeads.active", !this.dataProvider.IsRemoveAds());
        }

        public void UpdateStarterpackButtonActive(bool active)
        {
            this.SetValue("ui.button.starterpack.active", active);
        }

        public void SetStarterpackButtonImageState()
        {
            this.SetValue("ui.button.starterpack.image", this.dataProvider.GetSingleData<PlayerData>().StarterPackData.State.ToString());
        }

        public void UpdateStarterpackPopup(string title)
        {
            this.SetValue("ui.popup.starterpack.title", title);
        }

        /// <summary>
        /// Returns the unlocked buildings themselves; GetAvailableBuildingsCount counts them.
        /// </summary>
        public List<BuildingVO> GetPurchasableBuildingsCount(BuildingType buildingType, WorldType worldType)
        {
            return this.dataProvider.GameData.buildings
                .Where(b => b.buildingType == buildingType && b.worldType == worldType && this.dataProvider.IsBuildingUnlocked(b.id))
                .ToList();
        }

        public int GetAvailableBuildingsCount(BuildingType buildingType, WorldType worldType)
        {
            return this.GetPurchasableBuildingsCount(buildingType, worldType).Count;
        }

        public void UpdateAllShopDataForBuildingType(BuildingType buildingType)
        {
            // Active world only, locked buildings included with a flag, under one path that every
            // shop view lists.
            this.SetValue("ui.shop.items", this.dataProvider.GameData.buildings
                .Where(b => b.buildingType == buildingType && b.worldType == World.ActiveWorld)
                .Select(b => new
                {
                    b.id,
                    b.displayName,
                    cost = this.dataProvider.GetPurchaseCostOfBuildingId(b.id),
                    unlocked = this.dataProvider.IsBuildingUnlocked(b.id)
                }));
        }

        public void UpdateMysteryBoxData()
        {
            this.SetValue("ui.shop.mysterybox.ready", this.ActiveWorld.GiftBoxReplenishController.ReadyForClaim);
        }

        public void NextPlayerRewardedState()
        {
            this.SetValue("ui.shop.rewardedState", this.GetValue<int>("ui.shop.rewardedState") + 1);
        }

        public void UpdatePrestigeBadges(int prestigeState)
        {
            this.SetValue("ui.prestige.badges", prestigeState);
        }

        public void UpdateGreenlandWorldButtons(bool active)
        {
            this.SetValue("ui.button.world.greenland", active);
        }

        public void UpdateSunsetWorldButtons(bool active)
        {
            this.SetValue("ui.button.world.sunset", active);
        }

        public void UpdateWinterWorldButtons(bool active)
        {
            this.SetValue("ui.button.world.winter", active);
        }

        public void UpdatePrestigeButtonAnimation(bool animated)
        {
            this.SetValue("ui.button.world.prestigeAnimation", animated);
        }
    }
}
