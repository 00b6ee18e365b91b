/*
 * Holds one land's controllers and keeps a static record of which land is active. Init must run
 * before the first Update, because it creates the controllers that Update ticks and sets the data
 * that OnActivateHandler reads. ChangeWorld is static and shared by all lands: it records the new
 * type and then passes the old one to subscribers.
 */
using System.Collections.Generic;
using BrataRen.CityMerge.Controllers;
using BrataRen.CityMerge.Data;
using BrataRen.CityMerge.UI;
using Entitas;
using UnityEngine;

namespace BrataRen.CityMerge.WorldArea
{
    public delegate void WorldChange(WorldType oldType);

    /// <summary>
    /// One of the game's lands with its grid, entities and controllers.
    /// </summary>
    public class World : MonoBehaviour
    {
        /// <summary>
        /// Shared by every World instance, and set only through ChangeWorld.
        /// </summary>
        public static WorldType ActiveWorld { get; private set; }

        public static event WorldChange WorldChangeEventHandler;

        public WorldType Type { get; private set; }
        public bool IsActive { get; set; }
        public MergeCityNavigationController MergeCityNavigationController { get; private set; }
        public WorldManager WorldManager { get; } = new WorldManager();
        public PartyHouseController PartyHouseController { get; } = new PartyHouseController();
        public GridController GridController { get; private set; }
        public CrateSpawnController CrateSpawnController { get; private set; }
        public GiftBoxReplenishController GiftBoxReplenishController { get; private set; }
        public SoftCurrGenController SoftCurrGenController { get; private set; }

        private DataProvider dataProvider;

        public static void ChangeWorld(WorldType worldType)
        {
            // The new type is stored before the event fires, so handlers read the new type from
            // ActiveWorld and get the old one as the argument; the event fires even when the type
            // is unchanged.
            var oldType = ActiveWorld;
            ActiveWorld = worldType;
            WorldChangeEventHandler?.Invoke(oldType);
        }

        public void Init(WorldType worldType, MergeCityNavigationController navigationController, GameDataContext gameDataContext, DataProvider provider)
        {
            this.Type = worldType;
            this.MergeCityNavigationController = navigationController;
            this.dataProvider = provider;
            this.GridController = new GridController(provider.GameData.gridSize);
            this.CrateSpawnController = new CrateSpawnController(this, gameDataContext);
            this.GiftBoxReplenishController = new GiftBoxReplenishController(provider.GameData.giftBoxReplenishSeconds, gameDataContext);
            this.SoftCurrGenController = new SoftCurrGenController(this, gameDataContext, provider);
            // Every land checks its unlock against the player level of WorldType.First.
            this.OnActivateHandler(0, provider.GetRealPlayerLevel(WorldType.First), worldType);
        }

        public IEnumerable<Entity> GetAllEntities()
        {
            return this.WorldManager.Entities;
        }

        /// <summary>
        /// The land is open once the level reaches its unlock level.
        /// </summary>
        public void OnActivateHandler(int oldLevel, int level, WorldType worldType)
        {
            // The enum ordinal indexes worldUnlockLevels, so Second is index 1. With an unlock
            // level of 10 there, level 12 makes the land active and level 9 does not.
            this.IsActive = level >= this.dataProvider.GameData.worldUnlockLevels[(int)worldType];
        }

        private void Update()
        {
            this.GiftBoxReplenishController.Update();
            this.SoftCurrGenController.Update();
        }
    }
}
